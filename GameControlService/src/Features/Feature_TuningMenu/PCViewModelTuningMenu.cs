/*
 * Keeps the tuning settings screen and the wheel in step through one swappable tuning-menu
 * adapter, which is only touched under _DeviceLocker. Wheel arrival and removal events cache the
 * wheel properties, choose which base, rim and pedal controls are shown, start the dispatcher
 * thread and read device values into the shared ItemSettings container. Dispatcher events later
 * refresh either the whole menu or just torque mode, FFS, CBP and maximum torque. UI commands and
 * the web methods work the other way, turning ItemSettings or a FeaturePropertyTuningMenu into
 * adapter writes, mode toggles and setup page changes. The m_bWheelRemoved flag stops reads and
 * writes once the base is gone or the service is exiting.
 */
using System;
using System.Linq;

namespace GameControlService.Features.Feature_TuningMenu
{
    /// <summary>
    /// Viewmodel implementation for Tab Tuning
    /// </summary>
    public class PCViewModelTuningMenu
    {
        #region Public

        /// <summary>
        /// Wires the dispatcher's two refresh events to the full and the partial UI refresh, and
        /// binds each tuning control's command by its settings key. Both event handlers are
        /// detached again in PrivateTuningMenuEventThreadExit.
        /// </summary>
        public PCViewModelTuningMenu(DeviceEventDispatcherThread ThreadSdkEventHandler)
        {
            m_ThreadSdkEventHandler = ThreadSdkEventHandler;

            // Assign handlers for thread driven updates.
            m_ThreadSdkEventHandler.UpdateUiTuningMenu += new DelegateSdkEventDataArrival(PrivateUiTuningMenuInitialize);
            m_ThreadSdkEventHandler.UpdateDeviceSettingsChanged += new DelegateSdkEventDataArrival(DeviceSettingsChanged);

            // Initialize PCUiCommand handlers for Tab controls. 
            PCUiUserControlTabTuningMenu.ItemSettings["InStandardMode"].Command = new PCUiCommandRelay((param => PrivateToggleMode(param)));
            PCUiUserControlTabTuningMenu.ItemSettings["SETUPIDX"].Command = new PCUiCommandRelay((param => PrivateSetupChanged(param)));
            // SEN, MPS and APM all end in PrivateDataSet, which writes the whole settings
            // container; MPS and APM skip the write when their parameter is null.
            PCUiUserControlTabTuningMenu.ItemSettings["SEN"].Command = new PCUiCommandRelay(param => PrivateDataSet());
            PCUiUserControlTabTuningMenu.ItemSettings["MPS"].Command = new PCUiCommandRelay((param => PrivateMpsSet(param)));
            PCUiUserControlTabTuningMenu.ItemSettings["APM"].Command = new PCUiCommandRelay((param => PrivateApmSet(param)));
            // CBP is written on its own through SetCBP instead of with the full data set.
            PCUiUserControlTabTuningMenu.ItemSettings["CBP"].Command = new PCUiCommandRelay((param => PrivateCbpSet()));
        }
        /// <summary>
        /// Swapping the adapter under the same lock as every adapter call means a call that is
        /// already running finishes on the old adapter before the new one is used.
        /// </summary>
        public void SetTuningMenuDevice(IDeviceAdapterTuningMenu IDevice)
        {
            lock (_DeviceLocker)
            {
                _TMDeviceAdapter = IDevice;
            }
        }

        /// <summary>
        /// Delegate request to set TuningMenu data.
        /// Used by web API.
        /// </summary>
        /// <param name="TuningMenu"></param>
        public void TuningMenuDataSet(FeaturePropertyTuningMenu TuningMenu)
        {
            lock (_DeviceLocker)
            {
                // Reads first so that, for a TuningMenuAdapterCPP, the screen and adapter data are
                // refreshed from the device before the incoming values are written. The Monitor
                // lock is re-entrant, so the nested lock inside TuningMenuDataGet does not
                // deadlock.
                TuningMenuDataGet();
                _TMDeviceAdapter.TuningMenuDataSet(TuningMenu);

                // The mode is compared with the screen's flag, not with the written data, and is
                // switched through the toggle call. For example, if the screen shows standard mode
                // and the request says false, PrivateToggleMode(false) runs and toggles the device
                // once.
                if (m_PCUiUserControlTabTuningMenu.IsInStandardMode != TuningMenu.IsInStandardMode)
                {
                    PrivateToggleMode(TuningMenu.IsInStandardMode);
                }
            }
        }

        /// <summary>
        /// Delegate request to get TuningMenu data.
        /// Used by web API.
        /// </summary>
        /// <returns>Device TuningMenu data</returns>
        public FeaturePropertyTuningMenu TuningMenuDataGet()
        {
            FeaturePropertyTuningMenu retVal;
            lock (_DeviceLocker)
            {
                // Only the TuningMenuAdapterCPP adapter triggers the full UI refresh. That refresh
                // also runs the Aquire calls, so the value returned below is fresh from the device
                // rather than the adapter's last cached copy.
                if (_TMDeviceAdapter is TuningMenuAdapterCPP)
                {
                    PrivateUiTuningMenuInitialize();
                }
                retVal = _TMDeviceAdapter.TuningMenuDataGet();
            }

            // DeepCopy runs outside the lock on the object the adapter returned.
            return retVal.DeepCopy();
        }

        /// <summary>
        /// Releases tuning menu resources during app shutdown. 
        /// </summary>
        public void RequestExit()
        {
            // Handlers are detached first so no dispatcher refresh reaches m_TuningMenu2 after it
            // is released.
            PrivateTuningMenuEventThreadExit();
            m_TuningMenu2.Release();

            // Setting the removed flag makes later PrivateDataSet, PrivateSetupChanged and UI
            // initialization calls return early.
            m_bWheelRemoved = true;
        }

        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel, bool bRimChangedOnly)
        {
            // If the DeviceWheel is not supported by the Tuning Menu, we should return before trying to use the pointer.
            // The view should display a message regarding TM not being supported for the device.
            if (IntPtr.Zero == DeviceWheel.TuningMenuInterface)
            {
                // The early return happens before any screen flag is touched, so the screen keeps
                // the state it had before this event.
                return;
            }

            m_PCUiUserControlTabTuningMenu.DeviceName = PCUtilDevice.WheelBaseNameGet(DeviceWheel.Properties.BaseType, DeviceWheel.Properties.WheelType);
            m_PCUiUserControlTabTuningMenu.BaseType = DeviceWheel.Properties.BaseType;
            m_PCUiUserControlTabTuningMenu.HasSteeringWheel = (DeviceWheel.Properties.SteeringWheelType != GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED) && (DeviceWheel.Properties.SteeringWheelType != GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN);
            m_PCUiUserControlTabTuningMenu.DeviceSupported = DeviceWheel.Properties.IsTuningMenuSupported;
            // Rotary APM is offered only for these four rim types; HasNoRotaryApm is always set as
            // its inverse so the view can bind to either flag.
            m_PCUiUserControlTabTuningMenu.HasRotaryApm = (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2) || (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1) || (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL) || (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3);
            m_PCUiUserControlTabTuningMenu.HasNoRotaryApm = !m_PCUiUserControlTabTuningMenu.HasRotaryApm;
            m_PCUiUserControlTabTuningMenu.IsPDDBase = (DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1 || DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 || DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD2);
            m_PCUiUserControlTabTuningMenu.IsCSDDBase = (DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDD || DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDDPlus);
            // This value can still be overridden to true by IsBLIAvailableCheck, which runs later
            // through PrivateExpanderRimAndPedalVisibilitySet for the listed rims.
            m_PCUiUserControlTabTuningMenu.SHOSettingEnabled = PCUtilDevice.IsSteeringRumbleSupported(DeviceWheel.Properties.SteeringWheelType);
            m_PCUiUserControlTabTuningMenu.hasBIL = (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY);
            m_PCUiUserControlTabTuningMenu.hasROT = (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY);
            m_PCUiUserControlTabTuningMenu.IsGTSWX = (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.GTSWX);

            // The wheel is handed to m_TuningMenu2 on both the rim-only path and the full arrival
            // path.
            m_TuningMenu2.DeviceWheelSet(DeviceWheel);

            // On a rim-only change the base is still attached, so the cached properties, rotation
            // limit, auto-setup flag and dispatcher thread are left as they are. Only the rim and
            // pedal controls are redone and the values re-read.
            if (bRimChangedOnly)
            {
                PrivateExpanderRimAndPedalVisibilitySet(DeviceWheel.Properties);

                if (!PrivateUiTuningMenuInitialize())
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCDeviceWheelTuningMenu::Run | PrivateUiTuningMenuInitialize() Failed!");
                }
                return;
            }

            // The flag must be cleared before PrivateUiTuningMenuInitialize runs, because that
            // method returns false while the wheel is marked removed.
            m_bWheelRemoved = false;
            m_DeviceWheelProperties = DeviceWheel.Properties;
            // The limit is computed from the newly cached properties, so the assignment on the
            // line above must come first.
            m_PCUiUserControlTabTuningMenu.SteeringWheelRotationMax = PrivateSteeringWheelRotationMaxGet(m_DeviceWheelProperties.BaseType, m_DeviceWheelProperties.WheelType, m_DeviceWheelProperties.IsBaseDDCompV25Enabled);

            lock (_DeviceLocker)
            {
                m_PCUiUserControlTabTuningMenu.IsAutoSetupAvailable = _TMDeviceAdapter.IsAutoSetupAvailable();
            }
            PrivateExpanderRimAndPedalVisibilitySet(DeviceWheel.Properties);

            // The dispatcher thread is started only once; later arrivals find it running and reuse
            // it.
            if (!m_ThreadSdkEventHandler.IsRunning())
            {
                m_ThreadSdkEventHandler.Start();
            }

            if (!PrivateUiTuningMenuInitialize())
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCDeviceWheelTuningMenu::Run | PrivateUiTuningMenuInitialize() Failed!");
            }
        }


        /// <summary>
        /// Event callback for wheel/peripheral removal
        /// </summary>
        /// <param name="bRimChangedOnly"></param>
        public void EventWheelRemoved(bool bRimChangedOnly)
        {
            // To avoid flickering of Expanders and controls.
            m_PCUiUserControlTabTuningMenu.HasSteeringWheel = false;
            m_PCUiUserControlTabTuningMenu.hasMultiPositionSwitch = false;
            m_PCUiUserControlTabTuningMenu.hasOldMultiPositionSwitch = false;
            m_PCUiUserControlTabTuningMenu.hasAdvancePaddleModule = false;
            m_PCUiUserControlTabTuningMenu.IsPedalSupported = false;
            m_PCUiUserControlTabTuningMenu.SHOSettingEnabled = false;
            m_PCUiUserControlTabTuningMenu.hasBIL = false;
            m_PCUiUserControlTabTuningMenu.hasROT = false;

            // A rim-only removal keeps the base state, the removed flag and the cached properties,
            // so settings writes still reach the base.
            if (bRimChangedOnly)
            {
                return;
            }

            m_bWheelRemoved = true;
            m_PCUiUserControlTabTuningMenu.BaseType = 0;
            m_PCUiUserControlTabTuningMenu.HasSteeringWheel = false;
            m_PCUiUserControlTabTuningMenu.DeviceName = PCUtilDevice.WheelBaseNameGet(0, 0);
            m_PCUiUserControlTabTuningMenu.DeviceSupported = false;

            // A fresh properties object reads as an unknown wheel, so torque output and FFS
            // handling treat the rim as absent until the next full arrival.
            m_DeviceWheelProperties = new ZalmevanDeviceWheelProperties();  //Resetting this variable when wheelbase is removed, will ensure that we get fresh data after reconnection.
        }

        public void EventProfileChanged()
        {
        }
        /// <summary>
        /// Reads the device CBP under the lock and copies it into the CBP setting only when it is
        /// zero or more.
        /// </summary>
        public void CbpUpdate()
        {
            int CBP = 0;
            lock (_DeviceLocker)
            {
                CBP = _TMDeviceAdapter.TuningMenuDataGet().CBP;
            }
            if (CBP >= 0)
            {
                PCUiUserControlTabTuningMenu.ItemSettings["CBP"].IntValue = CBP;
            }
        }

        /// <summary>
        /// Callback when the Torque Mode is updated, notifies the UI to update accordingly
        /// </summary>
        /// <param name="BaseType">Base type</param>
        /// <param name="SteeringWheelType">SteeringWheelType</param>
        public void TorqueModeUpdate(short BaseType, short SteeringWheelType)
        {
            // Only the three PDD base types go through the torque-mode rules below; for other
            // bases the call changes nothing.
            if(BaseType != GameControlDll.BASE_TYPE.PDD1 && BaseType != GameControlDll.BASE_TYPE.PDD2 && BaseType != GameControlDll.BASE_TYPE.PDD1_PS4)
            {
                return;
            }

            int Mode;
            FeaturePropertyTuningMenu TuningMenuDataGet;
            lock (_DeviceLocker)
            {
                TuningMenuDataGet = _TMDeviceAdapter.TuningMenuDataGet();
                Mode = _TMDeviceAdapter.TorqueModeGet();
                // The return value of MaximumTorqueGet is not used here.
                _TMDeviceAdapter.MaximumTorqueGet();
            }

            // Torque mode value 15 is what every method here treats as high torque mode.
            m_PCUiUserControlTabTuningMenu.IsOnHighTorqueMode = (Mode == 15);

            // Without a known rim, FFS shows 0 whatever the torque mode is.
            if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED || SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN)
            {
                PCUiUserControlTabTuningMenu.ItemSettings["FFS"].IntValue = 0;
                return;
            }

            //If High Torque mode exists then update FFS based on it, else initialize to 0.
            if (Mode != 15)
            {
                PCUiUserControlTabTuningMenu.ItemSettings["FFS"].IntValue = 0;
                return;
            }

            // Reached only for a PDD base with a known rim in mode 15. For example, PDD2 with a
            // known rim, mode 15 and device FFS 80 shows 80; the same case in any other mode shows
            // 0.
            int FFS = TuningMenuDataGet.FFS;
            PCUiUserControlTabTuningMenu.ItemSettings["FFS"].IntValue = FFS;
        }

        /// <summary>
        /// Sets the Expander visibilty and ItemSetting boolean values for BLI, ROT, CSP4 and Pedal.
        /// </summary>
        /// <param name="DeviceWheelProperties">Device Wheel settings</param>
        public void PrivateExpanderRimAndPedalVisibilitySet(ZalmevanDeviceWheelProperties DeviceWheelProperties)
        {
            // Every flag is recomputed from the properties passed in, so a rim or pedal change
            // gets the same treatment as a full arrival.
            m_PCUiUserControlTabTuningMenu.hasOldMultiPositionSwitch = PCUtilDevice.HasOldMultiPositionSwitch(DeviceWheelProperties.SteeringWheelType);
            m_PCUiUserControlTabTuningMenu.hasMultiPositionSwitch = PCUtilDevice.HasMultiPositionSwitch(DeviceWheelProperties.SteeringWheelType, DeviceWheelProperties.WheelModuleType);
            m_PCUiUserControlTabTuningMenu.hasAdvancePaddleModule = PCUtilDevice.HasAdvancePaddleModule(DeviceWheelProperties.SteeringWheelType, DeviceWheelProperties.IsWheelRimAdvancedPaddleConnected);
            m_PCUiUserControlTabTuningMenu.IsPedalSupported = PCUtilDevice.IsPedalSupportedInTuningMenu(DeviceWheelProperties.WheelPedalType);
            // IsBLIAvailableCheck also sets SHOSettingEnabled to true for some rims, so it has to
            // run after the rumble flag is set in EventWheelArrived.
            m_PCUiUserControlTabTuningMenu.IsBLIAvailable = IsBLIAvailableCheck(DeviceWheelProperties);
            m_PCUiUserControlTabTuningMenu.hasBIL = PCUtilDevice.HasBIL(DeviceWheelProperties.SteeringWheelType);
            m_PCUiUserControlTabTuningMenu.hasROT = PCUtilDevice.HasROT(DeviceWheelProperties.SteeringWheelType);

            // Only the pedal and rim types are copied into the cache. On a rim-only change the other
            // cached properties keep the values from the last full arrival.
            m_DeviceWheelProperties.WheelPedalType = DeviceWheelProperties.WheelPedalType; //Incase we are just updating rim we need to refresh the pedalType.
            m_DeviceWheelProperties.SteeringWheelType = DeviceWheelProperties.SteeringWheelType;
        }

        /// <summary>
        /// Check if Pedal or Steering Wheel rim supports Brake Re-Calibration functionality.
        /// </summary>
        /// <param name="zalmevanDeviceWheelProperties">Device properties</param>
        /// <returns></returns>
        private bool IsBLIAvailableCheck(ZalmevanDeviceWheelProperties zalmevanDeviceWheelProperties)
        {
            // Returns true when either the pedal or the rim qualifies. A CSPV3 pedal with any rim
            // gives true, and so does any pedal with one of the five listed rims.
            bool bIsPedalBLIAvailable = false;
            bool bisWheelrimBLIAvailable = false;
            if (zalmevanDeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSPV3)
            {
                bIsPedalBLIAvailable = true;
            }


            if (zalmevanDeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRBMW ||
                zalmevanDeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM ||
                zalmevanDeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRPORSCHE ||
                zalmevanDeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 ||
                zalmevanDeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2)
            {
                bisWheelrimBLIAvailable = true;
                // Side effect: the listed rims also turn on SHOSettingEnabled whatever
                // IsSteeringRumbleSupported returned.
                m_PCUiUserControlTabTuningMenu.SHOSettingEnabled = true;
            }


            if (bIsPedalBLIAvailable || bisWheelrimBLIAvailable)
            {
                return true;
            }

            return false;
        }

        private void PrivateMpsSet(object Param)
        {
            // A null parameter does nothing; any other value only triggers the full write, and the
            // parameter itself is not used.
            if (Param == null)
            {
                return;
            }

            PrivateDataSet();
        }

        private void PrivateApmSet(object Param)
        {
            if (Param == null)
            {
                return;
            }

            PrivateDataSet();
        }

        private void PrivateCbpSet()
        {
            lock (_DeviceLocker)
            {
                // Reads the current CBP setting from the shared container at the moment the
                // command runs.
                _TMDeviceAdapter.SetCBP(PCUiUserControlTabTuningMenu.ItemSettings["CBP"].IntValue);
            }
        }
        /// <summary>
        /// Chooses the rotation limit by base family, and the DD and CSDD check comes first. For
        /// example, a CSL base with IsBaseDDCompV25Enabled false gives 1090; the same base with the
        /// flag true gives 2530; an unrecognised base gives 910.
        /// </summary>
        public short PrivateSteeringWheelRotationMaxGet(short BaseType, short WheelType, bool IsBaseDDCompV25Enabled)
        {
            short RotationMax = 910; //Initilaizing it to non base connected
            if (PCUtilDevice.IsDDBase(BaseType) || PCUtilDevice.IsCSDDBase(BaseType) || IsBaseDDCompV25Enabled)
            {
                RotationMax = 2530;
            }
            else if (PCUtilDevice.IsCSLBase(BaseType))
            {
                RotationMax = 1090;
            }
            else
            {
                RotationMax = 910;
            }

            return RotationMax;
        }

        private bool PrivateDataSet()
        {
            // Nothing is sent while the base is marked removed, so controls moved after removal or
            // exit never reach the adapter.
            if (m_bWheelRemoved == true)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu::PrivateDataSet m_bWheelRemoved!");
                return false;
            }

            // Every control in ItemSettings is converted into one FeaturePropertyTuningMenu and
            // written together, so a single slider change also sends back all the other values
            // currently shown.
            FeaturePropertyTuningMenu TuningMenu = PCViewModelTuningMenuModelConverter.TuningMenuDataFromContainer(PCUiUserControlTabTuningMenu.ItemSettings);
            lock (_DeviceLocker)
            {
                _TMDeviceAdapter.TuningMenuDataSet(TuningMenu);
            }

            return false;
        }

        private void PrivateMaxTorqueOutputGet()
        {
            double MaxTorque = 0.0;

            // The maximum torque output shows 0.0 when the cached rim is uninitialised, unknown or
            // MAX; otherwise the adapter's value is shown.
            if (m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED || m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN || m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.MAX)
            {
                PCUiUserControlTabTuningMenu.ItemSettings["MaxTorqueOutput"].DoubleValue = 0.0;
                return;
            }


            lock (_DeviceLocker)
            {
                MaxTorque = _TMDeviceAdapter.MaximumTorqueGet();
            }
            PCUiUserControlTabTuningMenu.ItemSettings["MaxTorqueOutput"].DoubleValue = MaxTorque;
        }

        private void PrivateToggleMode(object Mode)
        {
            // Convert.ToBoolean(null) returns false, but a null Mode is handled on its own below.
            bool State = Convert.ToBoolean(Mode);

            lock (_DeviceLocker)
            {
                FeaturePropertyTuningMenu TuningMenu = _TMDeviceAdapter.TuningMenuDataGet();
                if (Mode != null)
                {
                    // Toggles only when the requested state differs from the device. Requesting
                    // true while IsInStandardMode is false toggles once; requesting true while it
                    // is already true does nothing.
                    if ((State && !TuningMenu.IsInStandardMode) || (!State && TuningMenu.IsInStandardMode))
                    {
                        _TMDeviceAdapter.ToogleSimpleModeToogle();
                    }
                }
                else
                {
                    // With no requested state the device is toggled without checking its current
                    // mode.
                    State = _TMDeviceAdapter.ToogleSimpleModeToogle();
                }
            }
        }

        /// <summary>
        /// Reset device wheel for Tuning Menu data 
        /// calls with a return (SDK/device pointer failed)
        /// </summary>
        /// <returns>Success/Failure</returns>
        private bool PrivateDataReset()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCDeviceWheelTuningMenu::PrivateDeviceWheelTuningMenuDataReset | ENTER");
            lock (_DeviceLocker)
            {
                // After the adapter reset, the screen is re-read from the device so it shows the
                // reset values.
                _TMDeviceAdapter.DataReset();
            }

            if (!PrivateUiTuningMenuInitialize())
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu::PrivateDeviceWheelTuningMenuDataReset | PrivateUiTuningMenuInitialize() Failed! ");
                return false;
            }

            // The three sections are expanded only after a successful re-read.
            m_PCUiUserControlTabTuningMenu.WheelBaseIsExpanded = true;
            m_PCUiUserControlTabTuningMenu.SteeringWheelIsExpanded = true;
            m_PCUiUserControlTabTuningMenu.PedalIsExpanded = true;

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCDeviceWheelTuningMenu::PrivateDeviceWheelTuningMenuDataReset | SUCCESS");
            return true;
        }

        private bool PrivateSetupChanged(object Index)
        {
            if (m_bWheelRemoved == true)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu::PrivateSetupChanged m_bWheelRemoved!");
                return false;
            }

            // A null index means the command came without a parameter, so the index is taken from
            // the SETUPIDX setting. Convert.ToInt32 throws on values it cannot convert.
            if (Index == null)
            {
                Index = PCUiUserControlTabTuningMenu.ItemSettings["SETUPIDX"].IntValue;
            }

            // The index is stored before the device call, so it holds the last requested setup
            // even if the adapter call fails.
            m_CurrentUserSetupIndex = Convert.ToInt32(Index);

            lock (_DeviceLocker)
            {
                _TMDeviceAdapter.SetupPageSet(m_CurrentUserSetupIndex);
            }

            return true;
        }

        private void PrivateTuningMenuEventThreadExit()
        {
            if (m_ThreadSdkEventHandler != null)
            {
                // Removing a new delegate instance works because delegates compare equal by target
                // and method, which match the ones added in the constructor.
                m_ThreadSdkEventHandler.UpdateUiTuningMenu -= new DelegateSdkEventDataArrival(PrivateUiTuningMenuInitialize);
                m_ThreadSdkEventHandler.UpdateDeviceSettingsChanged -= new DelegateSdkEventDataArrival(DeviceSettingsChanged);
            }
        }

        /// <summary>
        /// Tuning Menu initializer for the UI.
        /// </summary>
        /// <returns>Success/Failure</returns>
        private bool PrivateUiTuningMenuInitialize()
        {
            try
            {
                // The tick frequency and the removed check both rely on the cached properties, so
                // a null cache ends the refresh before either.
                if (m_DeviceWheelProperties == null)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu:m_DeviceWheelProperties is null");
                    return false;
                }


                // The brake slider tick step depends on the pedal type: 10 for CSLEPLCK, 5 for
                // CSLPLCK and CSLEPV2, 1 for all others.
                if (m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPLCK)
                {
                    m_PCUiUserControlTabTuningMenu.SliderBRFTickFrequency = 10;// Tick for every 10 value.
                }
                else if (m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLPLCK || m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPV2) 
                {
                    m_PCUiUserControlTabTuningMenu.SliderBRFTickFrequency = 5;// Tick for every 5 value.
                }
                else
                {
                    m_PCUiUserControlTabTuningMenu.SliderBRFTickFrequency = 1;// Tick for every 1 value.
                }

                // This check comes after the tick setup, so slider ticks still follow the cached
                // pedal type while the base is gone.
                if (m_bWheelRemoved == true)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu::PrivateUiTuningMenuSlidersSet m_bWheelRemoved!");
                    return false;
                }

                FeaturePropertyTuningMenu TuningMenu =null;
                int torqueMode;

                lock (_DeviceLocker)
                {
                    // The Aquire calls fetch fresh values from the device, and the getters after
                    // them read what was fetched. Keeping both inside one lock stops another
                    // thread's write from landing between the fetch and the read.
                    _TMDeviceAdapter.AquireTMData();
                    _TMDeviceAdapter.AquireCBP();
                    _TMDeviceAdapter.AquireTorqueMode();
                    _TMDeviceAdapter.AquireMaximumTorque();
                    TuningMenu = _TMDeviceAdapter.TuningMenuDataGet();
                    torqueMode = _TMDeviceAdapter.TorqueModeGet();
                    _TMDeviceAdapter.MaximumTorqueGet();
                }

                m_PCUiUserControlTabTuningMenu.IsInStandardMode = TuningMenu.IsInStandardMode;

                bool unKnownSteeringWheel = m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED || m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;
                // The converter fills ItemSettings in place from the device data, the torque mode,
                // the PDD flag and whether the rim is unknown.
                PCViewModelTuningMenuModelConverter.TuningMenuViewModelGet(TuningMenu, ref PCUiUserControlTabTuningMenu.ItemSettings, torqueMode, m_PCUiUserControlTabTuningMenu.IsPDDBase, unKnownSteeringWheel);

                m_PCUiUserControlTabTuningMenu.IsOnHighTorqueMode = (torqueMode == 15);

                // Runs last, after ItemSettings is refreshed, and reads maximum torque from the
                // adapter.
                PrivateMaxTorqueOutputGet();

                return true;
            }
            catch (Exception e)
            {
                // Any exception during the refresh is logged and reported as false, so event and
                // arrival callers only see a failed refresh.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelTuningMenu:ERROR " + e.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Update the Force Feedback Strength Slider when TorqueMode is changed
        /// If TorqueMode is not equal to High torque mode, the default value to 0
        /// else set the value from FFS setting
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="FFS"></param>
        /// <param name="TorqueMode"></param>
        /// <param name="IsPodiumDD"></param>
        /// <param name="UnknownSteeringWheel"></param>
        private void UpdateFFS(ref PCControlBindingValueContainer Container, byte FFS, byte TorqueMode, bool IsPodiumDD, bool UnknownSteeringWheel)
        {
            // For a PDD base, FFS shows 0 unless the rim is known and the mode is 15; other bases
            // always show the device FFS. For example, IsPodiumDD true, known rim, mode 3 and FFS
            // 70 gives 0; IsPodiumDD false with the same inputs gives 70.
            bool IsHighTorqueMode = (TorqueMode == 15);
            if (IsPodiumDD && UnknownSteeringWheel || ((IsPodiumDD) && !IsHighTorqueMode))
            {
                Container["FFS"].IntValue = 0;
                return;
            }
            Container["FFS"].IntValue = FFS;

        }

        /// <summary>
        /// Updates the CBP value displayed on Gamecontrol 
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="CBP"></param>
        private void UpdateCBP(ref PCControlBindingValueContainer Container, byte CBP)
        {
            Container["CBP"].IntValue = CBP;
        }

        /// <summary>
        /// Runs when there is a event for Device Settings Changed. 
        /// Reloads Tuning Menu values from device. 
        /// </summary>
        /// <returns>Success/Failure</returns>
        private bool DeviceSettingsChanged()
        {
            // A lighter refresh than PrivateUiTuningMenuInitialize: it skips the Aquire calls and
            // reads only torque mode, maximum torque and the tuning data the adapter already
            // holds, then updates just the torque flag, FFS, CBP and maximum torque output.
            int torqueMode = 0;
            FeaturePropertyTuningMenu TuningMenu = null;
            lock (_DeviceLocker)
            {
                torqueMode = _TMDeviceAdapter.TorqueModeGet();
                _TMDeviceAdapter.MaximumTorqueGet();
                TuningMenu = _TMDeviceAdapter.TuningMenuDataGet();
            }
            byte cbp = TuningMenu.CBP;
            // Uses the cached rim type, which is still the fresh unknown value after a base
            // removal, so FFS shows 0 for a PDD base in that state.
            bool unKnownSteeringWheel = m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED || m_DeviceWheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;

            m_PCUiUserControlTabTuningMenu.IsOnHighTorqueMode = (torqueMode == 15);

            UpdateFFS(ref PCUiUserControlTabTuningMenu.ItemSettings, TuningMenu.FFS, (byte)torqueMode, m_PCUiUserControlTabTuningMenu.IsPDDBase, unKnownSteeringWheel);
            UpdateCBP(ref PCUiUserControlTabTuningMenu.ItemSettings, cbp);
            PrivateMaxTorqueOutputGet();

            return true;
        }

        private bool IsPedalBRG()
        {
            // The same three pedal types that get a 10 or 5 brake slider tick step return true
            // here.
            if (m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPLCK ||
                m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLPLCK ||
                m_DeviceWheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPV2)
            {
                return true;
            }

            return false;
        }
        #endregion
        #region Private

        /// <summary>
        /// Underlying Tuning Menu data.
        /// </summary>
        ZalmevanTuningMenu m_TuningMenu2 = new ZalmevanTuningMenu();

        /// <summary>
        /// Tuning Menu UI
        /// </summary>
        PCUiUserControlTabTuningMenu m_PCUiUserControlTabTuningMenu = PCUiUserControlTabTuningMenu.Instance;

        /// <summary>
        /// Delegate for event thread.
        /// </summary>
        DeviceEventDispatcherThread m_ThreadSdkEventHandler;

        /// <summary>
        /// Callback wrapper for GInputXboxDeviceCallbackTuningMenu
        /// </summary>
        GameControlDll.CallbackTmDataChanged m_CallbackTmDataChanged;

        /// <summary>
        /// Index of the current user setup
        /// </summary>
        int m_CurrentUserSetupIndex;

        /// <summary>
        /// Device properties
        /// </summary>
        ZalmevanDeviceWheelProperties m_DeviceWheelProperties = new ZalmevanDeviceWheelProperties();

        /// <summary>
        /// If device removed
        /// </summary>
        bool m_bWheelRemoved;

        /// <summary>
        /// Guards every adapter call and the adapter swap in SetTuningMenuDevice.
        /// </summary>
        private object _DeviceLocker = new object();
        /// <summary>
        /// Starts as NoTuningMenuAdapter, so calls made before SetTuningMenuDevice go to that
        /// adapter instead of a null reference.
        /// </summary>
        IDeviceAdapterTuningMenu _TMDeviceAdapter = new NoTuningMenuAdapter();
        #endregion
    }
}
