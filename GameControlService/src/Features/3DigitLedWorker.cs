/*
 * Holds the command type the LED feature produces and the worker that puts it on the device.
 * ThreeDigitCommando packs three characters, a duration and a priority, with helpers for padding,
 * for deciding whether another command may replace it, and for expiry. ThreeDigitWorker keeps a
 * pending slot and a constant slot, written by SetThreeDigitCommand and SetConstantCommand under
 * one lock. On each Work pass it promotes the pending command when it outranks the current one,
 * falls back to the constant, or turns the display off. A second lock keeps device access in Work
 * and Stop from overlapping.
 */
using System;
using static GameControlService.GameControlMain;

namespace GameControlService.Features
{
    public class ThreeDigitCommando
    {
        public char[] Digits = new char[3];
        public bool ShowDot;
        public int DurationInMs;
        public LED_PRIORITY_LEVEL Prio = LED_PRIORITY_LEVEL.PRIO_OFF;

        public ThreeDigitCommando()
        {
            // no assign defaults are enough
        }

        /// <summary>
        /// One preamble character plus two value characters: "7" gives P07, "" gives P00, and
        /// anything of two or more characters keeps only its first two, so "123" gives P12.
        /// </summary>
        public ThreeDigitCommando(char PreAmble, string String, bool _ShowDot, int _Duration, LED_PRIORITY_LEVEL _Prio)
        {
            Prio = _Prio;
            ShowDot = _ShowDot;
            DurationInMs = _Duration;

            if (String.Length >= 3)
            {
                Digits[0] = PreAmble;
                Digits[1] = String[0];
                Digits[2] = String[1];
            }
            else if (String.Length == 2)
            {
                Digits[0] = PreAmble;
                Digits[1] = String[0];
                Digits[2] = String[1];
            }
            else if (String.Length == 1)
            {
                Digits[0] = PreAmble;
                Digits[1] = '0';
                Digits[2] = String[0];
            }
            else
            {
                Digits[0] = PreAmble;
                Digits[1] = '0';
                Digits[2] = '0';
            }
        }

        /// <summary>
        /// Right-aligns up to three characters with zero padding, so "45" gives 045, while longer
        /// strings keep their leading three.
        /// </summary>
        public ThreeDigitCommando(string String, bool _ShowDot, int _Duration, LED_PRIORITY_LEVEL _Prio)
        {
            Prio = _Prio;
            ShowDot = _ShowDot;
            DurationInMs = _Duration;

            if (String.Length >= 3)
            {
                Digits[0] = String[0];
                Digits[1] = String[1];
                Digits[2] = String[2];
            }
            else if (String.Length == 2)
            {
                Digits[0] = '0';
                Digits[1] = String[0];
                Digits[2] = String[1];
            }
            else if (String.Length == 1)
            {
                Digits[0] = '0';
                Digits[1] = '0';
                Digits[2] = String[0];
            }
            else
            {
                Digits[0] = '0';
                Digits[1] = '0';
                Digits[2] = '0';
            }
        }

        /// <summary>
        /// True when Other should replace this command: Other must have a priority, and it wins
        /// against an empty command or against one with an equal or larger enum value, so an
        /// equal-rank command always replaces.
        /// </summary>
        public bool HasArgCommandPrio(ThreeDigitCommando Other)
        {
            if (Other.Prio == LED_PRIORITY_LEVEL.PRIO_OFF)
            {
                return false;
            }

            if (Prio == LED_PRIORITY_LEVEL.PRIO_OFF)
            {
                return true;
            }

            if (Other.Prio <= Prio)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Elapsed time is counted from when the command was shown or stamped; a negative value
        /// counts as expired, and an empty command with duration 0 expires once 1 ms has passed.
        /// </summary>
        public bool IsExpired(int ShowTimeInMs)
        {
            if ((ShowTimeInMs < 0) || (ShowTimeInMs > DurationInMs))
            {
                return true;
            }

            return false;
        }
    }

    public class ThreeDigitWorker : IDisplayLEDWorker, IBehaviorWorker
    {
        /// <summary>
        /// _DeviceLocker serialises adapter access between Work and Stop; _CommandLocker guards the
        /// pending and constant slots written from the feature side.
        /// </summary>
        private object _DeviceLocker = new object();
        private object _CommandLocker = new object();

        private IDisplayLedAdapter _Adapter = new NoDisplayLedDeviceAdapter();
        private ThreeDigitCommando _CurrentCommando = new ThreeDigitCommando();
        private double _CurrentCommandoStartTime;

        private ThreeDigitCommando _PendingCommando = new ThreeDigitCommando();
        /// <summary>
        /// Zero means the pending command has not yet been stamped; Work sets it on its next pass,
        /// so a command's lifetime starts when the worker first sees it.
        /// </summary>
        private double _CurrentPendingTime;

        private ThreeDigitCommando _ConstantCommando;

        private bool _DeviceChanged;

        public void DeviceSet(IDisplayLedAdapter LedAdapter)
        {
            // Work ticks the same helper with the stored adapter before every output.
            _Adapter = ItmBlackoutWorkaround.Wrap(LedAdapter);
        }

        public void SetThreeDigitCommand(ThreeDigitCommando Commando)
        {
            lock (_CommandLocker)
            {
                // Every accepted command restarts its pending lifetime, so a getter that keeps
                // sending the same command keeps it alive.
                if (_PendingCommando.HasArgCommandPrio(Commando))
                {
                    _CurrentPendingTime = 0;
                    _PendingCommando = Commando;
                }
                else
                {
                    // Commando is not interesting, no action needed
                }
            }
        }

        public void SetConstantCommand(ThreeDigitCommando Commando)
        {
            lock (_CommandLocker)
            {
                _ConstantCommando = Commando;
            }
        }

        public void Work(double Time, double DeltaTime)
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }
                ItmBlackoutWorkaround.Tick(_Adapter);

                if (!GameControlMain.IsDisplayOutputEnabled)
                {
                    _Adapter.SetOff();
                    return;
                }

                if (!GameControlMain.ActiveGameHardWareSupportEnabled)
                {
                    _Adapter.SetOff();
                    return;
                }

                // Check for current command expired
                if (_CurrentCommando.IsExpired((int)((Time * 1000) - (_CurrentCommandoStartTime * 1000))))
                {
                    // Resetting to an empty command lets any pending command with a priority take
                    // over on this pass.
                    _CurrentCommando = new ThreeDigitCommando();
                }

                ThreeDigitCommando Next = new ThreeDigitCommando();
                ThreeDigitCommando ConstCmd = null;

                lock (_CommandLocker)
                {
                    ConstCmd = _ConstantCommando;
                    Next = _PendingCommando;

                    // Check for pending command expired
                    if (_CurrentPendingTime == 0)
                    {
                        _CurrentPendingTime = Time;
                    }
                    else if (_PendingCommando.IsExpired((int)((Time * 1000) - (_CurrentPendingTime * 1000))))
                    {
                        _PendingCommando = new ThreeDigitCommando();
                    }

                    Next = _PendingCommando;
                }

                // The pending command is not cleared when promoted, so while it lives it is
                // promoted again on each pass and its start time keeps moving.
                if (_CurrentCommando.HasArgCommandPrio(Next))
                {
                    _CurrentCommando = Next;
                    _CurrentCommandoStartTime = Time;

                    _Adapter.SetThreeDigitLed("" + _CurrentCommando.Digits[0] + _CurrentCommando.Digits[1] + _CurrentCommando.Digits[2]);
                }
                else if ((ConstCmd != null) && (_CurrentCommando.Prio == LED_PRIORITY_LEVEL.PRIO_OFF))
                {
                    // The constant is written only when no pending command outranks the current
                    // one and the current one is empty; a live current command is not rewritten.
                    _Adapter.SetThreeDigitLed("" + ConstCmd.Digits[0] + ConstCmd.Digits[1] + ConstCmd.Digits[2]);
                }
                else if (_CurrentCommando.Prio == LED_PRIORITY_LEVEL.PRIO_OFF)
                {
                    // The display is switched off only when there is no constant and the current
                    // command is empty; otherwise the last written text stays.
                    _Adapter.SetOff();
                }
            }
        }

        public void Stop()
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                _Adapter.SetOff();
            }
        }
    }
}
