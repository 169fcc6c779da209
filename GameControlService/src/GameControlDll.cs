/*
 * Declares the managed side of a native device library as one static class: Cdecl P/Invoke entry
 * points for device discovery, force feedback, LEDs, seven-segment and ITM displays, rumble,
 * tuning menu and teardown, plus lookup tables, callback delegates and marshalling layouts that
 * mirror native types. Most feature imports take an interface pointer that an Interface*Get call
 * produces from a device pointer, and that pointer is handed back to InterfaceDestroy. Several
 * LED, display, rumble and ITM imports take no pointer at all; they act on a target the native
 * side was given earlier by the matching Initialize import. Lookup values are mostly public static
 * fields rather than constants, so they are mutable and shared process-wide. Many tables exist
 * twice or three times in different integer widths (uint, short, enum), and values cross between
 * them by casting.
 */
using System;
using System.Runtime.InteropServices;

namespace GameControlService
{
    /// <summary>
    /// Static, so it is never instantiated; callers reach the imports as GameControlDll.Name and
    /// the nested tables and layouts as GameControlDll.TypeName.
    /// </summary>
    public static class GameControlDll
    {

        /// <summary>
        /// Every DllImport below names this constant, so changing it retargets all imports at once.
        /// It must stay const because attribute arguments accept only compile-time constants. The
        /// path is relative and includes a subfolder, so where the file is found depends on how the
        /// runtime resolves relative paths on first use. A missing or unloadable file shows up as
        /// DllNotFoundException on the first import actually called, not when the class is loaded.
        /// </summary>
        public const String ENDORDALVIDEXADAPTERD = "dll\\WelmeniaFanatecSdkLibAdaptor.dll";
        /// <summary>
        /// Declared const, unlike the static tables further down, so it is inlined at each use and
        /// can appear in switch labels or attribute arguments.
        /// </summary>
        public const uint FS_FFB_NOMINALMAX = 10000;
        /// <summary>
        /// The two direction-encoding values; they are uints, the same type as the dwDirType field
        /// of FFB_EFFECT and FS_FFB_EFFECT.
        /// </summary>
        public const uint FS_FFB_DIR_POLAR = 0;
        public const uint FS_FFB_DIR_CARTESIAN = 1;
        /// <summary>
        /// Two places must agree on this number: the default count argument of
        /// ItmSubscribedParamsGet and the SizeConst of ITM_SUBSCRIBED_DATA.ParamInfo. With 12-byte
        /// FS_ITM_PARAM_INFO entries, 16 slots give a 192-byte block. It is a ushort const so it
        /// can serve both as an attribute argument and as an optional-parameter default.
        /// </summary>
        public const ushort FS_ITM_MAX_SUBSCRIPTIONS = 16;

        /// <summary>
        /// Every import uses Cdecl, where the caller removes the arguments after the call; on
        /// 32-bit processes a mismatch with the native declaration would unbalance the stack.
        /// Status is ref uint, so native code writes straight into the caller's variable. The int
        /// result comes back raw; FS_ERROR lists named int codes with SUCCESS = 0.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStatus(IntPtr FfbInterface, IntPtr EffectHandle, ref uint Status);

        /// <summary>
        /// Pairs the FfbInterface with an EffectHandle, the same two arguments Stop, Status and
        /// Destroy take; the handle is an opaque IntPtr that managed code never dereferences.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStart(IntPtr FfbInterface, IntPtr EffectHandle);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStop(IntPtr FfbInterface, IntPtr EffectHandle);

        /// <summary>
        /// EffectInfo is a raw pointer, so whatever structure it describes must already sit in
        /// unmanaged memory (for example through Marshal.StructureToPtr) and stay valid for the
        /// whole call. EffectHandle is passed by reference and receives a handle from native code.
        /// Flag is a uint bitmask in the form of FS_DL_EFFECT_FLAG or DL_FLAG; for example
        /// ALLPARAMS | START is 0x000003FF | 0x10000000 = 0x100003FF.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackDownload(IntPtr FfbInterface, uint EffectId, IntPtr EffectInfo, uint Flag, ref IntPtr EffectHandle);

        /// <summary>
        /// The handle is passed by value, so the caller's variable still holds the old handle value
        /// after this call returns.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackDestroy(IntPtr FfbInterface, IntPtr EffectHandle);

        /// <summary>
        /// The name crosses as a null-terminated UTF-16 pointer and Angle is written through the
        /// ref. The void return gives no failure signal, so if native code writes nothing, Angle
        /// keeps whatever value the caller put in it.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceWheelRimAngleGet([MarshalAs(UnmanagedType.LPWStr)] String DeviceName, ref int Angle);

        /// <summary>
        /// DeviceId and page cross as plain ints. The bool result has no return MarshalAs, so the
        /// default marshalling reads it as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ItmPageSet(IntPtr ITMInterface, int DeviceId, int page);

        /// <summary>
        /// [return: MarshalAs(UnmanagedType.I1)] makes the marshaller read a one-byte native bool;
        /// here and below it decides how each bool result is read. pSubscribeData has to point at
        /// room for count FS_ITM_PARAM_INFO entries of 12 bytes each; the default of 16 fills
        /// exactly one marshalled ITM_SUBSCRIBED_DATA, 192 bytes.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmSubscribedParamsGet(IntPtr ITMInterface, IntPtr pSubscribeData, ushort count = FS_ITM_MAX_SUBSCRIPTIONS);

        /// <summary>
        /// The delegate is converted to a native function pointer for this call. The managed caller
        /// has to keep the delegate instance referenced, for example in a field, for as long as
        /// native code may invoke it; once it is garbage-collected, the pointer no longer leads to
        /// valid code.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParamsChangedEventSubscribe(IntPtr ITMInterface, CallbackItmPageChanged cfnItmPageChanged);

        /// <summary>
        /// Same delegate-lifetime rule as ItmParamsChangedEventSubscribe.
        /// CallbackAnalysisPageChanged carries no arguments, so a handler that needs the current
        /// page has to fetch it, for instance with ItmPageAnalysisGet.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmAnalysisPageChangedEventSubscribe(IntPtr ITMInterface, CallbackAnalysisPageChanged cfnAnalysisPageChanged);

        /// <summary>
        /// bEnable has no MarshalAs, so it crosses as a four-byte BOOL (1 for true, 0 for false),
        /// while the result is read as a single byte.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmEnable(IntPtr ITMInterface, bool bEnable);

        /// <summary>
        /// Takes the page as an int; ItmPageAnalysisGet returns an int of the same kind, so the
        /// pair round-trips a page number through the native side.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageAnalysisSet(IntPtr ITMInterface, int page);

        /// <summary>
        /// Takes only the interface pointer, so it acts on whatever unit state native code already
        /// holds for that interface.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmUnitSubmitAll(IntPtr ITMInterface);

        /// <summary>
        /// Returns the page directly as an int rather than through a ref argument, so there is no
        /// separate success flag to check.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ItmPageAnalysisGet(IntPtr ITMInterface);

        /// <summary>
        /// Takes only the interface pointer, like ItmUnitSubmitAll, and acts on the parameter state
        /// native code holds for that interface.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParameterSubmitAll(IntPtr ITMInterface);

        /// <summary>
        /// TotalValue and bSubmitImmediately have defaults that C# fills in at each call site, so
        /// ItmUnitSet(p, id, unit) still passes 0 and a four-byte false across the boundary. The
        /// enums in this class are int-based, so a unit is passed by cast; for example
        /// (int)FS_ITM_PARAM_UNIT.TEMP_C is 8.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmUnitSet(IntPtr ITMInterface, int paramId, int unit, int TotalValue = 0, bool bSubmitImmediately = false);
        
        /// <summary>
        /// value is a 32-bit float and paramId an int; for example, (int)FS_ITM_PARAM_ID.RPM is 2.
        /// bSubmitImmediately defaults to false at the call site.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParameterSet(IntPtr ITMInterface, int paramId, float value, bool bSubmitImmediately = false);

        /// <summary>
        /// EffectInfo is a raw pointer into unmanaged memory; both tuning-menu layouts in this
        /// class marshal to exactly 64 bytes, so a buffer of that size holds either.
        /// GetRotaryAPMValue defaults to false and crosses as a four-byte BOOL.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TuningMenuDataGet(IntPtr TuningMenuInterface, IntPtr EffectInfo, bool GetRotaryAPMValue = false);
        
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuIsSimplified(IntPtr TuningMenuInterface);

        /// <summary>
        /// Takes the same pointer shape as TuningMenuDataGet. Native code sees only what is in the
        /// unmanaged buffer, so edits to a managed copy must be written back (for example with
        /// StructureToPtr) before this call.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TuningMenuDataSet(IntPtr TuningMenuInterface, IntPtr EffectInfo);
        
        /// <summary>
        /// hEvent is a raw handle, not a delegate, so the delegate-lifetime rule does not apply
        /// here; the handle's lifetime stays with the caller.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceSettingsChangedSubscribe(IntPtr DeviceObject, IntPtr hEvent);
        
        /// <summary>
        /// Same delegate-lifetime rule as the other subscriptions: the CallbackTmDataChanged
        /// instance has to remain referenced while native code may call it. It carries no data, so
        /// the handler re-reads tuning data itself, for example through TuningMenuDataGet.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuDataEventSubscribe(IntPtr TuningMenuInterface, CallbackTmDataChanged cfnTmDataChanged);

        /// <summary>
        /// Returns the bite point directly as an int with no separate status. ClutchBitePointSet
        /// takes the same int shape.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ClutchBitePointGet(IntPtr DeviceWheel);

        /// <summary>
        /// Returns a float directly; no status code accompanies it.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern float DeviceWheelMaxTorqueGet(IntPtr DeviceWheel);

        /// <summary>
        /// Returns the mode as an int with no accompanying status.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceTorqueModeGet(IntPtr DeviceWheel);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuIsAutoSetupAvailable(IntPtr TuningMenuInterface);

        /// <summary>
        /// Value is passed through unchanged; nothing on the managed side limits its range.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ClutchBitePointSet(IntPtr DeviceWheel, int Value);

        /// <summary>
        /// Idx is an int, but the UserSetupIndex field that opens both tuning-menu layouts is a
        /// byte, so only indexes 0 to 255 fit there.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuUserSetupSet(IntPtr TuningMenuInterface, int Idx);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuDataReset(IntPtr TuningMenuInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuModeToggle(IntPtr TuningMenuInterface);

        /// <summary>
        /// percentage is passed as an int with no managed-side clamping; the bool result has no
        /// MarshalAs and is read as a four-byte BOOL.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VibrationSetOn(IntPtr VibrationPtr, int Index, int percentage);

        /// <summary>
        /// Takes the same rev-LED interface pointer as RevLedSetColor1, RevLedSetColor2,
        /// RevLedSetOn and RevLedSetOff; it takes nothing else.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RevLedSubmitToDevice(IntPtr LedRevsInterface);

        /// <summary>
        /// Looks a device up by a UTF-16 name. DeviceObject is written through the ref and keeps
        /// the caller's prior value if native code does not write it, so the one-byte bool result
        /// is the signal to check.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelGet([MarshalAs(UnmanagedType.LPWStr)] String DeviceName, ref IntPtr DeviceObject);

        /// <summary>
        /// Two outputs: a short rim type, the width of STEERINGWHEEL_TYPE and the RIM_*_TYPE
        /// tables, and an int button-module value, the width of
        /// ZalmevanDeviceWheelProperties.WheelModuleType.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelRimTypeGet(IntPtr DeviceWheel, ref short DeviceWheelRimType, ref int RimButtonModule);

        /// <summary>
        /// Each of these type getters writes one short through its ref and reports the outcome as a
        /// one-byte bool.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelShifterTypeGet(IntPtr DeviceWheel, ref short DeviceWheelShifterType);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelTypeGet(IntPtr DeviceWheel, ref short DeviceWheelType);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelPedalTypeGet(IntPtr DeviceWheel, ref short DeviceWheelPedalType);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceBaseTypeGet(IntPtr DeviceWheel, ref short DeviceBaseType);

        /// <summary>
        /// A ref bool without MarshalAs crosses as a four-byte BOOL in both directions, and the
        /// result is converted back to a managed bool.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceWheelApmGet(IntPtr DeviceWheel, ref bool IsRimAdvancedPaddleConnected);

        /// <summary>
        /// Five ref IntPtr outputs, one per firmware component. Each receives a pointer produced by
        /// native code; this import neither reads nor frees what those pointers refer to.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceFirmwareVersionsGet(IntPtr DeviceWheel, ref IntPtr FWVersionBase, ref IntPtr FWVersionMotor, ref IntPtr FWVersionWQR, ref IntPtr FWVersionSteeringWheel, ref IntPtr FWVersionWheelButtonModule);

        /// <summary>
        /// The Interface*Get family shares one shape: a device pointer in, an interface pointer out
        /// through the ref, and an int status back. The pointer stays opaque to managed code.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceForceFeedbackGet(IntPtr DeviceWheel, ref IntPtr FfbInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceFullForceGet(IntPtr DeviceWheel, ref IntPtr FullForceInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceTransducerGet(IntPtr DeviceWheel, ref IntPtr TransducerInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumbleWheelGet(IntPtr DeviceWheel, ref IntPtr RumbleWheelInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumbleWheelPedalGet(IntPtr DeviceWheel, ref IntPtr RumbleWheelPedalInterface);

        /// <summary>
        /// Unlike its neighbours, this one takes a pedal device pointer rather than a wheel device
        /// pointer.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumblePedalGet(IntPtr DevicePedal, ref IntPtr RumblePedalInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLed7SegmentGet(IntPtr DeviceWheel, ref IntPtr Led7SegmentInterface);

        /// <summary>
        /// IsWheelBase defaults to false at the call site and crosses as a four-byte BOOL, so a
        /// plain two-argument call asks for the non-base variant.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedRevsGet(IntPtr DeviceWheel, ref IntPtr LedRevsInterface, bool IsWheelBase = false);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedFlagGet(IntPtr DeviceWheel, ref IntPtr LedFlagInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceITMGet(IntPtr DeviceWheel, ref IntPtr ItmInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedButtonsGet(IntPtr DeviceWheel, ref IntPtr LedButtonInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceTuningMenuGet(IntPtr DeviceWheel, ref IntPtr TuningMenuInterface);

        /// <summary>
        /// Void return, so a failed destroy cannot be seen by the caller. InterfaceType is a uint,
        /// like the fields of FS_INTERFACETYPE and INTERFACE_TYPE, whose values agree one to one
        /// from 0 to 20.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void InterfaceDestroy(uint InterfaceType, IntPtr DeviceInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceWheelCommandGet(IntPtr DeviceWheel, ref IntPtr WheelCmdInterface);

        /// <summary>
        /// Takes the device pointer rather than the command interface pointer; the bool result has
        /// no MarshalAs and is read as four bytes.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InterfaceWheelCommandBmeRefresh(IntPtr DeviceWheel);

        /// <summary>
        /// Index-based enumeration: each call writes the device for one Index into DeviceObject,
        /// and the one-byte bool result is the only per-call signal. DeviceWheelCount returns an
        /// int count.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceEnumerate(int Index, ref IntPtr DeviceObject);

        /// <summary>
        /// The pointer is passed by value, so the caller's copy is not cleared.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceRelease(IntPtr DeviceWheel);

        /// <summary>
        /// DeviceType comes back as a short, while DEVICE_TYPE is an int-based enum and
        /// FS_DEVICE_TYPE uses uint fields, so comparisons with either need a cast.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceTypeGet(IntPtr DeviceWheel, ref short DeviceType);

        /// <summary>
        /// For a ref string marked LPWStr, the marshaller passes the address of a UTF-16 pointer,
        /// copies whatever pointer native code leaves there into a new managed string, and releases
        /// that native buffer with CoTaskMemFree. Native code has to allocate the returned text in
        /// a way CoTaskMemFree accepts.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceNameGet(IntPtr DeviceObject, [MarshalAs(UnmanagedType.LPWStr)] ref String DeviceName);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceWheelCount();

        /// <summary>
        /// BaseType goes in as a short, the width of BASE_TYPE; the name comes back through the ref
        /// string with the same copy-and-free behaviour as DeviceNameGet. The bool result is read
        /// as four bytes.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceWheelBaseProductNameGet(short BaseType, [MarshalAs(UnmanagedType.LPWStr)] ref String DeviceName);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DevicePedalTypeGet(IntPtr DeviceWheel, ref short DeviceWheelType);

        /// <summary>
        /// Registers two delegates that native code keeps and calls later. Both must stay
        /// referenced, for instance in static fields, until Uninit; otherwise an arrival or removal
        /// notification can reach a collected delegate. They are invoked on whichever thread native
        /// code uses, so handlers cannot assume the caller's thread.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Init(CallbackDeviceArrived CbDeviceArrived, CallbackDeviceRemoved CbDeviceRemoved);

        /// <summary>
        /// Void teardown calls; each Uninit* import takes no arguments and reports nothing back.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Uninit();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitLogger();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitDeviceNotification();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitRevController();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitFlagController();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitThreeDigitController();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitVibrationController();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitITMController();

        /// <summary>
        /// Reads a one-byte flag from the button-LED interface; LedButtonRevLedModeEnable is the
        /// matching setter.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonIsRevLedModeEnabled(IntPtr LedLedButtonInterface);

        /// <summary>
        /// Hands a seven-segment interface to the native side. The Led7Segment imports that take no
        /// pointer (NumberSet, StringSet, DigitSetAt, CharSetAt, SetOffAt, DisplayStart,
        /// DisplayStop, Stop) name no display themselves, so they act on whichever one native code
        /// holds.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentInitialize(IntPtr Led7SegmentInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentNumberSet(int Number);

        /// <summary>
        /// The single string argument crosses as null-terminated UTF-16 despite its DeviceName
        /// parameter name.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentStringSet([MarshalAs(UnmanagedType.LPWStr)] String DeviceName);

        /// <summary>
        /// This one and Led7SegmentDigitSetOff do take the interface pointer, and their bool
        /// results have no MarshalAs, so they are read as four bytes.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Led7SegmentSetChar1(IntPtr Led7SegementInterface, [MarshalAs(UnmanagedType.LPWStr)] String Data);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Led7SegmentDigitSetOff(IntPtr Led7SegementInterface, int Index);

        /// <summary>
        /// Returns the digit count directly as an int.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Led7SegmentGetDigitCount(IntPtr pDisplayInterface);

        /// <summary>
        /// showDot crosses as a four-byte BOOL, and Number as a plain int with no range check on
        /// this side.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentDigitSetAt(int Index, int Number, bool showDot);

        /// <summary>
        /// A char under the default DllImport CharSet (Ansi) is narrowed to one byte in the system
        /// code page, so a character outside that code page does not arrive unchanged.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentCharSetAt(int Index, char Number);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentSetOffAt(int Index);

        /// <summary>
        /// Duration is a uint, so a negative int cast to it wraps around; for example, -1 becomes
        /// 4294967295.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentDisplayStart(uint Duration, int Level);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentDisplayStop();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentStop();

        /// <summary>
        /// IsSteeringWheel crosses as a four-byte BOOL. The later RevLed calls that take no
        /// interface pointer carry a similar flag (IsSteeringWheel or IsRim) to pick their target.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedInitialize(IntPtr LedRevsInterface, bool IsSteeringWheel);

        /// <summary>
        /// Nine colour ints for slots 0 to 8, then brightness, on and off durations, rim type and
        /// several flags, all by value. Everything is positional and unchecked across the boundary,
        /// so argument order must match the native signature exactly. A swapped int pair compiles
        /// and runs, but lights the wrong values.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedSetLeds(int LedColor0, int LedColor1, int LedColor2, int LedColor3, int LedColor4, int LedColor5, int LedColor6, int LedColor7, int LedColor8, int Brightness, uint DurationOn, uint DurationOff, int RimType, bool bPBMEConnected, int SingleLedIndex, bool IsSteeringWheel);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedBlinkStart(int Level, int CommandId, bool IsSteeringWheel);

        /// <summary>
        /// Takes only a flag; like RevLedStop, it acts on the target the native side received from
        /// RevLedInitialize.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedBlinkStop(bool IsRim);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedStop(bool IsRim);

        /// <summary>
        /// Enable crosses as a four-byte BOOL; the result is read as one byte.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedBaseMirrorEnable(IntPtr LedRevsInterface, bool Enable);

        /// <summary>
        /// Returns the number of rev LEDs directly as an int.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RevLedCount(IntPtr LedRevsInterface);

        /// <summary>
        /// Colour as three separate percentage channels. RevLedSetColor2 takes a single int Color
        /// instead, plus a Brightness argument.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetColor1(IntPtr LedRevsInterface, int Index, int RedPercentage, int GreenPercentage, int BluePercentage);

        /// <summary>
        /// Brightness defaults to 100 at the call site, so RevLedSetColor2(p, i, c) sends 100
        /// without the caller writing it.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetColor2(IntPtr LedRevsInterface, int Index, int Color, int Brightness = 100);

        /// <summary>
        /// Flag-LED counterparts of the RevLedSetColor pair with the same argument shapes; their
        /// bool results have no MarshalAs and are read as four bytes.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlagLedSetColor1(IntPtr LedRevsInterface, int Index, int RedPercentage, int GreenPercentage, int BluePercentage);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlagLedSetColor2(IntPtr LedRevsInterface, int Index, int Color, int Brightness = 100);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetOn(IntPtr LedRevsInterface, int Index);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetOff(IntPtr LedRevsInterface, int Index);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsInitialize(IntPtr LedFlagsInterface);

        /// <summary>
        /// Six colour ints for slots 0 to 5 followed by brightness and two uint durations; as with
        /// RevLedSetLeds, order is positional and unchecked.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsSetLeds(int LedColor0, int LedColor1, int LedColor2, int LedColor3, int LedColor4, int LedColor5, int Brightness, uint DurationOn, uint DurationOff);

        /// <summary>
        /// LedFlagsBlinkStart, BlinkStop and Stop take no interface pointer and act on the one
        /// passed to LedFlagsInitialize.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsBlinkStart(int Level, int CommandId);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsBlinkStop();

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsStop();

        /// <summary>
        /// Returns the button-LED count as an int; the LedButton setters below take the same
        /// interface pointer and an int LedIndex.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LedButtonGetCount(IntPtr LedLedButtonInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetOn(IntPtr LedLedButtonInterface, int LedIndex);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetOff(IntPtr LedLedButtonInterface, int LedIndex);

        /// <summary>
        /// Three percentage channels per button LED, matching the RevLedSetColor1 shape.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetColor1(IntPtr LedLedButtonInterface, int LedIndex, int RedPercentage, int GreenPercentage, int BluePercentage);

        /// <summary>
        /// One int colour with BrightnessPercentage defaulting to 100 at the call site.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetColor2(IntPtr LedLedButtonInterface, int LedIndex, int LedColor, int BrightnessPercentage = 100);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonColorSave(IntPtr LedLedButtonInterface);

        /// <summary>
        /// Save crosses as a four-byte BOOL, while the result is read as a single byte.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonColorDefaultSave(IntPtr LedLedButtonInterface, bool Save);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonRevLedModeEnable(IntPtr LedLedButtonInterface, bool Enabled);

        /// <summary>
        /// BrightnessPercentage defaults to 100, so a two-argument call sets full brightness as far
        /// as the value passed is concerned.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetBrightness(IntPtr LedLedButtonInterface, int LedIndex, int BrightnessPercentage = 100);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonBrightnessSave(IntPtr LedLedButtonInterface);

        /// <summary>
        /// Takes three delegates of the same CallbackItmPageSet type, one per display target. Each
        /// is kept by native code, so all three need to stay referenced for as long as it may call
        /// them.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmInitialize(IntPtr ITMInterface, CallbackItmPageSet CbWbPageSet, CallbackItmPageSet CbSwPageSet, CallbackItmPageSet CbBMEPageSet);

        /// <summary>
        /// Delay defaults to 0 at the call site; IdDisplayDevice picks the target, since no
        /// interface pointer is passed.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageSetStart(int IdDisplayDevice, int index, int Delay = 0);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageSetStop(int IdDisplayDevice);

        /// <summary>
        /// DefaultPage and Duration are ints passed by value and nothing is returned.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void ItmPageFavoriteSet(int IdDisplayDevice, int DefaultPage, int Duration);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ItmDisplayReset(IntPtr ITMInterface);

        /// <summary>
        /// Shares the effect id, EffectInfo pointer and Flag bits of EffectForceFeedbackDownload
        /// but yields no handle. Transducer start and stop therefore take only the interface
        /// pointer.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerDownload(IntPtr FfbTranducerInterface, uint EffectId, IntPtr EffectInfo, uint Flag);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerStart(IntPtr FfbTranducerInterface);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerStop(IntPtr FfbTranducerInterface);

        /// <summary>
        /// IsSteeringWheel crosses as a four-byte BOOL. The later RumbleMotor calls pass only that
        /// flag, so it selects which initialized target they address.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorInitialize(IntPtr RumbleWheelInterface, bool IsSteeringWheel);

        /// <summary>
        /// Two strength ints and a duration int, all by value, with no clamping on the managed
        /// side.
        /// </summary>
        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorSetOn(int Strength0, int Strength1, int Duration, bool IsSteeringWheel);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorSetOff(bool IsSteeringWheel);

        [DllImport(ENDORDALVIDEXADAPTERD, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorStop(bool IsSteeringWheel);

        /// <summary>
        /// Each colour is an {R, G, B} array with channels from 0 to 255, matching FS_LED_COLOR
        /// channel by channel; for example ORANGE {255, 55, 0} packs to 0xFF3700. The arrays are
        /// static and mutable, so writing one element changes that colour for every reader in the
        /// process.
        /// </summary>
        public struct FS_LED_COLOR_RGB
        {
            public static int[] OFF = new int[] { 0, 0, 0 };
            public static int[] RED = new int[] { 255, 0, 0 };
            public static int[] GREEN = new int[] { 0, 255, 0 };
            public static int[] BLUE = new int[] { 0, 0, 255 };
            public static int[] YELLOW = new int[] { 255, 255, 0 };
            public static int[] CYAN = new int[] { 0, 255, 255 };
            public static int[] MAGENTA = new int[] { 255, 0, 255 };
            public static int[] WHITE = new int[] { 255, 255, 255 };
            /// <summary>
            /// Written in hex where the others use decimal: 0x32, 0x0F, 0xFF is 50, 15, 255, the
            /// same channels as FS_LED_COLOR.BLUEVIOLET 0x320FFF.
            /// </summary>
            public static int[] BLUEVIOLET = new int[] { 0x32, 0x0F, 0xFF };
            public static int[] VIOLET = new int[] { 127, 0, 255 };
            public static int[] AZURE = new int[] { 0, 127, 255 };
            public static int[] CHARTEUSE = new int[] { 127, 255, 0 };
            public static int[] YELLOWORANGE = new int[] { 255, 100, 0 };
            public static int[] ORANGE = new int[] { 255, 55, 0 };
        }
        
        /// <summary>
        /// Zero means success and negative values name failures. Because these are static fields
        /// rather than constants, they cannot be case labels, so callers compare with ==.
        /// </summary>
        public struct FS_ERROR
        {
            public static int SUCCESS = 0;
            public static int INVALID_PARAMETER = -1;
            public static int NOT_INITIALIZED = -2;
            public static int INTERFACE_NOT_SUPPORTED = -3;
            public static int DEVICE_NOT_CONNECTED = -4;
            public static int NO_MEMORY = -5;
            public static int UNKNOWN = -6;
            public static int FFB_INVALID_HANDLE = -7;
            public static int FFB_INVALID_COMMAND = -8;
            public static int UNSUPPORTED_PLATFORM = -8;
            public static int FIRMWARE_UPDATE_REQUIRED = -9;
        }
        
        /// <summary>
        /// Variants of one rim family. The base member reuses the STEERINGWHEEL_TYPE code, and the
        /// rest are numbered from 101 upward, outside the 0–28 sequence of that table. Reading
        /// STEERINGWHEEL_TYPE.CSWRFORM here runs that struct's static initializer first, so CARBON
        /// is 3, not 0.
        /// </summary>
        public struct RIM_FORMV1_TYPE
        {
            public static short CARBON = STEERINGWHEEL_TYPE.CSWRFORM;
            public static short BLACK = 101;
            public static short ESPORTS = 102;
            public static short MAX = 103;
        }
        
        /// <summary>
        /// Same pattern: the base member copies a STEERINGWHEEL_TYPE code (18), and the variants
        /// are numbered from 401.
        /// </summary>
        public struct RIM_CSUHV2_TYPE
        {
            public static short ORIGINAL = STEERINGWHEEL_TYPE.CSUHV2;
            public static short XBOX = 401;
            public static short MAX = 402;
        }
        
        /// <summary>
        /// Base member copies STEERINGWHEEL_TYPE code 7, and the variant block starts at 301.
        /// </summary>
        public struct RIM_CSLP1X_TYPE
        {
            public static short ORIGINAL = STEERINGWHEEL_TYPE.CSLRP1X;
            public static short ALCANTARA = 301;
            public static short MAX = 302;
        }

        /// <summary>
        /// Base member copies STEERINGWHEEL_TYPE code 8, and variants run from 801 to 803.
        /// </summary>
        public struct RIM_CSLP1PS4_TYPE
        {
            public static short ORIGINAL = STEERINGWHEEL_TYPE.CSLRP1PS4;
            public static short V2 = 801;
            public static short BMW = 802;
            public static short BLACKFFRIDAY = 803;
        }

        /// <summary>
        /// Base member copies STEERINGWHEEL_TYPE code 10, and variants run from 201 to 210, with
        /// MAX one past the last at 211.
        /// </summary>
        public struct RIM_FORMV2_TYPE
        {
            public static short ORIGINAL = STEERINGWHEEL_TYPE.CSWRFORMV2;
            public static short PS4 = 201;
            public static short F12018 = 202;
            public static short F12019 = 203;
            public static short LE2020 = 204;
            public static short LE2021 = 205;
            public static short LE2023 = 206;
            public static short V25 = 207;
            public static short V25X = 208;
            public static short V25PS5 = 209;
            public static short LE2024 = 210;
            public static short MAX = 211;
        }
        
        /// <summary>
        /// Internal device-name strings, distinct from the display names in DEVICENAME. DEVICE_NAME
        /// repeats every entry here and adds one pedal name.
        /// </summary>
        public struct FS_DEVICE_NAME
        {
            public static String WHEEL_PORSCHE_NAME = "FSDeviceWheelPorsche";
            public static String WHEEL_CSR_NAME = "FSDeviceWheelCSR";
            public static String WHEEL_CSW_NAME = "FSDeviceWheelCSW";
            public static String WHEEL_CSL_NAME = "FSDeviceWheelCSL";
            public static String WHEEL_DD_NAME = "FSDeviceWHEELDD20";
            public static String PEDAL_CSP_NAME = "FSDevicePedalCSP";
            public static String PEDAL_CSL_NAME = "FSDevicePedalCSL";
            public static String HANDBRAKE_NAME = "FSDeviceHandbrake";
            public static String SHIFTER_NAME = "FSDeviceShifter";
            public static String UNKNOWN_NAME = "FSDeviceUnknown";
        }
        
        /// <summary>
        /// uint copy of the numbering in the DEVICE_TYPE enum (UNKNOWN 0 through HANDBRAKE 4).
        /// </summary>
        public struct FS_DEVICE_TYPE
        {
            public static uint UNKNOWN = 0;
            public static uint WHEEL = 1;
            public static uint PEDAL = 2;
            public static uint SHIFTER = 3;
            public static uint HANDBRAKE = 4;
            public static uint MAX = 4;
        }
        
        public struct FS_DEVICE_FAMILY
        {
            public static uint UNINITIALIZED = 0;
            public static uint CSL = 1;
            public static uint CLUBSPORT = 2;
            public static uint PODIUM = 3;
        }
        
        /// <summary>
        /// Mirrors FWHEEL_TYPE value for value. CSDDPLUS through MIATAPS are short while the rest
        /// are uint, so assigning those five to a uint variable needs an explicit cast; a short
        /// does not convert to uint implicitly.
        /// </summary>
        public struct FS_WHEEL_TYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint UNKNOWN = 1;
            public static uint PWC = 2;
            public static uint PWGT3RS = 3;
            public static uint PWTS = 4;
            public static uint PWGT2 = 5;
            public static uint PWGT3RSV2 = 6;
            public static uint CSRE = 7;
            public static uint CSR = 8;
            public static uint CSW = 9;
            public static uint CSWV2 = 10;
            public static uint CSLE = 11;
            public static uint CSLEPS4 = 12;
            public static uint CSWV25 = 13;
            public static uint DD10 = 14;
            public static uint DD20 = 15;
            public static uint DD10_PS4 = 16;
            public static uint DDCSL = 17;
            public static uint GTDDPRO = 18;
            public static uint GENERIC = 19;
            public static short CSDDPLUS = 20;
            public static short PDD25 = 21;
            public static short PDD25PLUS = 22;
            public static short MIATA = 23;
            public static short MIATAPS = 24;
            public static uint MAX = 25;
        }
        
        /// <summary>
        /// Same numbers as the WHEEL_BASETYPE enum and the short BASE_TYPE table, from
        /// UNINITIALIZED 0 to MAX 17; BASE_TYPE also has a value 99 that appears in neither.
        /// </summary>
        public struct FS_WHEEL_BASETYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint CSWV2 = 1;
            public static uint CSWV25 = 2;
            public static uint CSLE_1_0 = 3;
            public static uint CSLE_1_1 = 4;
            public static uint CSLEPS4 = 5;
            public static uint PDD1 = 6;
            public static uint PDD1_PS4 = 7;
            public static uint PDD2 = 8;
            public static uint GTDDPRO = 9;
            public static uint CSLDD = 10;
            public static uint CSDD = 11;
            public static uint CSDDPLUS = 12;
            public static uint PDD25 = 13;
            public static uint PDD25PLUS = 14;
            public static uint MIATA = 15;
            public static uint MIATAPS = 16;
            public static uint MAX = 17;
        }
        
        /// <summary>
        /// Short counterpart of FS_WHEEL_TYPE with the same numbers; codes 18 and 19 carry
        /// different names in the two tables, but the values line up.
        /// </summary>
        public struct WHEEL_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short UNKNOWN = 1;
            public static short PWC = 2;
            public static short PWGT3RS = 3;
            public static short PWTS = 4;
            public static short PWGT2 = 5;
            public static short PWGT3RSV2 = 6;
            public static short CSRE = 7;
            public static short CSR = 8;
            public static short CSW = 9;
            public static short CSWV2 = 10;
            public static short CSLE = 11;
            public static short CSLEPS4 = 12;
            public static short CSWV25 = 13;
            public static short DD10 = 14;
            public static short DD20 = 15;
            public static short DD10_PS4 = 16;
            public static short DDCSL = 17;
            public static short DD_GT = 18;
            public static short CSDD = 19;
            public static short CSDDPLUS = 20;
            public static short PDD25 = 21;
            public static short PDD25PLUS = 22;
            public static short MIATA = 23;
            public static short MIATAPS = 24;
            public static short MAX = 25;
        }
        
        public struct FS_WHEEL_BASEMODE
        {
            public static uint UNINITIALIZED = 0;
            public static uint PCMODE = 1;
            public static uint PLAYSTATIONMODE = 2;
            public static uint CSW25MODE = 3;
            public static uint CSLELITEPLAYSTATIONMODE = 4;
            public static uint XBOXMODE = 5;
            public static uint MAX = 6;
        }
        
        /// <summary>
        /// UNINITIALIZED is 0xFFFFFFFF, the largest uint, which keeps it apart from the real effect
        /// codes 0 to 10. FS_FFB_EFFECT_ID holds the same numbers.
        /// </summary>
        public struct FFB_EFFECT_TYPE
        {
            public static uint UNINITIALIZED = 0xFFFFFFFF;
            public static uint CONSTANT = 0;
            public static uint RAMP = 1;
            public static uint SQUARE = 2;
            public static uint SINE = 3;
            public static uint TRIANGLE = 4;
            public static uint SAWTOOTH_UP = 5;
            public static uint SAWTOOTH_DOWN = 6;
            public static uint SPRING = 7;
            public static uint DAMPER = 8;
            public static uint INERTIA = 9;
            public static uint FRICTION = 10;
        }
        
        /// <summary>
        /// Bit flags combined with |. ALLPARAMS (0x3FF) covers the low ten bits, a superset of the
        /// five named parameter bits (together 0x1F). START, UPDATE_ONLY and VALIDATE sit in the
        /// top bits, so they combine with any parameter mask without overlap. FS_DL_EFFECT_FLAG
        /// repeats these values exactly.
        /// </summary>
        public struct DL_FLAG
        {
            public static uint EFFECT_DURATION = 0x00000001;
            public static uint EFFECT_GAIN = 0x00000002;
            public static uint DIRECTION = 0x00000004;
            public static uint ENVELOPE = 0x00000008;
            public static uint TYPESPECIFICPARAMS = 0x00000010;
            public static uint ALLPARAMS = 0x000003FF;
            public static uint START = 0x10000000;
            public static uint UPDATE_ONLY = 0x20000000;
            public static uint VALIDATE = 0x40000000;
        }
        
        /// <summary>
        /// Display strings held as real const members, so they can be used in switch labels.
        /// CLUBSPORTV2 and CSLELITEV2 share the text "Pedals V2", so a reverse lookup from text
        /// cannot tell them apart. The public constructor does nothing; the constants need no
        /// instance.
        /// </summary>
        public class PEDALSNAME
        {
            public const String CLUBSPORTV1 = "Pedals V1";
            public const String CLUBSPORTV2 = "Pedals V2";
            public const String CLUBSPORTV3 = "Pedals V3";
            public const String CSLELITE = "Pedals LC";
            public const String CSLLCK = "Pedals LCK (Load Cell Kit)";
            public const String CSLELITEV2 = "Pedals V2";
            public const String UNINITIALIZED = "Uninitialized";
            public const String UNKNOWN = "Unknown";
            public const String ANALOG = "Analog";
            
            public PEDALSNAME() { }
        }

        /// <summary>
        /// String forms of pedal type codes; the first five follow an FS_PEDALSTYPE_ prefix plus
        /// the member name in FS_PEDALSTYPE.
        /// </summary>
        public class PEDALTYPE
        {
            public const String PEDALTYPEANALOG = "FS_PEDALSTYPE_ANALOG";
            public const String PEDALTYPECSPV3 = "FS_PEDALSTYPE_CSPV3";
            public const String PEDALTYPECSLEPLC = "FS_PEDALSTYPE_CSLEPLC";
            public const String PEDALTYPECSLPLCK = "FS_PEDALSTYPE_CSLPLCK";
            public const String PEDALTYPECSLEPV2 = "FS_PEDALSTYPE_CSLEPV2";
            public const String PEDALTYPEUNKNOWN = "Unknown";
            public const String PEDALTYPEUNINITIALIZED = "Uninitialized";

            public PEDALTYPE() { }
        }

        /// <summary>
        /// Series names as const strings; DEVICESERIES repeats the first five.
        /// </summary>
        public class PEDALSERIES
        {
            public const String SERIESCSL = "CSL";
            public const String SERIESCLUBSPORT = "ClubSport";
            public const String SERIESPODIUM = "Podium";
            public const String SERIESCSLELITE = "CSL Elite";
            public const String SERIESGT = "GT";
            public const String SERIESUNKNOWN = "Unknown";
            public const String SERIESUNINITIALIZED = "Uninitialized";

            public PEDALSERIES() { }
        }

        public class DEVICESERIES
        {
            public const String SERIESCSL = "CSL";
            public const String SERIESCLUBSPORT = "ClubSport";
            public const String SERIESPODIUM = "Podium";
            public const String SERIESCSLELITE = "CSL Elite";
            public const String SERIESGT = "GT";

            public DEVICESERIES() { }
        }

        /// <summary>
        /// Display names grouped by base, pedal, shifter, handbrake and rim. Several *BLANK entries
        /// share the text "Not Available", so these strings suit display, not use as unique keys.
        /// </summary>
        public class DEVICENAME
        {
            public const String WHEELBASECSLE = "CSL Elite Wheel Base 1.0";
            public const String WHEELBASECSLEPS4 = "CSL Elite Wheel Base + (PS4)";
            public const String WHEELBASECSWV1 = "ClubSport Wheel Base V1";
            public const String WHEELBASECSWV2 = "ClubSport Wheel Base V2";
            public const String WHEELBASECSWV25 = "ClubSport Wheel Base V2.5";
            public const String WHEELBASEDD10 = "Podium Wheel Base DD1";
            public const String WHEELBASEDD20 = "Podium Wheel Base DD2";
            public const String WHEELBASEPDD25 = "Podium Wheel Base DD";
            public const String WHEELBASEPDD25PLUS = "Podium Wheel Base DD+";
            public const String WHEELBASEDDCSL = "CSL DD Wheel Base";
            public const String WHEELBASEDDGTPRO = "GT DD PRO Wheel Base";

            /// <summary>
            /// The *COMP entries repeat a base name with a compatibility-mode suffix, so each base
            /// has two possible display strings.
            /// </summary>
            public const String WHEELBASEDD10COMP = "Podium Wheel Base DD1 (COMP V2.5)";
            public const String WHEELBASEDD20COMP = "Podium Wheel Base DD2 (COMP V2.5)";
            public const String WHEELBASEDDCSLCOMP = "CSL DD (COMP V2.5)";
            public const String WHEELBASEDDGTPROCOMP = "GT DD PRO Wheel Base (COMP V2.5)";
            public const String WHEELBASEPDD25COMP = "Podium Wheel Base DD (COMP V2.5)";
            public const String WHEELBASEPDD25PLUSCOMP = "Podium Wheel Base DD+ (COMP V2.5)";
            public const String WHEELBASECSDD = "ClubSport DD Wheel Base";
            public const String WHEELBASECSDDPLUS = "ClubSport DD+ Wheel Base";
            public const String WHEELBASEMIATA = "Miata Wheel Base";
            public const String WHEELBASEMIATAPS = "Miata PS Wheel Base";
            public const String WHEELBASEBLANK = "Not Available";

            public const String WHEELPEDALCSPV3 = "ClubSport Pedals V3";
            public const String WHEELPEDALCSPV3I = "ClubSport Pedals V3 inverted";
            public const String WHEELPEDALCSLEP = "CSL Elite Pedals";
            public const String WHEELPEDALCSLEPV2 = "CSL Elite Pedals V2";
            public const String WHEELPEDALCSLEPLCK = "CSL Elite Pedals Load Cell Kit";
            public const String WHEELPEDALCSLPLCK = "CSL Pedals Load Cell Kit";
            public const String WHEELPEDALBLANK = "Not Available";
            public const String WHEELPEDALAUTODETECT = "AUTO DETECT";

            public const String WHEELSHIFTER = "ClubSport Shifter SQ";
            public const String WHEELSHIFTERSQ = "ClubSport Shifter SQ V 1.5";
            public const String WHEELSHIFTERBLANK = "Not Available";

            public const String WHEELHANDBRAKE = "ClubSport Handbrake V1.5";
            public const String WHEELHANDBRAKEBLANK = "Not Available";

            public const String WHEELRIMCSLRP1GENERIC = "CSL Steering Wheel P1";
            public const String WHEELRIMCSLRP1PS4 = "CSL Elite Steering Wheel P1 for PlayStation 4";
            public const String WHEELRIMCSLRP1V2 = "CSL Steering Wheel P1 V2";
            public const String WHEELRIMCSLRP1BMW = "CSL Steering Wheel BMW";
            public const String WHEELRIMCSLRP1V2BLACKFRIDAY = "CSL Steering Wheel P1 V2 B. F. Edition";
            public const String WHEELRIMCSLRP1X = "CSL Elite Steering Wheel P1 for XBOX ONE";
            public const String WHEELRIMCSLRP1XORIGINAL = "CSL Steering Wheel P1 for XBOX ONE";
            public const String WHEELRIMCSWRBMW = "ClubSport Steering Wheel BMW M3 GT2";
            public const String WHEELRIMCSWRBMWV2 = "ClubSport Steering Wheel BMW M3 GT2 V2";
            public const String WHEELRIMCSWRFORMGENERIC = "ClubSport Steering Wheel";
            public const String WHEELRIMCSWRFORM = "ClubSport Steering Wheel Formula Carbon";
            public const String WHEELRIMCSWRFORMBLACK = "ClubSport Steering Wheel Formula Black";
            public const String WHEELRIMCSWRFORMESPORTS = "ClubSport Steering Wheel F1® Esports";
            public const String WHEELRIMCSWRFORMESPORTSV2 = "ClubSport Steering Wheel F1® Esports V2";
            public const String WHEELRIMCSWRFORMV2 = "ClubSport Steering Wheel Formula V2";
            public const String WHEELRIMCSWRPORSCHE = "ClubSport Steering Wheel Porsche 918 RSR";
            public const String WHEELRIMCSSWRS = "ClubSport Steering Wheel RS";
            public const String WHEELRIMCSUH = "ClubSport Steering Wheel Universal Hub";
            public const String WHEELRIMCSUHX = "ClubSport Steering Wheel Universal Hub for XBOX ONE";
            public const String WHEELRIMCSLRMCLV1_0 = "CSL Elite Steering Wheel McLaren GT3 V1.0";
            public const String WHEELRIMCSLRMCLV2 = "CSL Elite Steering Wheel McLaren GT3 V2";
            public const String WHEELRIMCSLRWRC = "CSL Elite Steering Wheel WRC";
            public const String WHEELRIMCSLUHUB = "CSL Universal Hub";
            public const String WHEELRIMCSLUHUBV2 = "CSL Universal Hub V2";
            public const String WHEELRIMCSUHUBV2 = "ClubSport Steering Wheel Universal Hub V2";
            public const String WHEELRIMCSUHUBV2X = "ClubSport Steering Wheel Universal Hub V2 for XBOX ONE";
            public const String WHEELRIMCSWRFORMV25 = "ClubSport Steering Wheel Formula V2.5";
            public const String WHEELRIMCSWRFORMV25X = "ClubSport Steering Wheel Formula V2.5 X";
            public const String WHEELRIMCSWRFORMV2PS4 = "ClubSport Steering Wheel F1® PS4™";
            public const String WHEELRIMCSWRFORMV2F12018 = "ClubSport Steering Wheel F1® 2018™";
            public const String WHEELRIMCSWRFORMV2F12019 = "ClubSport Steering Wheel F1® 2019™";
            public const String WHEELRIMCSWRFORMV2LE2020 = "ClubSport Steering Wheel F1® 2020™";
            public const String WHEELRIMCSWRFORMV2LE2021 = "ClubSport Steering Wheel F1® 2021™";
            public const String WHEELRIMPHUB = "Podium Hub";
            public const String WHEELRIMPBME = "Podium Button Module Endurance";
            public const String WHEELRIMPBMR = "Podium Button Module Rally";
            public const String WHEELRIMPBMWM4GT3 = "Podium Steering Wheel BMW M4 GT3";
            public const String WHEELRIMBENTLEY = "Podium Steering Wheel Bentley GT3";
            public const String WHEELRIMGTDDPRO = "GT DD PRO Steering Wheel";
            public const String WHEELRIMGTSWX = "GT Steering Wheel Extreme";
            public const String WHEELRIMARCEE = "Arcee";
            public const String WHEELRIMBLANK = "Not Available";

            public DEVICENAME() { }
        }

        /// <summary>
        /// Shorter base names; as const strings they can be used in switch labels.
        /// </summary>
        public class CONNECTEDDEVICENAME
        {
            public const String WHEELBASEV2 = "Wheel Base V2";
            public const String WHEELBASEV2_5 = "Wheel Base V2.5";
            public const String WHEELBASEV1_0 = "Wheel Base 1.0";
            public const String WHEELBASEV1_1 = "Wheel Base 1.1";
            public const String WHEELBASEVPLUSPS4 = "Wheel Base+ (PS4)";
            public const String WHEELBASEDD1 = "Wheel Base DD1";
            public const String WHEELBASEDD1PS4 = "Wheel Base DD1 (PS4)";
            public const String WHEELBASEDD2 = "Wheel Base DD2";
            public const String WHEELBASEDDBASE = "DD Wheel Base";
            public const String WHEELBASEDDPRO = "DD Pro Wheel Base";
            public const String WHEELBASEDDPLUS = "DD+ Wheel Base";

            public CONNECTEDDEVICENAME() { }
        }

        /// <summary>
        /// Values 0–25 agree with ENUM_FS_WHEEL_SWTYPE (hex 0x00–0x19), and this table continues
        /// with 26, 27 and MAX 28. STEERINGWHEEL_TYPE holds the same numbers as shorts.
        /// </summary>
        public struct FS_WHEEL_SWTYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint UNKNOWN = 1;
            public static uint CSWRBMW = 2;
            public static uint CSWRFORM = 3;
            public static uint CSWRPORSCHE = 4;
            public static uint CSWRUH = 5;
            public static uint CSWRUHX = 6;
            public static uint CSLRP1X = 7;
            public static uint CSLRP1PS4 = 8;
            public static uint CSLRMCL = 9;
            public static uint CSWRFORMV2 = 10;
            public static uint CSLRMCLV1_1 = 11;
            public static uint PHUB = 12;
            public static uint DDRGT = 13;
            public static uint CSLRUH = 14;
            public static uint CSLRWRC = 15;
            public static uint CSSWBMWV2 = 16;
            public static uint CSSWRS = 17;
            public static uint CSUHV2 = 18;
            public static uint CSSWF1ESV2 = 19;
            public static uint PSWBMW = 20;
            public static uint PSWBENT = 21;
            public static uint GTSWX = 22;
            public static uint CSSWPVGT = 23;
            public static uint CSSWFORMV3 = 24;
            public static uint CSLSWGT3 = 25;
            public static uint WHEELHUB = 26;
            public static uint ARCEE = 27;
            public static uint MAX = 28;
        }
        
        /// <summary>
        /// uint form of BUTTON_MODULE_TYPE: the same three module codes and MAX 3.
        /// </summary>
        public struct FS_WHEEL_SW_MODULETYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint PBME = 1;
            public static uint PBMR = 2;
            public static uint MAX = 3;
        }
        
        /// <summary>
        /// Same numbers as the FS_PEDALSTYPENAME enum. PEDAL_TYPE uses 8 for a pedal model and 32
        /// for an inverted variant, so converting between those tables is not a plain cast at 8 or
        /// 32.
        /// </summary>
        public struct FS_PEDALSTYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint UNKNOWN = 1;
            public static uint ANALOG = 2;
            public static uint CSPV3 = 3;
            public static uint CSLEPLC = 4;
            public static uint CSLPLCK = 5;
            public static uint CSLEP = 6;
            public static uint CSLEPV2 = 7;
            public static uint MAX = 8;
        }

        /// <summary>
        /// uint copy of SHIFTER_STATE.
        /// </summary>
        public struct FS_SHIFTERSTATE
        {
            public static uint UNAVAILABLE = 0;
            public static uint MODE_HPATTERN = 1;
            public static uint MODE_SEQUENTIAL = 2;
            public static uint MAX = 3;
        }
        
        /// <summary>
        /// Matches INTERFACE_TYPE value for value; values 14 and 15 carry different names in the
        /// two tables.
        /// </summary>
        public struct FS_INTERFACETYPE
        {
            public static uint UNINITIALIZED = 0;
            public static uint FORCE_FEEDBACK = 1;
            public static uint FULL_FORCE = 2;
            public static uint RUMBLE_WHEEL = 3;
            public static uint RUMBLE_PEDALS = 4;
            public static uint LED_DISPLAY_SEVEN_SEGMENT = 5;
            public static uint LED_REVS_WHEEL_STEERING_WHEEL = 6;
            public static uint LED_FLAG_WHEEL_STEERING_WHEEL = 7;
            public static uint LED_REVS_WHEEL_BASE = 8;
            public static uint LED_BUTTONS = 9;
            public static uint LED_RING_OF_LIGHT = 10;
            public static uint TUNING_MENU = 11;
            public static uint ITM = 12;
            public static uint WHEEL = 13;
            public static uint WHEEL_PERIPHERAL = 14;
            public static uint PS4_CONTROLLER = 15;
            public static uint XBOX_CONTROLLER = 16;
            public static uint RESERVED_01 = 17;
            public static uint RESERVED_02 = 18;
            public static uint RESERVED_03 = 19;
            public static uint MAX = 20;
        }
        
        /// <summary>
        /// Colours packed as 0xRRGGBB in one int: YELLOWORANGE 0xFF6400 is red 255, green 0x64 =
        /// 100, blue 0, the same as the FS_LED_COLOR_RGB array {255, 100, 0}.
        /// </summary>
        public struct FS_LED_COLOR
        {
            public static int OFF = 0x000000;
            public static int RED = 0xFF0000;
            public static int GREEN = 0x00FF00;
            public static int BLUE = 0x0000FF;
            public static int YELLOW = 0xFFFF00;
            public static int CYAN = 0x00FFFF;
            public static int MAGENTA = 0xFF00FF;
            public static int WHITE = 0xFFFFFF;
            public static int BLUEVIOLET = 0x320FFF; 
            public static int VIOLET = 0x7F00FF;
            public static int AZURE =  0x007FFF;
            public static int CHARTEUSE = 0x7FFF00;
            public static int YELLOWORANGE = 0xFF6400;
            public static int ORANGE = 0xFF3700;
            /// <summary>
            /// Two entries with no counterpart in FS_LED_COLOR_RGB; 0xFFFF87 unpacks to 255, 255,
            /// 135.
            /// </summary>
            public static int BENTLEYWHITE = 0xFFFF87; 
            public static int BENTLEYYELLOW = 0xFFDC00;   
        }
        
        public struct FS_MPS_FUNCTION
        {
            public static uint MODE_ENCODER = 0;
            public static uint MODE_PULSE = 1;
            public static uint MODE_CONSTANT = 2;   
            public static uint MODE_AUTO = 3;   
        }
        
        public struct FS_FIRMWARE_STATUS
        {
            public static uint RELEASED = 0;
            public static uint TEST_EXPORT = 1;
            public static uint ALPHA = 2;
            public static uint BETA = 3;
        }

        /// <summary>
        /// Identical values to DL_FLAG, so masks built from either table are interchangeable.
        /// </summary>
        public struct FS_DL_EFFECT_FLAG
        {
            public static uint EFFECT_DURATION = 0x00000001; 
            public static uint EFFECT_GAIN = 0x00000002; 
            public static uint DIRECTION = 0x00000004; 
            public static uint ENVELOPE = 0x00000008; 
            public static uint TYPESPECIFICPARAMS = 0x00000010; 
            public static uint ALLPARAMS = 0x000003FF; 
            public static uint START = 0x10000000; 
            public static uint UPDATE_ONLY = 0x20000000; 
            public static uint VALIDATE = 0x40000000; 
        }

        public struct FS_FFB_COMMAND
        {
            public static uint RESET = 0;
            public static uint STOP_ALL = 1;
        }
        
        /// <summary>
        /// Names for the uint a Status query can hold; they run from UNINITIALIZED 0 to DESTROYED
        /// 4.
        /// </summary>
        public struct FS_EFFECT_STATUS
        {
            public static uint UNINITIALIZED = 0;
            public static uint STARTED = 1;
            public static uint PLAYING = 2;
            public static uint STOPPED = 3;
            public static uint DESTROYED = 4;
        }

        public struct FS_FFB_STATE
        {
            public static uint UNINITIALIZED = 0;
            public static uint EMPTY = 1;
            public static uint STOPPED = 2;
        }
        
        /// <summary>
        /// Same numbers as FFB_EFFECT_TYPE, including the 0xFFFFFFFF sentinel.
        /// </summary>
        public struct FS_FFB_EFFECT_ID
        {
            public static uint UNINITIALIZED = 0xFFFFFFFF;
            public static uint CONSTANT = 0; 
            public static uint RAMP = 1; 
            public static uint SQUARE = 2; 
            public static uint SINE = 3; 
            public static uint TRIANGLE = 4; 
            public static uint SAWTOOTH_UP = 5; 
            public static uint SAWTOOTH_DOWN = 6; 
            public static uint SPRING = 7; 
            public static uint DAMPER = 8; 
            public static uint INERTIA = 9; 
            public static uint FRICTION = 10; 
        }

        /// <summary>
        /// Sequential layout of 13 single bytes, so it marshals to exactly 13 bytes with no
        /// padding: a setup index, then a min, max and curve triple per axis in the order throttle,
        /// brake, clutch, handbrake, the order of PEDAL_AXIS. As a class it is a reference type;
        /// Marshal.StructureToPtr and PtrToStructure copy it to and from native memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FS_PEDAL_CURVES_DATA
        {
            public byte UserSetupIndex;
            public byte DeadzoneThrottleMin;
            public byte DeadzoneThrottleMax;
            public byte CurveThrottle;
            public byte DeadzoneBrakeMin;
            public byte DeadzoneBrakeMax;
            public byte CurveBrake;
            public byte DeadzoneClutchMin;
            public byte DeadzoneClutchMax;
            public byte CurveClutch;
            public byte DeadzoneHandbrakeMin;
            public byte DeadzoneHandbrakeMax;
            public byte CurveHandbrake;
        }

        /// <summary>
        /// 64 single-byte fields in sequence, so it marshals to exactly 64 bytes. The number in
        /// each RES_n name is its 1-based position, so RES_27 is byte offset 26 and RES_64 is
        /// offset 63; inserting or removing a field shifts every later byte and breaks agreement
        /// with the native block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class WHEEL_TUNING_MENU_DATA
        {
            public byte UserSetupIndex;
            public byte SEN;
            public byte FF;
            public byte SHO;
            public byte BLI;
            public byte LIN;
            public byte DEA;
            /// <summary>
            /// DRI is the only signed field, holding -128 to 127; reading it as a byte would turn
            /// -1 into 255.
            /// </summary>
            public sbyte DRI;
            public byte FOR;
            public byte SPR;
            public byte DPR;
            public byte NDP;
            public byte NFR;
            public byte BRF;
            public byte BRG;
            public byte FEI;
            public byte MPS;
            public byte APM;
            public byte INT;
            public byte NIN;
            public byte FUL;
            public byte BIL;
            public byte ROT;
            public byte BPC;
            public byte CPC;
            public byte TPC;
            public byte RES_27;
            public byte RES_28;
            public byte RES_29;
            public byte RES_30;
            public byte RES_31;
            public byte RES_32;
            public byte RES_33;
            public byte RES_34;
            public byte RES_35;
            public byte RES_36;
            public byte RES_37;
            public byte RES_38;
            public byte RES_39;
            public byte RES_40;
            public byte RES_41;
            public byte RES_42;
            public byte RES_43;
            public byte RES_44;
            public byte RES_45;
            public byte RES_46;
            public byte RES_47;
            public byte RES_48;
            public byte RES_49;
            public byte RES_50;
            public byte RES_51;
            public byte RES_52;
            public byte RES_53;
            public byte RES_54;
            public byte RES_55;
            public byte RES_56;
            public byte RES_57;
            public byte RES_58;
            public byte RES_59;
            public byte RES_60;
            public byte RES_61;
            public byte RES_62;
            public byte RES_63;
            public byte RES_64;
        };

        /// <summary>
        /// Another 64-byte layout that shares offsets with WHEEL_TUNING_MENU_DATA but names offset
        /// 5 FFS instead of LIN and offset 17 ACP instead of APM. Offsets 23 to 25 are reserved
        /// here, while that layout names them BPC, CPC and TPC, so the same buffer reads
        /// differently through each class.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FS_WHEEL_TUNING_MENU_DATA
        {
            public byte UserSetupIndex;
            public byte SEN;
            public byte FF;
            public byte SHO;
            public byte BLI;
            public byte FFS;
            public byte DEA;
            public sbyte DRI;
            public byte FOR;
            public byte SPR;
            public byte DPR;
            public byte NDP;
            public byte NFR;
            public byte BRF;
            public byte BRG;
            public byte FEI;
            public byte MPS;
            public byte ACP;
            public byte INT;
            public byte NIN;
            public byte FUL;
            public byte BIL;
            public byte ROT;
            public byte RES_24;
            public byte RES_25;
            public byte RES_26;
            public byte RES_27;
            public byte RES_28;
            public byte RES_29;
            public byte RES_30;
            public byte RES_31;
            public byte RES_32;
            public byte RES_33;
            public byte RES_34;
            public byte RES_35;
            public byte RES_36;
            public byte RES_37;
            public byte RES_38;
            public byte RES_39;
            public byte RES_40;
            public byte RES_41;
            public byte RES_42;
            public byte RES_43;
            public byte RES_44;
            public byte RES_45;
            public byte RES_46;
            public byte RES_47;
            public byte RES_48;
            public byte RES_49;
            public byte RES_50;
            public byte RES_51;
            public byte RES_52;
            public byte RES_53;
            public byte RES_54;
            public byte RES_55;
            public byte RES_56;
            public byte RES_57;
            public byte RES_58;
            public byte RES_59;
            public byte RES_60;
            public byte RES_61;
            public byte RES_62;
            public byte RES_63;
            public byte RES_64;
        };

        /// <summary>
        /// The first nine codes of FS_ERROR with identical values.
        /// </summary>
        public struct ERROR
        {
            public static int SUCCESS = 0;
            public static int INVALID_PARAMETER = -1;
            public static int NOT_INITIALIZED = -2;
            public static int INTERFACE_NOT_SUPPORTED = -3;
            public static int DEVICE_NOT_CONNECTED = -4;
            public static int NO_MEMORY = -5;
            public static int UNKNOWN = -6;
            public static int FFB_INVALID_HANDLE = -7;
            public static int FFB_INVALID_COMMAND = -8;
        }

        /// <summary>
        /// ByValArray embeds 16 FS_ITM_PARAM_INFO entries inline, giving a 192-byte block with no
        /// header. Marshal.StructureToPtr requires the array length to equal SizeConst, so a
        /// managed array of another length fails to marshal; PtrToStructure always yields a
        /// 16-element array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ITM_SUBSCRIBED_DATA
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = GameControlDll.FS_ITM_MAX_SUBSCRIPTIONS)]
            public FS_ITM_PARAM_INFO[] ParamInfo;
        }

        /// <summary>
        /// uint counterpart of RIM_FORMV1_TYPE with the same numbers: base 3, then 101 to 103.
        /// </summary>
        public struct SW_FORMV1_TYPE
        {
            public static uint CARBON = FS_WHEEL_SWTYPE.CSWRFORM;
            public static uint BLACK = 101;
            public static uint ESPORTS = 102;
            public static uint MAX = 103;
        }

        /// <summary>
        /// Variants numbered 201 to 206 with MAX 207; the short table RIM_FORMV2_TYPE reaches 210,
        /// and names differ from 204 upward.
        /// </summary>
        public struct SW_FORMV2_TYPE
        {
            public static uint ORIGINAL = FS_WHEEL_SWTYPE.CSWRFORMV2;
            public static uint PS4 = 201;
            public static uint F12018 = 202;
            public static uint F12019 = 203;
            public static uint F12020 = 204;
            public static uint F12021 = 205;
            public static uint F1Schematic = 206;
            public static uint MAX = 207;
        }

        /// <summary>
        /// Plain mutable holder for one wheel's firmware versions, type codes and capability flags.
        /// Every field starts at zero, false or an empty string: the *.UNINITIALIZED initializers
        /// are all 0, and WheelShifterType, having no initializer, defaults to 0 as well, the value
        /// of SHIFTER_STATE.UNAVAILABLE.
        /// </summary>
        public class ZalmevanDeviceWheelProperties
        {
            /// <summary>
            /// Starts as an empty string rather than null, so string operations on it work before
            /// any version is stored.
            /// </summary>
            public String FWVersionBaseString = "";
            public FIRMWARE_VERSION FWVersionBase = new FIRMWARE_VERSION();
            public FIRMWARE_VERSION FWVersionMotor = new FIRMWARE_VERSION();
            public FIRMWARE_VERSION FWVersionWQR = new FIRMWARE_VERSION();
            public FIRMWARE_VERSION FWVersionSteeringWheel = new FIRMWARE_VERSION();
            public FIRMWARE_VERSION FWVersionWheelButtonModule = new FIRMWARE_VERSION();

            public short BaseType = BASE_TYPE.UNINITIALIZED;
            public short WheelType = WHEEL_TYPE.UNINITIALIZED;
            public short WheelPedalType = PEDAL_TYPE.UNINITIALIZED;
            public short WheelShifterType;
            public short SteeringWheelType = STEERINGWHEEL_TYPE.UNINITIALIZED;
            public short ButtonLedType = BUTTONLED_TYPE.UNINITIALIZED;
            /// <summary>
            /// An int filled from a short table; the widening is implicit, but storing it back into
            /// a short needs a cast.
            /// </summary>
            public int WheelModuleType = BUTTON_MODULE_TYPE.UNINITIALIZED;
            public short WheelRimFirmwareVersion = 0;
            public short WheelRimModuleFirmwareVersion = 0;
            public bool IsWheelRimAdvancedPaddleConnected = false;
            public bool IsWheelRimButtonModuleEnduranceConnected = false;
            public bool IsWheelRimButtonModuleRallyConnected = false;
            public bool IsWheelRimButtonModuleConnected = false;
            public bool IsTuningMenuSupported = false;
            public bool IsWheelRumbleSupported = false;
            public bool IsPedalRumbleThrottleSupported = false;
            public bool IsPedalRumbleBrakeSupported = false;
            public bool IsLedFlagSupported = false;
            public bool IsRevLedSupported = false;
            public bool IsRevLedBaseSupported = false;
            public bool IsRevLedRgbCapable = false;
            public bool IsLedButtonCapable = false;
            public bool IsBaseRGBCapable = false;
            public bool IsLedDisplaySupported = false;
            public bool IsItmDisplaySupported = false;
            public bool IsBaseDDCompV25Enabled = false;
            public bool IsFullForceSupported = false;
            public bool IsBentleySteeringWheel = false;
            public bool IsGTSWX = false;
        }

        /// <summary>
        /// Matches FS_WHEEL_BASETYPE and WHEEL_BASETYPE from 0 to 17, except CSWV1 = 99, which has
        /// no counterpart in those two.
        /// </summary>
        public struct BASE_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short CSWV1 = 99;
            public static short CSWV2 = 1;
            public static short CSWV25 = 2;
            public static short CSLE_1_0 = 3;
            public static short CSLE_1_1 = 4;
            public static short CSLEPS4 = 5;
            public static short PDD1 = 6;
            public static short PDD1_PS4 = 7;
            public static short PDD2 = 8;
            public static short GTDDPRO = 9;
            public static short CSLDD = 10;
            public static short CSDD = 11;
            public static short CSDDPlus = 12;
            public static short PDD25 = 13;
            public static short PDD25PLUS = 14;
            public static short MIATA = 15;
            public static short MIATAPS = 16;
            public static short MAX = 17;
        }

        /// <summary>
        /// Mostly a 0–28 sequence matching FS_WHEEL_SWTYPE, plus three values outside it: 777, 901
        /// and 902. Code that assumes codes are small or contiguous, such as an array indexed by
        /// type, has to handle these separately.
        /// </summary>
        public struct STEERINGWHEEL_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short UNKNOWN = 1;
            public static short CSWRBMW = 2;
            public static short CSWRFORM = 3;
            public static short CSWRPORSCHE = 4;
            public static short CSWRUH = 5;
            public static short CSWRUHX = 6;
            public static short CSLRP1X = 7;
            public static short CSLRP1PS4 = 8;
            public static short CSLRMCL = 9;
            public static short CSWRFORMV2 = 10;
            public static short CSLRMCLV1_1 = 11;
            public static short PRHUB = 12;
            public static short DDRGT = 13;
            public static short CSLUHUB = 14;
            public static short CSLRWRC = 15;
            public static short CSSWBMWV2 = 16;
            public static short CSSWRS = 17;
            public static short CSUHV2 = 18;
            public static short CSSWF1ESV2 = 19;
            public static short PSWBMW = 20;
            public static short BENTLEY = 21;
            public static short GTSWX = 22;
            public static short CSSWPVGT = 23;
            public static short CSSWFORMV3 = 24;
            public static short CSLSWGT3 = 25;
            public static short WHEELHUB = 26;
            public static short ARCEE = 27;
            public static short BALLISTA = 28;
            public static short CSLUHUBV2 = 777;
            public static short PBME = 901;
            public static short PBMR = 902;
            public static short MAX = 27;
        }

        /// <summary>
        /// Short codes from 0 to 3.
        /// </summary>
        public struct TelemetryMode
        {
            public static short SharedMemory = 0;
            public static short SharedMemoryV2 = 1;
            public static short Unsupported = 2;
            public static short Unknown = 3;
        }

        public struct SHIFTER_STATE
        {
            public static short UNAVAILABLE = 0;
            public static short MODE_HPATTERN = 1;
            public static short MODE_SEQUENTIAL = 2;
            public static short MAX = 3;
        }

        /// <summary>
        /// uint counterpart of RIM_CSLP1X_TYPE: base code 7, variant 301, MAX 302.
        /// </summary>
        public struct SW_P1X_TYPE
        {
            public static uint ORIGINAL = FS_WHEEL_SWTYPE.CSLRP1X;
            public static uint ALCANTARA = 301;
            public static uint MAX = 302;
        }

        /// <summary>
        /// Short codes 0 to 3 for LED button variants; BUTTON_MODULE_TYPE reuses 1 and 2 for a
        /// different set, so values from the two tables are not interchangeable.
        /// </summary>
        public struct BUTTONLED_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short PBMW = 1;
            public static short PBMR = 2;
            public static short GTSWX = 3;
            public static short MAX = 4;
        }

        public struct BUTTON_MODULE_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short PBME = 1;
            public static short PBMR = 2;
            public static short MAX = 3;
        }

        /// <summary>
        /// Repeats FS_DEVICE_NAME and adds PEDAL_PODIUM_NAME.
        /// </summary>
        public struct DEVICE_NAME
        {
            public static String WHEEL_PORSCHE_NAME = "FSDeviceWheelPorsche";
            public static String WHEEL_CSR_NAME = "FSDeviceWheelCSR";
            public static String WHEEL_CSW_NAME = "FSDeviceWheelCSW";
            public static String WHEEL_CSL_NAME = "FSDeviceWheelCSL";
            public static String WHEEL_DD_NAME = "FSDeviceWHEELDD20";
            public static String PEDAL_CSP_NAME = "FSDevicePedalCSP";
            public static String PEDAL_CSL_NAME = "FSDevicePedalCSL";
            public static String PEDAL_PODIUM_NAME = "FSDevicePedalPodium";
            public static String HANDBRAKE_NAME = "FSDeviceHandbrake";
            public static String SHIFTER_NAME = "FSDeviceShifter";
            public static String UNKNOWN_NAME = "FSDeviceUnknown";
        }


        public struct INTERFACE_TYPE
        {
            public static uint INTERFACETYPE_UNINITIALIZED = 0;
            public static uint INTERFACETYPE_FORCE_FEEDBACK = 1;
            public static uint INTERFACETYPE_FULL_FORCE = 2;
            public static uint INTERFACETYPE_RUMBLE_WHEEL = 3;
            public static uint INTERFACETYPE_RUMBLE_PEDALS = 4;
            public static uint INTERFACETYPE_LED_DISPLAY_SEVEN_SEGMENT = 5;
            public static uint INTERFACETYPE_LED_REVS_STEERING_WHEEL = 6;
            public static uint INTERFACETYPE_LED_FLAG_STEERING_WHEEL = 7;
            public static uint INTERFACETYPE_LED_REVS_WHEEL_BASE = 8;
            public static uint INTERFACETYPE_LED_BUTTONS = 9;
            public static uint INTERFACETYPE_LED_RING_OF_LIGHT = 10;
            public static uint INTERFACETYPE_TUNING_MENU = 11;
            public static uint INTERFACETYPE_ITM = 12;
            public static uint INTERFACETYPE_WHEEL = 13;
            public static uint INTERFACETYPE_PEDALS = 14;
            public static uint INTERFACETYPE_PLAYSTATION_CONTROLLER = 15;
            public static uint INTERFACETYPE_XBOX_CONTROLLER = 16;
            public static uint INTERFACETYPE_RESERVED_01 = 17;
            public static uint INTERFACETYPE_RESERVED_02 = 18;
            public static uint INTERFACETYPE_RESERVED_03 = 19;
            public static uint INTERFACETYPE_MAX = 20;
        };

        /// <summary>
        /// The base member reuses FS_WHEEL_SWTYPE code 8, and variants are numbered from 401; the
        /// short rim table built on the same base code numbers its variants from 801, so the two do
        /// not translate by value.
        /// </summary>
        public struct SW_P1PS4_TYPE
        {
            public static uint ORIGINAL = GameControlDll.FS_WHEEL_SWTYPE.CSLRP1PS4;
            public static uint P1V2 = 401;
            public static uint BMW = 402;
            public static uint P1V2BFE = 403;
            public static uint MAX = 404;
        };

        /// <summary>
        /// The two axis ends as ints, 0 and 1.
        /// </summary>
        public struct PEDAL_AXIS_POSITION
        {
            public static int MIN = 0;
            public static int MAX = 1;
        }

        /// <summary>
        /// CSPV3I = 32 breaks the sequence, and PODIUMPEDALS takes 8, the value FS_PEDALSTYPE and
        /// FS_PEDALSTYPENAME use for MAX. A cast between this table and those two is not one-to-one
        /// at 8 or 32.
        /// </summary>
        public struct PEDAL_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short UNKNOWN = 1;
            public static short ANALOG = 2;
            public static short CSPV3 = 3;
            public static short CSPV3I = 32;
            public static short CSLEPLCK = 4;
            public static short CSLPLCK = 5;
            public static short CSLEP = 6;
            public static short CSLEPV2 = 7;
            public static short PODIUMPEDALS = 8;
            public static short MAX = 9;
        }

        /// <summary>
        /// Axis indexes in the same order as the curve triples in FS_PEDAL_CURVES_DATA.
        /// </summary>
        public struct PEDAL_AXIS
        {
            public static int GAS = 0;
            public static int BRAKE = 1;
            public static int CLUTCH = 2;
            public static int HANDBRAKE = 3;
        }

        public struct FS_WHEEL_MODE
        {
            public static int PC = 1;
            public static int COMP_CSWV25 = 2;
        }

        /// <summary>
        /// Setting ids from 1 to 7, with 0 for uninitialized and MAX one past the last.
        /// </summary>
        public struct FS_WHEEL_SETTING
        {
            public static int UNINITIALIZED = 0;
            public static int AUTOCENTER_SPRING = 1;
            public static int COMBINED_PEDALS = 2;
            public static int SHIFTER_PADDLES_TO_SHIFTER_SQ = 3;
            public static int LED_STRIPE_STEERING_WHEEL = 4;
            public static int LED_REVS_WHEEL_BASE = 5;
            public static int PS_TO_PC_MODE_AUTO_SWITCH = 6;
            public static int CSWV2_COMPATIBILITY = 7;
            public static int MAX = 8;
        };

        public struct SHIFTER_TYPE
        {
            public static uint CSSHIFTER = 0;
            public static uint CSSHIFTERSQ = 1;
            public static uint MAX = 2;
        };

        public struct HANDBRAKE_TYPE
        {
            public static uint CSHANDBRAKE = 0;
            public static uint MAX = 1;
        };

        /// <summary>
        /// These attributes make each delegate a Cdecl native function pointer, matching the
        /// imports. Every delegate type here reaches native code through Init, ItmInitialize or a
        /// Subscribe import, and is bound by the same keep-alive rule.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackAnalysisPageChanged();

        /// <summary>
        /// DeviceName arrives as a UTF-16 pointer that the marshaller copies into a managed string
        /// before the handler runs. Type is an int and compares with DEVICE_TYPE after a cast.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDeviceArrived(IntPtr Device, [MarshalAs(UnmanagedType.LPWStr)] String DeviceName, int Type);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDeviceRemoved([MarshalAs(UnmanagedType.LPWStr)] String DeviceName, int Type);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackItmPageChanged(ushort DeviceId);

        /// <summary>
        /// IsFavoritePage has no MarshalAs, so native code must pass it as a four-byte BOOL.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackItmPageSet(int PageIdx, bool IsFavoritePage);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackTmDataChanged();

        /// <summary>
        /// All three members start at offset 0 and overlap, so only the one matching the device's
        /// Type holds meaningful data. The union takes the size of its largest member, the 88-byte
        /// wheel view; the pedal and shifter views read only its first 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DEVICE_INFO_UNION
        {
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_WHEEL Wheel;
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_PEDALS Pedals;
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_SHIFTER Shifter;
        }

        public struct DEVICE_INFO_UNION_PEDALS
        {
            public int UsbPedalsType;
        }

        public struct DEVICE_INFO_UNION_SHIFTER
        {
            public int UsbShifterState;
        }

        /// <summary>
        /// Under default sequential layout: six uints at offsets 0 to 20, the handbrake byte at 24,
        /// three padding bytes, then the 60-byte extension at 28, for 88 bytes in all. The byte
        /// field treats any nonzero value as connected.
        /// </summary>
        public struct DEVICE_INFO_UNION_WHEEL
        {
            public uint WheelType;
            public uint BaseType;
            public uint SteeringWheelType;
            public uint SteeringWheelVariant;
            public uint WheelBasePedalsType;
            public uint WheelBaseShifterState;
            public byte IsWheelBaseHandbrakeConnected;
            public DEVICE_INFO_WHEEL_EXT_INFO WheelExtInfo;
        }

        /// <summary>
        /// Four 12-byte firmware versions (0–47), a uint at 48, a ushort at 52, four single-byte
        /// flags at 54–57 and a ushort at 58, for 60 bytes. Each b-prefixed byte is a flag where
        /// nonzero means set.
        /// </summary>
        public struct DEVICE_INFO_WHEEL_EXT_INFO
        {
            public FS_FIRMWARE_VERSION FirmwareVersionWheelBaseMotor;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelBaseWQR;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelSteeringWheel;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelButtonModule;
            public uint SteeringWheelModuleType;
            public ushort WheelBaseTorqueLevel;
            public byte bWheelBaseBoostKitConnected;
            public byte bSwAdvancedPaddleConnected;
            public byte bSwLedRGB;
            public byte bFullForceSupported;
            public ushort WheelConfigExt;
        }

        public enum DEVICE_TYPE
        {
            UNKNOWN = 0,
            WHEEL = 1,
            PEDAL = 2,
            SHIFTER = 3,
            HANDBRAKE = 4,
            MAX = 5,
        }

        /// <summary>
        /// Enum form of the steering-wheel codes in hex: 0x0A is 10, 0x19 is 25, and MAX 0x1A is
        /// 26.
        /// </summary>
        public enum ENUM_FS_WHEEL_SWTYPE
        {
            FS_WHEEL_SWTYPE_UNINITIALIZED = 0x00000000,
            FS_WHEEL_SWTYPE_UNKNOWN = 0x00000001,
            FS_WHEEL_SWTYPE_CSSWBMW = 0x00000002,
            FS_WHEEL_SWTYPE_CSSWFORM = 0x00000003,
            FS_WHEEL_SWTYPE_CSSWPORSCHE = 0x00000004,
            FS_WHEEL_SWTYPE_CSSWUH = 0x00000005,
            FS_WHEEL_SWTYPE_CSSWUHX = 0x00000006,
            FS_WHEEL_SWTYPE_CSLESWP1X = 0x00000007,
            FS_WHEEL_SWTYPE_CSLESWP1PS4 = 0x00000008,
            FS_WHEEL_SWTYPE_CSLESWMCL = 0x00000009,
            FS_WHEEL_SWTYPE_CSSWFORMV2 = 0x0000000A,
            FS_WHEEL_SWTYPE_CSLESWMCLV2 = 0x0000000B,
            FS_WHEEL_SWTYPE_PHUB = 0x0000000C,
            FS_WHEEL_SWTYPE_GTSWPRO = 0x0000000D,
            FS_WHEEL_SWTYPE_CSLSWUH = 0x0000000E,
            FS_WHEEL_SWTYPE_CSLESWWRC = 0x0000000F,
            FS_WHEEL_SWTYPE_CSSWBMWV2 = 0x00000010,
            FS_WHEEL_SWTYPE_CSSWRS = 0x00000011,
            FS_WHEEL_SWTYPE_CSUHV2 = 0x00000012,
            FS_WHEEL_SWTYPE_CSSWF1ESV2 = 0x00000013,
            FS_WHEEL_SWTYPE_PSWBMW = 0x00000014,
            FS_WHEEL_SWTYPE_PSWBENT = 0x00000015,
            FS_WHEEL_SWTYPE_GTSWX = 0x00000016,
            FS_WHEEL_SWTYPE_CSSWPVGT = 0x00000017,
            FS_WHEEL_SWTYPE_CSSWFORMV3 = 0x00000018,
            FS_WHEEL_SWTYPE_CSLSWGT3 = 0x00000019,
            FS_WHEEL_SWTYPE_MAX = 0x0000001A
        };

        /// <summary>
        /// Six 4-byte fields, 24 bytes, laid out like FS_FFB_CONDITIONAL.
        /// </summary>
        public struct FFB_CONDITIONAL
        {
            public int lOffset;
            public int lPositiveCoefficient;
            public int lNegativeCoefficient;
            public uint dwPositiveSaturation;
            public uint dwNegativeSaturation;
            public int lDeadBand;
        }

        /// <summary>
        /// Under default sequential layout this is 48 bytes in a 64-bit process: three uints, 4
        /// bytes of padding, pEnvelope at 16, four 32-bit fields, then pTypeSpecificParams at 40.
        /// In a 32-bit process it is 36 bytes. Both pointers must refer to unmanaged memory that
        /// outlives the native call. FS_FFB_EFFECT has the same layout.
        /// </summary>
        public struct FFB_EFFECT
        {
            public uint dwDuration;
            public uint dwStartDelay;
            public uint dwGain;
            public IntPtr pEnvelope;
            public uint dwDirType;
            public int lDirection0;
            public int lDirection1;
            public uint TypeSpecificParamsSize;
            public IntPtr pTypeSpecificParams;
        }

        /// <summary>
        /// Four uints, 16 bytes; same layout as FS_FFB_ENVELOPE.
        /// </summary>
        public struct FFB_ENVELOPE
        {
            public uint dwAttackLevel;
            public uint dwAttackTime;
            public uint dwFadeLevel;
            public uint dwFadeTime;
        }

        /// <summary>
        /// Four ushorts and a 4-byte Status, 12 bytes. FS_FIRMWARE_VERSION has the same layout but
        /// an unsigned Status, so a copy between the two needs a cast on that field.
        /// </summary>
        public struct FIRMWARE_VERSION
        {
            public ushort Major;
            public ushort Minor;
            public ushort Patch;
            public ushort Revision;
            public int Status;
        }
        
        /// <summary>
        /// Wraps one uint; any bit meaning is applied by the code that reads Value.
        /// </summary>
        public struct FS_DEVICE_CAPS
        {
            public uint Value;
        }
        
        /// <summary>
        /// Name fills 1024 bytes (512 UTF-16 chars), ProductId sits at 1024, two bytes of padding
        /// precede Type at 1028, the firmware version takes 1032–1043, and the union starts at
        /// 1044, for 1132 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FS_DEVICE_INFO
        {
            /// <summary>
            /// After PtrToStructure the array always holds all 512 chars, so turning it into a
            /// string means cutting at the first '\0'; new string(Name) alone keeps the trailing
            /// nulls.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public char[] Name;
            public ushort ProductId;
            public int Type;
            public FS_FIRMWARE_VERSION FirmwareVersion;
            public DEVICE_INFO_UNION u;
        }
        
        /// <summary>
        /// Six 4-byte fields, 24 bytes; a block of this size is what TypeSpecificParamsSize would
        /// carry for this type.
        /// </summary>
        public struct FS_FFB_CONDITIONAL
        {
            public int lOffset;
            public int lPositiveCoefficient;
            public int lNegativeCoefficient;
            public uint dwPositiveSaturation;
            public uint dwNegativeSaturation;
            public int lDeadBand;
        }
        
        /// <summary>
        /// A single int, 4 bytes.
        /// </summary>
        public struct FS_FFB_CONSTANTFORCE
        {
            public int lMagnitude;
        }
        
        public struct FS_FFB_EFFECT
        {
            public uint dwDuration;
            public uint dwStartDelay;
            public uint dwGain;
            public IntPtr pEnvelope;
            public uint dwDirType;
            public int lDirection0;
            public int lDirection1;
            public uint TypeSpecificParamsSize;
            public IntPtr pTypeSpecificParams;
        }
        
        public struct FS_FFB_ENVELOPE
        {
            public uint dwAttackLevel;
            public uint dwAttackTime;
            public uint dwFadeLevel;
            public uint dwFadeTime;
        }
        
        /// <summary>
        /// Four 4-byte fields, 16 bytes.
        /// </summary>
        public struct FS_FFB_PERIODIC
        {
            public uint dwMagnitude;
            public int lOffset;
            public uint dwPhase;
            public uint dwPeriod;
        }
        
        /// <summary>
        /// Two ints, 8 bytes.
        /// </summary>
        public struct FS_FFB_RAMPFORCE
        {
            public int lStart;
            public int lEnd;
        }
        
        public struct FS_FIRMWARE_VERSION
        {
            public ushort Major;
            public ushort Minor;
            public ushort Patch;
            public ushort Revision;
            public uint Status;
        }
        
        /// <summary>
        /// Ids fall in three numbered blocks. The first counts up from SPEED = 1 to ENGINE_WARNING
        /// = 84, the second from POSITION = 501 to TRACK_TEMP = 536, and the third from
        /// CPU_LOAD_TOTAL = 1001 to FPS = 1007. NONE and RESERVED_1008 are aliases of EMPTY and
        /// NOT_VALID, so Enum.ToString on those values may return either name.
        /// </summary>
        public enum FS_ITM_PARAM_ID
        {
            EMPTY = 0,
            NONE = EMPTY,
            SPEED,
            RPM,
            RPM_MAX,
            GEAR,
            FUEL,
            FUEL_MAX,
            FUEL_PER_LAP,
            FUEL_WARNING,
            ERS_LEVEL,
            ERS_CHARGING,
            ERS_DISCHARGING,
            ERS_REMAINING_L,
            ERS_REMAINING_R,
            DRS_ZONE,
            DRS_ACTIVE,
            DRS_REMAINING,
            PTP_REMAINING,
            ABS_SETTING,
            ABS_IN_ACTION,
            TC_SETTING,
            TC_IN_ACTION,
            TC2_SETTING,
            TC2_IN_ACTION,
            PIT_LIMITER_ACTIVE,
            BRAKE_BIAS,
            ENGINE_MAPPING,
            ENGINE_BRAKE,
            TURBO_BOOST,
            DIFF_ENTRY,
            DIFF_EXIT,
            DIFF_MIDDLE,
            THROTTLE_SHAPE,
            OIL_TEMP,
            OIL_PRESSURE,
            WATER_TEMP,
            WATER_PRESSURE,
            FUEL_PRESSURE,
            TYRE_FL_PRESSURE,
            TYRE_FR_PRESSURE,
            TYRE_RL_PRESSURE,
            TYRE_RR_PRESSURE,
            TYRE_FL_C_TEMP,
            TYRE_FL_I_TEMP,
            TYRE_FL_O_TEMP,
            TYRE_FR_C_TEMP,
            TYRE_FR_I_TEMP,
            TYRE_FR_O_TEMP,
            TYRE_RL_C_TEMP,
            TYRE_RL_I_TEMP,
            TYRE_RL_O_TEMP,
            TYRE_RR_C_TEMP,
            TYRE_RR_I_TEMP,
            TYRE_RR_O_TEMP,
            TYRE_FL_C_WEAR,
            TYRE_FL_I_WEAR,
            TYRE_FL_O_WEAR,
            TYRE_FR_C_WEAR,
            TYRE_FR_I_WEAR,
            TYRE_FR_O_WEAR,
            TYRE_RL_C_WEAR,
            TYRE_RL_I_WEAR,
            TYRE_RL_O_WEAR,
            TYRE_RR_C_WEAR,
            TYRE_RR_I_WEAR,
            TYRE_RR_O_WEAR,
            BRAKE_FL_TEMP,
            BRAKE_FR_TEMP,
            BRAKE_RL_TEMP,
            BRAKE_RR_TEMP,
            G_LONG,
            G_LAT,
            G_VERT,
            PEDAL_THROTTLE,
            PEDAL_BRAKE,
            PEDAL_CLUTCH,
            STEERING_ANGLE,
            SIGNAL_FFB,
            DISTANCE_TRAVELED,
            LIGHTS_ON,
            HIGH_BEAM_ON,
            RAIN_LIGHTS_ON,
            INDICATOR_LEFT,
            INDICATOR_RIGHT,
            ENGINE_WARNING,
            /// <summary>
            /// The explicit 501 restarts numbering here, so adding a member above this line leaves
            /// every id from POSITION onward unchanged.
            /// </summary>
            POSITION = 501,
            POSITION_TOTAL,
            POSITION_CLASS,
            POSITION_CLASS_TOTAL,
            LAP,
            LAP_TOTAL,
            CURRENT_SECTOR,
            TIME_LEFT,
            LAP_TIME,
            LAST_LAP_TIME,
            BEST_LAP_TIME,
            BEST_TIME_CLASS,
            BEST_TIME_FIELD,
            LAST_SPLIT_TIME,
            EST_LAP_TIME,
            DELTA_OWN_BEST,
            DELTA_CLASS_BEST,
            DELTA_FIELD_BEST,
            CAR_AHEAD,
            CAR_BEHIND,
            CAR_LAP_POSITION,
            LAP_VALIDITY,
            GREEN_FLAG,
            YELLOW_FLAG,
            FCY,
            SAFETY_CAR,
            BLUE_FLAG,
            RED_FLAG,
            BLACK_FLAG,
            WHITE_FLAG,
            CHECKERED_FLAG,
            YELLOW_RED_FLAG,
            GO_TO_PIT_FLAG,
            CODE_60_FLAG,
            AIR_TEMP,
            TRACK_TEMP,
            CPU_LOAD_TOTAL = 1001,
            CPU_LOAD_THREAD,
            CPU_TEMP,
            GPU_LOAD,
            GPU_TEMP,
            RAM_LOAD,
            FPS,
            NOT_VALID = 1008,
            RESERVED_1008 = NOT_VALID,
            /// <summary>
            /// 0xFFFF is 65535, far above every other id.
            /// </summary>
            UNSUBSCRIBE = 0xFFFF,
        }

        /// <summary>
        /// Pack = 1, though the fields land without padding anyway: IdParam at 0, Unit at 4 (both
        /// int-based enums), UnitValue at 8, then two bytes at 10 and 11, for 12 bytes per entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FS_ITM_PARAM_INFO
        {
            public FS_ITM_PARAM_ID IdParam;
            public FS_ITM_PARAM_UNIT Unit;
            public short UnitValue;
            public byte IsUnitRequested;
            public byte IdDisplayDevice;
        }
        
        /// <summary>
        /// Units count up from DEFAULT = 0 to TOTAL_CLASS = 19. OTHERS_RPM = 20 repeats the value
        /// the count would reach anyway, and MAX ends up at 24.
        /// </summary>
        public enum FS_ITM_PARAM_UNIT
        {
            DEFAULT = 0,
            SPEED_KPH,
            SPEED_MPH,
            SPEED_MPS,
            VOLUME_LITER,
            VOLUME_GALLON,
            MASS_KG,
            TIME_SEC,
            TEMP_C,
            TEMP_F,
            PRESSURE_BAR,
            PRESSURE_KPA,
            PRESSURE_PSI,
            LENGTH_MM,
            LENGTH_KM,
            LENGTH_MILE,
            FORCE_G,
            TOTAL_POSITION,
            TOTAL_LAP,
            TOTAL_CLASS,
            OTHERS_RPM = 20,
            OTHERS_RPS,
            OTHERS_PERCENT,
            OTHERS_FPS,
            MAX,
            /// <summary>
            /// Aliases declared after MAX do not move it: SPEED_MILES equals SPEED_MPH (2) and
            /// VOLUME_GAL equals VOLUME_GALLON (5).
            /// </summary>
            SPEED_MILES = SPEED_MPH,
            VOLUME_GAL = VOLUME_GALLON,
        }

        /// <summary>
        /// Enum form of FS_PEDALSTYPE with the same numbers.
        /// </summary>
        public enum FS_PEDALSTYPENAME
        {
            UNINITIALIZED = 0,
            UNKNOWN = 1,
            ANALOG = 2,
            CSPV3 = 3,
            CSLEPLC = 4,
            CSLPLCK = 5,
            CSLEP = 6,
            CSLEPV2 = 7,
            MAX = 8,
        }
        
        /// <summary>
        /// Field for field the same 1132-byte layout as FS_DEVICE_INFO, so a buffer read as one can
        /// be read as the other.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FS_SHIFTER_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public char[] Name;
            public ushort ProductId;
            public int Type;
            public FS_FIRMWARE_VERSION FirmwareVersion;
            public DEVICE_INFO_UNION u;
        }
        
        /// <summary>
        /// Enum form of FS_WHEEL_TYPE, with values 0 to 25 matching.
        /// </summary>
        public enum FWHEEL_TYPE
        {
            UNINITIALIZED = 0,
            UNKNOWN = 1,
            PWC = 2,
            PWGT3RS = 3,
            PWTS = 4,
            PWGT2 = 5,
            PWGT3RSV2 = 6,
            CSRE = 7,
            CSR = 8,
            CSW = 9,
            CSWV2 = 10,
            CSLE = 11,
            CSLEPS4 = 12,
            CSWV25 = 13,
            DD10 = 14,
            DD20 = 15,
            DD10_PS4 = 16,
            DDCSL = 17,
            GTDDPRO = 18,
            GENERIC = 19,
            CSDDPLUS = 20,
            PDD25 = 21,
            PDD25PLUS = 22,
            MIATA = 23,
            MIATAPS = 24,
            MAX = 25,
        }
        
        /// <summary>
        /// Enum form of FS_WHEEL_BASETYPE, with values 0 to 17 matching.
        /// </summary>
        public enum WHEEL_BASETYPE
        {
            UNINITIALIZED = 0,
            CSWV2 = 1,
            CSWV25 = 2,
            CSLE_1_0 = 3,
            CSLE_1_1 = 4,
            CSLEPS4 = 5,
            PDD1 = 6,
            PDD1_PS4 = 7,
            PDD2 = 8,
            GTDDPRO = 9,
            CSLDD = 10,
            CSDD = 11,
            CSDDPlus = 12,
            PDD25 = 13,
            PDD25PLUS = 14,
            MIATA = 15,
            MIATAPS = 16,
            MAX = 17,
        }
        
    }
}
