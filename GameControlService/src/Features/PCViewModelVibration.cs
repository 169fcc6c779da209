/*
 * Keeps the vibration settings tab and the stored vibration profile in step, and decides which
 * pedal connection the tab describes. Edits in the tab flow through OnPropertyChangedViewModel
 * into a complete profile sent to the profile handler, while profile changes come back through
 * PropertyChangedHandler. Wheel and pedal arrival and removal events update private connection
 * flags and copy device names, types and rumble support into the shared tab instance. A pedal can
 * be reported through the wheel or on its own USB link, and the two paths hand over to each other
 * when one side goes away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GameControlService.Features
{
    public class PCViewModelVibration
    {
        public Features.IVelvalioProfileHandler _ProfileHandler; 
        /// <summary>
        /// Captured once at construction; all device and game events write to this shared tab
        /// instance, while UI subscriptions go through the static ItemSettings of the same class.
        /// </summary>
        PCUiUserControlTabVibration                 m_PCUiUserControlTabVibration    = PCUiUserControlTabVibration.Instance;
        private PCGameTelemetryDataJsonShared       m_TelemetryDataJsonShared        = null;
        /// <summary>
        /// Set by the first wheel arrival and cleared by removal; further arrivals while it is true
        /// are ignored.
        /// </summary>
        private bool m_IsWheelArrived       = false;
        /// <summary>
        /// True between a USB pedal arrival and its removal; pedals reported through the wheel
        /// never set it.
        /// </summary>
        private bool m_IsPedalUsbArrived    = false;
        /// <summary>
        /// These two flags record which link currently supplies the pedal fields of the tab;
        /// removing one side switches to the other only when that side supports rumble.
        /// </summary>
        private bool m_IsPedalViaWheelActive      = false;
        private bool m_IsPedalViaUsbActive  = false;

        /// <summary>
        /// Rumble capability of each link, kept separately from the tab fields so a removal handler
        /// can decide whether the remaining device can take over.
        /// </summary>
        private bool m_IsWheelRumbleSupported         = false;
        private bool m_IsPedalRumbleViaWheelSupported = false;
        private bool m_IsPedalRumbleViaUsbSupported   = false;
        private bool m_IsPedalBrakeViaWheelSupported    = false;
        private bool m_IsPedalThrottleViaWheelSupported = false;

        /// <summary>
        /// Pedal types remembered per link so the tab can fall back to the other link's type when
        /// one is removed.
        /// </summary>
        private short m_PedalViaUsbType;
        private short m_PedalViaWheelType;

        private int m_BrakeVibrationStrength;
        private int m_ThrottleVibrationStrength;
        private int m_WheelVibrationStrength;

        private int m_BrakeVibrationSustain;
        private int m_WheelVibrationSustain;



        /// <summary>
        /// Registers for profile changes, then applies the current profile at once, and only
        /// afterwards hooks the tab's controls; because the UI handlers are not yet attached, that
        /// first view update cannot come back as a profile write.
        /// </summary>
        public PCViewModelVibration(IVelvalioProfileHandler profileHandler)
        {
            _ProfileHandler = profileHandler;
            _ProfileHandler.RegisterPropertyChanged(PropertyChangedHandler);
            PropertyChangedHandler(_ProfileHandler.FeaturePropertyGet());
            RegisterForUIChanges();
        }


        /// <summary>
        /// Only stores the shared telemetry object, which stays null until this is called.
        /// </summary>
        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;
        }

        /// <summary>
        /// Profile sets without a vibration part are ignored here.
        /// </summary>
        public void PropertyChangedHandler(Features.FeaturePropertyAggregation Propertys)
        {
            if (Propertys.HasVibration)
            {
                UpdateViewFromSettings(Propertys.VibrationCopyGet);
            }
        }

        public void SetPropertys(VibrationProfile Vibration)
        {
            // All seven constructor arguments are null and only the vibration copy is filled in,
            // so the handler receives a set whose only supplied part is vibration.
            Features.FeaturePropertyAggregation PropSet = new Features.FeaturePropertyAggregation(null, null, null, null, null, null, null);
            PropSet.VibrationCopySet = Vibration;
            _ProfileHandler.FeaturePropertySet(PropSet);
        }

        /// <summary>
        ///  Handler for changes in UI
        /// </summary>
        private void RegisterForUIChanges()
        {
            // One handler per control binding, so a change to any single control triggers a full
            // profile rebuild.
            foreach (KeyValuePair<string, ControlBindingValue> Idx in PCUiUserControlTabVibration.ItemSettings)
            {
                Idx.Value.PropertyChanged += OnPropertyChangedViewModel;
            }
        }

        /// <summary>
        /// While true, control changes are not pushed to the profile handler, so writing settings
        /// into the view does not echo them back as a new profile.
        /// </summary>
        bool _IsUpdatingView = false;
        private void OnPropertyChangedViewModel(object sender, PropertyChangedEventArgs e)
        {
            if (!_IsUpdatingView)
            {
                // The whole profile is read from every control rather than patched with the
                // changed one, so each edit sends a complete VibrationProfile.
                VibrationProfile VibSet = PCViewModelVibrationConverter.VibrationProfileFromContainer(PCUiUserControlTabVibration.ItemSettings);
                SetPropertys(VibSet);
            }
        }

        private void UpdateViewFromSettings(VibrationProfile Profile)
        {
            _IsUpdatingView = true;
            _IsUpdatingView = false;
        }

        public void ResetWheelSettings()
        {
            // Returns without change when no vibration profile exists; otherwise only the steering
            // wheel part is replaced by a freshly constructed default, and the brake and throttle
            // parts are sent back as they were.
            VibrationProfile VibSet = _ProfileHandler.FeaturePropertyGet().VibrationCopyGet;
            if (VibSet == null)
                return;
            VibSet.SWProfile = new VibrationSWProfile();
            SetPropertys(VibSet);
        }

        public void ResetBrakeSettings()
        {
            // Same pattern as ResetWheelSettings, replacing only the brake part.
            VibrationProfile VibSet = _ProfileHandler.FeaturePropertyGet().VibrationCopyGet;
            if (VibSet == null)
                return;
            VibSet.BrakeProfile = new VibrationBrakeProfile();
            SetPropertys(VibSet);
        }

        public void ResetThrottleSettings()
        {
            // Same pattern, replacing only the throttle part.
            VibrationProfile VibSet = _ProfileHandler.FeaturePropertyGet().VibrationCopyGet;
            if (VibSet == null)
                return;
            VibSet.ThrottleProfile = new VibrationThrottleProfile();
            SetPropertys(VibSet);
        }
     
        public void Uninitialize()
        {

        }

        /** Event Notifications **/
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
            if (m_IsWheelArrived)
                return;

            m_IsWheelArrived = true;

            // The alternative rim type is derived from both the rim type and the wheel module type
            // and is used here only to pick the display name.
            short RimAlternativeType            = PCUtilDevice.WheelRimAlternativeTypeGet(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);
            m_PCUiUserControlTabVibration.DeviceSteeringWheelType                   = DeviceWheel.Properties.SteeringWheelType;
            m_PCUiUserControlTabVibration.DeviceSteeringWheelName                   = PCUtilDevice.WheelRimNameGet(DeviceWheel.Properties.SteeringWheelType, RimAlternativeType);
            m_PCUiUserControlTabVibration.DeviceSteeringWheelSupported              = DeviceWheel.Properties.IsWheelRumbleSupported;

            m_PedalViaWheelType                                                     = DeviceWheel.Properties.WheelPedalType;
            // The wheel's pedal data replaces the tab's pedal fields only when no USB pedal is
            // active and the wheel reports a known pedal type.
            if (!m_IsPedalViaUsbActive &&
                m_PedalViaWheelType != GameControlDll.PEDAL_TYPE.UNINITIALIZED &&
                m_PedalViaWheelType != GameControlDll.PEDAL_TYPE.UNKNOWN)
            {
                m_IsPedalViaWheelActive = DeviceWheel.Properties.IsPedalRumbleBrakeSupported || DeviceWheel.Properties.IsPedalRumbleThrottleSupported;
                m_PCUiUserControlTabVibration.DevicePedalType                           = DeviceWheel.Properties.WheelPedalType;
                m_PCUiUserControlTabVibration.DevicePedalName                           = PCUtilDevice.PedalsNameGet(DeviceWheel.Properties.WheelPedalType);
                m_PCUiUserControlTabVibration.DevicePedalBrakeSupported                 = DeviceWheel.Properties.IsPedalRumbleBrakeSupported;
                m_PCUiUserControlTabVibration.DevicePedalThrottleSupported              = DeviceWheel.Properties.IsPedalRumbleThrottleSupported;
            }

            m_IsWheelRumbleSupported            = DeviceWheel.Properties.IsWheelRumbleSupported;
            // Either brake or throttle rumble on the wheel counts as pedal rumble via the wheel;
            // EventPedalRemoved checks this before handing the pedal back to the wheel link.
            m_IsPedalRumbleViaWheelSupported    = DeviceWheel.Properties.IsPedalRumbleThrottleSupported || DeviceWheel.Properties.IsPedalRumbleBrakeSupported;
            m_IsPedalBrakeViaWheelSupported     = DeviceWheel.Properties.IsPedalRumbleBrakeSupported;
            m_IsPedalThrottleViaWheelSupported  = DeviceWheel.Properties.IsPedalRumbleThrottleSupported;

        }
        public void EventWheelRemoved()
        {
            // The via-wheel pedal path goes inactive with the wheel, whether or not a USB pedal is
            // present.
            m_IsWheelArrived                                        = false;
            m_IsPedalViaWheelActive                                 = false;
            m_IsPedalRumbleViaWheelSupported                        = false;
            m_IsPedalBrakeViaWheelSupported                         = false;
            m_IsPedalThrottleViaWheelSupported                      = false;
            m_IsWheelRumbleSupported                                = false;
            
            m_PCUiUserControlTabVibration.DeviceSteeringWheelType                  = GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;
            m_PCUiUserControlTabVibration.DeviceSteeringWheelSupported             = false;
            m_PCUiUserControlTabVibration.DeviceSteeringWheelName                  = "Not Available";

            // Falls back to the USB pedal's type when one has arrived, leaving the brake and
            // throttle support fields as they are; otherwise the type becomes UNKNOWN and both
            // support fields are cleared.
            if (m_IsPedalUsbArrived)
            {
                m_PCUiUserControlTabVibration.DevicePedalType                      = m_PedalViaUsbType;
            }
            else
            {
                m_PCUiUserControlTabVibration.DevicePedalType                      = GameControlDll.PEDAL_TYPE.UNKNOWN;
                m_PCUiUserControlTabVibration.DevicePedalBrakeSupported            = false;
                m_PCUiUserControlTabVibration.DevicePedalThrottleSupported         = false;
            }

            // The name is recomputed from whichever pedal type was just chosen, for example
            // UNKNOWN when neither link has a pedal.
            m_PCUiUserControlTabVibration.DevicePedalName                           = PCUtilDevice.PedalsNameGet(m_PCUiUserControlTabVibration.DevicePedalType);
            
            // The USB link becomes the active pedal source only if it can rumble.
            if (m_IsPedalRumbleViaUsbSupported)
            {
                m_IsPedalViaUsbActive                                               = true;
            }
        }

        public void EventPedalArrived(ZalmevanDevice DevicePedal, bool IsViaWheel)
        {
            // Pedals reported through the wheel are handled by EventWheelArrived, and a second USB
            // arrival before EventPedalRemoved is ignored.
            if (IsViaWheel)
                return;

            if (m_IsPedalUsbArrived)
                return;


            // The cast throws InvalidCastException if the device is not an ZalmevanDevicePedal.
            ZalmevanDevicePedal Ped = (ZalmevanDevicePedal)DevicePedal;
            m_IsPedalUsbArrived                 = true;
            m_PedalViaUsbType                   = Ped.Properties.PedalType;
            // USB rumble counts as supported only when the device exposes a non-zero rumble
            // interface pointer.
            m_IsPedalRumbleViaUsbSupported      = (Ped.RumblePedalViaUsbInterface != IntPtr.Zero);

            // The tab switches to the USB pedal only when it can rumble and the via-wheel path is
            // not active; otherwise the arrival is recorded but the tab keeps its current pedal
            // fields.
            if (m_IsPedalRumbleViaUsbSupported && 
                m_IsPedalViaWheelActive==false)
            {
                m_IsPedalViaUsbActive                                           = true;
                m_PCUiUserControlTabVibration.DevicePedalType                   = m_PedalViaUsbType;
                m_PCUiUserControlTabVibration.DevicePedalName                   = PCUtilDevice.PedalsNameGet(m_PedalViaUsbType);
                m_PCUiUserControlTabVibration.DevicePedalBrakeSupported         = Ped.Properties.IsPedalRumbleBrakeSupported;
                m_PCUiUserControlTabVibration.DevicePedalThrottleSupported      = Ped.Properties.IsPedalRumbleThrottleSupported;
            }
        }

        public void EventPedalRemoved()
        {
            m_IsPedalUsbArrived                                         = false;
            m_IsPedalViaUsbActive                                       = false;
            m_IsPedalRumbleViaUsbSupported                              = false;

            // Pedal type falls back to the type the wheel reported, or to UNKNOWN with no wheel;
            // brake and throttle support follow what the wheel's pedal reported, and are cleared
            // with no wheel.
            if (m_IsWheelArrived)
            {
                m_PCUiUserControlTabVibration.DevicePedalType           = m_PedalViaWheelType;
            }
            else
            {
                m_PCUiUserControlTabVibration.DevicePedalType           = GameControlDll.PEDAL_TYPE.UNKNOWN;
            }

            m_PCUiUserControlTabVibration.DevicePedalName               = PCUtilDevice.PedalsNameGet(m_PCUiUserControlTabVibration.DevicePedalType);
            m_PCUiUserControlTabVibration.DevicePedalBrakeSupported     = m_IsPedalBrakeViaWheelSupported;
            m_PCUiUserControlTabVibration.DevicePedalThrottleSupported  = m_IsPedalThrottleViaWheelSupported;

            // Hands the pedal role to the wheel link when the wheel reported brake or throttle
            // rumble.
            if (m_IsPedalRumbleViaWheelSupported)
            {
                m_IsPedalViaWheelActive                                 = true;
            }
        }

        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
            // Rebuilds the tab's settings for the detected game's ids; EventGameRemoved calls the
            // same builder with -1 for both.
            m_PCUiUserControlTabVibration.VibrationSettingsBuild(MajorId, MinorId);
            m_PCUiUserControlTabVibration.GameSupportType = GameSupportType;
        }

        public void EventGameRemoved()
        {
            m_PCUiUserControlTabVibration.VibrationSettingsBuild(-1, -1);
        }

  

        public void EventTelemetryDataReady()
        {

        }

        public void EventTelemetryDataStopped()
        {

        }
    }
}
