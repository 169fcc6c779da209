/*
 * An immutable snapshot of what the lights should show: the strip, the on and off times of the
 * flash rhythm in milliseconds, the flash flag and the brightness.
 */
using System;

namespace GameControlService.Features
{
    public class LedState
    {
        public LedColorStrip ColorStrip { get; }
        public double TimeOnInms { get; }
        public double TimeOffInms { get; }
        public bool IsRevLedFlash { get; }

        public int Brightness { get; }

        public LedState(LedColorStrip colorStrip, double timeOn, double timeOff, bool isRevLedFlash, int brightness)
        {
            ColorStrip = colorStrip;
            TimeOnInms = timeOn;
            TimeOffInms = timeOff;
            IsRevLedFlash = isRevLedFlash;
            Brightness = brightness;
        }

        /// <summary>
        /// Only the strip and the two times are compared; IsRevLedFlash and Brightness do not
        /// affect equality.
        /// </summary>
        public bool Equals(LedState Other)
        {
            if (!ColorStrip.Equals(Other.ColorStrip))
            {
                return false;
            }
            return TimeOffInms == Other.TimeOffInms && TimeOnInms == Other.TimeOnInms;
        }
    }
}
