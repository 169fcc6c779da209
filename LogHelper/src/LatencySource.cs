/*
 * Keeps one microsecond timestamp per thread: Set stores it, Current reads it back on that thread,
 * and Clear resets it to zero, which is also what threads that never called Set see.
 */
using System;

namespace LogHelper
{
	/// <summary>
	/// Thread-static slot holding one latency measurement sample in microseconds since the Unix epoch.
	/// A producer stamps the sample with Set(); code later on the same thread reads it through Current
	/// and releases it with Clear().
	/// </summary>
	public static class LatencySource
	{
		[ThreadStatic]
		static long	t_SampleMicros;

		public static long	NowMicroseconds()
		{
			// DateTimeOffset ticks are 100 ns, so dividing by 10 gives microseconds.
			return (DateTimeOffset.UtcNow - DateTimeOffset.UnixEpoch).Ticks / 10;
		}

		public static void	Set(long sampleMicros)
		{
			t_SampleMicros	= sampleMicros;
		}

		public static void	Clear()
		{
			t_SampleMicros	= 0;
		}

		public static long	Current
		{
			get { return t_SampleMicros; }
		}
	};
};
