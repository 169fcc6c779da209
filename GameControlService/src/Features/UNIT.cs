/*
 * Holds unit codes, conversion factors and unit enums. The UNIT int codes 0 to 9 are separate from
 * the enum values: SPEED_MPH is 1, while SPEED_UNIT.miles_h is 2.
 */
namespace GameControlService.Features
{
    public struct UNIT
    {
        public const int SPEED_KPH = 0;
        public const int SPEED_MPH = 1;
        public const int VOLUME_LITER = 2;
        public const int VOLUME_GALLON = 3;
        public const int MASS_KG = 4;
        public const int MASS_G = 5;
        public const int TIME_MIN = 6;
        public const int TIME_SEC = 7;
        public const int OTHERS_PERCENT = 8;
        public const int OTHERS_RPM = 9;
    }

    public struct UNIT_CONVERT
    {
        public const double LITER_TO_GALLON = 0.264172;
        /// <summary>
        /// This factor and MPH_TO_KPH multiply to about 1, so they invert each other; 100 km/h
        /// becomes about 62.14 mph.
        /// </summary>
        public const double KPH_TO_MPH = 0.6213711922;
        public const double MPH_TO_KPH = 1.609344;
        /// <summary>
        /// 3600 seconds per hour over 1000 metres per kilometre; 10 m/s becomes 36 km/h.
        /// </summary>
        public const double MPS_TO_KPH = 3.6;
        public const double MPS_TO_MPH = 2.237;
        /// <summary>
        /// Equals 60 divided by 2π: radians per second over 2π gives turns per second, and 60
        /// scales that to turns per minute.
        /// </summary>
        public const double RADIANPERSEC_TO_RPM = 9.549296748407162;
        public const double BAR_TO_PSI = 14.5038;
        public const double KPA_TO_PSI = 0.145038;
    }

    public enum SPEED_UNIT
    {
        km_h,
        m_s,
        miles_h // = 2 
    };

    public enum TEMPERATURE_UNIT
    {
        Celcius,
        Fahrenheit
    }

    public enum PRESSURE_UNIT
    {
        PSI,
        BAR
    }

    public enum VOLUME_UNIT
    {
        LITER,
        GALLONS
    }

    public enum REVOLUTE_UNIT
    {
        RPM,
        RADPERSEC
    }

    public enum WEIGHT_UNIT
    {
        KILOGRAMM,
        POUND
    }

}
