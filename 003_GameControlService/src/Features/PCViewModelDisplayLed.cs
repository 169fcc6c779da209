/*
 * Connects the 3-digit display LED settings to the profile handler, in the style of the other
 * view models: profile changes from the handler are written into the LED tab's display container
 * (PCUiUserControlTabLed.ItemSettingsDisplayLed) for the detected game, and a profile set from
 * the app goes to the handler, which hands it to the display controller. Wheel and game events
 * keep the game ids and what the wheel offers.
 */
using GameControlService.Features.Feature_RevLed;

namespace GameControlService.Features.Feature_DisplayLed
{
    public class PCViewModelDisplayLed
    {
        public IVelvalioProfileHandler _ProfileHandler;

        PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        bool m_IsWheelArrived = false;
        int m_MajorId = -1;
        int m_MinorId = -1;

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
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;
        }

        public void Uninitialize()
        {
            m_TelemetryDataJsonShared = null;
        }

        /// <summary>Tags the current profile with the game and rebuilds the view for that game's telemetry.</summary>
        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
            m_MajorId = MajorId;
            m_MinorId = MinorId;
            DisplayLedProfile Profile = _ProfileHandler.FeaturePropertyGet().DisplayLedCopyGet;
            if (Profile != null)
            {
                Profile.SetGameId(MajorId, MinorId);
                UpdateViewFromSettings(Profile);
            }
        }

        public void EventGameRemoved()
        {
            m_MajorId = -1;
            m_MinorId = -1;
        }

        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
            m_IsWheelArrived = true;
        }

        public void EventWheelRemoved()
        {
            m_IsWheelArrived = false;
        }
    }
}
