/*
 * Holds the settings for one display block: an enabled flag, three page indexes, how long a page
 * stays shown, and a set of switches and limit values that decide which race events and which
 * fuel, ERS, oil and tire temperature limits produce a message. All members are public bool or int
 * fields with initializers, and DeepCopy copies them one by one into a new instance.
 */
namespace GameControlService.Features;

public class ITMBaseProfile : IDeepCopy<ITMBaseProfile>
{
    /// <summary>
    /// Each block has its own flag, independent of the one on ITMProfile, and both start true.
    /// </summary>
    public bool IsEnabled = true;

    // It is an index of one of the own pages (display).
    public int PageIDX = -1;

    // Index of favorite page on the own displays
    public int PageFavIDX = -1;
    
    // Index of analysis page on the own display
    public int PageAnalysisIDX = -1;

    // Duration of the page on the display in ms
    public int DisplayDurationInMs = 10000;

    /// <summary>
    /// Show flags without an initializer start false, so a new profile enables none of the event or
    /// limit messages until one is set.
    /// </summary>
    public bool ShowLapChange;
    public bool ShowPositionChange;
    public bool ShowLimitFuel;
    /// <summary>
    /// Defaults to 5 litres, set independently of ShowLimitFuel, which starts false.
    /// </summary>
    public int ShowFuelThresholdInL = 5;
    public bool ShowLimitERS;
    /// <summary>
    /// Defaults to 5 percent.
    /// </summary>
    public int ShowLimitERSPercentage = 5;
    public bool ShowDRSZoneChange;
    public bool ShowDRSActive;
    public bool ShowTCSettingChange;
    public bool ShowABSSettingChange;
    public bool ShowEngineMappingChange;
    public bool ShowLimitUpperOilTemp;
    /// <summary>
    /// Defaults to 30, while every tire temperature threshold below starts at 0.
    /// </summary>
    public int ShowLimitUpperOilThreshold = 30;
    public bool ShowBrakeBiasChange;
    public bool ShowBestLapTimeChange;
    /// <summary>
    /// Eight flag and threshold pairs, a lower and an upper limit for each of FL, FR, RL and RR.
    /// The explicit false equals the bool default, and the thresholds have no initializer, so all
    /// of them start at 0.
    /// </summary>
    public bool ShowLimitLowerFLTireTemp=false;
    public int ShowLimitLowerFLTireTempThreshold;
    public bool ShowLimitLowerFRTireTemp = false;
    public int ShowLimitLowerFRTireTempThreshold;
    public bool ShowLimitLowerRLTireTemp = false;
    public int ShowLimitLowerRLTireTempThreshold;
    public bool ShowLimitLowerRRTireTemp = false;
    public int ShowLimitLowerRRTireTempThreshold;
    public bool ShowLimitUpperFLTireTemp = false;
    public int ShowLimitUpperFLTireTempThreshold;
    public bool ShowLimitUpperFRTireTemp = false;
    public int ShowLimitUpperFRTireTempThreshold;
    public bool ShowLimitUpperRLTireTemp = false;
    public int ShowLimitUpperRLTireTempThreshold;
    public bool ShowLimitUpperRRTireTemp = false;
    public int ShowLimitUpperRRTireTempThreshold;





    /// <summary>
    /// Every field is a bool or int, so copying each one in the initializer gives a fully
    /// independent instance. Any field added to the class must be listed here too, or copies get
    /// its initializer default instead; for example, a PageIDX of 3 would come back as -1 if it
    /// were left out.
    /// </summary>
    public ITMBaseProfile DeepCopy()
    {
        return new ITMBaseProfile
        {
            IsEnabled = IsEnabled,
            
            PageIDX = PageIDX,
            PageFavIDX = PageFavIDX,
            PageAnalysisIDX = PageAnalysisIDX,

            DisplayDurationInMs = DisplayDurationInMs,

            ShowLapChange = ShowLapChange,
            ShowPositionChange = ShowPositionChange,
            ShowLimitFuel = ShowLimitFuel,
            ShowFuelThresholdInL = ShowFuelThresholdInL,
            ShowLimitERS = ShowLimitERS,
            ShowLimitERSPercentage = ShowLimitERSPercentage,
            ShowDRSZoneChange = ShowDRSZoneChange,
            ShowDRSActive = ShowDRSActive,
            ShowTCSettingChange = ShowTCSettingChange,
            ShowABSSettingChange = ShowABSSettingChange,
            ShowEngineMappingChange = ShowEngineMappingChange,
            ShowLimitUpperOilTemp = ShowLimitUpperOilTemp,
            ShowLimitUpperOilThreshold= ShowLimitUpperOilThreshold,
            ShowBrakeBiasChange = ShowBrakeBiasChange,
            ShowBestLapTimeChange = ShowBestLapTimeChange,

            ShowLimitLowerFLTireTemp = ShowLimitLowerFLTireTemp,
            ShowLimitLowerFLTireTempThreshold= ShowLimitLowerFLTireTempThreshold,
            ShowLimitLowerFRTireTemp= ShowLimitLowerFRTireTemp,
            ShowLimitLowerFRTireTempThreshold= ShowLimitLowerFRTireTempThreshold,
            ShowLimitLowerRLTireTemp= ShowLimitLowerRLTireTemp,
            ShowLimitLowerRLTireTempThreshold= ShowLimitLowerRLTireTempThreshold,
            ShowLimitLowerRRTireTemp= ShowLimitLowerRRTireTemp,
            ShowLimitLowerRRTireTempThreshold= ShowLimitLowerRRTireTempThreshold,
            ShowLimitUpperFLTireTemp= ShowLimitUpperFLTireTemp,
            ShowLimitUpperFLTireTempThreshold= ShowLimitUpperFLTireTempThreshold,
            ShowLimitUpperFRTireTemp= ShowLimitUpperFRTireTemp,
            ShowLimitUpperFRTireTempThreshold= ShowLimitUpperFRTireTempThreshold,
            ShowLimitUpperRLTireTemp= ShowLimitUpperRLTireTemp,
            ShowLimitUpperRLTireTempThreshold= ShowLimitUpperRLTireTempThreshold,
            ShowLimitUpperRRTireTemp= ShowLimitUpperRRTireTemp,
            ShowLimitUpperRRTireTempThreshold= ShowLimitUpperRRTireTempThreshold,
            
        };
    }
}
