/*
 * Holds a display-test handover scope during a nine-step calibration. Start acquires the scope
 * once and arms a 120 s one-shot timeout, and each Step re-arms it. After the ninth step the delay
 * shrinks to 3 s, and when the timer fires it disposes the scope. All state, including the timer
 * callback, is guarded by s_Lock.
 */
using LogHelper;

namespace DalviDex;

public static class ShifterCalibrationDisplayHold
{
	private const int Steps      =  9;
	private const int TimeoutMs  = 120000;
	private const int DoneScreenMs = 3000;

	private static readonly object s_Lock = new();

	private static IDisposable? s_Scope;
	private static int          s_StepsDone;
	private static Timer?       s_Timer;
	private static int          s_Generation;

	public static void Start()
	{
		lock (s_Lock)
		{
			s_Scope     ??= DisplayTestHandover.Keep();
			s_StepsDone  = 0;
			PrivateArmTimeout(TimeoutMs);
		}
	}

	public static void Step()
	{
		lock (s_Lock)
		{
			if (s_Scope == null) return;
			if ((s_StepsDone) >= Steps) return;
			s_StepsDone++;
			// Example: the ninth call makes s_StepsDone 9 and arms 3000 ms; later calls return
			// early.
			PrivateArmTimeout(s_StepsDone >= Steps ? DoneScreenMs : TimeoutMs);
		}
	}

	private static void PrivateArmTimeout(int DelayMs)
	{
		int Gen = ++s_Generation;
		s_Timer?.Dispose();
		s_Timer = new Timer(_ => { lock (s_Lock) { if (Gen == s_Generation) PrivateRelease(); } });
		s_Timer.Change(DelayMs, Timeout.Infinite);
	}

	private static void PrivateRelease()
	{
		s_Timer?.Change(Timeout.Infinite, Timeout.Infinite);
		if (s_Scope != null)
		{
			s_Scope.Dispose();
			s_Scope = null;
		}
	}
}
