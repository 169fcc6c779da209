/*
 * Groups ITM constants: parameter ids, a limit of 16 subscriptions, and legacy page and device
 * numbers per display family.
 */
namespace GameControlService.Features
{
    //ITM Subscribtion
    public enum ITM_PARAM_ID
    {
        FS_ITM_ID_EMPTY = 0x0,
        FS_ITM_ID_SPEED = 0x1,

        /// <summary>
        /// 0xFFFF is 65535, the largest unsigned 16-bit value, well apart from the data ids that
        /// start at 0.
        /// </summary>
        FS_ITM_ID_UNSUBSCRIBE = 0xFFFF,
    }

    public struct ITM
    {
        public const int MAX_SUBSCRIPTIONS = 16;

        public struct LEGACY_PAGE
        {
            public const int BASE = 6;
            public const int BME = 6;
            public const int BENTLEY = 5;
            public const int GTSWX = 6;
            public const int FORMV3 = 6;
        }

        public struct ITM_DEVICE
        {
            public const int BASE = 1;
            public const int BME = 3;
            public const int BENTLEY = 4;
            public const int GTSWX = 5;
            public const int FORMV3 = 6;
        }
    }
}
