/*
 * Pedal type code and its two rumble flags, all zero or false until assigned.
 */
using System;

using GameControlDll;

namespace GameControlService.Features
{
    public class ZalmevanDevicePedalProperties
    {
        public Int16 PedalType;

        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;
    }
}
