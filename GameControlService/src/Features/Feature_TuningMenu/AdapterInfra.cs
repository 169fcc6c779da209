/*
 * Provides two implementations of the tuning menu adapter interface. One reports nothing and
 * changes nothing. The other forwards each call to native GameControlDll functions through three
 * handles it is given at construction. The native adapter works as a cache: the Aquire methods
 * call the DLL, copy the results into a FeaturePropertyTuningMenu and two torque fields, and
 * return whether that worked, while TuningMenuDataGet, TorqueModeGet and MaximumTorqueGet only
 * hand back what the last Aquire call stored. Writes go the other way, converting the cached shape
 * back into the native struct in unmanaged memory. The wheel and pedal types given at construction
 * decide how two fields are read.
 */
using DalviDex;
using LogHelper;
using System;
using System.Runtime.InteropServices;

namespace GameControlService.Features.Feature_TuningMenu
{
    /// <summary>
    /// No Tuning Menu adapters
    /// </summary>
    public class NoTuningMenuAdapter : IDeviceAdapterTuningMenu
    {
        /// <summary>
        /// Every query in this adapter reports failure so callers treat the device as having no
        /// tuning menu, and no state is ever stored.
        /// </summary>
        public bool AquireTMData()
        {
            return false;
        }

        public bool AquireFFS()
        {
            return false;
        }

        public bool DeviceSettingsChangedEventSubscribe(IntPtr hEvent)
        {
            return false;
        }

        public bool IsAvaiable()
        {
            return false;
        }

        public bool RegisterTuningMenuDelegate(DelegateTuningMenuDataArrived TMCallback)
        {
            return false;
        }

        /// <summary>
        /// Builds a fresh empty object on every call, so changes a caller makes to it are never
        /// seen by the next caller.
        /// </summary>
        public FeaturePropertyTuningMenu TuningMenuDataGet()
        {
            return new FeaturePropertyTuningMenu();
        }

        public bool AquireCBP()
        {
            return false;
        }

        public bool AquireTorqueMode()
        {
            return false;
        }

        public bool AquireMaximumTorque()
        {
            return false;
        }

        public bool IsAutoSetupAvailable()
        {
            return false;
        }

        /// <summary>
        /// All setters accept their input and ignore it.
        /// </summary>
        public void SetCBP(int CBP) { }

        public void SetupPageSet(int Page) { }

        public void DataReset() { }

        public bool ToogleSimpleModeToogle()
        {
            return false;
        }

        public bool TuningMenuDataSet(FeaturePropertyTuningMenu TuningMenu) { return false; }

        /// <summary>
        /// These explicit implementations can only be reached through the interface, and both
        /// always return 0.
        /// </summary>
        int IDeviceAdapterTuningMenu.TorqueModeGet() { return 0; }

        double IDeviceAdapterTuningMenu.MaximumTorqueGet() { return 0; }
        public void RemoveWheel()
        {
            
        }
    }


    /// <summary>
    /// Old tuning menu commands, implemented with CPP
    /// </summary>
    public class TuningMenuAdapterCPP : IDeviceAdapterTuningMenu
    {
        #region Private Members

        /// <summary>
        /// Cached menu state, filled by AquireTMData, AquireFFS and AquireCBP and returned by
        /// reference from TuningMenuDataGet, so anyone holding it sees later refreshes.
        /// </summary>
        FeaturePropertyTuningMenu _TuningMenuData = new FeaturePropertyTuningMenu();

        /// <summary>
        /// Last value read by AquireTorqueMode; it stays 0 until that call succeeds.
        /// </summary>
        int _TorqueMode = 0;

        /// <summary>
        /// Last value read by AquireMaximumTorque; it stays 0 until that call succeeds.
        /// </summary>
        double _MaximumTorque = 0;

        /// <summary>
        /// Native tuning menu handle; IntPtr.Zero makes the menu methods return false or do
        /// nothing.
        /// </summary>
        IntPtr _hTMInterface = IntPtr.Zero;

        IntPtr _hDeviceInterface = IntPtr.Zero;

        /// <summary>
        /// Command handle used for the clutch bite point and maximum torque; RemoveWheel sets it
        /// back to IntPtr.Zero.
        /// </summary>
        IntPtr _hCommandInterface = IntPtr.Zero;

        /// <summary>
        /// Holds the delegate given to native code so the garbage collector keeps it alive for as
        /// long as this adapter lives.
        /// </summary>
        GameControlDll.CallbackTmDataChanged _CallbackTmDataChanged;

        /// <summary>
        /// Wheel and pedal types from these properties decide the rotary flag and which native
        /// field feeds BRF.
        /// </summary>
        ZalmevanDeviceWheelProperties _WheelProperties;

        //Locker mutex for thread safe update of the tunning menu data
        object _PropertyLocker = new object();
        #endregion





        /// <summary>
        /// Only stores the handles; nothing is sent to the device until an Aquire or set method
        /// runs.
        /// </summary>
        public TuningMenuAdapterCPP(IntPtr hTMInterface, IntPtr hDeviceInterface, IntPtr hCommandInterface,
            ZalmevanDeviceWheelProperties wheelProperties
            )
        {
            _hTMInterface = hTMInterface;

            _hDeviceInterface = hDeviceInterface;

            _hCommandInterface = hCommandInterface;

            _WheelProperties = wheelProperties;
        }


        public bool AquireTMData()
        {
            try
            {
                if (IntPtr.Zero == _hTMInterface)
                {
                    return false;
                }

                GameControlDll.WHEEL_TUNING_MENU_DATA Result = new GameControlDll.WHEEL_TUNING_MENU_DATA();

                // The struct is copied into a block sized for the native layout so the DLL reads
                // and fills unmanaged memory; the block is freed on both the error path and the
                // success path before the result is used.
                IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.WHEEL_TUNING_MENU_DATA)));


                Marshal.StructureToPtr(Result, p, true);

                // A nonzero return counts as failure and leaves the cache as it was.
                int iResult = GameControlDll.TuningMenuDataGet(_hTMInterface, p, PrivateGetRotaryAPMValue());

                if (0 != iResult)
                {
                    Marshal.FreeHGlobal(p);
                    return false;
                }

                // Fills the existing Result object in place from the block the DLL wrote.
                Marshal.PtrToStructure(p, Result);

                Marshal.FreeHGlobal(p);


                // The pedal type decides which native field feeds BRF.
                PrivateConvertFromWHEEL_TUNING_MENU_DATA(ref _TuningMenuData, Result, IsPedalBRG());


                // Set after the conversion, outside its lock.
                _TuningMenuData.IsInStandardMode = GameControlDll.TuningMenuIsSimplified(_hTMInterface);

                return true;
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Aquire TM Data");
                return false;
            }
        }

        /// <summary>
        /// Does the same native read as AquireTMData but returns the raw struct without touching
        /// the cache; null means there was no handle, the DLL returned nonzero, or an exception was
        /// thrown.
        /// </summary>
        private GameControlDll.WHEEL_TUNING_MENU_DATA IntefaceTMDataGet()
        {
            try
            {
                if (IntPtr.Zero == _hTMInterface)
                {
                    return null;
                }

                GameControlDll.WHEEL_TUNING_MENU_DATA Result = new GameControlDll.WHEEL_TUNING_MENU_DATA();

                IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.WHEEL_TUNING_MENU_DATA)));


                Marshal.StructureToPtr(Result, p, true);

                int iResult = GameControlDll.TuningMenuDataGet(_hTMInterface, p, PrivateGetRotaryAPMValue());

                if (0 != iResult)
                {
                    Marshal.FreeHGlobal(p);
                    return null;
                }

                Marshal.PtrToStructure(p, Result);

                Marshal.FreeHGlobal(p);

                return Result;
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Aquire TM Data");
                return null;
            }
        }


        /// <summary>
        /// Refreshes only FFS from the native LIN field and leaves every other cached value as it
        /// was.
        /// </summary>
        public bool AquireFFS()
        {
            var interfaceData = IntefaceTMDataGet();
            if (interfaceData == null)
            {
                return false;
            }

            _TuningMenuData.FFS = interfaceData.LIN;

            return true;

        }



        /// <summary>
        /// True only for the four listed steering wheel types; both read paths pass it as the last
        /// argument of TuningMenuDataGet, so a given wheel always gets the same flag.
        /// </summary>
        private bool PrivateGetRotaryAPMValue()
        {
            bool bIsRotary = false;

            if (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == _WheelProperties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1 == _WheelProperties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == _WheelProperties.SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == _WheelProperties.SteeringWheelType)
            {
                bIsRotary = true;
            }

            return bIsRotary;
        }

        /// <summary>
        /// Converts into a new struct, copies it into unmanaged memory, sends it and frees the
        /// block; the result is true unless the DLL returns something other than ERROR.SUCCESS.
        /// </summary>
        private bool PrivateTuningMenuDataSetLegacy(FeaturePropertyTuningMenu TuningMenu)
        {
            bool bResult = true;

            GameControlDll.WHEEL_TUNING_MENU_DATA TMD = new GameControlDll.WHEEL_TUNING_MENU_DATA();


            PrivateConvertToWHEEL_TUNING_MENU_DATA(ref TMD, TuningMenu);

            IntPtr p = IntPtr.Zero;

            //Covert to wrapped data
            p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.WHEEL_TUNING_MENU_DATA)));

            //Copy data to block
            Marshal.StructureToPtr(TMD, p, true);

            if (p != IntPtr.Zero)
            {
                int iResult = GameControlDll.TuningMenuDataSet(_hTMInterface, p);


                if (GameControlDll.ERROR.SUCCESS != iResult)
                {
                    bResult = false;
                }

                Marshal.FreeHGlobal(p);

                p = IntPtr.Zero;
            }

            return bResult;
        }


        /// <summary>
        /// Sends the menu block first, then the clutch bite point through the command handle; the
        /// return value reflects only the block write, because SetCBP only logs its failures.
        /// </summary>
        public bool TuningMenuDataSet(FeaturePropertyTuningMenu TuningMenu)
        {
            bool bResult = PrivateTuningMenuDataSetLegacy(TuningMenu);

            SetCBP(TuningMenu.CBP);

            return bResult;
        }


        /// <summary>
        /// Copies every native field into the cached object under _PropertyLocker so two
        /// conversions cannot interleave, and LIN maps to FFS. For example, with a CSLEPV2 pedal
        /// BRF takes Data.BRG, while with any other pedal it takes Data.BRF.
        /// </summary>
        private void PrivateConvertFromWHEEL_TUNING_MENU_DATA(ref FeaturePropertyTuningMenu TMProp, GameControlDll.WHEEL_TUNING_MENU_DATA Data, bool IsPedalBRG)
        {
            lock (_PropertyLocker)
            {
                TMProp.SetupIDX = Data.UserSetupIndex;

                TMProp.SEN = Data.SEN;
                TMProp.FF = Data.FF;
                TMProp.SHO = Data.SHO;
                TMProp.BLI = Data.BLI;
                TMProp.FFS = Data.LIN;
                TMProp.FUL = Data.FUL;
                TMProp.DEA = Data.DEA;
                TMProp.DRI = Data.DRI;
                TMProp.FOR = Data.FOR;
                TMProp.SPR = Data.SPR;
                TMProp.DPR = Data.DPR;
                TMProp.NDP = Data.NDP;
                TMProp.NFR = Data.NFR;
                TMProp.BRF = IsPedalBRG ? Data.BRG : Data.BRF;
                TMProp.FEI = Data.FEI;
                TMProp.MPS = Data.MPS;
                TMProp.APM = Data.APM;
                TMProp.INT = Data.INT;
                TMProp.NIN = Data.NIN;
                TMProp.BIL = Data.BIL;
                TMProp.ROT = Data.ROT;
                TMProp.BPC = Data.BPC;
                TMProp.CPC = Data.CPC;
                TMProp.TPC = Data.TPC;
            }

        }

        /// <summary>
        /// Reverses the read conversion; BRF is written to both BRF and BRG so the value lands in
        /// whichever field the read side picks for this pedal. CBP and IsInStandardMode are not
        /// part of this struct.
        /// </summary>
        private static void PrivateConvertToWHEEL_TUNING_MENU_DATA(ref GameControlDll.WHEEL_TUNING_MENU_DATA Data, FeaturePropertyTuningMenu TMProp)
        {
            Data.UserSetupIndex = TMProp.SetupIDX;

            Data.SEN = TMProp.SEN;
            Data.FF = TMProp.FF;
            Data.SHO = TMProp.SHO;
            Data.BLI = TMProp.BLI;
            Data.LIN = TMProp.FFS;
            Data.FUL = TMProp.FUL;
            Data.DEA = TMProp.DEA;
            Data.DRI = TMProp.DRI;
            Data.FOR = TMProp.FOR;
            Data.SPR = TMProp.SPR;
            Data.DPR = TMProp.DPR;
            Data.NDP = TMProp.NDP;
            Data.NFR = TMProp.NFR;
            Data.BRF = TMProp.BRF;
            Data.BRG = TMProp.BRF;
            Data.FEI = TMProp.FEI;
            Data.MPS = TMProp.MPS;
            Data.APM = TMProp.APM;
            Data.INT = TMProp.INT;
            Data.NIN = TMProp.NIN;
            Data.BIL = TMProp.BIL;
            Data.ROT = TMProp.ROT;
            Data.BPC = TMProp.BPC;
            Data.CPC = TMProp.CPC;
            Data.TPC = TMProp.TPC;
        }

        /// <summary>
        /// Hands the event handle to the device interface; a failure is logged and returned.
        /// </summary>
        public bool DeviceSettingsChangedEventSubscribe(IntPtr hEvent)
        {
            bool bResult = GameControlDll.DeviceSettingsChangedSubscribe(_hDeviceInterface, hEvent);

            if (!bResult)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Device Settings Changed Event Subscribe");
            }

            return bResult;
        }

        public bool IsAvaiable()
        {
            //Intentionaly return true because this is defacto version which always should be available
            return true;
        }

        /// <summary>
        /// True for the three listed pedal types, which take their BRF value from the native BRG
        /// field.
        /// </summary>
        private bool IsPedalBRG()
        {
            if (_WheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPLCK ||
                _WheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLPLCK ||
                _WheelProperties.WheelPedalType == GameControlDll.PEDAL_TYPE.CSLEPV2
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the caller's delegate in the native callback type and keeps it in a field;
        /// registering again replaces the stored wrapper.
        /// </summary>
        public bool RegisterTuningMenuDelegate(DelegateTuningMenuDataArrived TMCallback)
        {
           _CallbackTmDataChanged = new GameControlDll.CallbackTmDataChanged(TMCallback.Invoke);

            if (!GameControlDll.TuningMenuDataEventSubscribe(_hTMInterface, _CallbackTmDataChanged))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Register Tuning Menu Data Changed Event");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the cached instance itself, not a copy, holding whatever the last Aquire calls
        /// stored, or default values before any of them ran.
        /// </summary>
        public FeaturePropertyTuningMenu TuningMenuDataGet()
        {
            return _TuningMenuData;
        }

        /// <summary>
        /// Only positive values count: a DLL result of 35 caches 35 and returns true, while 0 or -1
        /// caches 0 and returns false.
        /// </summary>
        public bool AquireCBP()
        {
            if (_hCommandInterface == IntPtr.Zero)
            {
                return false;
            }

            int iCBP = GameControlDll.ClutchBitePointGet(_hCommandInterface);

            bool bValid = iCBP > 0;

            _TuningMenuData.CBP = (bValid ? (byte)iCBP : (byte)0);

            return bValid;
        }

        /// <summary>
        /// Any float the DLL returns is cached as it is; true only means a command handle was
        /// present.
        /// </summary>
        public bool AquireMaximumTorque()
        {
            if (_hCommandInterface == IntPtr.Zero)
            {
                return false;
            }

            float fMaxTorque = GameControlDll.DeviceWheelMaxTorqueGet(_hCommandInterface);

            _MaximumTorque = fMaxTorque;

            return true;
        }

        /// <summary>
        /// The DLL value goes through a byte cast before it reaches the int field, so only its low
        /// eight bits are kept; for example, 2 stays 2.
        /// </summary>
        public bool AquireTorqueMode()
        {
            if (_hDeviceInterface == IntPtr.Zero)
            {
                return false;
            }

            int iTorqueMode = GameControlDll.DeviceTorqueModeGet(_hDeviceInterface);

            _TorqueMode = (byte)iTorqueMode;

            return true;
        }

        /// <summary>
        /// Exceptions from the native call are logged with their message and inner exception and
        /// reported as false.
        /// </summary>
        public bool IsAutoSetupAvailable()
        {
            try
            {
                if (_hTMInterface == IntPtr.Zero)
                {
                    return false;
                }

                return GameControlDll.TuningMenuIsAutoSetupAvailable(_hTMInterface);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "TuningMenuAdapterCPP: Failed IsAutoSetupAvailable " + ex.Message + ex.InnerException);

                return false;
            }
        }

        /// <summary>
        /// The outcome is only logged, with a nonzero DLL result treated as failure; the cached CBP
        /// is not updated here.
        /// </summary>
        public void SetCBP(int CBP)
        {
            if (_hCommandInterface == IntPtr.Zero)
            {
                return;
            }

            int Result = GameControlDll.ClutchBitePointSet(_hCommandInterface, CBP);

            if (0 != Result)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "TuningMenuAdapterCPP: Failed to Set CBP");
            }
        }

        /// <summary>
        /// The page number is passed to the DLL as given, and a false return is logged.
        /// </summary>
        public void SetupPageSet(int Page)
        {
            if (_hTMInterface == IntPtr.Zero)
            {
                return;
            }

            if (!GameControlDll.TuningMenuUserSetupSet(_hTMInterface, Page))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "TuningMenuAdapterCPP: Failed to Set Page");
            }
        }

        /// <summary>
        /// The reset happens on the device only; the cache keeps its old values until the next
        /// AquireTMData.
        /// </summary>
        public void DataReset()
        {
            if (_hTMInterface == IntPtr.Zero)
            {
                return;
            }

            if (!GameControlDll.TuningMenuDataReset(_hTMInterface))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "TuningMenuAdapterCPP: Failed to Reset Data");
            }
        }

        /// <summary>
        /// Returns the DLL result directly; the cached IsInStandardMode changes only on the next
        /// AquireTMData.
        /// </summary>
        public bool ToogleSimpleModeToogle()
        {
            if (_hTMInterface == IntPtr.Zero)
            {
                return false;
            }

            return GameControlDll.TuningMenuModeToggle(_hTMInterface);
        }

        /// <summary>
        /// Returns the cached value only; call AquireTorqueMode first to refresh it.
        /// </summary>
        public int TorqueModeGet()
        {
            return _TorqueMode;
        }

        /// <summary>
        /// Returns the cached value only; call AquireMaximumTorque first to refresh it.
        /// </summary>
        public double MaximumTorqueGet()
        {
            return _MaximumTorque;
        }

        /// <summary>
        /// Only the command handle is cleared, so clutch bite point and maximum torque calls stop
        /// reaching the device while the menu and torque mode calls still use their own handles.
        /// </summary>
        public void RemoveWheel()
        {
            _hCommandInterface = IntPtr.Zero;
        }
    }
}
