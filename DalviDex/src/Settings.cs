/*
 * Holds process-wide mutable static values shared across the UI: mouse settings strings, device
 * variant indexes, the current page, setup index limits, and slider ranges for the pedal inputs.
 * Every field is public and writable, so values are read at the time of use and any code can
 * change them.
 */
namespace DalviDex
{
    public static class Settings
    {
        public static string AppVersion = "1.7.1.3";

        public static bool IsSteeringPropertyChanged { get; set; }

        public static string CSWRBMWMouseSettings = string.Empty;
        public static string CSWRFormMouseSettings = string.Empty;
        public static string CSWRPorscheMouseSettings = string.Empty;
        public static string CSWRFormV2MouseSettings = string.Empty;
        public static string CSWRUHXMouseSettings = string.Empty;
        public static string PodiumHubMouseSettings = string.Empty;

        public static string CurrentPage = string.Empty;

        // device variants
        public static int Variant_CSPV3 = 0;

        public static int Variant_AnalogPedalsUsb = 0;

        /// <summary>
        /// Variant_PedalsUsbAdapter is the only variant that starts at 1; all the others start at
        /// 0.
        /// </summary>
        public static int Variant_PedalsUsbAdapter = 1;

        public static int Variant_AnalogPedals = 0;
        
        public static int Variant_CSWRFORM = 0;

        public static int Variant_CSWRFORMV2 = 0;
        
        public static int Variant_CSLRMCL = 0;

        public static int Variant_CSLRMCLV1_1 = 0;
        
        public static int Variant_CSLRP1X = 0;
        
        public static int Variant_CSWRUHX = 0;

        public static int Variant_CSLRWRC = 0;

        public static int Variant_CSLRP1 = 0;

        public static int Variant_CSLRUH = 0;

        /// <summary>
        /// The same 1090 that FSWheelTuningMenu uses as its initial SteeringWheelSenAuto.
        /// </summary>
        public static int SenNoTM = 1090;

        public static int StandardSettingsMaxIndex = 2;

        public static int AdvancedSettingsMaxIndex = 5;

        public static int BRGMaximum = 100;

        public static int BRGMinimum = 0;

        /// <summary>
        /// The BLI slider runs from 1 to 101 in steps of 1.
        /// </summary>
        public static int BLIMaximum = 101;

        public static int BLIMinimum = 1;

        public static int BLITickFrequency = 1;

        public static bool IsDeviceStateChanged = false;

        // don't want this to be initialized to false
        // want this to be initialized to null so as to let the View execute the ScreenStateChanged Event and change color
        public static bool? IsSteeringWheelRevStripeEnabled = null;

        public static bool ShowPedals = true;

        public static bool ShowShifter = true;
        
        public static bool DampingOverlayIsExpanded = false;
        
        //////////////////////// UI Limits Settings /////////////////////////////
        
        public static float ClutchMaximum = 65535.0f;
        
        public static float ClutchMinimum = 0.0f;
        
        /// <summary>
        /// Each tick frequency is a tenth of its range, so every slider shows ten divisions: 65535
        /// / 10 = 6553.5 and 256 / 10 = 25.6.
        /// </summary>
        public static float ClutchTickFrequency = 6553.5f;
        
        /// <summary>
        /// The handbrake range is 0 to 256, unlike the 0 to 65535 range of the other inputs.
        /// </summary>
        public static float HandbrakeMaximum = 256.0f;
        
        public static float HandbrakeMinimum = 0.0f;
        
        public static float HandbrakeTickFrequency = 25.6f;
        
        public static float ThrottleMaximum = 65535.0f;
        
        public static float ThrottleMinimum = 0.0f;
        
        public static float ThrottleTickFrequency = 6553.5f;
        
        public static float CombinedPedalsMaximum = 65535.0f;
        
        public static float CombinedPedalsMinimum = 0.0f;
        
        public static float CombinedPedalsTickFrequency = 6553.5f;
        
        public static float ClutchCombinedMaximum = 65535.0f;
        
        public static float ClutchCombinedMinimum = 0.0f;
        
        public static float ClutchCombinedTickFrequency = 6553.5f;
        
        public static float BrakeMaximum = 65535.0f;
        
        public static float BrakeMinimum = 0.0f;
        
        public static float BrakeTickFrequency = 6553.5f;
    }
}
