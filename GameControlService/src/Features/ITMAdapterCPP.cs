/*
 * Adapts one native device interface handle to the telemetry display. It reads which parameters
 * each display device subscribes to, classifies that subscription into a page number, and sends
 * pages, units and throttled values through GameControlDll. AquireITMSubscribedData must run
 * before DeterminePageFromData, because the latter only classifies the cached copy stored under
 * _SubscribedDataLocker. Page writes go through ItmPageSet to a background ITMSetPageThread
 * started in the constructor, and they also feed the fallback state used when device 3 reads back
 * an unclassified subscription. ITMParameterSet sends units first, then values filtered by the
 * per-id time table, then a submit-all call.
 */
using DalviDex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GameControlService.Features
{
    /// <summary>
    /// Implements IDeviceITMAdapter over a single native handle; one instance owns one
    /// ITMSetPageThread for its whole lifetime.
    /// </summary>
    public class ITMAdapterCPP : IDeviceITMAdapter
    {
        /// <summary>
        /// Native interface handle passed to every GameControlDll call; IntPtr.Zero means no
        /// interface, which IsAvaiable reports and AquireITMSubscribedData checks before calling
        /// native code.
        /// </summary>
        private nint _hInterface = IntPtr.Zero;
        /// <summary>
        /// Background thread that performs page writes; it is created and started in the
        /// constructor and asked to exit by StopPageSetThread or the finalizer.
        /// </summary>
        private ITMSetPageThread _SetPageThread;
        /// <summary>
        /// Last accepted subscription read, replaced as a whole by AquireITMSubscribedData and read
        /// by DeterminePageFromData and SubscribedDataGet; it is null until the first accepted
        /// read, which every page method treats as having no data.
        /// </summary>
        private GameControlDll.ITM_SUBSCRIBED_DATA _SubscribedData;
        /// <summary>
        /// Counts consecutive reads that have no non-EMPTY entry; any read with at least one such
        /// entry resets it to 0.
        /// </summary>
        private int _SubscribedDataEmptyStreak;
        /// <summary>
        /// Set by ItmPageSet when the written page is the device's unsubscribe page (5 on device 4,
        /// 6 elsewhere) and cleared by any other accepted page write; while it is set, empty reads
        /// replace the cached subscription at once instead of being tolerated.
        /// </summary>
        private bool _LegacyPageWritten;
        /// <summary>
        /// With 2, the first and second empty reads in a row can keep the old subscription, and the
        /// third replaces it.
        /// </summary>
        private const int SubscribedDataEmptyReadsTolerated = 2;
        /// <summary>
        /// Delegates handed to native code are held in fields so that the garbage collector keeps
        /// them reachable for as long as native code may call them.
        /// </summary>
        private GameControlDll.CallbackItmPageChanged _CallbackITMPageChanged;
        private GameControlDll.CallbackAnalysisPageChanged _CallbackITMAnalysisPageChanged;

        /// <summary>
        /// Capability flags fixed in the constructor from the wheel properties; ItmPageSet uses
        /// them to refuse pages for devices the hardware lacks, and the Has* methods expose them.
        /// </summary>
        private bool _HasBaseITM;
        private bool _HasBMEITM;
        private bool _HasBentleyITM;
        private bool _HasGtswxITM;
        private bool _HasFormV3ITM;

        /// <summary>
        /// Throttle table keyed by parameter id. CanParamterExecuted compares the time since an
        /// id's LastExecutionTime with its DelayInMs, and ids missing from the table are never
        /// sent.
        /// </summary>
        public Dictionary<GameControlDll.FS_ITM_PARAM_ID, ITMParameterGuardItem> _TimeTable = new Dictionary<GameControlDll.FS_ITM_PARAM_ID, ITMParameterGuardItem>();

        /// <summary>
        /// Guards _SubscribedData and the empty-read streak across AquireITMSubscribedData and
        /// SubscribedDataGet.
        /// </summary>
        private readonly object _SubscribedDataLocker = new object();

        // Last page classified from the subscribed data of device 3.
        private int _LastPageFormV3;

        // Last page written to device 3 via ItmPageSet and when; used to bridge
        // transient unclassified ('6') reads.
        private int _LastWrittenPageWheel;
        /// <summary>
        /// DateTime.MinValue keeps the write window closed until device 3 gets its first page
        /// write.
        /// </summary>
        private DateTime _LastWrittenPageWheelAt = DateTime.MinValue;
        /// <summary>
        /// Window after a device 3 page write during which an unclassified device 3 read reports
        /// that written page.
        /// </summary>
        private const int PartialSubscriptionWriteWindowMs = 2000;

        /// <summary>
        /// The capability flags and the time table are set up before the page thread starts, and
        /// the thread is given the same handle that the adapter uses.
        /// </summary>
        public ITMAdapterCPP(nint hInterface, ZalmevanDeviceWheelProperties wheelProperties)
        {
            _hInterface = hInterface;
            _HasBaseITM = PrivateHasBaseITM(wheelProperties.BaseType);
            _HasBMEITM = PrivateHasITMBMESupport(wheelProperties);
            _HasBentleyITM = PrivateHasITMBentleySupport(wheelProperties);
            _HasGtswxITM = PrivateHasITMSwgtxSupport(wheelProperties);
            _HasFormV3ITM = PrivateHasITMFormV3Support(wheelProperties);
            CreateTimeTable();
            _SetPageThread = new ITMSetPageThread(_hInterface);
            _SetPageThread.Start();
        }

        /// <summary>
        /// If the adapter is collected without an explicit stop, the page thread is still asked to
        /// exit.
        /// </summary>
        ~ITMAdapterCPP() // destructor aka finalizer
        {
            StopPageSetThread();
        }

        /// <summary>
        /// Passing null to both native subscribe calls detaches the page and analysis callbacks;
        /// the delegate fields keep their last values.
        /// </summary>
        public void UnsubscribeCallbacks()
        {
            GameControlDll.ItmParamsChangedEventSubscribe(_hInterface, null);
            GameControlDll.ItmAnalysisPageChangedEventSubscribe(_hInterface, null);
        }

        /// <summary>
        /// Both methods only forward to the page thread's own methods.
        /// </summary>
        public void StopPageSetThread() { _SetPageThread.RequestExit(); }
        public void StopSetBaseStartup() { _SetPageThread.StopSetBaseStartup(); }

        /// <summary>
        /// Fills _TimeTable with one guard per parameter id, including EMPTY, NOT_VALID and
        /// UNSUBSCRIBE. The numbers given to the guards differ per id (0, 30, 40, 50 or 100), and
        /// CanParamterExecuted later reads each guard's DelayInMs and LastExecutionTime. An id left
        /// out here is skipped on every value submit. Dictionary.Add throws on a duplicate key, so
        /// each id may appear only once.
        /// </summary>
        private void CreateTimeTable()
        {
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.EMPTY, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.SPEED, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.RPM, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.RPM_MAX, new ITMParameterGuardItem(40));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.GEAR, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FUEL, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FUEL_MAX, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FUEL_PER_LAP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FUEL_WARNING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ERS_LEVEL, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ERS_CHARGING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ERS_DISCHARGING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ERS_REMAINING_L, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ERS_REMAINING_R, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DRS_ZONE, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DRS_ACTIVE, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DRS_REMAINING, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.PTP_REMAINING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ABS_SETTING, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ABS_IN_ACTION, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TC_SETTING, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TC_IN_ACTION, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TC2_SETTING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TC2_IN_ACTION, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.PIT_LIMITER_ACTIVE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BRAKE_BIAS, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ENGINE_MAPPING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ENGINE_BRAKE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TURBO_BOOST, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DIFF_ENTRY, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DIFF_EXIT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DIFF_MIDDLE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.THROTTLE_SHAPE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.OIL_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.OIL_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.WATER_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.WATER_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FUEL_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_PRESSURE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_C_TEMP, new ITMParameterGuardItem(50));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_I_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_O_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_C_TEMP, new ITMParameterGuardItem(50));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_I_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_O_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_C_TEMP, new ITMParameterGuardItem(50));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_I_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_O_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_C_TEMP, new ITMParameterGuardItem(50));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_I_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_O_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_C_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_I_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_O_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_C_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_I_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_FR_O_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_C_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_I_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_O_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_C_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_I_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TYRE_RR_O_WEAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BRAKE_FL_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BRAKE_FR_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BRAKE_RL_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BRAKE_RR_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.G_LONG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.G_LAT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.G_VERT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.PEDAL_THROTTLE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.PEDAL_BRAKE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.PEDAL_CLUTCH, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.STEERING_ANGLE, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.SIGNAL_FFB, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DISTANCE_TRAVELED, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LIGHTS_ON, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.HIGH_BEAM_ON, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.RAIN_LIGHTS_ON, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.INDICATOR_LEFT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.INDICATOR_RIGHT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.ENGINE_WARNING, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.POSITION, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.POSITION_TOTAL, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.POSITION_CLASS, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.POSITION_CLASS_TOTAL, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAP, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAP_TOTAL, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CURRENT_SECTOR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TIME_LEFT, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAP_TIME, new ITMParameterGuardItem(30));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAST_LAP_TIME, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BEST_LAP_TIME, new ITMParameterGuardItem(0));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BEST_TIME_CLASS, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BEST_TIME_FIELD, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAST_SPLIT_TIME, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.EST_LAP_TIME, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DELTA_OWN_BEST, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DELTA_CLASS_BEST, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.DELTA_FIELD_BEST, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CAR_AHEAD, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CAR_BEHIND, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CAR_LAP_POSITION, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.LAP_VALIDITY, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.GREEN_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.YELLOW_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FCY, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.SAFETY_CAR, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BLUE_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.RED_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.BLACK_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.WHITE_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CHECKERED_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.YELLOW_RED_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.GO_TO_PIT_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CODE_60_FLAG, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.AIR_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.TRACK_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CPU_LOAD_TOTAL, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CPU_LOAD_THREAD, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.CPU_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.GPU_LOAD, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.GPU_TEMP, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.RAM_LOAD, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.FPS, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.NOT_VALID, new ITMParameterGuardItem(100));
            _TimeTable.Add(GameControlDll.FS_ITM_PARAM_ID.UNSUBSCRIBE, new ITMParameterGuardItem(100));
        }

        /// <summary>
        /// True only for the three listed base types; ItmPageSet refuses device 1 otherwise.
        /// </summary>
        private bool PrivateHasBaseITM(short BaseType)
        {
            if (BaseType == GameControlDll.BASE_TYPE.PDD1 || BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 || BaseType == GameControlDll.BASE_TYPE.PDD2)
            { return true; }

            return false;
        }

        /// <summary>
        /// Each of these capability checks copies one wheel property. Only their results, stored
        /// once by the constructor, are used afterwards.
        /// </summary>
        private bool PrivateHasITMBMESupport(ZalmevanDeviceWheelProperties wheelProperties)
        {
            return wheelProperties.IsWheelRimButtonModuleEnduranceConnected;
        }

        private bool PrivateHasITMBentleySupport(ZalmevanDeviceWheelProperties wheelProperties)
        {
            return wheelProperties.IsBentleySteeringWheel;
        }

        private bool PrivateHasITMSwgtxSupport(ZalmevanDeviceWheelProperties wheelProperties)
        {
            return wheelProperties.IsGTSWX;
        }

        private bool PrivateHasITMFormV3Support(ZalmevanDeviceWheelProperties wheelProperties)
        {
            return wheelProperties.IsFormV3;
        }

        /// <summary>
        /// Classifies the cached subscription from the last accepted AquireITMSubscribedData, so a
        /// fresh read should come first. Any device number other than 3 and 4, not only 1 and 2,
        /// goes to the base mapping.
        /// </summary>
        public int DeterminePageFromData(int Device)
        {
            // Device 4 is Bentley-only
            if (Device == 4)
                return DeterminePageBentley(_SubscribedData, Device);

            // Device 3 is shared by several wheels and uses the Form V3 determination
            if (Device == 3)
                return DeterminePageFormV3(_SubscribedData, Device);

            // Device 2 and below use base BME parameter mapping
            return DeterminePageBaseBME(_SubscribedData, Device);
        }

        /// <summary>
        /// Reads up to 16 subscription entries from native code into a new ITM_SUBSCRIBED_DATA and,
        /// unless the read is an empty one being tolerated, makes it the cached subscription.
        /// Returns false only when the handle is zero or the native call fails; in both cases the
        /// cache is left untouched. Example: the cache holds SPEED on device 2; two empty reads
        /// return true and keep it, and the third empty read replaces it.
        /// </summary>
        public bool AquireITMSubscribedData()
        {
            if (IntPtr.Zero == _hInterface)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ZalmevanITM::ItmSubscribedParamsGet hInterface == null");
                return false;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, ">> ITMAdapterCPP::AquireITMSubscribedData()");

            GameControlDll.ITM_SUBSCRIBED_DATA itmSubscribedData = new GameControlDll.ITM_SUBSCRIBED_DATA();
            // The unmanaged buffer is sized to the marshalled struct and is freed on both the
            // failure path and the success path.
            nint intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.ITM_SUBSCRIBED_DATA)));
            // The blank struct is copied in first so the buffer starts from defined content; the
            // 16 passed next is the same bound the page loops iterate to.
            Marshal.StructureToPtr(itmSubscribedData, intPtr, true);
            if (!GameControlDll.ItmSubscribedParamsGet(_hInterface, intPtr, 16))
            {
                Marshal.FreeHGlobal(intPtr);
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< ITMAdapterCPP::AquireITMSubscribedData(): ItmSubscribedParamsGet failed!");
                return false;
            }

            // This overload fills the existing itmSubscribedData object in place, which requires
            // ITM_SUBSCRIBED_DATA to be a class rather than a struct.
            Marshal.PtrToStructure(intPtr, itmSubscribedData);
            Marshal.FreeHGlobal(intPtr);
            intPtr = IntPtr.Zero;

            // Emptiness is worked out before taking the lock, because it only looks at the local
            // copy.
            bool subscribedDataEmpty = PrivateSubscribedDataIsEmpty(itmSubscribedData);

            lock (_SubscribedDataLocker)
            {
                if (subscribedDataEmpty)
                {
                    // Tolerate a few empty reads and keep the previous valid subscription.
                    _SubscribedDataEmptyStreak++;
                    // The old subscription is kept only when three things hold: no unsubscribe
                    // page was just written, this is at most the second empty read in a row, and
                    // the cache itself holds something. Otherwise the empty read falls through and
                    // replaces the cache.
                    if (!_LegacyPageWritten
                        && _SubscribedDataEmptyStreak <= SubscribedDataEmptyReadsTolerated
                        && !PrivateSubscribedDataIsEmpty(_SubscribedData))
                    {
                        LogHelper.LOGGER.Trace(
                            LogHelper.LOG_LEVEL.ITM,
                            "<< ITMAdapterCPP::AquireITMSubscribedData(): empty read ignored ("
                            + _SubscribedDataEmptyStreak.ToString() + "/"
                            + SubscribedDataEmptyReadsTolerated.ToString() + "), keeping existing subscription");
                        // Returns true and reports success even though the cache was left as it
                        // was.
                        return true;
                    }
                }
                else
                {
                    // Any non-empty read restarts the tolerance count.
                    _SubscribedDataEmptyStreak = 0;
                }

                // Reached by every non-empty read and by every empty read that was not tolerated,
                // so from here on the cache reflects what the device last reported.
                _SubscribedData = itmSubscribedData;

                // Entries are logged inside the lock. EMPTY entries are skipped, but unlike the
                // page loops this walk does not stop at the first one.
                foreach (GameControlDll.FS_ITM_PARAM_INFO fS_ITM_PARAM_INFO in _SubscribedData.ParamInfo)
                {
                    if (fS_ITM_PARAM_INFO.IdParam != GameControlDll.FS_ITM_PARAM_ID.EMPTY)
                    {
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   IdParam         = " + fS_ITM_PARAM_INFO.IdParam.ToString());
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   IdDisplayDevice = " + fS_ITM_PARAM_INFO.IdDisplayDevice.ToString());
                    }
                }
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< ITMAdapterCPP::AquireITMSubscribedData(): succeed");

            return true;
        }

        /// <summary>
        /// Null data, a null ParamInfo array, or an array whose entries are all EMPTY counts as
        /// empty; a single non-EMPTY entry anywhere makes it non-empty.
        /// </summary>
        private static bool PrivateSubscribedDataIsEmpty(GameControlDll.ITM_SUBSCRIBED_DATA Data)
        {
            if (Data == null || Data.ParamInfo == null)
                return true;

            foreach (GameControlDll.FS_ITM_PARAM_INFO p in Data.ParamInfo)
            {
                if (p.IdParam != GameControlDll.FS_ITM_PARAM_ID.EMPTY)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Base mapping: page 6 when nothing is recognized, otherwise the page of the first
        /// recognized id subscribed on Device: LAP 1, ERS_LEVEL 2, OIL_TEMP 3, CAR_AHEAD 4,
        /// TYRE_FL_C_TEMP 5.
        /// </summary>
        private int DeterminePageBaseBME(GameControlDll.ITM_SUBSCRIBED_DATA Data, int Device)
        {
            int page = 6;

            // Without subscribed data the page stays '6'.
            if (Data == null || Data.ParamInfo == null)
                return page;

            bool lap = false;
            bool ers = false;
            bool oilTemp = false;
            bool carAhead = false;
            bool tyreCTemp = false;

            // Walks at most 16 entries and stops at the first whose id is not numerically greater
            // than EMPTY, so entries after a gap are never examined. Each match breaks out of the
            // loop, so at most one flag ever becomes true. Example: device 2 with SPEED, then
            // OIL_TEMP, then LAP gives page 3, because the loop stops at OIL_TEMP.
            for (int i = 0; i < 16 && (int)GameControlDll.FS_ITM_PARAM_ID.EMPTY < (int)Data.ParamInfo[i].IdParam; i++)
            {
                if (Device == Data.ParamInfo[i].IdDisplayDevice)
                {
                    if (GameControlDll.FS_ITM_PARAM_ID.LAP == Data.ParamInfo[i].IdParam) { lap = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.ERS_LEVEL == Data.ParamInfo[i].IdParam) { ers = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.OIL_TEMP == Data.ParamInfo[i].IdParam) { oilTemp = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.CAR_AHEAD == Data.ParamInfo[i].IdParam) { carAhead = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_C_TEMP == Data.ParamInfo[i].IdParam) { tyreCTemp = true; break; }
                }
            }

            // Only one of these assignments can apply, since the loop sets at most one flag.
            if (lap == true)
                page = 1;

            if (ers == true)
                page = 2;

            if (oilTemp == true)
                page = 3;

            if (carAhead == true)
                page = 4;

            if (tyreCTemp == true)
                page = 5;

            return page;
        }

        /// <summary>
        /// Uses the same id-to-page mapping as the base mapping. For device 3 it also remembers
        /// classifications and bridges reads that contain entries for the device but none of the
        /// five recognized ids.
        /// </summary>
        private int DeterminePageFormV3(GameControlDll.ITM_SUBSCRIBED_DATA Data, int Device)
        {
            int page = 6;

            // Without subscribed data the page stays '6'.
            if (Data == null || Data.ParamInfo == null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< ITMAdapterCPP::DeterminePageFormV3(): Page = " + page.ToString());
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< ITMAdapterCPP::DeterminePageFormV3(): Data = NULL or Data.ParamInfo = NULL");
                return page;
            }

            bool lap = false;
            bool ers = false;
            bool oilTemp = false;
            bool carAhead = false;
            bool tyreCTemp = false;
            // Set as soon as any entry for Device is examined, whether recognized or not. It
            // separates a subscription with unrelated ids from no subscription for this device.
            bool devicePresent = false;

            for (int i = 0; i < 16 && (int)GameControlDll.FS_ITM_PARAM_ID.EMPTY < (int)Data.ParamInfo[i].IdParam; i++)
            {
                if (Device == Data.ParamInfo[i].IdDisplayDevice)
                {
                    devicePresent = true;

                    if (GameControlDll.FS_ITM_PARAM_ID.LAP == Data.ParamInfo[i].IdParam) { lap = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.ERS_LEVEL == Data.ParamInfo[i].IdParam) { ers = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.OIL_TEMP == Data.ParamInfo[i].IdParam) { oilTemp = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.CAR_AHEAD == Data.ParamInfo[i].IdParam) { carAhead = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_C_TEMP == Data.ParamInfo[i].IdParam) { tyreCTemp = true; break; }
                }
            }

            if (lap == true) page = 1;
            if (ers == true) page = 2;
            if (oilTemp == true) page = 3;
            if (carAhead == true) page = 4;
            if (tyreCTemp == true) page = 5;

            // Remember the real classification so a later unclassified read can recall it.
            if (page != 6)
                _LastPageFormV3 = page;

            // Device is subscribed but unclassified: prefer a page written within the
            // write window, otherwise fall back to the last classified page.
            else if (devicePresent)
            {
                // Example: after ItmPageSet(3, 4) 500 ms ago, a device 3 read with only SPEED
                // gives page 4. After 2000 ms the same read gives _LastPageFormV3, and if nothing
                // was ever classified it stays 6. A written page of 6 never qualifies because of
                // the below-6 bound.
                if (_LastWrittenPageWheel > 0 && _LastWrittenPageWheel < 6
                    && (DateTime.Now - _LastWrittenPageWheelAt).TotalMilliseconds < PartialSubscriptionWriteWindowMs)
                {
                    page = _LastWrittenPageWheel;
                }
                else if (_LastPageFormV3 > 0)
                {
                    page = _LastPageFormV3;
                }
            }

            // When Device has no entries before the first EMPTY, the page stays 6 regardless of
            // earlier writes or classifications.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< ITMAdapterCPP::DeterminePageFormV3(): Page = " + page.ToString());
            return page;
        }

        /// <summary>
        /// Device 4 mapping with four pages and 5 as the default, which matches the unsubscribe
        /// page ItmPageSet uses for device 4; OIL_TEMP is not recognized here. As in the base
        /// mapping, the first recognized id on Device decides: LAP 1, ERS_LEVEL 2, CAR_AHEAD 3,
        /// TYRE_FL_C_TEMP 4.
        /// </summary>
        private int DeterminePageBentley(GameControlDll.ITM_SUBSCRIBED_DATA Data, int Device)
        {
            int page = 5;

            // Without subscribed data the page stays '5'.
            if (Data == null || Data.ParamInfo == null)
                return page;

            bool lap = false;
            bool ers = false;
            bool carAhead = false;
            bool tyreCTemp = false;

            for (int i = 0; i < 16 && (int)GameControlDll.FS_ITM_PARAM_ID.EMPTY < (int)Data.ParamInfo[i].IdParam; i++)
            {
                if (Device == Data.ParamInfo[i].IdDisplayDevice)
                {
                    if (GameControlDll.FS_ITM_PARAM_ID.LAP == Data.ParamInfo[i].IdParam) { lap = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.ERS_LEVEL == Data.ParamInfo[i].IdParam) { ers = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.CAR_AHEAD == Data.ParamInfo[i].IdParam) { carAhead = true; break; }
                    if (GameControlDll.FS_ITM_PARAM_ID.TYRE_FL_C_TEMP == Data.ParamInfo[i].IdParam) { tyreCTemp = true; break; }
                }
            }

            if (lap == true)
                page = 1;

            if (ers == true)
                page = 2;

            if (carAhead == true)
                page = 3;

            if (tyreCTemp == true)
                page = 4;

            return page;
        }

        /// <summary>
        /// Combination mapping: flags accumulate across the device's entries, and after each entry
        /// the page rules are checked in order. The first rule that becomes complete wins and ends
        /// the loop. Entries for other devices are skipped but still count toward the 16-entry
        /// limit.
        /// </summary>
        private int DeterminePageGtswx(GameControlDll.ITM_SUBSCRIBED_DATA Data, int Device)
        {
            int page = 6;

            // Without subscribed data the page stays '6'.
            if (Data == null || Data.ParamInfo == null)
                return page;

            bool lap = false;
            bool pos = false;
            bool lapTime = false;
            bool lastLapTime = false;
            bool fuel = false;
            bool ers = false;
            bool drsZone = false;
            bool drsActive = false;
            bool deltaOwnBest = false;
            bool tcSetting = false;
            bool absSetting = false;
            bool engineMapping = false;
            bool oilTemp = false;
            bool brakeBias = false;
            bool bestLap = false;
            bool carAhead = false;
            bool tyreRLCTemp = false;

            for (int i = 0; i < 16 && (int)GameControlDll.FS_ITM_PARAM_ID.EMPTY < (int)Data.ParamInfo[i].IdParam; i++)
            {
                if (Device == Data.ParamInfo[i].IdDisplayDevice)
                {
                    // Unlike the other mappings there is no break here; recognizing an id only
                    // sets its flag.
                    if (GameControlDll.FS_ITM_PARAM_ID.LAP == Data.ParamInfo[i].IdParam) { lap = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.POSITION == Data.ParamInfo[i].IdParam) { pos = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.LAP_TIME == Data.ParamInfo[i].IdParam) { lapTime = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.LAST_LAP_TIME == Data.ParamInfo[i].IdParam) { lastLapTime = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.FUEL == Data.ParamInfo[i].IdParam) { fuel = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.ERS_LEVEL == Data.ParamInfo[i].IdParam) { ers = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.DRS_ZONE == Data.ParamInfo[i].IdParam) { drsZone = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.DRS_ACTIVE == Data.ParamInfo[i].IdParam) { drsActive = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.DELTA_OWN_BEST == Data.ParamInfo[i].IdParam) { deltaOwnBest = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.TC_SETTING == Data.ParamInfo[i].IdParam) { tcSetting = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.ABS_SETTING == Data.ParamInfo[i].IdParam) { absSetting = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.ENGINE_MAPPING == Data.ParamInfo[i].IdParam) { engineMapping = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.OIL_TEMP == Data.ParamInfo[i].IdParam) { oilTemp = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.BRAKE_BIAS == Data.ParamInfo[i].IdParam) { brakeBias = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.BEST_LAP_TIME == Data.ParamInfo[i].IdParam) { bestLap = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.CAR_AHEAD == Data.ParamInfo[i].IdParam) { carAhead = true; }
                    else if (GameControlDll.FS_ITM_PARAM_ID.TYRE_RL_C_TEMP == Data.ParamInfo[i].IdParam) { tyreRLCTemp = true; }

                    // Page 1: LAP + POS + LAP_TIME + LAST_LAP_TIME
                    if (lap && pos && lapTime && lastLapTime)
                    {
                        // Example: LAP, POSITION, LAP_TIME and LAST_LAP_TIME on Device, in any
                        // order, give page 1 once the fourth of them arrives.
                        page = 1;
                        break;
                    }

                    // Page 2: FUEL + ERS + DRS_ZONE + DRS_ACTIVE + DELTA_OWN_BEST
                    if (fuel && ers && drsZone && drsActive && deltaOwnBest)
                    {
                        page = 2;
                        break;
                    }

                    // Page 3: TC + ABS + ENGINE_MAPPING + OIL_TEMP + BRAKE_BIAS
                    if (tcSetting && absSetting && engineMapping && oilTemp && brakeBias)
                    {
                        page = 3;
                        break;
                    }

                    // Page 4: LAST_LAP_TIME + BEST_LAP_TIME + CAR_AHEAD
                    if (lastLapTime && bestLap && carAhead)
                    {
                        // Page 4 shares LAST_LAP_TIME with page 1. An order such as LAST_LAP_TIME,
                        // BEST_LAP_TIME, CAR_AHEAD yields page 4 before page 1's ids can complete.
                        page = 4;
                        break;
                    }

                    // Page 5: TYRE_RL_C_TEMP
                    if (tyreRLCTemp)
                    {
                        // TYRE_RL_C_TEMP alone is enough, and it wins as soon as it appears, since
                        // no other rule can complete on that same entry.
                        page = 5;
                        break;
                    }
                }
            }

            // If no rule completes before the walk ends, the page stays 6 even when some ids were
            // recognized.
            return page;
        }

        /// <summary>
        /// Wraps the caller's delegate in the native callback type and registers it; the wrapper is
        /// stored in _CallbackITMPageChanged so it outlives this call. Returns the native subscribe
        /// result, and a failure is also logged.
        /// </summary>
        public bool RegisterITMPageChangedCallback(DelegeateITMPageChanged ITMPageCallback)
        {
            this._CallbackITMPageChanged = new GameControlDll.CallbackItmPageChanged(ITMPageCallback.Invoke);
            bool flag = GameControlDll.ItmParamsChangedEventSubscribe(this._hInterface, this._CallbackITMPageChanged);
            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to Subcirbe to ITM Change");
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Returns the cached reference under the lock. AquireITMSubscribedData assigns a new
        /// object on each accepted read instead of changing this one, so later reads in this class
        /// do not alter what the caller holds.
        /// </summary>
        public GameControlDll.ITM_SUBSCRIBED_DATA SubscribedDataGet()
        {
            lock (_SubscribedDataLocker)
            {
                return _SubscribedData;
            }
        }

        /// <summary>
        /// Gates a page write by device capability and page value, records state for the page
        /// determinations, resets the analysis page to 0 and queues the page on the page thread.
        /// Devices 1, 3 and 4 are checked against capability flags; other device numbers pass
        /// through unchecked. Returns whatever ITMSetPageThread.SetPage returns.
        /// </summary>
        public bool ItmPageSet(int Device, int Page)
        {
            if (Device == 1)
            {
                if (!_HasBaseITM)
                {
                    return false;
                }
            }
            // Device 3 is shared by several wheels, so accept if any capability flag is set.
            if (Device == 3 && !_HasBMEITM && !_HasGtswxITM && !_HasBentleyITM && !_HasFormV3ITM)
            {
                return false;
            }
            // Device 4 is Bentley-only
            if (Device == 4 && !_HasBentleyITM)
            {
                return false;
            }

            // Page 0 and negative pages are refused before any state changes, so a refused write
            // leaves _LegacyPageWritten and the device 3 write record as they were.
            if (Page <= 0)
            {
                return false;
            }

            // Example: device 4 with page 5, or device 2 with page 6, sets _LegacyPageWritten.
            // Device 4 with page 6 does not, since 6 is not the unsubscribe page there.
            int unsubscribePage = (4 == Device) ? 5 : 6;
            _LegacyPageWritten = (unsubscribePage == Page);

            // Remember the page written to device 3 so the page determination can fall back to it.
            if (3 == Device)
            {
                // Recorded even for page 6, although DeterminePageFormV3 only uses values 1 to 5.
                _LastWrittenPageWheel = Page;
                _LastWrittenPageWheelAt = DateTime.Now;
            }

            // The analysis page is set to 0 before every accepted page write, and its result is
            // not part of the return value.
            ITMAnalysisPageSet(0);
            return _SetPageThread.SetPage(Device, Page);
        }

        /// <summary>
        /// Switches the display through native ItmEnable. The call is logged before it runs, and a
        /// failure is logged again.
        /// </summary>
        public bool Enable(bool Enable)
        {
            LogHelper.LOGGER.Trace(
                LogHelper.LOG_LEVEL.ERROR,
                "ITM ItmEnable(" + Enable.ToString() + ") via Enable");
            if (!GameControlDll.ItmEnable(_hInterface, Enable))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to Enable ITM");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports only that a non-zero handle was given; it does not query the device.
        /// </summary>
        public bool IsAvaiable()
        {
            return (IntPtr.Zero != _hInterface);
        }
        public bool HasBaseITM()
        {
            return this._HasBaseITM;
        }
        public bool HasBMEITM()
        {
            return this._HasBMEITM;
        }
        public bool HasBentleyITM()
        {
            return this._HasBentleyITM;
        }
        public bool HasGtswxITM()
        {
            return this._HasGtswxITM;
        }

        public bool HasFormV3ITM()
        {
            return this._HasFormV3ITM;
        }

        /// <summary>
        /// Follows the same pattern as RegisterITMPageChangedCallback, but for analysis page
        /// changes; the wrapper is kept in _CallbackITMAnalysisPageChanged.
        /// </summary>
        public bool RegisterITMAnalysisChangedCallback(DelegateITMAnalysisPageChanged ITMPageCallback)
        {
            this._CallbackITMAnalysisPageChanged = new GameControlDll.CallbackAnalysisPageChanged(ITMPageCallback.Invoke);
            bool flag = GameControlDll.ItmAnalysisPageChangedEventSubscribe(this._hInterface, this._CallbackITMAnalysisPageChanged);
            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to Subcirbe to ITM Change");
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Accepts 0 and positive pages, and 0 is the value ItmPageSet sends before each page
        /// write. Negative pages are refused without a native call.
        /// </summary>
        public bool ITMAnalysisPageSet(int Page)
        {
            if (Page < 0)
            {
                return false;
            }
            if (!GameControlDll.ItmPageAnalysisSet(_hInterface, Page))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to Set Analysis Page");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Final native step of ITMParameterSet, run after every per-item value call.
        /// </summary>
        private bool PrivateParameterSubmitAll()
        {
            bool flag = GameControlDll.ItmParameterSubmitAll(_hInterface);
            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ITM Device Failed to Submit Parameter");
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, ">> ITM Device: " + _hInterface.ToString() + " All Parameters submited");
            return flag;
        }

        /// <summary>
        /// Native unit submit step, run by ITMParameterSet after each item's units were set.
        /// </summary>
        private bool PrivateParamterUnitSubmit()
        {
            bool flag = GameControlDll.ItmUnitSubmitAll(_hInterface);
            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ITM Device Failed to Submit Units");
            }
            return flag;
        }
        /// <summary>
        /// Returns the native result unchanged, with no check of the handle.
        /// </summary>
        public int ITMAnalysisPageGet()
        {
            return GameControlDll.ItmPageAnalysisGet(_hInterface);
        }

        /// <summary>
        /// Sends a batch in a fixed order: per-item units and the unit submit only when SubmitUnits
        /// is true, then per-item values, then the submit-all. Because &amp;= on bool always
        /// evaluates its right side, later steps still run after an earlier failure, and the result
        /// is false if any step failed. Throttled items count as success.
        /// </summary>
        public bool ITMParameterSet(List<ITMParameterItem> ITMParameter, bool SubmitUnits)
        {
            bool flag = true;
            if (SubmitUnits)
            {
                flag &= ITMParameterUnitsSubmit(ITMParameter);
                flag &= PrivateParamterUnitSubmit();
            }
            flag &= PrivateSetParamterList(ITMParameter);
            flag &= PrivateParameterSubmitAll();
            return flag;
        }


        /// <summary>
        /// Values are sent one item at a time; a failure on one item does not stop the rest of the
        /// list.
        /// </summary>
        private bool PrivateSetParamterList(List<ITMParameterItem> ITMParameter)
        {
            bool flag = true;

            foreach (ITMParameterItem item in ITMParameter)
            {
                flag &= PrivateITMParamterValueSubmit(item);
            }

            return flag;
        }
        /// <summary>
        /// Sets units for one item. EMPTY ids and a UNIT of MAX are treated as nothing to do and
        /// return true. The value unit is always sent, and a second call for UnitTotal follows only
        /// when UnitTotal differs from DEFAULT.
        /// </summary>
        private bool PrivateITMParamterUnitSubmit(ITMParameterItem Parameter, bool SubmitImediately = false)
        {
            bool flag = true;

            if (Parameter.ID == GameControlDll.FS_ITM_PARAM_ID.EMPTY || Parameter.UNIT == GameControlDll.FS_ITM_PARAM_UNIT.MAX)
            {
                return true;
            }


            flag &= GameControlDll.ItmUnitSet(_hInterface, (int)Parameter.ID, (int)Parameter.UNIT, Parameter.UnitTotalValue, false);

            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to set Unit for Value");
            }


            if (Parameter.UnitTotal != GameControlDll.FS_ITM_PARAM_UNIT.DEFAULT)
            {
                flag &= GameControlDll.ItmUnitSet(_hInterface, (int)Parameter.ID, (int)Parameter.UnitTotal, Parameter.UnitTotalValue, false);

                if (!flag)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to set Unit for TotalValue");
                }
            }

            return flag;
        }

        /// <summary>
        /// Example: if an id's DelayInMs is 40 and its last send was 25 ms ago, 25 &gt;= 40 is
        /// false and the value is skipped; at 40 ms or later it passes. Ids absent from the table
        /// always fail.
        /// </summary>
        private bool CanParamterExecuted(ITMParameterItem Parameter)
        {
            if (!_TimeTable.ContainsKey(Parameter.ID))
            {
                return false;
            }

            if ((DateTime.Now - _TimeTable[Parameter.ID].LastExecutionTime).TotalMilliseconds >= (double)_TimeTable[Parameter.ID].DelayInMs)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stamps the current time for ids in the table; other ids are ignored.
        /// </summary>
        private void SetExecutionTime(ITMParameterItem Parameter)
        {
            if (!_TimeTable.ContainsKey(Parameter.ID))
            {
                return;
            }
            _TimeTable[Parameter.ID].LastExecutionTime = DateTime.Now;

        }

        /// <summary>
        /// Sends one value if its id is not EMPTY and its throttle interval has passed; skipped
        /// items return true, so throttling never marks a batch as failed. If neither IsFloat nor
        /// IsInt is set, nothing is sent. The time is stamped after the attempt in every case,
        /// including a failed native call, so a failed value also waits out its interval.
        /// </summary>
        private bool PrivateITMParamterValueSubmit(ITMParameterItem Parameter, bool SubmitImediately = false)
        {
            bool flag = true;

            if (Parameter.ID == GameControlDll.FS_ITM_PARAM_ID.EMPTY)
            {
                return true;
            }

            if (!CanParamterExecuted(Parameter))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "Not executed parameter (timeout): " + Parameter.ID.ToString());
                return true;
            }

            // IsFloat is checked first, so an item with both flags set goes out as a float.
            if (Parameter.IsFloat)
            {
                flag &= GameControlDll.ItmParameterSet(_hInterface, (int)Parameter.ID, Parameter.fValue, SubmitImediately);
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "Float parameter submitted: " + Parameter.ID.ToString() + " - " + Parameter.fValue.ToString());
            }
            else if (Parameter.IsInt)
            {
                flag &= GameControlDll.ItmParameterSet(_hInterface, (int)Parameter.ID, Parameter.iValue, SubmitImediately);
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "Int parameter submitted: " + Parameter.ID.ToString() + " - " + Parameter.iValue.ToString());
            }

            SetExecutionTime(Parameter);

            if (!flag)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ITM Device Adapter: Failed to Set Parameter(ID: " + Parameter.ID.ToString() + ")");
            }

            return flag;
        }

        /// <summary>
        /// Per-item unit loop; like the value loop, it keeps going after a failure.
        /// </summary>
        private bool ITMParameterUnitsSubmit(List<ITMParameterItem> ITMParameter)
        {
            bool flag = true;

            foreach (ITMParameterItem item in ITMParameter)
            {
                flag &= PrivateITMParamterUnitSubmit(item);
            }

            return flag;
        }

        /// <summary>
        /// Calls the same native ItmEnable as Enable but returns its result without a failure log.
        /// itmConfig starts as true, so the result equals the native result.
        /// </summary>
        public bool EnableITMScreen(bool Enable)
        {
            bool itmConfig = true;
            LogHelper.LOGGER.Trace(
                LogHelper.LOG_LEVEL.ERROR,
                "ITM ItmEnable(" + Enable.ToString() + ") via EnableITMScreen");
            return itmConfig &= GameControlDll.ItmEnable(_hInterface, Enable);
        }
    }
}
