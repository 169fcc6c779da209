/*
 * Connects the dynamic force-feedback settings screen to the profile handler in both directions.
 * Profile changes from the handler are written into the screen's item settings. Edits on the
 * screen are read back into a new profile and sent to the handler. The _IsUpdatingView flag breaks
 * the loop between these two paths. Wheel and game events only change what the screen shows.
 */
using GameControlService;
using GameControlService.Features;
using LogHelper;

namespace GameControlService.Features
{
    public class PCViewModelFFB
	{
		public IVelvalioProfileHandler _ProfileHandler;

		bool m_IsWheelArrived = false;
		PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
		PCUiUserControlTabDynamicFfbMenu m_PCUiUserControlTabDynamicFfbMenu = PCUiUserControlTabDynamicFfbMenu.Instance;
		PCUiUserControlFlyoutSettings m_PCUiUserControlFlyoutSettings = PCUiUserControlFlyoutSettings.Instance;
		bool _IsUpdatingView = false;

		public PCViewModelFFB(IVelvalioProfileHandler profileHandler)
		{
			_ProfileHandler = profileHandler;
			// The handler is registered and the current properties are pushed into the view before
			// UI changes are subscribed, so the initial fill is never sent back as a user edit.
			_ProfileHandler.RegisterPropertyChanged(PropertyChangedHandler);
			PropertyChangedHandler(_ProfileHandler.FeaturePropertyGet());
			RegisterForUIChanges();
		}

		private void RegisterForUIChanges()
		{
			foreach (var Item in PCUiUserControlTabDynamicFfbMenu.ItemSettings)
			{
				Item.Value.PropertyChanged += OnPropertyChangedViewModel;
			}
		}

		public void Reset()
		{
			var Profile = new FeaturePropertyDynamicFFB();
			// Sends a default profile along the same path as a user edit.
			SetPropertys(Profile);
		}

		public void OnPropertyChangedViewModel(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!_IsUpdatingView)
			{
				// The whole profile is rebuilt from every item setting, not just the one that
				// changed.
				FeaturePropertyDynamicFFB Profile = PCViewModelFFBConverter.FFBProfileFromContainer(PCUiUserControlTabDynamicFfbMenu.ItemSettings);
				SetPropertys(Profile);
			}
		}

		public void PropertyChangedHandler(FeaturePropertyAggregation Propertys)
		{
			// Aggregations without dynamic FFB data are ignored.
			if (Propertys.HasDynamicFFB)
			{
				UpdateViewFromSettings(Propertys.DynamicFFBCopyGet);
			}
		}

		public void UpdateViewFromSettings(FeaturePropertyDynamicFFB Profile)
		{
			// While the flag is set, change events raised by filling the items are not sent back
			// to the handler.
			_IsUpdatingView = true;
			PCViewModelFFBConverter.FFBViewModelGet(Profile, ref PCUiUserControlTabDynamicFfbMenu.ItemSettings);
			_IsUpdatingView = false;
		}

		public void SetPropertys(FeaturePropertyDynamicFFB Profile)
		{
			// Only the dynamic FFB part is filled; every other part is null.
			FeaturePropertyAggregation SendProperty = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
			SendProperty.DynamicFFBCopySet = Profile;

            _ProfileHandler.FeaturePropertySet(SendProperty);
		}

		public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
		{
			// Uninitialize removes this same handler, so each Initialize needs a matching
			// Uninitialize to avoid duplicate subscriptions.
			m_PCUiUserControlFlyoutSettings.UnitChanged += m_PCUiUserControlTabDynamicFfbMenu.SpeedUnitSetAndUpdate;
			m_TelemetryDataJsonShared = TelemetryDataJsonShared;
		}

		public void Uninitialize()
		{
			m_PCUiUserControlFlyoutSettings.UnitChanged -= m_PCUiUserControlTabDynamicFfbMenu.SpeedUnitSetAndUpdate;
		}

		public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
		{
			m_IsWheelArrived = true;
			m_PCUiUserControlTabDynamicFfbMenu.IsDeviceDetected = true;
			
		}

		public void EventWheelRemoved()
		{
			m_IsWheelArrived = false;
			// Removing the wheel resets the device fields shown on the menu.
			m_PCUiUserControlTabDynamicFfbMenu.DeviceName = "Not Available";
			m_PCUiUserControlTabDynamicFfbMenu.IsDeviceDetected = false;
			m_PCUiUserControlTabDynamicFfbMenu.IsTransducerSupported = false;
        }

		public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
		{
			m_PCUiUserControlTabDynamicFfbMenu.GameSupportType = GameSupportType;
		}

		public void EventGameRemoved()
		{
			// -1 marks that no game is detected.
			m_PCUiUserControlTabDynamicFfbMenu.GameSupportType = -1;
		}

		public void EventTelemetryDataReady()
		{
		}

		public void EventTelemetryDataStopped()
		{
		}

		void PrivateDamperSet()
		{

		}

	}
}
