/*
 * Connects the 3-digit display LED settings to the profile handler, in the style of the other
 * view models: profile changes from the handler are written into the LED tab's display container
 * (PCUiUserControlTabLed.ItemSettingsDisplayLed) for the detected game, and a profile set from
 * the app goes to the handler, which hands it to the display controller. A detected game rebuilds
 * the container for that game; Initialize, Uninitialize, game removal and the wheel events are
 * kept for their callers but do nothing.
 */
using GameControlService.Features.Feature_RevLed;

namespace GameControlService.Features.Feature_DisplayLed
{
    public class PCViewModelDisplayLed
    {
        public IVelvalioProfileHandler _ProfileHandler;

        public PCViewModelDisplayLed(IVelvalioProfileHandler profileHandler)
        {
            _ProfileHandler = profileHandler;
            _ProfileHandler.RegisterPropertyChanged(PropertyChangedHandler);
            PropertyChangedHandler(_ProfileHandler.FeaturePropertyGet());
        }

        public void PropertyChangedHandler(FeaturePropertyAggregation Propertys)
        {
            // Aggregations without display LED data are ignored.
            if (Propertys.HasDisplayLed)
            {
                UpdateViewFromSettings(Propertys.DisplayLedCopyGet);
            }
        }

        public void UpdateViewFromSettings(DisplayLedProfile Profile)
        {
            PCViewModelDisplayLEDModelConverter.GetControBindingContainer2(PCUiUserControlTabLed.ItemSettingsDisplayLed, Profile, 0);
        }

        /// <summary>Sends the profile to the handler as the display LED part of an otherwise empty aggregation.</summary>
        public void SetPropertyDisplayLedController(DisplayLedProfile Profile)
        {
            FeaturePropertyAggregation SendProperty = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            SendProperty.DisplayLedCopySet = Profile;
            _ProfileHandler.FeaturePropertySet(SendProperty);
        }

        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
        }

        public void Uninitialize()
        {
        }

        /// <summary>Tags the current profile with the game and rebuilds the view for that game's telemetry.</summary>
        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
            DisplayLedProfile Profile = _ProfileHandler.FeaturePropertyGet().DisplayLedCopyGet;
            if (Profile != null)
            {
                Profile.SetGameId(MajorId, MinorId);
                UpdateViewFromSettings(Profile);
            }
        }

        public void EventGameRemoved()
        {
        }

        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
        }

        public void EventWheelRemoved()
        {
        }
    }
}
