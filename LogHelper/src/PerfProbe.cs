/*
 * Gathers call counts and timings from any thread into shared per-name accumulators. Every
 * ReportInterval a timer drains them into one multi-line log entry, along with process CPU, the
 * busiest threads, memory and GC figures. Start must run first: it enables recording, seeds the
 * previous CPU, GC and thread samples that each report subtracts, and then arms the timer. Measure
 * returns a Scope whose Dispose adds the elapsed Stopwatch ticks, and Count adds an amount without
 * timing. SampleDue throttles raw per-name dumps on its own clock, apart from the report cycle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace LogHelper
{
	/// <summary>
	/// Always-on, near-zero cost timing probes: each call site records a Stopwatch.GetTimestamp()
	/// range into a shared accumulator; a low-frequency timer writes one summary per interval
	/// to the LOGGER.
	/// </summary>
	/// <remarks>
	/// Cost is two clock reads and one locked update per measured call. Besides the call
	/// aggregates, each report carries process and per-thread CPU, memory and GC lines.
	/// </remarks>
	public static class PerfProbe
	{
		/// <summary>
		/// Accumulator for one name, read and written only under a lock on the instance; Report
		/// zeroes it after each snapshot, so its values cover one interval.
		/// </summary>
		sealed class Stat
		{
			public long			Count;
			public long			TotalTicks;
			public long			MaxTicks;
			public long			Amount;
		};

		public static readonly TimeSpan			ReportInterval	= TimeSpan.FromSeconds(10);
		/// <summary>
		/// Entries are never removed; an idle name keeps a zero Count and Report skips it.
		/// </summary>
		static readonly ConcurrentDictionary<string, Stat>	s_Stats	= new ConcurrentDictionary<string, Stat>();

		// Names registered per native thread id, used by the thread CPU lines.
		[DllImport("kernel32.dll")]
		static extern int				GetCurrentThreadId();
		/// <summary>
		/// Keyed by native thread id, the same id ProcessThread.Id gives in ThreadLines.
		/// </summary>
		static readonly ConcurrentDictionary<int, string>	s_ThreadNames	= new ConcurrentDictionary<int, string>();

		// Previous sample for CPU deltas.
		static readonly Dictionary<int, TimeSpan>	s_ThreadCpuPrevious	= new Dictionary<int, TimeSpan>();
		const int				MaxThreadsReported	= 6;
		/// <summary>
		/// A report with no call stats is dropped while process CPU stays below this percentage of
		/// one core.
		/// </summary>
		const double				QuietProcessPercent	= 2.0;
		const double				QuietThreadPercent	= 1.0;
		static Timer				s_Timer;
		static TimeSpan				s_ProcessCpuPrevious;
		/// <summary>
		/// Rates divide by the measured time since this timestamp, not by ReportInterval, so a late
		/// timer callback still gives correct rates.
		/// </summary>
		static long				s_ReportTimestampPrevious;
		static readonly object			s_StartLock	= new object();

		/// <summary>
		/// Volatile because the hot-path checks read it without a lock.
		/// </summary>
		public static volatile bool		IsEnabled;

		public static void		Start()
		{
			lock (s_StartLock)
			{
				// A second Start while running does nothing.
				if (s_Timer != null)
					return;

				IsEnabled	= true;
				using (var	process = Process.GetCurrentProcess())
				{
					s_ProcessCpuPrevious	= process.TotalProcessorTime;
					// Called only to store the current GC counters as the baseline. The string is
					// discarded, and 1 just keeps the division finite.
					GcLine(1);
					// Prime the thread deltas so the first report is not CPU-dominated by startup.
					ThreadLines(process, 1).ToList();
				}
				s_ReportTimestampPrevious	= Stopwatch.GetTimestamp();
				// The first callback comes one ReportInterval from now and then repeats on a
				// thread-pool thread.
				s_Timer						= new Timer(_ => Report(), null, ReportInterval, ReportInterval);
			};
		}

		public static void		Stop()
		{
			lock (s_StartLock)
			{
				// Accumulated stats are kept, and a Scope created before Stop still records,
				// because Dispose does not check IsEnabled.
				s_Timer?.Dispose();
				s_Timer		= null;
				IsEnabled	= false;
			};
		}

		/// <summary>Name the calling thread for the periodic thread CPU lines.</summary>
		public static void		RegisterCurrentThread(string name)
		{
			// A later call from the same thread replaces the name.
			s_ThreadNames[GetCurrentThreadId()]	= name;
		}

		/// <summary>
		/// A struct, so using Measure allocates nothing; default(Scope) has a null name and its
		/// Dispose does nothing.
		/// </summary>
		public readonly struct Scope : IDisposable
		{
			readonly string	_Name;
			readonly long	_Start;
			internal Scope(string name, long start) { _Name = name; _Start = start; }
			public void Dispose()
			{
				if (_Name == null)
					return;
				var	delta	= Stopwatch.GetTimestamp() - _Start;
				// Every writer locks the one Stat that GetOrAdd stores, even if concurrent callers
				// raced to create it.
				var	stat	= s_Stats.GetOrAdd(_Name, _ => new Stat());
				lock (stat)
				{
					stat.Count++;
					stat.TotalTicks	+= delta;
					if (delta > stat.MaxTicks)
						stat.MaxTicks	= delta;
				};
			}
		}

		public static Scope		Measure(string name)
		{
			return IsEnabled ? new Scope(name, Stopwatch.GetTimestamp()) : default(Scope);
		}

		public static readonly TimeSpan	SampleInterval		= TimeSpan.FromSeconds(60);
		static readonly ConcurrentDictionary<string, long>	s_SampleTimestamps	= new ConcurrentDictionary<string, long>();

		// True on the first call for a name and once every SampleInterval afterwards, so the caller
		// can dump a raw call that the interval aggregate lines would otherwise hide.
		// The first-call election is atomic across threads.
		public static bool SampleDue(string name)
		{
			if (!IsEnabled)
				return false;
			var		now		= Stopwatch.GetTimestamp();
			// Sixty seconds in Stopwatch ticks; at a Frequency of 10,000,000 that is 600,000,000.
			var		interval	= (long) (SampleInterval.TotalSeconds * Stopwatch.Frequency);
			long	last;
			while (true)
			{
				if (!s_SampleTimestamps.TryGetValue(name, out last))
				{
					// If another thread added the name first, TryAdd fails and the loop reads that
					// thread's value, so only one caller gets the first true.
					if (s_SampleTimestamps.TryAdd(name, now))
						return true;
					continue;
				}
				break;
			}
			if (now - last < interval)
				return false;
			// Comparing against last lets only one of several threads racing past expiry win and
			// return true.
			return s_SampleTimestamps.TryUpdate(name, now, last);
		}

		/// <summary>Records a counted amount without timing.</summary>
		public static void		Count(string name, long amount = 0)
		{
			if (!IsEnabled)
				return;
			// Shares the Stat with Measure for the same name; pure counts leave TotalTicks at 0,
			// so Report omits the timing columns.
			var		stat	= s_Stats.GetOrAdd(name, _ => new Stat());
			lock (stat)
			{
				stat.Count++;
				stat.Amount	+= amount;
			};
		}

		/// <summary>
		/// For example, 5,000 ticks at 10 MHz gives 0.5 ms.
		/// </summary>
		static double			TicksToMs(long ticks)	{ return ticks * 1000.0 / Stopwatch.Frequency; }

		public static void		Report()
		{
			try
			{
				var		now				= Stopwatch.GetTimestamp();
				var		intervalMs		= TicksToMs(now - s_ReportTimestampPrevious);
				s_ReportTimestampPrevious	= now;
				// Guards the later divisions when two reports land on the same timestamp.
				if (intervalMs <= 0)
					return;
				var		snapshots		= new List<(string Name, long Count, long TotalTicks, long MaxTicks, long Amount)>();
				foreach (var kvp in s_Stats)
				{
					lock (kvp.Value)
					{
						// Reading and resetting under the same lock as the writers means no update
						// falls between the snapshot and the zeroing.
						if (kvp.Value.Count == 0)
							continue;
						snapshots.Add((kvp.Key, kvp.Value.Count, kvp.Value.TotalTicks, kvp.Value.MaxTicks, kvp.Value.Amount));
						kvp.Value.Count		= 0;
						kvp.Value.TotalTicks	= 0;
						kvp.Value.MaxTicks	= 0;
						kvp.Value.Amount	= 0;
					};
				}

				var		lines	= new List<string>();
				double	processPercent;
				using (var	process	= Process.GetCurrentProcess())
				{
					var	cpu			= process.TotalProcessorTime;
					// For example, 2,500 ms of CPU over a 10,000 ms interval is 25 % of one core,
					// or 3.1 % of 8 processors.
					processPercent	= (cpu - s_ProcessCpuPrevious).TotalMilliseconds * 100.0 / intervalMs;
					s_ProcessCpuPrevious	= cpu;
					lines.Add(string.Format("[PERF] process {0:0.0} % of one core ({1:0.0} % of {2}), {3:0.0} s",
						processPercent, processPercent / Environment.ProcessorCount, Environment.ProcessorCount, intervalMs / 1000.0));
					// These calls move their baselines forward even when the report is then
					// dropped as idle, so the next deltas cover only the next interval.
					lines.AddRange(ThreadLines(process, intervalMs));
					lines.Add(MemoryLine(process));
				}
				lines.Add(GcLine(intervalMs));

				if (snapshots.Count == 0 && processPercent < QuietProcessPercent)
					return;	// idle, nothing to say

				// Largest total time first, with ties broken by call count.
				foreach (var s in snapshots.OrderByDescending(p => p.TotalTicks).ThenByDescending(p => p.Count))
				{
					var	line	= new StringBuilder();
					line.AppendFormat("[PERF] {0,-40} {1,7} calls {2,8:0.0}/s", s.Name, s.Count, s.Count * 1000.0 / intervalMs);
					if (s.TotalTicks > 0)
					{
						var	totalMs	= TicksToMs(s.TotalTicks);
						// The doubled braces leave literal placeholders for AppendFormat. The
						// percentage can exceed 100 when calls overlap on several threads.
						line.AppendFormat($"  avg {{0,8:0.00}} ms  max {{1,8:0.00}} ms  total {{2,8:0}} ms ({{3:0.0}} %)",
							totalMs / s.Count, TicksToMs(s.MaxTicks), totalMs, totalMs * 100.0 / intervalMs);
					}
					if (s.Amount > 0)
						line.AppendFormat("  amount {0} ({1:0}/s)", s.Amount, s.Amount * 1000.0 / intervalMs);
					lines.Add(line.ToString());
				}
				LOGGER.Trace(LOG_LEVEL.ALWAYS, string.Join("\n", lines));
			}
			catch (Exception e)
			{
				// Report runs on a timer thread, where an unhandled exception would end the
				// process.
				LOGGER.Trace(LOG_LEVEL.ERROR, "PerfProbe::Report failed: " + e.Message);
			};
		}

		// Absolute levels, not deltas: leaks show up as a trend in the log.
		static string			MemoryLine(Process process)
		{
			// Refresh discards values the Process object cached earlier.
			process.Refresh();
			var		memoryInfo	= GC.GetGCMemoryInfo();
			// Dividing by 1048576 converts bytes to MiB.
			return string.Format("[PERF] memory working set {0:0.0} MB, private {1:0.0} MB, managed heap {2:0.0} MB (committed {3:0.0} MB), {4} handles, {5} threads",
				process.WorkingSet64 / 1048576.0, process.PrivateMemorySize64 / 1048576.0,
				GC.GetTotalMemory(false) / 1048576.0, memoryInfo.TotalCommittedBytes / 1048576.0,
				process.HandleCount, process.Threads.Count);
		}

		// Allocation rate, collection counts and pause time since the previous call.
		static readonly int[]	s_GcCountPrevious	= new int[3];
		static long				s_AllocatedBytesPrevious;
		static TimeSpan			s_GcPausePrevious;

		/// <summary>
		/// For example, 52,428,800 bytes allocated over 10,000 ms gives 0.50 MB/s.
		/// </summary>
		static string			GcLine(double IntervalMs)
		{
			var		allocatedBytes	= GC.GetTotalAllocatedBytes(false);
			var		pauseTotal		= GC.GetTotalPauseDuration();
			var		counts			= new int[3];
			for (int generation = 0; generation < 3; generation++)
				counts[generation]	= GC.CollectionCount(generation);
			var		line			= string.Format($"[PERF] GC allocated {{0:0.00}} MB/s, collections gen0 {{1}} gen1 {{2}} gen2 {{3}}, paused {{4:0}} ms",
				(allocatedBytes - s_AllocatedBytesPrevious) / 1048576.0 * 1000.0 / IntervalMs,
				counts[0] - s_GcCountPrevious[0], counts[1] - s_GcCountPrevious[1], counts[2] - s_GcCountPrevious[2],
				(pauseTotal - s_GcPausePrevious).TotalMilliseconds);
			s_AllocatedBytesPrevious	= allocatedBytes;
			s_GcPausePrevious			= pauseTotal;
			Array.Copy(counts, s_GcCountPrevious, 3);
			return line;
		}

		/// <summary>
		/// Yields at most MaxThreadsReported lines for the busiest threads, but moves the baseline
		/// forward for every thread, including quiet ones.
		/// </summary>
		static IEnumerable<string>	ThreadLines(Process Process, double IntervalMs)
		{
			var		current	= new List<(int Id, double CpuMs, long StartAddress)>();
			var		seen	= new HashSet<int>();
			// Start and Report can both reach this method, so the shared baseline is locked.
			lock (s_ThreadCpuPrevious)
			{
				foreach (ProcessThread thread in Process.Threads)
				{
					TimeSpan	cpu;
					try { cpu = thread.TotalProcessorTime; } catch (Exception) { continue; }	// thread died between enumeration and query
					seen.Add(thread.Id);
					// A thread first seen now has a zero baseline, so all of its CPU time so far
					// counts in this interval.
					s_ThreadCpuPrevious.TryGetValue(thread.Id, out var previous);
					s_ThreadCpuPrevious[thread.Id]	= cpu;
					var		percent	= (cpu - previous).TotalMilliseconds * 100.0 / IntervalMs;
					if (percent < QuietThreadPercent)
						continue;
					long	start	= 0;
					// The start address stays 0 when it cannot be read, and ResolveThread then
					// prints it as unnamed.
					try { start = thread.StartAddress.ToInt64(); } catch (Exception) { }
					current.Add((thread.Id, percent, start));
				}
				// Threads that exited since the last report: the CPU time delta of a recreated id
				// would otherwise be negative, and the dictionary must not grow without bound.
				foreach (var id in s_ThreadCpuPrevious.Keys.Where(id => !seen.Contains(id)).ToList())
				{
					s_ThreadCpuPrevious.Remove(id);
					// A registered name is dropped once its thread id is gone.
					s_ThreadNames.TryRemove(id, out _);
				};
			};

			// The module list is built lazily, only if some thread needs its address resolved.
			List<(long Low, long High, string ModuleName)>	modules	= null;

			// Named if registered, otherwise module+offset.
			string		ResolveThread(int Id, long StartAddress)
			{
				if (s_ThreadNames.TryGetValue(Id, out var name))
					return name;
				if (StartAddress == 0)
					return "(unnamed)";
				if (modules == null)
					modules	= ModuleRanges(Process);
				foreach (var (low, high, moduleName) in modules)
					if (StartAddress >= low && StartAddress < high)
						return "(" + moduleName + "+0x" + (StartAddress - low).ToString("X") + ")";
				return "(0x" + StartAddress.ToString("X") + ")";
			}

			// The final ToList runs ResolveThread now, while modules and Process are still valid.
			return current.OrderByDescending(t => t.CpuMs).Take(MaxThreadsReported).ToList()
				.Select(t => string.Format("[PERF] thread {0,6} {1,-40} {2,6:0.0} % of one core", t.Id, ResolveThread(t.Id, t.StartAddress), t.CpuMs)).ToList();
		}

		/// <summary>
		/// Each range spans from the module base up to base plus size, excluding the end. If
		/// enumeration throws partway, the modules gathered so far are returned.
		/// </summary>
		static List<(long Low, long High, string ModuleName)>	ModuleRanges(Process Process)
		{
			var	ranges	= new List<(long Low, long High, string ModuleName)>();
			try
			{
				foreach (ProcessModule module in Process.Modules)
				{
					var	low = module.BaseAddress.ToInt64();
					ranges.Add((low, low + module.ModuleMemorySize, module.ModuleName ?? "?"));
				};
			}
			catch (Exception) { }
			return ranges;
		}
	};
};
