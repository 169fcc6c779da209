/*
 * Holds application constants: a rotation limit, the firmware number 664 from which that limit
 * applies, and three string keys for enable flags.
 */
using System;

namespace GameControlService.Features
{
    public struct APP
    {
        // NOTE: the MAX_ROTATION will be overwritten by device capabilities
        public const Int16 MAX_ROTATION_STARTING_FW664 = 2530;
        public const int MIN_FIRMWARE_VERSION_2520_ROTATION = 664;

        public const string DisplayLEDEnabledKey = "IsDisplayOutputEnabled";
        public const string CurrentSettingsEnabledKey = "IsCurrentSettingsLoaded";
        public const string PrioLedOutputEnabledKey = "PrioLedOutput";
    }
}
