/*
 * Wraps one wheel device from the GameControlDll native library. It reads the wheel, base, rim,
 * module, pedal and shifter types plus firmware versions into Properties, derives capability flags
 * from those types, and then acquires or releases one native interface handle per feature. Create
 * runs property initialization before interface creation because every interface gate reads a flag
 * set during initialization. Refresh chains Destroy, a fresh DeviceWheelGet lookup by the
 * inherited Name, a 20 ms pause and Create. All calls share the inherited DeviceObject pointer and
 * the Properties object, which SteeringWheelUpdate and IsRimChangeDetected later read and partly
 * overwrite.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Management;
using Microsoft.Win32;


namespace GameControlService.Features
{
    /// <summary>
    /// Provides and manages interaction with the Fanatec eSports Steering Wheel
    /// </summary>
    public class ZalmevanDeviceWheel : ZalmevanDevice
    {
        #region deviceIndices

        /// <summary>
        /// Native interface handles, one per feature, where IntPtr.Zero means not held.
        /// PrivateInterfaceCreate fills only fields still at zero, and PrivateInterfaceDestroy
        /// releases each non-zero one with its matching INTERFACE_TYPE and writes zero back. That
        /// zero value is what lets both methods be repeated without double acquisition or double
        /// release.
        /// </summary>
        public IntPtr ForceFeedbackInterface = IntPtr.Zero;
        /// <summary>
        /// Requested whenever it is zero, because PrivateIsFullForceSupported returns true for
        /// every device.
        /// </summary>
        public IntPtr FullForceInterface = IntPtr.Zero;

        public IntPtr TransducerInterface = IntPtr.Zero;

        /// <summary>
        /// Acquired only when the rim is one of the five types accepted by
        /// PrivateIsWheelRumbleSupported.
        /// </summary>
        public IntPtr RumbleWheelInterface = IntPtr.Zero;
        /// <summary>
        /// One handle shared by both pedal channels: it is acquired when either throttle or brake
        /// rumble is supported and released under INTERFACETYPE_RUMBLE_PEDALS.
        /// </summary>
        public IntPtr RumblePedalViaBaseInterface = IntPtr.Zero;

        /// <summary>
        /// The only handle that survives a rim-only rebuild, because both create and destroy skip
        /// it when bRimChangedOnly is true.
        /// </summary>
        public IntPtr TuningMenuInterface = IntPtr.Zero;
        public IntPtr Led7SegmentInterface = IntPtr.Zero;

        /// <summary>
        /// Rim rev LEDs come from InterfaceLedRevsGet with a false flag. LedRevsBaseInterface uses
        /// the same call with true and is released under a different interface type.
        /// </summary>
        public IntPtr LedRevsInterface = IntPtr.Zero;
        /// <summary>
        /// Acquired for every device, independent of IsLedButtonCapable.
        /// </summary>
        public IntPtr LedButtonInterface = IntPtr.Zero;
        public IntPtr LedRevsBaseInterface = IntPtr.Zero;
        public IntPtr LedFlagInterface = IntPtr.Zero;

        public IntPtr ItmInterface = IntPtr.Zero;

        /// <summary>
        /// Acquired unconditionally, like ForceFeedbackInterface and LedButtonInterface.
        /// </summary>
        public IntPtr WheelCommandInterface = IntPtr.Zero;

        #endregion deviceIndices

        /// <summary> Wheel Device Properties </summary>
        public ZalmevanDeviceWheelProperties Properties = new ZalmevanDeviceWheelProperties();

        /// <summary>
        /// Copies the properties from the device.
        /// </summary>
        /// <param name="pDeviceWheel">The p device wheel.</param>
        /// <returns></returns>
        private bool PrivateDeviceWheelPropertiesInitialize(IntPtr pDeviceWheel)
        {
            #region Initialize
            // Any exception from the native calls or from marshalling lands in the catch, which
            // logs it and returns false so that Create skips interface creation. Properties may
            // then be partly updated.
            try
            {
                // A zero device pointer returns false before any native call, leaving Properties
                // untouched.
                if (IntPtr.Zero == pDeviceWheel)
                {
                    return false;
                }

                // The native call writes straight into the Properties field by ref. On failure the
                // type is forced to UNKNOWN, so the pedal rumble checks further down see a defined
                // value.
                if (!GameControlDll.DeviceWheelPedalTypeGet(pDeviceWheel, ref Properties.WheelPedalType))
                {
                    Properties.WheelPedalType = GameControlDll.PEDAL_TYPE.UNKNOWN;
                }

                // Same pattern as the pedal read: a failed read sets the shifter to UNAVAILABLE.
                if (!GameControlDll.DeviceWheelShifterTypeGet(pDeviceWheel, ref Properties.WheelShifterType))
                {
                    Properties.WheelShifterType = GameControlDll.SHIFTER_STATE.UNAVAILABLE;
                }

                // The results of the wheel and base type reads are not checked. If BaseType comes
                // out UNINITIALIZED, the fallback below derives it from the wheel type.
                GameControlDll.DeviceWheelTypeGet(pDeviceWheel, ref Properties.WheelType);

                GameControlDll.DeviceBaseTypeGet(pDeviceWheel, ref Properties.BaseType);

                // Fallback mapping: CSLE gives CSLE_1_1, CSW gives CSWV1 and CSWV2 gives CSWV2.
                // Any other wheel type leaves BaseType UNINITIALIZED, which
                // PrivateIsBaseRGBCapable treats as RGB capable because it is not on its exclusion
                // list.
                if (GameControlDll.BASE_TYPE.UNINITIALIZED == Properties.BaseType)
                {
                    if (GameControlDll.WHEEL_TYPE.CSLE == Properties.WheelType)
                    {
                        Properties.BaseType = GameControlDll.BASE_TYPE.CSLE_1_1;
                    }
                    else if (GameControlDll.WHEEL_TYPE.CSW == Properties.WheelType)
                    {
                        Properties.BaseType = GameControlDll.BASE_TYPE.CSWV1;
                    }
                    else if (GameControlDll.WHEEL_TYPE.CSWV2 == Properties.WheelType)
                    {
                        Properties.BaseType = GameControlDll.BASE_TYPE.CSWV2;
                    }
                }

                //special handing for CSW V2.5 (Direct Drive)
                Properties.IsBaseDDCompV25Enabled = false;

                // The flag is reset first, so a repeated initialization clears it. It becomes true
                // only for wheel type CSWV25 on one of the five listed bases. For example, CSWV25
                // on PDD2 gives true, while CSWV25 on CSWV2 stays false.
                if (((GameControlDll.BASE_TYPE.PDD1 == Properties.BaseType) ||
                    (GameControlDll.BASE_TYPE.PDD1_PS4 == Properties.BaseType) ||
                    (GameControlDll.BASE_TYPE.PDD2 == Properties.BaseType) ||
                    (GameControlDll.BASE_TYPE.GTDDPRO == Properties.BaseType) ||
                    (GameControlDll.BASE_TYPE.CSLDD == Properties.BaseType)) 
                    &&
                    (GameControlDll.WHEEL_TYPE.CSWV25 == Properties.WheelType))
                {
                    Properties.IsBaseDDCompV25Enabled = true;
                }

                // Fills both SteeringWheelType and WheelModuleType. The success flag is kept
                // because it also decides whether firmware versions are copied below. Every rim-
                // and module-based capability check after this point reads these two fields.
                bool bWheelRimTypeGetStatus = GameControlDll.DeviceWheelRimTypeGet(pDeviceWheel, ref Properties.SteeringWheelType, ref Properties.WheelModuleType);

                if (!bWheelRimTypeGetStatus)
                {
                    // Only the rim type is reset on failure; WheelModuleType keeps its current
                    // value.
                    Properties.SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;
                }

                // The return value is ignored, so the advanced paddle flag keeps its prior value
                // if the call fails.
                GameControlDll.DeviceWheelApmGet(pDeviceWheel, ref Properties.IsWheelRimAdvancedPaddleConnected);

                // Five unmanaged buffers, each sized for one FIRMWARE_VERSION struct, are handed
                // to the native call to fill.
                IntPtr pBase = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FIRMWARE_VERSION)));
                IntPtr pMotor = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FIRMWARE_VERSION)));
                IntPtr pWQR = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FIRMWARE_VERSION)));
                IntPtr pSteeringWheel = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FIRMWARE_VERSION)));
                IntPtr pWheelButtonModule = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FIRMWARE_VERSION)));

                // Captures the five addresses before they are passed by ref, so the free loop
                // releases exactly the blocks AllocHGlobal returned.
                IntPtr[] pAllocated = { pBase, pMotor, pWQR, pSteeringWheel, pWheelButtonModule };

                // The result is not checked; the buffers are read only when the rim query above
                // succeeded.
                GameControlDll.DeviceFirmwareVersionsGet(pDeviceWheel, ref pBase, ref pMotor, ref pWQR, ref pSteeringWheel, ref pWheelButtonModule);

                //FW versions
                if (bWheelRimTypeGetStatus)
                {
                    // Marshal.PtrToStructure copies each buffer into a managed struct, so the
                    // values stay valid after the buffers are freed below. When the rim query
                    // failed these copies are skipped, and the firmware properties keep their
                    // previous values.
                    Properties.FWVersionBase = (GameControlDll.FIRMWARE_VERSION)Marshal.PtrToStructure(pBase, typeof(GameControlDll.FIRMWARE_VERSION));
                    Properties.FWVersionMotor = (GameControlDll.FIRMWARE_VERSION)Marshal.PtrToStructure(pMotor, typeof(GameControlDll.FIRMWARE_VERSION));
                    Properties.FWVersionSteeringWheel = (GameControlDll.FIRMWARE_VERSION)Marshal.PtrToStructure(pSteeringWheel, typeof(GameControlDll.FIRMWARE_VERSION));
                    Properties.FWVersionWheelButtonModule = (GameControlDll.FIRMWARE_VERSION)Marshal.PtrToStructure(pWheelButtonModule, typeof(GameControlDll.FIRMWARE_VERSION));
                    Properties.FWVersionWQR = (GameControlDll.FIRMWARE_VERSION)Marshal.PtrToStructure(pWQR, typeof(GameControlDll.FIRMWARE_VERSION));

                    if ((GameControlDll.BASE_TYPE.GTDDPRO == Properties.BaseType) || (GameControlDll.BASE_TYPE.CSLDD == Properties.BaseType))
                    {
                        Properties.FWVersionBaseString = Properties.FWVersionBase.Major.ToString() + "." + Properties.FWVersionBase.Minor.ToString() + "." +
                                                         Properties.FWVersionBase.Patch.ToString() + "." + Properties.FWVersionBase.Revision.ToString();
                    }
                    else
                    {
                        Properties.FWVersionBaseString = Properties.FWVersionBase.Major.ToString();
                    }
                }

                // Frees the five buffers only after their contents have been copied into managed
                // structs.
                foreach (IntPtr pAlloc in pAllocated)
                {
                    Marshal.FreeHGlobal(pAlloc);
                }

                // The capability checks below read WheelType, BaseType, SteeringWheelType and
                // WheelModuleType set above, so they must stay after those reads.
                // PrivateInterfaceCreate then uses the resulting flags to decide which handles to
                // acquire.
                Properties.IsTuningMenuSupported = PrivateIsTuningMenuSupported();

                Properties.IsWheelRumbleSupported = PrivateIsWheelRumbleSupported();
                Properties.IsPedalRumbleThrottleSupported = PrivateIsPedalRumbleThrottleSupported(Properties.WheelPedalType);
                Properties.IsPedalRumbleBrakeSupported = PrivateIsPedalRumbleBrakeSupported(Properties.WheelPedalType);
                Properties.IsLedFlagSupported = PrivateIsLedFlagSupported();

                Properties.IsRevLedSupported = PrivateIsRevLedSupported();
                Properties.IsRevLedBaseSupported = PrivateIsRevLedBaseSupported();
                Properties.IsRevLedRgbCapable = PrivateIsRevLedRGBCapable();

                Properties.IsLedDisplaySupported = PrivateIsLedDisplaySupported();
                Properties.IsItmDisplaySupported = PrivateIsItmDisplaySupported();

                Properties.IsLedButtonCapable = PrivateIsLedButtonCapable();
                Properties.IsBaseRGBCapable = PrivateIsBaseRGBCapable();

                // These compare WheelModuleType with the BUTTON_MODULE_TYPE constants. They must
                // run before PrivateButtonLedTypeGet, which reads the rally flag.
                Properties.IsWheelRimButtonModuleRallyConnected = PrivateIsButtonModuleRallyConnected();
                Properties.IsWheelRimButtonModuleEnduranceConnected = PrivateIsButtonModuleEnduranceConnected();
                Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleRallyConnected || Properties.IsWheelRimButtonModuleEnduranceConnected;

                Properties.IsFullForceSupported = PrivateIsFullForceSupported();
                // These rim identity helpers test the literal rim values 21, 22 and 24.
                Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
                Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);
                Properties.IsFormV3 = IsFormV3(Properties.SteeringWheelType);
                // Comes last because it depends on IsWheelRimButtonModuleRallyConnected already
                // being set during this run.
                Properties.ButtonLedType = PrivateButtonLedTypeGet(Properties.SteeringWheelType);
            }
            catch (Exception e)
            {
                // Concatenating e.InnerException adds its ToString text, or nothing when it is
                // null.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PrivateDeviceWheelPropertiesInitialize::" + "Failed.. " + e.Message + e.InnerException);
                return (false);
            }
            #endregion Initialize

            return (true);
        }

        /// <summary> Gets the button LED type. </summary>
        /// <param name="SteeringWheelType">Wheel Rim Type</param>
        /// <returns>The Button LED Type</returns>
        private short PrivateButtonLedTypeGet(short SteeringWheelType)
        {
            // Rim values take priority over the module: 20 gives PBMW and 22 gives GTSWX even with
            // a rally module attached. A rally module gives PBMR only otherwise. Everything else,
            // including the endurance module alone, gets UNINITIALIZED.
            if (SteeringWheelType == 20)
            {
                return GameControlDll.BUTTONLED_TYPE.PBMW;
            }
            else if (SteeringWheelType == 22)
            {
                return GameControlDll.BUTTONLED_TYPE.GTSWX;
            }
            else if (Properties.IsWheelRimButtonModuleRallyConnected)
            {
                return GameControlDll.BUTTONLED_TYPE.PBMR;
            }

            return GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;
        }

        /// <summary> Handles Rim checks for alternative PBM type checks </summary>
        /// <param name="WheelModuleType">Wheel (PBM/PBM) Type</param>
        /// <param name="SteeringWheelType">Wheel Rim Type</param>
        /// <returns>True if wheel rim type found</returns>
        private bool DeviceWheelRimAltGet(int WheelModuleType, ref short SteeringWheelType)
        {
            // Trace: UNINITIALIZED or MAX returns false and leaves SteeringWheelType as passed.
            // PBME writes 21 and PBMR writes 23, both returning true. Any other module value also
            // returns true but leaves SteeringWheelType untouched, so true does not mean the rim
            // value was rewritten.
            if ((WheelModuleType == GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED) ||
                (WheelModuleType == GameControlDll.BUTTON_MODULE_TYPE.MAX))
            {
                return false;
            }
            else if (WheelModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBME)
            {
                SteeringWheelType = 21;
                return true;
            }
            else if (WheelModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBMR)
            {
                SteeringWheelType = 23;
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Compares against the BUTTON_MODULE_TYPE constant, while IsPBMRConnected tests the
        /// literal 2. Initialization uses this one; SteeringWheelUpdate and IsRimChangeDetected use
        /// the literal one.
        /// </summary>
        private bool PrivateIsButtonModuleRallyConnected()
        {
            if (GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Endurance counterpart of the rally check above; its literal-based twin is
        /// IsPBMEConnected, which tests 1.
        /// </summary>
        private bool PrivateIsButtonModuleEnduranceConnected()
        {
            if (GameControlDll.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Acquires each feature handle that is still zero and whose capability flag in Properties
        /// is true, so Properties must be initialized first, as Create does. A handle that is
        /// already non-zero is kept and never replaced. Each native call overwrites iRet.
        /// </summary>
        private void PrivateInterfaceCreate(IntPtr pDeviceWheel, bool bRimChangedOnly = false)
        {
            int iRet = 0;

            if (IntPtr.Zero == ForceFeedbackInterface)
            {
                ForceFeedbackInterface = 0;

                iRet = GameControlDll.InterfaceForceFeedbackGet(pDeviceWheel, ref ForceFeedbackInterface);
            }

            if (IntPtr.Zero == FullForceInterface && Properties.IsFullForceSupported)
            {
                FullForceInterface = 0;

                iRet = GameControlDll.InterfaceFullForceGet(pDeviceWheel, ref FullForceInterface);
            }

            if (IntPtr.Zero == Led7SegmentInterface && Properties.IsLedDisplaySupported)
            {
                Led7SegmentInterface = 0;

                iRet = GameControlDll.InterfaceLed7SegmentGet(pDeviceWheel, ref Led7SegmentInterface);
            }

            // With bRimChangedOnly true, the tuning menu is left as it is, matching
            // PrivateInterfaceDestroy, which also skips it. After Refresh(true) the existing
            // tuning handle is therefore kept rather than acquired again.
            if (!bRimChangedOnly)
            {
                if (IntPtr.Zero == TuningMenuInterface && Properties.IsTuningMenuSupported)
                {
                    TuningMenuInterface = 0;

                    iRet = GameControlDll.InterfaceTuningMenuGet(pDeviceWheel, ref TuningMenuInterface);
                }
            }

            if (IntPtr.Zero == RumbleWheelInterface && Properties.IsWheelRumbleSupported)
            {
                RumbleWheelInterface = 0;

                iRet = GameControlDll.InterfaceRumbleWheelGet(pDeviceWheel, ref RumbleWheelInterface);
            }

            // Either pedal flag is enough, because both channels share this one handle.
            if (IntPtr.Zero == RumblePedalViaBaseInterface)
            {
                if (Properties.IsPedalRumbleThrottleSupported || Properties.IsPedalRumbleBrakeSupported)
                {
                    RumblePedalViaBaseInterface = 0;

                    iRet = GameControlDll.InterfaceRumbleWheelPedalGet(pDeviceWheel, ref RumblePedalViaBaseInterface);
                }
            }

            if (IntPtr.Zero == LedRevsInterface && Properties.IsRevLedSupported)
            {
                LedRevsInterface = 0;

                // The trailing false selects the rim revs; the same call with true fills
                // LedRevsBaseInterface for the base revs.
                iRet = GameControlDll.InterfaceLedRevsGet(pDeviceWheel, ref LedRevsInterface, false);
            }

            // Acquired without any capability check, unlike the other LED handles.
            if (IntPtr.Zero == LedButtonInterface)
            {
                LedButtonInterface = 0;

                iRet = GameControlDll.InterfaceLedButtonsGet(pDeviceWheel, ref LedButtonInterface);
            }

            if (IntPtr.Zero == LedRevsBaseInterface && Properties.IsRevLedBaseSupported)
            {
                LedRevsBaseInterface = 0;

                iRet = GameControlDll.InterfaceLedRevsGet(pDeviceWheel, ref LedRevsBaseInterface, true);
            }

            if (IntPtr.Zero == LedFlagInterface && Properties.IsLedFlagSupported)
            {
                LedFlagInterface = 0;

                iRet = GameControlDll.InterfaceLedFlagGet(pDeviceWheel, ref LedFlagInterface);
            }

            if (IntPtr.Zero == ItmInterface && Properties.IsItmDisplaySupported)
            {
                ItmInterface = 0;

                iRet = GameControlDll.InterfaceITMGet(pDeviceWheel, ref ItmInterface);
            }

            // Acquired without any capability check.
            if (IntPtr.Zero == WheelCommandInterface)
            {
                WheelCommandInterface = 0;

                iRet = GameControlDll.InterfaceWheelCommandGet(pDeviceWheel, ref WheelCommandInterface);
            }
        }

        /// <summary>
        /// Releases every non-zero handle with the INTERFACE_TYPE that matches how it was obtained,
        /// then zeroes the field. Repeated calls are therefore harmless, and the next
        /// PrivateInterfaceCreate acquires fresh handles. With bRimChangedOnly true, the tuning
        /// menu handle stays. If a native call throws, the catch logs it and the handles after that
        /// point stay set.
        /// </summary>
        private void PrivateInterfaceDestroy(bool bRimChangedOnly = false)
        {
            try
            {
                if (IntPtr.Zero != ForceFeedbackInterface)
                {
                    // Zeroing right after each destroy means a later throw cannot leave an already
                    // released handle looking held.
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_FORCE_FEEDBACK, ForceFeedbackInterface);
                    ForceFeedbackInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != FullForceInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_FULL_FORCE, FullForceInterface);
                    FullForceInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != RumbleWheelInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_RUMBLE_WHEEL, RumbleWheelInterface);
                    RumbleWheelInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != RumblePedalViaBaseInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_RUMBLE_PEDALS, RumblePedalViaBaseInterface);
                    RumblePedalViaBaseInterface = IntPtr.Zero;
                }

                // Skipped on rim-only rebuilds, so the tuning menu handle survives.
                if (!bRimChangedOnly)
                {
                    if (IntPtr.Zero != TuningMenuInterface)
                    {
                        GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_TUNING_MENU, TuningMenuInterface);
                        TuningMenuInterface = IntPtr.Zero;
                    }
                }

                if (IntPtr.Zero != Led7SegmentInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_LED_DISPLAY_SEVEN_SEGMENT, Led7SegmentInterface);
                    Led7SegmentInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != LedRevsInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_LED_REVS_STEERING_WHEEL, LedRevsInterface);
                    LedRevsInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != LedRevsBaseInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_LED_REVS_WHEEL_BASE, LedRevsBaseInterface);
                    LedRevsBaseInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != LedFlagInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_LED_FLAG_STEERING_WHEEL, LedFlagInterface);
                    LedFlagInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != LedButtonInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_LED_BUTTONS, LedButtonInterface);
                    LedButtonInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != ItmInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_ITM, ItmInterface);
                    ItmInterface = IntPtr.Zero;
                }

                if (IntPtr.Zero != WheelCommandInterface)
                {
                    GameControlDll.InterfaceDestroy(GameControlDll.INTERFACE_TYPE.INTERFACETYPE_WHEEL, WheelCommandInterface);
                    WheelCommandInterface = IntPtr.Zero;
                }
            }
            catch (AccessViolationException e1)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Destroy event- " + e1.Message.ToString());
            }
            catch (Exception e2)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Destroy event- " + e2.Message.ToString());
            }
        }

        /// <summary>
        /// Enumerates the devices until a known wheel device object is found.
        /// </summary>
        /// <returns></returns>
        private bool PrivateDeviceWheelObjectGet()
        {
            // Walks device indices 0, 1, 2 and so on, with DeviceEnumerate writing each device
            // into the inherited DeviceObject. The loop ends at the first failed enumeration or
            // the first name match.
            int iCount = 0;
            bool bResult = true;
            bool retval = false;

            while (bResult)
            {
                bResult = GameControlDll.DeviceEnumerate(iCount++, ref DeviceObject);

                if (bResult)
                {
                    // A 512-character buffer of NUL characters is passed for DeviceNameGet to
                    // fill. The comparisons below need the returned string to equal a DEVICE_NAME
                    // constant exactly.
                    string chDeviceName = new string(new char[512]);

                    GameControlDll.DeviceNameGet(DeviceObject, ref chDeviceName);

                    // Any of the five wheel names stops the search with DeviceObject on that
                    // device. If none matches, the method returns false and DeviceObject holds
                    // whatever the last enumeration call left in it.
                    if ((chDeviceName == GameControlDll.DEVICE_NAME.WHEEL_PORSCHE_NAME) ||
                        (chDeviceName == GameControlDll.DEVICE_NAME.WHEEL_CSR_NAME) ||
                        (chDeviceName == GameControlDll.DEVICE_NAME.WHEEL_CSW_NAME) ||
                        (chDeviceName == GameControlDll.DEVICE_NAME.WHEEL_CSL_NAME) ||
                        (chDeviceName == GameControlDll.DEVICE_NAME.WHEEL_DD_NAME))
                    {
                        retval = true;
                        break;
                    }
                }
            }

            return (retval);
        }

        /// <summary>
        /// An allowlist of wheel types. Any type not named here, including UNINITIALIZED, yields
        /// false, and PrivateInterfaceCreate then skips the tuning menu.
        /// </summary>
        private bool PrivateIsTuningMenuSupported()
        {
            if ((GameControlDll.WHEEL_TYPE.CSWV25 == Properties.WheelType) ||
                (GameControlDll.WHEEL_TYPE.CSLEPS4 == Properties.WheelType) ||
                (GameControlDll.WHEEL_TYPE.DD10 == Properties.WheelType) ||           // TM supported
                (GameControlDll.WHEEL_TYPE.DD10_PS4 == Properties.WheelType) ||       // TM supported
                (GameControlDll.WHEEL_TYPE.DD20 == Properties.WheelType) ||           // TM supported
                (GameControlDll.WHEEL_TYPE.PDD25 == Properties.WheelType) ||          // TM supported
                (GameControlDll.WHEEL_TYPE.PDD25PLUS == Properties.WheelType) ||      // TM supported
                (GameControlDll.WHEEL_TYPE.DD_GT == Properties.WheelType) ||          // TM supported
                (GameControlDll.WHEEL_TYPE.DDCSL == Properties.WheelType) ||          // TM supported
                (GameControlDll.WHEEL_TYPE.CSDD == Properties.WheelType) ||           // TM supported
                (GameControlDll.WHEEL_TYPE.CSDDPLUS == Properties.WheelType) ||       // TM supported
                (GameControlDll.WHEEL_TYPE.MIATA == Properties.WheelType) ||          // TM supported
                (GameControlDll.WHEEL_TYPE.MIATAPS == Properties.WheelType))          // TM supported
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// True only for the CSWV25 and CSLEPS4 wheel types.
        /// </summary>
        private bool PrivateIsDriftModeEnabled()
        {
            if (GameControlDll.WHEEL_TYPE.CSWV25 == Properties.WheelType ||
                GameControlDll.WHEEL_TYPE.CSLEPS4 == Properties.WheelType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// An allowlist of five rim types; the module type plays no part here.
        /// </summary>
        private bool PrivateIsWheelRumbleSupported()
        {
            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRBMW == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRPORSCHE == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType
                )
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// True for the six listed rims and for either button module, so a module on an unlisted
        /// rim still enables the flag LED handle.
        /// </summary>
        private bool PrivateIsLedFlagSupported()
        {
            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 == Properties.SteeringWheelType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// This early return comes before the module checks. A PBME or PBMR module on a rim
        /// reported as UNINITIALIZED or UNKNOWN therefore still yields false.
        /// </summary>
        private bool PrivateIsRevLedSupported()
        {
            if (GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN == Properties.SteeringWheelType)
            {
                return false;
            }

            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRPORSCHE == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRBMW == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWBMWV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWRS == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLRWRC == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.DDRGT == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.ARCEE == Properties.SteeringWheelType
                )
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Base rev LEDs follow the wheel type, not BaseType; only CSLE and CSLEPS4 qualify.
        /// </summary>
        private bool PrivateIsRevLedBaseSupported()
        {
            if (GameControlDll.WHEEL_TYPE.CSLE == Properties.WheelType ||
                GameControlDll.WHEEL_TYPE.CSLEPS4 == Properties.WheelType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// RGB rev LEDs: true for three rims or for either button module.
        /// </summary>
        private bool PrivateIsRevLedRGBCapable()
        {
            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 == Properties.SteeringWheelType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Button LEDs: true for two rims or the rally module; the endurance module alone gives
        /// false.
        /// </summary>
        private bool PrivateIsLedButtonCapable()
        {
            if (GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType ||
                GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType
            )
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Determines if the device can support RGB functions for the Base LEDs
        /// </summary>
        /// <returns>Returns True if the device has RGB base LEDs</returns>
        private bool PrivateIsBaseRGBCapable()
        {
            // An exclusion list: the five listed bases give false. Every other BaseType gives
            // true, including UNINITIALIZED left over from the fallback in initialization.
            if ((GameControlDll.BASE_TYPE.CSLE_1_0 == Properties.BaseType) ||
                (GameControlDll.BASE_TYPE.CSLE_1_1 == Properties.BaseType) ||
                (GameControlDll.BASE_TYPE.CSWV1 == Properties.BaseType) ||
                (GameControlDll.BASE_TYPE.CSWV2 == Properties.BaseType) ||
                (GameControlDll.BASE_TYPE.CSLEPS4 == Properties.BaseType))
            {
                return (false);
            }

            return (true);
        }

        private bool PrivateIsLedDisplaySupported()
        {
            // Trace: PRHUB or CSUHV2 with PBMR returns true at once. PRHUB with PBME fails both
            // this test and the PBME inequality below, so it falls through to true. PRHUB with any
            // other module returns false. A rim of -1, UNINITIALIZED or UNKNOWN returns false; any
            // other rim returns true, for example CSUHV2 with no module.
            if ((GameControlDll.STEERINGWHEEL_TYPE.PRHUB == Properties.SteeringWheelType && GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 == Properties.SteeringWheelType && GameControlDll.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType))
            {
                return (true);
            }
            else if ((GameControlDll.STEERINGWHEEL_TYPE.PRHUB == Properties.SteeringWheelType && GameControlDll.BUTTON_MODULE_TYPE.PBME != Properties.WheelModuleType) ||
                     (Properties.SteeringWheelType == -1) ||
                     (Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED) ||
                     (Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Determines if the device supports Full Force
        /// </summary>
        /// <returns>Returns True if Full Force is supported</returns>
        private bool PrivateIsFullForceSupported()
        {
            // Returns true unconditionally.
            return true;
        }

        private bool PrivateIsItmDisplaySupported()
        {
            // Mixes module, wheel, base and rim tests, and any single match enables the ITM
            // display. For example, a PDD1 base with an unlisted rim still gives true.
            if (GameControlDll.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                GameControlDll.WHEEL_TYPE.DD10 == Properties.WheelType ||
                GameControlDll.WHEEL_TYPE.DD20 == Properties.WheelType ||
                GameControlDll.BASE_TYPE.PDD1 == Properties.BaseType ||
                GameControlDll.BASE_TYPE.PDD1_PS4 == Properties.BaseType ||
                GameControlDll.BASE_TYPE.PDD2 == Properties.BaseType ||
                GameControlDll.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 == Properties.SteeringWheelType)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Gets a registry value.
        /// </summary>
        /// <param name="SubKey">The sub key.</param>
        /// <param name="ValueName">Name of the value.</param>
        /// <param name="iReturnValue">The i return value.</param>
        /// <returns></returns>
        private bool PrivateUtilRegistryKeyGet(string SubKey, string ValueName, ref int iReturnValue)
        {
            // Reads from HKEY_CURRENT_USER. A missing key returns false and leaves iReturnValue
            // unchanged. A missing or non-DWORD value makes the (Int32) cast throw, which the
            // catch turns into false, again leaving iReturnValue unchanged.
            try
            {
                RegistryKey HidRootRegistry = Registry.CurrentUser.OpenSubKey(SubKey);

                if (null == HidRootRegistry)
                {
                    return (false);
                }
                else
                {
                    iReturnValue = (Int32)HidRootRegistry.GetValue(ValueName);
                }

                HidRootRegistry.Close();
            }
            catch (Exception)
            {
                return (false);
            }

            return (true);
        }

        private bool PrivateUtilRegistryKeySet(string SubKey, string ValueName, int value)
        {
            try
            {
                // Writes to HKEY_LOCAL_MACHINE, whereas the getter reads HKEY_CURRENT_USER. A
                // denied write open throws, and a missing key returns null, so SetValue then
                // throws; both end in the catch returning false. The value is stored as a DWORD.
                RegistryKey HidRootRegistry = Registry.LocalMachine.OpenSubKey(SubKey, true);

                HidRootRegistry.SetValue(ValueName, value, RegistryValueKind.DWord);

                HidRootRegistry.Close();
            }
            catch (Exception)
            {
                return (false);
            }

            return (true);
        }


        /// <summary>
        /// Creates and initializes the steering wheel device
        /// </summary>
        /// <param name="bRimChangedOnly">Optional parameter.  Default is False</param>
        /// <returns>True/False</returns>
        public bool Create(bool bRimChangedOnly = false)
        {
            //Get the steering wheel properties
            if (!PrivateDeviceWheelPropertiesInitialize(DeviceObject))
            {
                // No handles are acquired when initialization fails, so any existing handles stay
                // as they were.
                return false;
            }

            //Retrieves the various device interface pointers
            PrivateInterfaceCreate(DeviceObject, bRimChangedOnly);

            // Returns true even if individual interface calls failed, since PrivateInterfaceCreate
            // reports nothing back.
            return true;
        }

        /// <summary>
        /// Destroys the SDK wheel Device
        /// </summary>
        /// <param name="bRimChangedOnly">Optional parameter.  Default is False</param>
        public void Destroy(bool bRimChangedOnly = false)
        {
            // PrivateInterfaceDestroy catches and logs its own exceptions; this catch only wraps
            // that call.
            try
            {
                PrivateInterfaceDestroy(bRimChangedOnly);
            }
            catch (AccessViolationException e1)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Destroy: Failed " + e1.Message.ToString());
            }
        }

        /// <summary>
        /// Refreshes the SDK wheel Device
        /// </summary>
        /// <param name="bRimChangedOnly">Optional parameter.  Default is False</param>
        /// <returns>True/False</returns>
        public bool Refresh(bool bRimChangedOnly = false)
        {
            // Destroy runs before the lookup, so handles obtained for the old device pointer are
            // released while that pointer is still the one in DeviceObject.
            try
            {
                //Destroy and delete the device
                Destroy(bRimChangedOnly);

                // Resolves the device pointer again by the inherited Name into DeviceObject. The
                // result is not checked; Create works on whatever DeviceObject then holds, and a
                // zero pointer makes initialization return false.
                GameControlDll.DeviceWheelGet(Name, ref DeviceObject);
                // Waits 20 ms before Create queries the newly obtained device.
                Thread.Sleep(20);

                //Create and initialize the device
                if (!Create(bRimChangedOnly))
                {
                    return false;
                }

                return true;
            }
            catch (AccessViolationException)
            {
                // Both catch paths log the same text and fall through to return false.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ZalmevanForceFeedbackEffectRefreshFailed...");
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ZalmevanForceFeedbackEffectRefreshFailed...");
            }
            return false;
        }

        /// <summary>
        /// Sets the handle event.
        /// </summary>
        /// <param name="hEvent">The handle event.</param>
        /// <returns></returns>
        public bool DeviceSettingsChangedEventSubscribe(IntPtr hEvent)
        {
            // Without a device pointer the subscription is refused. Otherwise the event handle is
            // passed unchanged to the native library and its result is returned.
            if (IntPtr.Zero == DeviceObject)
            {
                return false;
            }

            if (!GameControlDll.DeviceSettingsChangedSubscribe(DeviceObject, hEvent))
            {
                return false;
            }

            return true;
        }

        /// <summary> Detects change in software selectable steering wheel types </summary>
        /// <returns></returns>
        public bool IsRimChangeDetected()
        {
            // Compares a fresh rim reading with the stored Properties.SteeringWheelType without
            // storing the new one. Repeated calls therefore keep reporting the change until
            // SteeringWheelUpdate or Refresh rewrites Properties.
            if (IntPtr.Zero == DeviceObject)
            {
                return false;
            }

            bool bIsRimChanged = false;
            short SteeringWheelType = 0;
            int WheelModuleType = 0;

            // The new rim and module values go into locals only.
            bool rimGetSuccess = GameControlDll.DeviceWheelRimTypeGet(DeviceObject, ref SteeringWheelType, ref WheelModuleType);

            // These flags are recomputed from the values already in Properties, not from the
            // locals just read.
            Properties.IsWheelRimButtonModuleEnduranceConnected = IsPBMEConnected(Properties.WheelModuleType);
            Properties.IsWheelRimButtonModuleRallyConnected = IsPBMRConnected(Properties.WheelModuleType);
            Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleEnduranceConnected || Properties.IsWheelRimButtonModuleRallyConnected;
            Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
            Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);
            Properties.IsFormV3 = IsFormV3(Properties.SteeringWheelType);

            // Only a successful read with a different rim counts; a failed read, or a change in
            // module type alone, returns false. For example, stored 22 and read 24 gives true,
            // while stored 22 and read 22 with a new module gives false.
            if (rimGetSuccess && (SteeringWheelType != Properties.SteeringWheelType))
            {
                bIsRimChanged = true;
            }

            return bIsRimChanged;
        }

        /// <summary> Updates Steering Wheel Properties </summary>
        /// <returns>True/False</returns>
        public bool SteeringWheelUpdate()
        {
            // Reads the rim and module type again straight into Properties, then recomputes the
            // module and rim identity flags. Capability flags such as rev LED or rumble support,
            // and the interface handles, change only through Create or Refresh.
            bool bRimGetSuccess = false;

            try
            {
                if (IntPtr.Zero == DeviceObject)
                {
                    return (false);
                }

                try
                {
                    // The DeviceWheelHandle instance is disposed when the using block exits, even
                    // on an exception. The 200 ms wait and the rim read both happen inside that
                    // scope.
                    using (new DeviceWheelHandle())
                    {
                        Thread.Sleep(200);

                        if (IntPtr.Zero != DeviceObject)
                        {
                            bRimGetSuccess = GameControlDll.DeviceWheelRimTypeGet(DeviceObject, ref Properties.SteeringWheelType, ref Properties.WheelModuleType);
                        }
                    }
                }
                catch (AccessViolationException e1)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventWheelRemoved::" + "Failed.." + e1.ToString());
                }
                catch (Exception e2)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "SteeringWheelUpdate::" + "Failed.." + e2.ToString());
                }

                // Runs even after a logged exception, so the flags reflect whatever Properties now
                // holds. These use the literal module values 1 and 2 via IsPBMEConnected and
                // IsPBMRConnected.
                Properties.IsWheelRimButtonModuleEnduranceConnected = IsPBMEConnected(Properties.WheelModuleType);
                Properties.IsWheelRimButtonModuleRallyConnected = IsPBMRConnected(Properties.WheelModuleType);
                Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleEnduranceConnected || Properties.IsWheelRimButtonModuleRallyConnected;
                Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
                Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);
                Properties.IsFormV3 = IsFormV3(Properties.SteeringWheelType);

                return bRimGetSuccess;
            }
            catch (AccessViolationException)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventWheelRemoved::Failed..");
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "SteeringWheelUpdate::Failed..");
            }

            return bRimGetSuccess;
        }

        /// <summary>
        /// Literal rim value 21, the same value DeviceWheelRimAltGet writes for a PBME module.
        /// </summary>
        private bool IsBentleySteeringWheel(int SteeringWheelType)
        {
            if (SteeringWheelType == 21)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Literal 22, the same value that PrivateButtonLedTypeGet maps to BUTTONLED_TYPE.GTSWX.
        /// </summary>
        private bool IsGTSWX(int SteeringWheelType)
        {
            if (SteeringWheelType == 22)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Literal 24; only the rim value is tested.
        /// </summary>
        private bool IsFormV3(int SteeringWheelType)
        {
            if (SteeringWheelType == 24)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests module value 1 as a literal, whereas initialization compares against
        /// BUTTON_MODULE_TYPE.PBME.
        /// </summary>
        private bool IsPBMEConnected(int WheelButtonType)
        {
            if (WheelButtonType == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests module value 2 as a literal, whereas initialization compares against
        /// BUTTON_MODULE_TYPE.PBMR.
        /// </summary>
        private bool IsPBMRConnected(int WheelButtonType)
        {
            if (WheelButtonType == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary> Gets the current torque mode on the Base </summary>
        ///  <returns> </returns>
        public int TorqueModeGet()
        {
            // Passes DeviceObject without the zero test the other public methods apply, and
            // returns the library's value unchanged.
            return (GameControlDll.DeviceTorqueModeGet(DeviceObject));
        }

    }
}
