/*
 * Holds a pedal set's raw type code and its two rumble flags.
 */
using System;

namespace GameControlService.Features
{
    public class ZalmevanDevicePedalProperties
    {
        public Int16 PedalType;
        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;
    }
}     
