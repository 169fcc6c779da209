/*
 * Collects, as compile-time string constants, the Windows registry value names and key paths the
 * program uses for its settings. The outer REGISTRY struct holds a few top-level names. Each
 * nested KEY struct groups the value names for one settings area: devices, dynamic FFB, games,
 * ITM, LEDs, general settings, Steam and vibration. SUBKEY holds the key paths those values sit
 * under. Nothing here pairs a value name with its key, so each caller must choose the right SUBKEY
 * path for the name it reads or writes. No type here has instance fields or methods, so there is
 * no shared state and no call order to keep.
 */
namespace LogHelper
{
    /// <summary>
    /// Used only as a namespace-like container. Every member is a const, which C# makes implicitly
    /// static, so callers write REGISTRY.KEYLED.LED1 and never need an instance. Const values are
    /// copied into each calling assembly when it compiles, so renaming a string here has no effect
    /// on a caller until that caller is rebuilt.
    /// </summary>
    public struct REGISTRY
    {
        /// <summary>
        /// This is the standard per-user or per-machine Run key path, with no hive prefix. Windows
        /// starts the programs listed as values under it at logon. The verbatim @ string keeps each
        /// backslash literal, so the path needs no escaping.
        /// </summary>
        public const string WINDOWS_CURRENTVERSION_RUN = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// A value name, not a path, so it must be combined with a key from SUBKEY before the
        /// registry can be read.
        /// </summary>
        public const string LOGLEVELKEY = "LogLevel";

        /// <summary>
        /// A plain name held at the outer level rather than in a KEY struct. No shown code ties it
        /// to any particular SUBKEY path.
        /// </summary>
        public const string SETTING_DEFAULT = "DefaultSettings";

        /// <summary>
        /// Value names for attached hardware. The six RimAlt names share one prefix and differ only
        /// in their suffix, so a new rim entry has to keep a suffix that does not collide with the
        /// others.
        /// </summary>
        public struct KEYDEVICE
        {
            public const string PEDAL = "Pedals";
            public const string SHIFTER = "Shifter";
            public const string HANDBRAKE = "Handbrake";

            /// <summary>
            /// The suffixes are kept exactly as written, because they are the literal value names
            /// stored in the registry.
            /// </summary>
            public const string CSUHV2 = "RimAltCSUHV2";
            public const string CSLUHUB = "RimAltCSLUHUB";
            public const string RFORMV2 = "RimAltFormulaV2";
            public const string RFORMV1 = "RimAltFormulaV1";
            public const string RP1X = "RimAltP1X";
            public const string RP1PS4 = "RimAltP1PS4";

            /// <summary>
            /// The two Base names are stored flags or settings for the base, grouped apart from the
            /// pedal and rim names above.
            /// </summary>
            public const string DDCOMPATIBILITYMODE = "BaseDDCompatibilityMode";
            public const string DDCOMPV25ENABLED = "BaseDDCompV25Enabled";
        }

        /// <summary>
        /// Value names for dynamic FFB effects. Each group pairs an Enabled name with the tuning
        /// values that belong to it, for example OscltnDamperEnabled with its speed, angle and
        /// strength values.
        /// </summary>
        public struct KEYDYNAMICFFB
        {
            /// <summary>
            /// OscltnSpeedThreshold and OscltnSpeedThresholdMax are separate values. Changing one
            /// leaves the other's stored data untouched.
            /// </summary>
            public const string OSCLTNDAMPERENABLED = "OscltnDamperEnabled";
            public const string OSCLTNSPEEDTHRESHOLD = "OscltnSpeedThreshold";
            public const string OSCLTNSPEEDTHRESHOLDMAX = "OscltnSpeedThresholdMax";
            public const string OSCLTNWHEELANGLE = "OscltnWheelAngle";
            public const string OSCLTNDAMPERSTRENGTH = "OscltnDamperStrength";

            /// <summary>
            /// Reverse damper: an enable flag, a strength and a fade-in intensity, stored as three
            /// independent values.
            /// </summary>
            public const string REVERSE_DAMPER_ENABLED = "ReverseDamperEnabled";
            public const string REVERSE_DAMPER_STRENGTH = "ReverseDamperStrength";
            public const string REVERSE_DAMPER_FADE_IN_INTENSITY = "ReverseDamperFadeInIntensity";

            public const string COUNTER_STEER_ENABLED = "CounterSteerEnabled";
            public const string COUNTER_STEER_STRENGTH = "CounterSteerStrength";
            public const string COUNTER_STEER_FLA = "CounterSteerFLA";



            /// <summary>
            /// These two names stand on their own, with no Enabled partner in this struct.
            /// </summary>
            public const string FRICTIONSPEEDTHRESHOLD = "FrictionSpeedThreshold";
            public const string SPEEDSIMULATE = "SpeedSimulate";


            /// <summary>
            /// The ABS and TC groups below use the same four-part pattern: Enabled, Strength,
            /// Frequency and Duration.
            /// </summary>
            public const string ABS_ENABLED = "AbsEnabled";
            public const string ABS_STRENGTH = "AbsStrength";
            public const string ABS_FREQUENCY = "AbsFrequency";
            public const string ABS_DURATION = "AbsDuration";

            public const string TC_ENABLED = "TcEnabled";
            public const string TC_STRENGTH = "TcStrength";
            public const string TC_FREQUENCY = "TcFrequency";
            public const string TC_DURATION = "TcDuration";

            /// <summary>
            /// Engine effect names. The minimum and maximum frequencies are separate values, so no
            /// shown code keeps the minimum below the maximum.
            /// </summary>
            public const string ENGINE_ENABLED = "EngineEnabled";
            public const string ENGINE_STRENGTH = "EngineStrength";

            public const string ENGINE_MIN_FREQUENCY = "EngineMinFrequency";
            public const string ENGINE_MAX_FREQUENCY = "EngineMaxFrequency";
            public const string ENGINE_INITIAL_VIBRATION = "EngineInitialVibration";




            /// <summary>
            /// Rev limiter: an enable flag plus strength, frequency and threshold values.
            /// </summary>
            public const string REV_LIMITER_ENABLED = "RevLimiterEnabled";
            public const string REV_LIMITER_STRENGTH = "RevLimiterStrength";
            public const string REV_LIMITER_FREQUENCY = "RevLimiterFrequency";
            public const string REV_LIMITER_THRESHOLD = "RevLimiterThreshold";

            /// <summary>
            /// The constant names in this group do not all match their strings. Use the constant,
            /// and check its string whenever the exact stored value name matters.
            /// </summary>
            public const string ST_ENABLED = "SuspensionTravelEnabled";
            public const string ST_FREQUENCY = "SuspensionTravelMinFrequency";
            public const string ST_STRENGTH = "SuspensionTravelMaxFrequency";
            public const string ST_DURATION = "SuspensionTravelDuration";
            public const string ST_THRESHOLD = "SuspensionThreshold";
        }

        /// <summary>
        /// Per-game value names. The CUSTOMGAME names carry no index, so anything that tells one
        /// custom game from another must come from the key path or from how the caller builds the
        /// name.
        /// </summary>
        public struct KEYGAMES
        {
            public const string ISHIDDEN = "IsHidden";
            public const string ISFAVORITE = "IsFavorite";
            public const string EXELAUNCH = "ExeLaunch";
            public const string ISEXELAUNCH = "IsExeLaunch";
            public const string ISJALNERIOAPPSUPPORTENABLED = "IsJalnerioAppSupportEnabled";
            public const string ISSTEAMINSTALLED = "IsSteamInstalled";
            public const string DEFAULTPROFILE = "DefaultProfile";
            /// <summary>
            /// CustomGameCount is its own value, apart from the title, image, path and flag names
            /// that follow.
            /// </summary>
            public const string CUSTOMGAMECOUNT = "CustomGameCount";
            public const string CUSTOMGAMETITLE = "CustomGameTitle";
            public const string CUSTOMGAMEIMAGE = "CustomGameImage";
            public const string CUSTOMGAMEPATH = "CustomGamePath";
            public const string CUSTOMGAMEISSTEAM = "CustomGameIsSteam";
            public const string CUSTOMGAMEISFAVORITE = "CustomGameIsFavorite";
            public const string CUSTOMGAMEISHIDDEN = "CustomGameIsHidden";
        }

        /// <summary>
        /// ITM value names: an enable flag, two favorite-page names and a display duration. Their
        /// key paths are the ITM entries in SUBKEY.
        /// </summary>
        public struct KEYITM
        {
            public const string IS_ITM_ENABLED = "IsItmEnabled";
            public const string ITM_PAGE_FAVORITE = "FavoritePage";
            public const string ITM_PAGE_ANALYSIS_FAVORITE = "FavoriteAnalysisPage";
            public const string ITM_DISPLAY_DURATION = "DisplayDuration";
        }

        /// <summary>
        /// LED value names. Several strings end in Checked while their constants end in ENABLED, so
        /// a lookup by string will not match the constant's wording.
        /// </summary>
        public struct KEYLED
        {
            public const string ISLEDTHREEDIGITENABLED = "IsLedThreeDigitChecked";
            public const string ISLEDREVSENABLED = "IsLedRevsChecked";
            public const string ISLEDREVSSUPPORTED = "IsRevLedSupported";
            public const string SHOWBRAKETSLIDER = "ShowBraketSlider";
            public const string ISLEDBACKLIGHTBUTTONSENABLED = "IsLedBacklightButtonsChecked";
            public const string ISLEDBACKLIGHTBUTTONSREVLEDENABLED = "IsLedBacklightButtonsRevLedChecked";
            public const string ISBASERGBCAPABLE = "IsBaseRGBCapable";
            /// <summary>
            /// Raw and non-raw RPM names are kept apart, for example RawRpmMax versus RpmMax, so
            /// the two sets are stored as different values.
            /// </summary>
            public const string RPMSLIDERRAWRPMMAX = "RawRpmMax";
            public const string RPMSLIDERRAWRPMMIN = "RawRpmMin";
            public const string RPMSLIDERFLASH = "RpmFlash";
            public const string RPMSLIDERRAWFLASH = "RawRpmFlash";
            public const string RPMENABLED = "RpmEnabled";
            public const string RPMRAWENABLED = "RawRpmEnabled";
            public const string ISLEDREVSRAWENABLED = "IsLedRevsRawChecked";
            public const string ISLEDFLAGSENABLED = "IsLedFlagsChecked";

            /// <summary>
            /// Nine slider LED names plus flash, flash-interval and mode. The number in each string
            /// is part of the value name itself.
            /// </summary>
            public const string LED1 = "SliderLed1";
            public const string LED2 = "SliderLed2";
            public const string LED3 = "SliderLed3";
            public const string LED4 = "SliderLed4";
            public const string LED5 = "SliderLed5";
            public const string LED6 = "SliderLed6";
            public const string LED7 = "SliderLed7";
            public const string LED8 = "SliderLed8";
            public const string LED9 = "SliderLed9";
            public const string LEDFLASH = "SliderFlash";
            public const string LEDFLASHINTERVALL = "SliderFlashIntervall";
            public const string LEDRPMMODE = "RpmMode";

            /// <summary>
            /// The raw counterparts of the slider names above. Each one inserts Raw into its
            /// string, so raw and non-raw data never share a value name.
            /// </summary>
            public const string LEDRAW1 = "SliderLedRaw1";
            public const string LEDRAW2 = "SliderLedRaw2";
            public const string LEDRAW3 = "SliderLedRaw3";
            public const string LEDRAW4 = "SliderLedRaw4";
            public const string LEDRAW5 = "SliderLedRaw5";
            public const string LEDRAW6 = "SliderLedRaw6";
            public const string LEDRAW7 = "SliderLedRaw7";
            public const string LEDRAW8 = "SliderLedRaw8";
            public const string LEDRAW9 = "SliderLedRaw9";
            public const string LEDRAWFLASH = "SliderRawFlash";
            public const string LEDRAWFLASHINTERVALL = "SliderRawFlashIntervall";
            public const string LEDRAWRPMMODE = "RpmMode";

            /// <summary>
            /// RpmMax and RpmMin are separate from the RawRpm names in this struct, and from
            /// RpmMaxFromTelemetry.
            /// </summary>
            public const string RPMMAX = "RpmMax";
            public const string RPMMIN = "RpmMin";
            public const string RPMMAXFROMTELEMETRY = "RpmMaxFromTelemetry";

            /// <summary>
            /// A mirror flag plus two brightness values, one for rev LEDs and one for flag LEDs.
            /// </summary>
            public const string ISLEDREVSMIRRORENABLED = "IsLedRevsMirrorChecked";
            public const string LEDREVSBRIGHTNESS = "LedRevBrightness";
            public const string LEDFLAGSBRIGHTNESS = "LedFlagsBrightness";

            /// <summary>
            /// Twelve numbered button value names. The number in each constant matches the number
            /// in its string.
            /// </summary>
            public const string BUTTON1 = "Button1";
            public const string BUTTON2 = "Button2";
            public const string BUTTON3 = "Button3";
            public const string BUTTON4 = "Button4";
            public const string BUTTON5 = "Button5";
            public const string BUTTON6 = "Button6";
            public const string BUTTON7 = "Button7";
            public const string BUTTON8 = "Button8";
            public const string BUTTON9 = "Button9";
            public const string BUTTON10 = "Button10";
            public const string BUTTON11 = "Button11";
            public const string BUTTON12 = "Button12";
        }

        /// <summary>
        /// Application-wide preferences such as language, background, tray behaviour,
        /// device-mismatch choice, per-game default profiles and display units.
        /// </summary>
        public struct KEYSETTINGS
        {
            public const string LANGUAGE = "Language";
            public const string BGIMAGE = "Background";
            public const string BALLOONMESSAGE = "BalloonMessage";
            public const string AUDIONOTIFICATION = "AudioNotification";
            public const string UPDATEMESSAGE = "UpdateMessage";
            public const string MINIMIZETOTRAY = "MinimizeToTray";
            public const string MINIMIZETOTRAYATSTART = "MinimizeToTrayAtStart";
            public const string MINIMIZETOTRAYWHENCLOSED = "MinimizeToTrayWhenClosed";
            public const string DEVICEMISMATCHREMEMBERCHOICE = "DeviceMismatchRememberChoice";
            public const string DEVICEMISMATCHOK = "DeviceMismatchOk";
            public const string DEFAULTPRESETAUTOMOBILISTA = "DefaultPresetAutomobilista";
            public const string DEFAULTPROFILERFACTOR2 = "DefaultProfileRFactor2";
            public const string DEFAULTPROFILELMU = "DefaultProfileLMU";
            /// <summary>
            /// Shares nothing in code with WINDOWS_CURRENTVERSION_RUN. Any link between this
            /// preference and the Run key is made by callers.
            /// </summary>
            public const string AUTO_LAUNCH_AT_WINDOWS_STARTUP = "AutoLaunchAtWindowsStartUp";
            /// <summary>
            /// The four unit names each hold a separate value for speed, temperature, volume and
            /// RPM.
            /// </summary>
            public const string UNIT_SPEED = "UnitSpeed";
            public const string UNIT_TEMPERATURE = "UnitUnitTemperature";
            public const string UNIT_VOLUME = "UnitVolume";
            public const string UNIT_RPM = "UnitRpm";
            public const string PROFILELISTWIDTH = "ProfileListWidth";
        }

        /// <summary>
        /// A single value name for a stored Steam path. Which key it is read from is left to the
        /// caller.
        /// </summary>
        public struct KEYSTEAM
        {
            public const string STEAM = "SteamPath";
        }

        /// <summary>
        /// Vibration value names, grouped by trigger. The wheel groups come first, then the
        /// brake-pedal names and then the throttle-pedal names.
        /// </summary>
        public struct KEYVIBRATION
        {
            /// <summary>
            /// Each wheel group pairs an Enabled flag with a strength and a delay or threshold, for
            /// example VibrationAbsWheelEnabled, VibrationAbsWheel and VibrationAbsWheelDelay.
            /// </summary>
            public const string ABSWHEEL_ENABLE = "VibrationAbsWheelEnabled";
            public const string ABSWHEEL = "VibrationAbsWheel";
            public const string ABSWHEELDELAY = "VibrationAbsWheelDelay";

            public const string ENGINEMAX_ENABLE = "VibrationEngineMaxEnabled";
            public const string ENGINEMAX = "VibrationEngineMax";
            public const string ENGINESTART = "VibrationEngineStart";

            public const string GEARSHIFTWHEEL_ENABLE = "VibrationGearShiftWheelEnabled";
            public const string GEARSHIFTWHEEL = "VibrationGearShiftWheel";
            public const string GEARSHIFTWHEELTHRESHOLD = "VibrationGearShiftWheelThreshold";

            public const string STWHEEL_ENABLE = "VibrationSuspensionTravelWheelEnabled";
            public const string STWHEEL = "VibrationSuspensionTravelWheel";
            public const string STWHEELTHRESHOLD = "VibrationSuspensionTravelWheelThreshold";

            public const string TC_ENABLE = "VibrationTcEnabled";
            public const string TC = "VibrationTc";
            public const string TCDELAY = "VibrationTcDelay";

            public const string WHEELLOCK_ENABLE = "VibrationWheelLockEnabled";
            public const string WHEELLOCK = "VibrationWheelLock";
            public const string WHEELLOCKTHRESHOLD = "VibrationWheelLockThreshold";

            public const string WHEELSPIN_ENABLE = "VibrationWheelSpinEnabled";
            public const string WHEELSPIN = "VibrationWheelSpin";
            public const string WHEELSPINTHRESHOLD = "VibrationWheelSpinThreshold";

            /// <summary>
            /// Understeer and oversteer each get their own enable and strength names. Their
            /// friction-limit-angle names follow just below.
            /// </summary>
            public const string WHEEL_UNDERSTEER_ENABLED = "VibrationUndersteerEnabled";
            public const string WHEEL_UNDERSTEER = "VibrationUndersteer";
            public const string WHEEL_OVERSTEER_ENABLE = "VibrationOversteerEnabled";
            public const string WHEEL_OVERSTEER = "VibrationOversteer";

            public const string WHEEL_UNDERSTEER_FLA = "VibrationUndersteerFrictionLimitAngle";
            public const string WHEEL_OVERSTEER_FLA = "VibrationOversteerFrictionLimitAngle";


            /// <summary>
            /// The brake-pedal names have no Enabled partner in this struct, unlike the wheel
            /// groups above.
            /// </summary>
            public const string ABSBRAKE = "VibrationAbsBrake";
            public const string ABSBRAKEDELAY = "VibrationAbsBrakeDelay";

            public const string STBRAKE = "VibrationSuspensionTravelBrake";
            public const string STBRAKETHRESHOLD = "VibrationSuspensionTravelBrakeThreshold";

            public const string WHEELLOCKBRAKE = "VibrationWheelLockBrake";

            /// <summary>
            /// The pedal understeer and oversteer names, and their Fla variants, use the same
            /// pattern for brake and throttle, told apart only by Brake or Throttle in the string.
            /// </summary>
            public const string PEDAL_BRAKE_UNDERSTEER = "VibrationBrakeUndersteer";
            public const string PEDAL_BRAKE_OVERSTEER = "VibrationBrakeOversteer";

            public const string PEDAL_BRAKE_UNDERSTEER_FLA = "VibrationBrakeUndersteerFla";
            public const string PEDAL_BRAKE_OVERSTEER_FLA = "VibrationBrakeOversteerFla";

            /// <summary>
            /// The throttle-pedal names mirror the wheel groups: gear shift, suspension travel and
            /// wheel spin, each with a threshold.
            /// </summary>
            public const string GEARSHIFTTHROTTLE = "VibrationGearShiftThrottle";
            public const string GEARSHIFTTHROTTLETHRESHOLD = "VibrationGearShiftThrottleThreshold";

            public const string STTHROTTLE = "VibrationSuspensionTravelThrottle";
            public const string STTHROTTLETHRESHOLD = "VibrationSuspensionTravelThrottleThreshold";

            public const string WHEELSPINTHROTTLE = "VibrationWheelSpinThrottle";
            public const string WHEELSPINTHROTTLETHRESHOLD = "VibrationWheelSpinThrottleThreshold";

            public const string PEDAL_THROTTLE_UNDERSTEER = "VibrationThrottleUndersteer";
            public const string PEDAL_THROTTLE_OVERSTEER = "VibrationThrottleOversteer";

            public const string PEDAL_THROTTLE_UNDERSTEER_FLA = "VibrationThrottleUndersteerFla";
            public const string PEDAL_THROTTLE_OVERSTEER_FLA = "VibrationThrottleOversteerFla";
        }

        /// <summary>
        /// Key paths relative to a hive. None of them names a root such as the local machine or
        /// current user, so the caller picks the hive when it opens the key.
        /// </summary>
        public struct SUBKEY
        {
            /// <summary>
            /// The one path outside the program's own key tree. It points at the Steam client's
            /// key.
            /// </summary>
            public const string STEAM = @"SOFTWARE\Valve\Steam";
            /// <summary>
            /// The root of the program's own tree. Every path below it extends this string, so
            /// moving the tree means editing each entry one by one.
            /// </summary>
            public const string WELMENIA = @"SOFTWARE\Welmenia\JalnerioService";
            public const string DEVICE = @"SOFTWARE\Welmenia\JalnerioService\Device";
            public const string TUNINGMENU = @"SOFTWARE\Welmenia\JalnerioService\TuningMenu";
            public const string DYNAMICFFB = @"SOFTWARE\Welmenia\JalnerioService\DynamicFfb";
            public const string LED = @"SOFTWARE\Welmenia\JalnerioService\Led";
            /// <summary>
            /// Mixed case, unlike its siblings. The constant name and path differ from the LED
            /// entries, which all sit under the Led key.
            /// </summary>
            public const string CurrentLedSettings = @"SOFTWARE\Welmenia\JalnerioService\CurrentLedSettings";
            public const string LEDTHREEDIGIT = @"SOFTWARE\Welmenia\JalnerioService\Led\ThreeDigit";
            public const string LEDREV = @"SOFTWARE\Welmenia\JalnerioService\Led\Rev";
            public const string LEDREVBASE = @"SOFTWARE\Welmenia\JalnerioService\Led\RevBase";
            public const string LEDRAWREV = @"SOFTWARE\Welmenia\JalnerioService\Led\RevRaw";
            public const string LEDRAWREVBASE = @"SOFTWARE\Welmenia\JalnerioService\Led\RevBaseRaw";
            public const string LEDBACKLIGHTBUTTONS = @"SOFTWARE\Welmenia\JalnerioService\Led\BacklightButtons";
            public const string LEDFLAGS = @"SOFTWARE\Welmenia\JalnerioService\Led\Flags";
            /// <summary>
            /// ITM paths nest as area, then ValueChange or ThresholdChange, then Down or Up. Each
            /// area (Base, Rim, SW) repeats that same shape.
            /// </summary>
            public const string ITM = @"SOFTWARE\Welmenia\JalnerioService\ITM";
            public const string ITM_BASE = @"SOFTWARE\Welmenia\JalnerioService\ITM\Base";
            public const string ITM_BASE_VALUE_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Base\ValueChange";
            public const string ITM_BASE_THRESHOLD_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Base\ThresholdChange";
            public const string ITM_BASE_THRESHOLD_DOWN_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Base\ThresholdChange\Down";
            public const string ITM_BASE_THRESHOLD_UP_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Base\ThresholdChange\Up";
            public const string ITM_RIM = @"SOFTWARE\Welmenia\JalnerioService\ITM\Rim";
            public const string ITM_RIM_VALUE_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Rim\ValueChange";
            public const string ITM_RIM_THRESHOLD_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Rim\ThresholdChange";
            public const string ITM_RIM_THRESHOLD_DOWN_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Rim\ThresholdChange\Down";
            public const string ITM_RIM_THRESHOLD_UP_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Rim\ThresholdChange\Up";
            /// <summary>
            /// Registry key names are matched without regard to case, so the Sw paths just below
            /// open under this SW key.
            /// </summary>
            public const string ITM_SW = @"SOFTWARE\Welmenia\JalnerioService\ITM\SW";
            public const string ITM_SW_VALUE_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Sw\ValueChange";
            public const string ITM_SW_THRESHOLD_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Sw\ThresholdChange";
            public const string ITM_SW_THRESHOLD_DOWN_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Sw\ThresholdChange\Down";
            public const string ITM_SW_THRESHOLD_UP_CHANGED = @"SOFTWARE\Welmenia\JalnerioService\ITM\Sw\ThresholdChange\Up";
            /// <summary>
            /// Vibration, Settings and Games each have their own key, separate from the Device and
            /// Led trees.
            /// </summary>
            public const string VIBRATION = @"SOFTWARE\Welmenia\JalnerioService\Vibration";
            public const string SETTINGS = @"SOFTWARE\Welmenia\JalnerioService\Settings";
            public const string GAMES = @"SOFTWARE\Welmenia\JalnerioService\Games";
            /// <summary>
            /// Port and PortForward are nested under the Settings key path.
            /// </summary>
            public const string SETTINGS_PORT = @"SOFTWARE\Welmenia\JalnerioService\Settings\Port";
            public const string SETTINGS_PORTFORWARD = @"SOFTWARE\Welmenia\JalnerioService\Settings\PortForward";
        }
    }
}
