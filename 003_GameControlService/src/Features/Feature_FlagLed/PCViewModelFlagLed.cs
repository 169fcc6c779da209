/*
 * Connects the flag LED settings to the profile handler, in the style of the other view models:
 * profile changes from the handler are converted into the LED tab's flag container
 * (PCUiUserControlTabLed.ViewModelFlagLeds' ItemSettings) for the detected game, and a profile
 * set from the app goes to the handler, which hands it to the flag LED controller.
 */
namespace GameControlService.Features.Feature_FlagLed
{
    public class PCViewModelFlagLed
    {
        public IVelvalioProfileHandler _ProfileHandler;

        /// <summary>The flag controls shown on the LED tab, one per flag or status item.</summary>
        public PCLedControlBindingValueContainer ItemSettings = new PCLedControlBindingValueContainer("LedFlags");

        bool m_IsWheelArrived = false;

        public PCViewModelFlagLed(IVelvalioProfileHandler profileHandler)
        {
            _ProfileHandler = profileHandler;
            _ProfileHandler.RegisterPropertyChanged(PropertyChangedHandler);
            PropertyChangedHandler(_ProfileHandler.FeaturePropertyGet());
        }

        public void PropertyChangedHandler(FeaturePropertyAggregation Propertys)
        {
            // Aggregations without flag LED data are ignored.
            if (Propertys.HasFlagLed)
            {
                UpdateViewFromSettings(Propertys.FlagLedCopyGet);
            }
        }

        public void UpdateViewFromSettings(FlagLedsProfile Profile)
        {
            BehaviorPropertyFlagLedLEDMVMConverter.GetControlBindingContainer(ItemSettings, Profile);
        }

        /// <summary>Sends the profile to the handler as the flag LED part of an otherwise empty aggregation.</summary>
        public void SetPropertyFlagLedController(FlagLedsProfile Profile)
        {
            FeaturePropertyAggregation SendProperty = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            SendProperty.FlagLedCopySet = Profile;
            _ProfileHandler.FeaturePropertySet(SendProperty);
        }

        /// <summary>Tags the current profile with the game and rebuilds the controls for that game's telemetry.</summary>
        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
            FlagLedsProfile Profile = _ProfileHandler.FeaturePropertyGet().FlagLedCopyGet;
            if (Profile != null)
            {
                Profile.SetGameId(MajorId, MinorId);
                UpdateViewFromSettings(Profile);
            }
        }

        public void EventGameRemoved()
        {
            FlagLedsProfile Profile = _ProfileHandler.FeaturePropertyGet().FlagLedCopyGet;
            if (Profile != null)
            {
                Profile.SetGameId(-1, -1);
                UpdateViewFromSettings(Profile);
            }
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
