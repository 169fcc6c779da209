// Stand-in for the vendor device SDK wrapper (the real one wraps the vendor's native library, which is
// not available here). It simulates a plain device set: a wheel base with a steering wheel rim and
// pedals through the base, USB pedals, a USB shifter and a USB handbrake. A device is opened from its
// HID path (the product id in "pid_XXXX" chooses which one); the HID layer decides what is plugged in.
// Setting setters store their value and the getters return what was stored; LED, rumble, text, effect
// and HID command setters check their arguments only, as nothing reads those back (they are recorded, below). Structs passed as
// pointers are marshalled into the caller's memory; the settings-changed event handle and the
// tuning-menu and pedal calibration callbacks are signalled when a stored value changes (the event also
// on each calibration, LED colour save and pedal curve set). Only the members the code calls.
// What the program sends to the device (LED, display text, rumble, effect, HID command and mode calls) is
// written, one line per change, to the file named by JALNERIO_SDK_RECORD (nothing is written when it is unset):
//   <device name> <interface> <what>=<value>, e.g. "Simulated wheel base LED_REVS_WHEEL_STEERING_WHEEL 3=on",
//   "... 3.color=rgb(0,100,0)", "... LED_DISPLAY_SEVEN_SEGMENT text="123"", "... WHEEL hid=01 03 08 40 00 00 00 00",
//   "... FULL_FORCE samples=800@8000", "... WHEEL mode=2".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;

namespace JalnerioSdkDll
{
    public static partial class JalnerioSdkLibAdapter
    {
        /// <summary>One simulated device: its identity and its stored values, kept across plug cycles.</summary>
        private sealed class SimDevice
        {
            public string Name;
            public FS_DEVICE_INFO Info;
            public uint[] Interfaces = new uint[0];
            public readonly Dictionary<string, long> Values = new Dictionary<string, long>();
            public IntPtr SettingsChangedEvent = IntPtr.Zero;
        }

        /// <summary>An interface handed out by FSDeviceQueryInterface.</summary>
        private sealed class SimInterface
        {
            public SimDevice Device;
            public uint Type;
            public CallbackTmDataChanged TmCallback;
            public readonly Dictionary<string, string> Recorded = new Dictionary<string, string>();
            // force feedback / FullForce
            public uint NextEffectHandle = 1;
            public long SamplesQueued;
            public int SampleRate;
            public DateTime PlayStart;
        }

        private static readonly object _lock = new object();
        private static readonly Dictionary<uint, SimDevice> _devices = new Dictionary<uint, SimDevice>();
        private static readonly Dictionary<IntPtr, SimDevice> _openDevices = new Dictionary<IntPtr, SimDevice>();
        private static readonly Dictionary<IntPtr, SimInterface> _interfaces = new Dictionary<IntPtr, SimInterface>();
        private static long _nextHandle = 0x1000;

        // Tuning menu state of the wheel base: the user setups (1-5, 6-7 in simplified mode) and the standard/advanced mode.
        private static readonly byte[][] _tmSetups = new byte[8][];
        private static int _tmIndex = 1;
        private static bool _tmStandard = false;

        // Podium pedal curves [pedal][curve] and the selected curve per pedal.
        private const int PpCurveCount = 6;
        private static readonly FS_PEDAL_CUSTOM_CURVE[,] _ppCurves = new FS_PEDAL_CUSTOM_CURVE[FS_PP_MAX_PEDALS, PpCurveCount];
        private static readonly int[] _ppSelectedCurve = new int[FS_PP_MAX_PEDALS];
        private static FS_PP_CALIBRATION_RESULT _ppLastResult;
        private static int _ppLastMsgType = FS_PODIUMPEDALS_MSG_TYPE.FS_PP_MSG_UNDEFINED;
        private static string[] _ppLastMessages = new string[0];

        static JalnerioSdkLibAdapter()
        {
            for (int i = 0; i < _tmSetups.Length; i++)
            {
                _tmSetups[i] = DefaultTuning((byte)i);
            }
            ResetCurves();
        }

        private static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref _nextHandle));

        private static FS_FIRMWARE_VERSION Fw(ushort major, ushort minor, ushort patch) =>
            new FS_FIRMWARE_VERSION { Major = major, Minor = minor, Patch = patch, Revision = 0, Status = 0 };

        private static int PidClass(int pid)
        {
            if (pid == 6201 || pid == 6203 || (pid >= 0x6204 && pid <= 0x6207) || pid == 6805) return (int)FS_DEVICE_TYPE.PEDAL;
            if (pid == 6802) return (int)FS_DEVICE_TYPE.SHIFTER;
            if (pid == 6803) return (int)FS_DEVICE_TYPE.HANDBRAKE;
            return (int)FS_DEVICE_TYPE.WHEEL;
        }

        private static SimDevice GetDevice(uint type, ushort pid)
        {
            if (_devices.TryGetValue(type, out SimDevice dev))
            {
                return dev;
            }
            dev = new SimDevice();
            FS_DEVICE_INFO info = new FS_DEVICE_INFO { ProductId = pid, Type = (int)type, FirmwareVersion = Fw(1, 2, 3) };
            switch (type)
            {
                case FS_DEVICE_TYPE.WHEEL:
                    dev.Name = "Simulated wheel base";
                    info.u.Wheel.WheelType = FS_WHEEL_TYPE.DD10;
                    info.u.Wheel.BaseType = FS_WHEEL_BASETYPE.PDD1;
                    info.u.Wheel.SteeringWheelType = FS_WHEEL_SWTYPE.PSWBMW;
                    info.u.Wheel.SteeringWheelVariant = FS_WHEEL_SW_VARIANT.UNDEFINED;
                    info.u.Wheel.WheelBasePedalsType = FS_PEDALSTYPE.CSPV3;
                    info.u.Wheel.WheelBaseShifterState = FS_SHIFTERSTATE.UNAVAILABLE;
                    info.u.Wheel.IsWheelBaseHandbrakeConnected = 0;
                    info.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor = Fw(1, 0, 5);
                    info.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = Fw(1, 0, 2);
                    info.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = Fw(1, 1, 0);
                    info.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule = Fw(0, 0, 0);
                    info.u.Wheel.WheelExtInfo.SteeringWheelModuleType = FS_WHEEL_SW_MODULETYPE.UNINITIALIZED;
                    info.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel = 20;
                    info.u.Wheel.WheelExtInfo.bSwLedRGB = 1;
                    info.u.Wheel.WheelExtInfo.bFullForceSupported = 1;
                    dev.Interfaces = new[]
                    {
                        FS_INTERFACETYPE.WHEEL, FS_INTERFACETYPE.TUNING_MENU, FS_INTERFACETYPE.FORCE_FEEDBACK,
                        FS_INTERFACETYPE.FULL_FORCE, FS_INTERFACETYPE.LED_REVS_WHEEL_BASE, FS_INTERFACETYPE.RUMBLE_PEDALS,
                        FS_INTERFACETYPE.WHEEL_PERIPHERAL, FS_INTERFACETYPE.LED_REVS_WHEEL_STEERING_WHEEL,
                        FS_INTERFACETYPE.LED_FLAG_WHEEL_STEERING_WHEEL, FS_INTERFACETYPE.LED_BUTTONS,
                        FS_INTERFACETYPE.LED_DISPLAY_SEVEN_SEGMENT, FS_INTERFACETYPE.RUMBLE_WHEEL,
                    };
                    dev.Values["angle"] = 1080;
                    dev.Values["cbp"] = 50;
                    dev.Values["mps"] = FS_MPS_FUNCTION.MODE_ENCODER;
                    dev.Values["mode"] = 1;
                    break;
                case FS_DEVICE_TYPE.PEDAL:
                    dev.Name = "Simulated USB pedals";
                    info.u.Pedals.UsbPedalsType = (int)FS_PEDALSTYPE.PODIUMPEDALS;
                    dev.Interfaces = new[] { FS_INTERFACETYPE.WHEEL_PERIPHERAL, FS_INTERFACETYPE.PODIUM_PEDALS, FS_INTERFACETYPE.RUMBLE_PEDALS };
                    break;
                case FS_DEVICE_TYPE.SHIFTER:
                    dev.Name = "Simulated USB shifter";
                    info.u.Shifter.UsbShifterState = (int)FS_SHIFTERSTATE.MODE_HPATTERN;
                    dev.Interfaces = new[] { FS_INTERFACETYPE.WHEEL_PERIPHERAL };
                    break;
                default:
                    dev.Name = "Simulated USB handbrake";
                    dev.Interfaces = new[] { FS_INTERFACETYPE.WHEEL_PERIPHERAL };
                    break;
            }
            info.Name = new char[512];
            dev.Name.CopyTo(0, info.Name, 0, dev.Name.Length);
            dev.Info = info;
            _devices[type] = dev;
            return dev;
        }

        private static byte[] DefaultTuning(byte index)
        {
            FS_WHEEL_TUNING_MENU_DATA d = new FS_WHEEL_TUNING_MENU_DATA
            {
                UserSetupIndex = index, SEN = 90, FF = 100, SHO = 100, BLI = 101, FFS = 0, DEA = 0, DRI = 0,
                FOR = 100, SPR = 100, DPR = 100, NDP = 50, NFR = 0, BRF = 50, BRG = 50, FEI = 100, MPS = 0,
                ACP = 0, INT = 3, NIN = 0, FUL = 80, BIL = 0, ROT = 0, BPC = 0, CPC = 0, TPC = 0,
            };
            return ToBytes(d);
        }

        /// <summary>Every pedal back to its default curves, curve 0 selected (the caller holds the lock or is the static constructor).</summary>
        private static void ResetCurves()
        {
            for (int p = 0; p < FS_PP_MAX_PEDALS; p++)
            {
                _ppSelectedCurve[p] = 0;
                for (int c = 0; c < PpCurveCount; c++)
                {
                    _ppCurves[p, c] = DefaultCurve(c);
                }
            }
        }

        private static FS_PEDAL_CUSTOM_CURVE DefaultCurve(int curveIdx)
        {
            int n = curveIdx == 3 ? 1 : FS_PP_MAX_CURVE_POINTS;
            FS_PEDAL_CURVE_POINT[] points = new FS_PEDAL_CURVE_POINT[FS_PP_MAX_CURVE_POINTS];
            for (int i = 0; i < n; i++)
            {
                float x = n == 1 ? 50 : i * 100f / (n - 1);
                points[i] = new FS_PEDAL_CURVE_POINT { x = x, y = x };
            }
            return new FS_PEDAL_CUSTOM_CURVE { nNumPoints = n, Points = points };
        }

        private static byte[] ToBytes(FS_WHEEL_TUNING_MENU_DATA d)
        {
            int size = Marshal.SizeOf(typeof(FS_WHEEL_TUNING_MENU_DATA));
            byte[] bytes = new byte[size];
            IntPtr p = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(d, p, false);
                Marshal.Copy(p, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
            return bytes;
        }

        private static SimInterface Itf(IntPtr p)
        {
            lock (_lock)
            {
                _interfaces.TryGetValue(p, out SimInterface i);
                return i;
            }
        }

        private static SimDevice Dev(IntPtr h)
        {
            lock (_lock)
            {
                _openDevices.TryGetValue(h, out SimDevice d);
                return d;
            }
        }

        /// <summary>SUCCESS for a known interface, INVALID_PARAMETER otherwise.</summary>
        private static int Valid(IntPtr p) => Itf(p) == null ? FS_ERROR.INVALID_PARAMETER : FS_ERROR.SUCCESS;

        /// <summary>SUCCESS for a known interface and an index within its items, INVALID_PARAMETER otherwise.</summary>
        private static int ValidItem(IntPtr p, int index) =>
            Itf(p) is SimInterface i && index >= 0 && index < ItemCount(i.Type) ? FS_ERROR.SUCCESS : FS_ERROR.INVALID_PARAMETER;

        /// <summary>For a known interface, signals its device's settings-changed event (a calibration, a save, a curve set).</summary>
        private static int Touch(IntPtr p)
        {
            SimInterface i = Itf(p);
            if (i == null)
            {
                return FS_ERROR.INVALID_PARAMETER;
            }
            SignalSettingsChanged(i.Device);
            return FS_ERROR.SUCCESS;
        }

        /// <summary>Signals the device's settings-changed event handle, if one was subscribed.</summary>
        private static void SignalSettingsChanged(SimDevice dev)
        {
            IntPtr h = dev?.SettingsChangedEvent ?? IntPtr.Zero;
            if (h == IntPtr.Zero)
            {
                return;
            }
            try
            {
                using EventWaitHandle e = new EventWaitHandle(false, EventResetMode.AutoReset);
                e.SafeWaitHandle = new SafeWaitHandle(h, false);
                e.Set();
            }
            catch (ObjectDisposedException)
            {
                dev.SettingsChangedEvent = IntPtr.Zero;
            }
        }

        /// <summary>Stores a value of an interface's device; a change signals the settings-changed event.</summary>
        private static int Store(IntPtr p, string key, long value)
        {
            SimInterface i = Itf(p);
            if (i == null)
            {
                return FS_ERROR.INVALID_PARAMETER;
            }
            bool changed;
            lock (_lock)
            {
                changed = !i.Device.Values.TryGetValue(key, out long old) || old != value;
                i.Device.Values[key] = value;
            }
            if (changed)
            {
                SignalSettingsChanged(i.Device);
            }
            return FS_ERROR.SUCCESS;
        }

        /// <summary>Writes "what=value" of a known interface to the JALNERIO_SDK_RECORD file when it changed; returns result.</summary>
        private static int Record(IntPtr p, string what, string value, int result)
        {
            string path = Environment.GetEnvironmentVariable("JALNERIO_SDK_RECORD");
            SimInterface i = Itf(p);
            if (result != FS_ERROR.SUCCESS || string.IsNullOrEmpty(path) || i == null) return result;
            lock (_lock)
            {
                if (i.Recorded.TryGetValue(what, out string last) && last == value) return result;
                i.Recorded[what] = value;
                string type = typeof(FS_INTERFACETYPE).GetFields().FirstOrDefault(f => (uint)f.GetRawConstantValue() == i.Type)?.Name;
                System.IO.File.AppendAllText(path, $"{i.Device.Name} {type} {what}={value}\n");
            }
            return result;
        }

        private static long Load(SimInterface i, string key, long fallback)
        {
            lock (_lock)
            {
                return i.Device.Values.TryGetValue(key, out long v) ? v : fallback;
            }
        }

        private static long Load(IntPtr p, string key, long fallback = 0)
        {
            SimInterface i = Itf(p);
            return i == null ? fallback : Load(i, key, fallback);
        }

        private static int Load<T>(IntPtr p, string key, ref T value, Func<long, T> conv, long fallback = 0)
        {
            SimInterface i = Itf(p);
            if (i == null)
            {
                return FS_ERROR.INVALID_PARAMETER;
            }
            value = conv(Load(i, key, fallback));
            return FS_ERROR.SUCCESS;
        }

        private static void RaiseTuningChanged()
        {
            List<CallbackTmDataChanged> callbacks;
            List<SimDevice> wheels;
            lock (_lock)
            {
                callbacks = _interfaces.Values.Where(i => i.Type == FS_INTERFACETYPE.TUNING_MENU && i.TmCallback != null).Select(i => i.TmCallback).ToList();
                wheels = _interfaces.Values.Where(i => i.Type == FS_INTERFACETYPE.TUNING_MENU).Select(i => i.Device).Distinct().ToList();
            }
            foreach (SimDevice w in wheels)
            {
                SignalSettingsChanged(w);
            }
            if (callbacks.Count > 0)
            {
                // The device reports a change asynchronously, as the real one does from its own thread.
                Task.Run(() => callbacks.ForEach(cb => cb()));
            }
        }

        // ------------------------------------------------------------------ device / interface lifetime

        public static IntPtr FSEnumerateInstance2(string symbolicLinkName, ref int result)
        {
            int at = symbolicLinkName?.ToLower().IndexOf("pid_") ?? -1;
            if (at < 0 || at + 8 > symbolicLinkName.Length
                || !int.TryParse(symbolicLinkName.Substring(at + 4, 4), System.Globalization.NumberStyles.HexNumber, null, out int pid))
            {
                result = FS_ERROR.DEVICE_NOT_CONNECTED;
                return IntPtr.Zero;
            }
            lock (_lock)
            {
                SimDevice dev = GetDevice((uint)PidClass(pid), (ushort)pid);
                IntPtr h = NewHandle();
                _openDevices[h] = dev;
                result = FS_ERROR.SUCCESS;
                return h;
            }
        }

        public static int FSDeviceRelease(IntPtr hDevice)
        {
            lock (_lock)
            {
                return _openDevices.Remove(hDevice) ? FS_ERROR.SUCCESS : FS_ERROR.INVALID_PARAMETER;
            }
        }

        public static int FSDeviceQueryInterface(IntPtr hDevice, int interfaceType, ref IntPtr pInterface)
        {
            SimDevice dev = Dev(hDevice);
            if (dev == null)
            {
                pInterface = IntPtr.Zero;
                return FS_ERROR.INVALID_PARAMETER;
            }
            if (!dev.Interfaces.Contains((uint)interfaceType))
            {
                pInterface = IntPtr.Zero;
                return FS_ERROR.INTERFACE_NOT_SUPPORTED;
            }
            lock (_lock)
            {
                pInterface = NewHandle();
                _interfaces[pInterface] = new SimInterface { Device = dev, Type = (uint)interfaceType };
            }
            return FS_ERROR.SUCCESS;
        }

        public static int FSInterfaceDestroy(IntPtr pInterface)
        {
            lock (_lock)
            {
                return _interfaces.Remove(pInterface) ? FS_ERROR.SUCCESS : FS_ERROR.INVALID_PARAMETER;
            }
        }

        public static int FSDeviceInfoGet(IntPtr hDevice, IntPtr pDeviceInfo)
        {
            SimDevice dev = Dev(hDevice);
            if (dev == null || pDeviceInfo == IntPtr.Zero)
            {
                return FS_ERROR.INVALID_PARAMETER;
            }
            Marshal.StructureToPtr(dev.Info, pDeviceInfo, false);
            return FS_ERROR.SUCCESS;
        }

        public static int FSDeviceSettingsChangedSubscribe(IntPtr hDevice, IntPtr hEvent)
        {
            SimDevice dev = Dev(hDevice);
            if (dev == null)
            {
                return FS_ERROR.INVALID_PARAMETER;
            }
            dev.SettingsChangedEvent = hEvent;
            return FS_ERROR.SUCCESS;
        }

        public static string FSGetJalnerioSdkVersionString() => "0.0.0 (simulated device set)";

        // ------------------------------------------------------------------ items / LEDs / rumble

        private static int ItemCount(uint type) => type switch
        {
            FS_INTERFACETYPE.LED_REVS_WHEEL_STEERING_WHEEL => 9,
            FS_INTERFACETYPE.LED_REVS_WHEEL_BASE => 9,
            FS_INTERFACETYPE.LED_FLAG_WHEEL_STEERING_WHEEL => 6,
            FS_INTERFACETYPE.LED_BUTTONS => 12,
            FS_INTERFACETYPE.LED_DISPLAY_SEVEN_SEGMENT => 3,
            FS_INTERFACETYPE.RUMBLE_WHEEL => 2,
            FS_INTERFACETYPE.RUMBLE_PEDALS => 2,
            _ => 0,
        };

        public static int FSItemCountGet(IntPtr pInterface, ref int count)
        {
            SimInterface i = Itf(pInterface);
            if (i == null) return FS_ERROR.INVALID_PARAMETER;
            count = ItemCount(i.Type);
            return FS_ERROR.SUCCESS;
        }

        public static int FSItemSetOff(IntPtr pInterface, int index) => Record(pInterface, index.ToString(), "off", ValidItem(pInterface, index));

        public static int FSItemSetOn(IntPtr pInterface, int index) => Record(pInterface, index.ToString(), "on", ValidItem(pInterface, index));

        public static int FSItemSubmitToDevice(IntPtr pInterface) => Valid(pInterface);

        public static int FSLedButtonsIsRevLedModeEnabled(IntPtr pInterface) => (int)Load(pInterface, "revLedMode");

        public static int FSLedButtonsRevLedModeEnable(IntPtr pInterface, bool enable) => Record(pInterface, "revLedMode", enable ? "1" : "0", Store(pInterface, "revLedMode", enable ? 1 : 0));

        public static int FSLedColorsDefaultSet(IntPtr pInterface, bool a, bool b) => Valid(pInterface);

        public static int FSLedColorsSave(IntPtr pInterface) => Touch(pInterface);

        public static int FSLedDigitCountGet(IntPtr pInterface, ref int count) => FSItemCountGet(pInterface, ref count);

        public static int FSLedDigitSetOff(IntPtr pInterface, int index) => Record(pInterface, "digit" + index, "off", ValidItem(pInterface, index));

        public static int FSLedDigitSetOn2(IntPtr pInterface, int digit, bool s0, bool s1, bool s2, bool s3, bool s4, bool s5, bool s6, bool s7) =>
            Record(pInterface, "digit" + digit, string.Concat(new[] { s0, s1, s2, s3, s4, s5, s6, s7 }.Select(b => b ? '1' : '0')), ValidItem(pInterface, digit));

        public static int FSLedSetChar1(IntPtr pInterface, string text) => Record(pInterface, "text", "\"" + text + "\"", Valid(pInterface));

        public static int FSLedItemColorSet1(IntPtr pInterface, int index, int r, int g, int b) => Record(pInterface, index + ".color", $"rgb({r},{g},{b})", ValidItem(pInterface, index));

        public static int FSLedItemColorSet2(IntPtr pInterface, int index, int color, int brightness) => Record(pInterface, index + ".color", $"c{color}@{brightness}", ValidItem(pInterface, index));

        public static int FSLedRevsMirrorEnable(IntPtr pInterface, bool enable) => Store(pInterface, "revsMirror", enable ? 1 : 0);

        public static int FSLedRimWhiteLEDSet(IntPtr pInterface, bool on) => Store(pInterface, "rimWhiteLed", on ? 1 : 0);

        public static int FSRumbleSetOn(IntPtr pInterface, int motor, int intensity) => Record(pInterface, "motor" + motor, intensity.ToString(), ValidItem(pInterface, motor));

        // ------------------------------------------------------------------ force feedback / FullForce

        public static int FSFfbDownloadEffect(IntPtr pFfb, uint effectId, ref uint effectHandle, IntPtr pEffect, uint flags)
        {
            SimInterface i = Itf(pFfb);
            if (i == null || pEffect == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock)
            {
                if (effectHandle == 0)
                {
                    effectHandle = i.NextEffectHandle++;
                }
            }
            return Record(pFfb, "effect" + effectHandle, $"download id={effectId} flags=0x{flags:x}", FS_ERROR.SUCCESS);
        }

        public static int FSFfbStartEffect(IntPtr pFfb, uint effectHandle, int a, int b) => Record(pFfb, "effect" + effectHandle, $"start {a} {b}", Valid(pFfb));

        public static int FSFfSetSampleBufferSize(IntPtr pFullForce, int size) => size <= 0 ? FS_ERROR.INVALID_PARAMETER : Valid(pFullForce);

        private static long Buffered(SimInterface i)
        {
            if (i.SampleRate <= 0) return 0;
            long played = (long)((DateTime.UtcNow - i.PlayStart).TotalMilliseconds * i.SampleRate / 1000.0);
            return Math.Max(0, i.SamplesQueued - played);
        }

        public static int FSFfSamplePlayStart2(IntPtr pFullForce, int count, int rate, float[] samples)
        {
            SimInterface i = Itf(pFullForce);
            if (i == null || rate <= 0 || count < 0 || samples == null || samples.Length < count) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock)
            {
                long left = Buffered(i);
                i.SampleRate = rate;
                i.PlayStart = DateTime.UtcNow;
                i.SamplesQueued = left + count;
            }
            return Record(pFullForce, "samples", $"{count}@{rate}", FS_ERROR.SUCCESS);
        }

        public static int FSFfGetBufferedSampleCount(IntPtr pFullForce)
        {
            SimInterface i = Itf(pFullForce);
            if (i == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) return (int)Buffered(i);
        }

        public static int FSFfSamplePlayStop(IntPtr pFullForce, bool uninitializeResampler)
        {
            SimInterface i = Itf(pFullForce);
            if (i == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock)
            {
                i.SamplesQueued = 0;
                i.SampleRate = 0;
            }
            return Record(pFullForce, "samples", "stop", FS_ERROR.SUCCESS);
        }

        // ------------------------------------------------------------------ tuning menu

        public static int FSTmDataChangeEventSubscribe(IntPtr pTm, CallbackTmDataChanged cb)
        {
            SimInterface i = Itf(pTm);
            if (i == null) return FS_ERROR.INVALID_PARAMETER;
            i.TmCallback = cb;
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmDataReportRead(IntPtr pTm, IntPtr pData)
        {
            if (Itf(pTm) == null || pData == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock)
            {
                byte[] data = _tmSetups[_tmIndex];
                Marshal.Copy(data, 0, pData, data.Length);
            }
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmDataSet(IntPtr pTm, IntPtr pData)
        {
            if (Itf(pTm) == null || pData == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            bool changed;
            lock (_lock)
            {
                byte[] data = new byte[_tmSetups[_tmIndex].Length];
                Marshal.Copy(pData, data, 0, data.Length);
                data[0] = (byte)_tmIndex;
                changed = !data.SequenceEqual(_tmSetups[_tmIndex]);
                _tmSetups[_tmIndex] = data;
            }
            if (changed) RaiseTuningChanged();
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmDataReset(IntPtr pTm)
        {
            if (Itf(pTm) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) _tmSetups[_tmIndex] = DefaultTuning((byte)_tmIndex);
            RaiseTuningChanged();
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmDataSave(IntPtr pTm) => Valid(pTm);

        public static int FSTmIsAutoSetupAvailable(IntPtr pTm, ref int errorCode)
        {
            errorCode = Valid(pTm);
            return 0;
        }

        public static int FSTmIsSetupModeStandard(IntPtr pTm, ref bool isStandard)
        {
            if (Itf(pTm) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) isStandard = _tmStandard;
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmSetupModeToggle(IntPtr pTm)
        {
            if (Itf(pTm) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) _tmStandard = !_tmStandard;
            RaiseTuningChanged();
            return FS_ERROR.SUCCESS;
        }

        public static int FSTmUserSetupSet(IntPtr pTm, int index)
        {
            if (Itf(pTm) == null || index < 0 || index >= _tmSetups.Length) return FS_ERROR.INVALID_PARAMETER;
            bool changed;
            lock (_lock)
            {
                changed = _tmIndex != index;
                _tmIndex = index;
            }
            if (changed) RaiseTuningChanged();
            return FS_ERROR.SUCCESS;
        }

        // ------------------------------------------------------------------ capability helpers (type tables)

        private static bool IsDd(uint wheelType) =>
            wheelType == FS_WHEEL_TYPE.DD10 || wheelType == FS_WHEEL_TYPE.DD20 || wheelType == FS_WHEEL_TYPE.DD10_PS4
            || wheelType == FS_WHEEL_TYPE.DDCSL || wheelType == FS_WHEEL_TYPE.GTDDPRO;

        private static bool IsRimWithLeds(uint swType) =>
            swType != FS_WHEEL_SWTYPE.UNINITIALIZED && swType != FS_WHEEL_SWTYPE.UNKNOWN
            && swType != FS_WHEEL_SWTYPE.CSWRUH && swType != FS_WHEEL_SWTYPE.CSWRUHX && swType != FS_WHEEL_SWTYPE.CSLRUH
            && swType != FS_WHEEL_SWTYPE.PHUB && swType != FS_WHEEL_SWTYPE.WHEELHUB;

        private static bool IsPodiumRim(uint swType) =>
            swType == FS_WHEEL_SWTYPE.PSWBMW || swType == FS_WHEEL_SWTYPE.PSWBENT || swType == FS_WHEEL_SWTYPE.CSSWFORMV3
            || swType == FS_WHEEL_SWTYPE.GTSWX || swType == FS_WHEEL_SWTYPE.CSSWPVGT;

        private static bool IsPodiumRimOrModule(uint swType, uint moduleType) => IsPodiumRim(swType) || moduleType != FS_WHEEL_SW_MODULETYPE.UNINITIALIZED;

        private static bool IsRumbleBrakePedals(uint pedalsType) => pedalsType == FS_PEDALSTYPE.CSPV3 || pedalsType == FS_PEDALSTYPE.PODIUMPEDALS;

        public static bool FSUtilHasPedalBrakeRumbleMotors(uint pedalsType) => IsRumbleBrakePedals(pedalsType);
        public static bool FSUtilHasPedalThrottleRumbleMotors(uint pedalsType) => IsRumbleBrakePedals(pedalsType);
        public static bool FSUtilHasWheelBaseModeCompV25(uint wheelType) => IsDd(wheelType);
        public static bool FSUtilHasWheelBaseMultipleTopLevelCollection(uint wheelType) => IsDd(wheelType);
        public static bool FSUtilHasWheelBaseRevLeds(uint wheelType) => wheelType == FS_WHEEL_TYPE.CSWV25 || wheelType == FS_WHEEL_TYPE.CSLE;
        public static bool FSUtilHasWheelRimAnalogJoystick(uint swType, uint moduleType) => moduleType == FS_WHEEL_SW_MODULETYPE.PBMR || swType == FS_WHEEL_SWTYPE.GTSWX || swType == FS_WHEEL_SWTYPE.PSWBMW || swType == FS_WHEEL_SWTYPE.PSWBENT;
        public static bool FSUtilHasWheelRimBuiltInAnalogPaddle(uint swType) => IsPodiumRim(swType) || swType == FS_WHEEL_SWTYPE.CSWRFORMV2 || swType == FS_WHEEL_SWTYPE.CSSWF1ESV2;
        public static bool FSUtilHasWheelRimLedDisplay(uint swType, uint moduleType) => IsRimWithLeds(swType) || moduleType != FS_WHEEL_SW_MODULETYPE.UNINITIALIZED;
        public static bool FSUtilHasWheelRimLedFlag(uint swType, uint moduleType) => IsPodiumRimOrModule(swType, moduleType);
        public static bool FSUtilHasWheelRimMultiPositionSwitch(uint swType, uint moduleType) => IsPodiumRimOrModule(swType, moduleType);
        public static bool FSUtilHasWheelRimMultipleDPads(uint swType) => swType == FS_WHEEL_SWTYPE.GTSWX;
        public static bool FSUtilHasWheelRimOLED(uint swType, uint moduleType) => swType == FS_WHEEL_SWTYPE.PSWBMW || swType == FS_WHEEL_SWTYPE.PSWBENT || swType == FS_WHEEL_SWTYPE.CSSWFORMV3;
        public static bool FSUtilHasWheelRimRGBLedButtons(uint swType, uint moduleType) => IsPodiumRimOrModule(swType, moduleType);
        public static bool FSUtilHasWheelRimRevLeds(uint swType, uint moduleType) => IsRimWithLeds(swType) || moduleType != FS_WHEEL_SW_MODULETYPE.UNINITIALIZED;
        public static bool FSUtilHasWheelRimRevStripe(uint swType) => swType == FS_WHEEL_SWTYPE.CSWRBMW || swType == FS_WHEEL_SWTYPE.CSSWBMWV2;
        public static bool FSUtilHasWheelRimRotaryEncoder(uint swType, uint moduleType) => IsPodiumRimOrModule(swType, moduleType);
        public static bool FSUtilHasWheelRimRumbleMotors(uint swType) => IsPodiumRim(swType) || swType == FS_WHEEL_SWTYPE.CSWRFORM || swType == FS_WHEEL_SWTYPE.CSWRFORMV2;
        public static bool FSUtilHasWheelRimThumbEncoder(uint swType) => swType == FS_WHEEL_SWTYPE.CSSWFORMV3 || swType == FS_WHEEL_SWTYPE.GTSWX;
        public static bool FSUtilHasWheelRimToggleSwitch(uint swType, uint moduleType) => moduleType == FS_WHEEL_SW_MODULETYPE.PBMR;
        public static bool FSUtilIsPedalBrakeForceSupported(uint pedalsType) => IsRumbleBrakePedals(pedalsType);
        public static bool FSUtilIsWheelBaseButtonModuleFirmwareUpdateCapable(uint wheelType) => IsDd(wheelType);
        public static bool FSUtilIsWheelBaseCompCSLEPS4(uint wheelType, uint baseType) => baseType == FS_WHEEL_BASETYPE.CSLEPS4;
        public static bool FSUtilIsWheelBaseCompCSWV25(uint wheelType, uint baseType) => wheelType == FS_WHEEL_TYPE.CSWV25;
        public static bool FSUtilIsWheelBaseDirectDrive(uint wheelType, uint baseType) =>
            IsDd(wheelType) || baseType == FS_WHEEL_BASETYPE.PDD1 || baseType == FS_WHEEL_BASETYPE.PDD1_PS4 || baseType == FS_WHEEL_BASETYPE.PDD2
            || baseType == FS_WHEEL_BASETYPE.GTDDPRO || baseType == FS_WHEEL_BASETYPE.CSLDD || baseType == FS_WHEEL_BASETYPE.CSDD
            || baseType == FS_WHEEL_BASETYPE.CSDDPLUS || baseType == FS_WHEEL_BASETYPE.PDD25 || baseType == FS_WHEEL_BASETYPE.PDD25PLUS;
        public static bool FSUtilIsWheelBaseFirmwareUpdateCapable(uint wheelType) => wheelType != FS_WHEEL_TYPE.UNINITIALIZED && wheelType != FS_WHEEL_TYPE.UNKNOWN;
        public static bool FSUtilIsWheelBaseFirmwareVersionSemantic(uint wheelType, uint deviceType) => IsDd(wheelType);
        public static bool FSUtilIsWheelBaseModePlayStation(ushort productIdOrWheelType) => productIdOrWheelType == FS_WHEEL_TYPE.CSLEPS4 || productIdOrWheelType == FS_WHEEL_TYPE.DD10_PS4;
        public static bool FSUtilIsWheelBaseMotorFirmwareUpdateCapable(uint wheelType, ushort motorFwMajor) => IsDd(wheelType) && motorFwMajor > 0;
        public static bool FSUtilIsWheelBasePlayStationCompatible(uint wheelType) => wheelType == FS_WHEEL_TYPE.CSLEPS4 || wheelType == FS_WHEEL_TYPE.DD10_PS4 || wheelType == FS_WHEEL_TYPE.GTDDPRO;
        public static bool FSUtilIsWheelBaseWQRFirmwareUpdateCapable(uint wheelType) => IsDd(wheelType);
        public static bool FSUtilIsWheelRimFirmwareUpdateCapable(uint swType) => IsPodiumRim(swType);
        public static bool FSUtilIsWheelRimRGBLedsSupported(uint swType, uint moduleType) => IsPodiumRimOrModule(swType, moduleType);
        public static bool FSUtilIsWheelRimTopLevelCollection2Used(uint wheelType) => IsDd(wheelType);
        public static int FSUtilWheelBaseMaxRotationGet(uint wheelType) => IsDd(wheelType) ? 2520 : (wheelType == FS_WHEEL_TYPE.CSLE || wheelType == FS_WHEEL_TYPE.CSLEPS4 ? 1080 : 900);

        public static int FSUtilPedalsProductNameGet(uint pedalsType, ref string name)
        {
            name = "Pedals type " + pedalsType;
            return FS_ERROR.SUCCESS;
        }

        public static int FSUtilWheelBaseProductNameGet(uint wheelType, ref string name)
        {
            name = "Wheel base type " + wheelType;
            return FS_ERROR.SUCCESS;
        }

        private static int RimTypeName(int type, ref string name)
        {
            name = "Steering wheel type " + type;
            return FS_ERROR.SUCCESS;
        }

        public static int FSUtilWheelRimFormV1TypeProductNameGet(int type, ref string name) => RimTypeName(type, ref name);

        public static int FSUtilWheelRimFormV2TypeProductNameGet(int type, ref string name) => RimTypeName(type, ref name);

        public static int FSUtilWheelRimP1TypeProductNameGet(int type, ref string name) => RimTypeName(type, ref name);

        public static int FSUtilWheelRimProductNameGet(uint swType, ref string name, uint moduleType)
        {
            name = moduleType == FS_WHEEL_SW_MODULETYPE.UNINITIALIZED ? "Steering wheel type " + swType : "Steering wheel type " + swType + " module " + moduleType;
            return FS_ERROR.SUCCESS;
        }

        // ------------------------------------------------------------------ wheel / peripheral commands

        public static int FSWheelAnalogueClutchPaddleModeGet(IntPtr pWheel, ref int mode) => Load(pWheel, "clutchPaddleMode", ref mode, v => (int)v);
        public static int FSWheelAngleGet(IntPtr pWheel, ref int angle) => Load(pWheel, "angle", ref angle, v => (int)v, 1080);
        public static int FSWheelAngleSet(IntPtr pWheel, int angle) => angle <= 0 ? FS_ERROR.INVALID_PARAMETER : Store(pWheel, "angle", angle);
        public static int FSWheelButtonModuleDetectionRefresh(IntPtr pWheel) => Valid(pWheel);
        public static int FSWheelCenterCalibrate(IntPtr pWheel) => Touch(pWheel);
        public static int FSWheelClutchBitePointGet(IntPtr pWheel, ref int cbp) => Load(pWheel, "cbp", ref cbp, v => (int)v, 50);
        public static int FSWheelClutchBitePointSet(IntPtr pWheel, int cbp) => cbp < 0 || cbp > 100 ? FS_ERROR.INVALID_PARAMETER : Store(pWheel, "cbp", cbp);

        public static int FSWheelGetTargetFirmwareVersion(IntPtr pWheel, int target, IntPtr pVersion)
        {
            SimInterface i = Itf(pWheel);
            if (i == null || pVersion == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            FS_DEVICE_INFO info = i.Device.Info;
            FS_FIRMWARE_VERSION v = target switch
            {
                FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_QR => info.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR,
                FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_SW => info.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel,
                FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_SW_EXT => info.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule,
                _ => info.FirmwareVersion,
            };
            Marshal.StructureToPtr(v, pVersion, false);
            return FS_ERROR.SUCCESS;
        }

        /// <summary>The simulated wheel has no extended hardware flags.</summary>
        public static int FSWheelHardwareExtFlagsGet(IntPtr pWheel) => 0;

        public static int FSWheelHidCommandSend(IntPtr pWheel, IntPtr pCommand) => pCommand == IntPtr.Zero ? FS_ERROR.INVALID_PARAMETER :
            Record(pWheel, "hid", string.Join(" ", Enumerable.Range(0, 8).Select(k => Marshal.ReadByte(pCommand, k).ToString("X2"))), Valid(pWheel));

        public static int FSWheelIsSettingEnabled(IntPtr pWheel, int setting, ref int state) => Load(pWheel, "setting" + setting, ref state, v => (int)v);

        public static int FSWheelMaxTorqueGet(IntPtr pWheel, ref float maxTorque)
        {
            SimInterface i = Itf(pWheel);
            if (i == null) return FS_ERROR.INVALID_PARAMETER;
            maxTorque = i.Device.Info.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel;
            return FS_ERROR.SUCCESS;
        }

        public static int FSWheelModeSet(IntPtr pWheel, int mode) => Record(pWheel, "mode", mode.ToString(), Store(pWheel, "mode", mode));
        public static int FSWheelMotorSensorCalibrate(IntPtr pWheel) => Store(pWheel, "motorCalibrated", 1);
        public static int FSWheelMotorSensorCalibrationErase(IntPtr pWheel) => Store(pWheel, "motorCalibrated", 0);
        public static int FSWheelMpsFunctionGet(IntPtr pWheel, ref int mps) => Load(pWheel, "mps", ref mps, v => (int)v);
        public static int FSWheelOledPixelTest(IntPtr pWheel, int step) => Store(pWheel, "oledTestStep", step);
        public static int FSWheelOperationHoursCounterReportEnable(IntPtr pWheel, bool enable) => Store(pWheel, "hoursReport", enable ? 1 : 0);
        public static int FSWheelOperationHoursCounterReportTrigger(IntPtr pWheel) => Valid(pWheel);
        public static int FSWheelPeripheralAxisCalibrate(IntPtr pPeripheral, int axis, int position) => Touch(pPeripheral);
        public static int FSWheelPeripheralBootloaderModeSet(IntPtr pPeripheral) => Store(pPeripheral, "bootloader", 1);
        public static int FSWheelPeripheralBrakeGainGet(IntPtr pPeripheral) => (int)Load(pPeripheral, "brakeGain", 50);
        public static int FSWheelPeripheralBrakeGainSet(IntPtr pPeripheral, uint gain) => Store(pPeripheral, "brakeGain", gain);
        public static int FSWheelPeripheralCalibrationModeSet(IntPtr pPeripheral, bool auto) => Store(pPeripheral, "autoCalibration", auto ? 1 : 0);
        public static int FSWheelPeripheralGearCalibrate(IntPtr pPeripheral, int gear) => Store(pPeripheral, "gearCalibrated" + gear, 1);
        public static int FSWheelPeripheralIsAutoCalibrationMode(IntPtr pPeripheral, ref bool isAuto) => Load(pPeripheral, "autoCalibration", ref isAuto, v => v != 0, 1);
        public static int FSWheelPeripheralIsShifterCalibrationRequired(IntPtr pPeripheral, ref bool required) => Load(pPeripheral, "gearCalibrated1", ref required, v => v == 0, 1);
        public static int FSWheelPeripheralIsShifterModeH(IntPtr pPeripheral, ref bool isH) => Load(pPeripheral, "shifterModeH", ref isH, v => v != 0, 1);
        public static int FSWheelPeripheralUsbReportTrigger(IntPtr pPeripheral) => Valid(pPeripheral);
        public static int FSWheelSettingEnable(IntPtr pWheel, int setting, bool enable) => Store(pWheel, "setting" + setting, enable ? 1 : 0);
        public static int FSWheelShifterCalibrate(IntPtr pWheel, bool nextGear) => Store(pWheel, "shifterCalStep", nextGear ? Load(pWheel, "shifterCalStep") + 1 : 0);
        public static int FSWheelUsbReportTrigger(IntPtr pWheel, int report) => Valid(pWheel);

        // ------------------------------------------------------------------ podium pedals

        private static int PedalIndex(FS_PEDAL_TYPE pedal) => (int)pedal >= 0 && (int)pedal < FS_PP_MAX_PEDALS ? (int)pedal : -1;

        public static int FSPPCancelCalibration(IntPtr pPP)
        {
            if (Itf(pPP) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) _ppLastMsgType = FS_PODIUMPEDALS_MSG_TYPE.FS_PP_MSG_UNDEFINED;
            return FS_ERROR.SUCCESS;
        }

        /// <summary>The pedals the caller lists (at pData), each at its full range 0-100.</summary>
        private static FS_PP_CALIBRATION_RESULT FullRange(IntPtr pData)
        {
            FS_PP_CALIBRATION_PEDAL_DATA request = Marshal.PtrToStructure<FS_PP_CALIBRATION_PEDAL_DATA>(pData);
            int n = Math.Max(0, Math.Min(request.nNumPedals, FS_PP_MAX_PEDALS));
            FS_PP_CALIBRATION_RESULT result = new FS_PP_CALIBRATION_RESULT { nNumPedals = n, PedalData = new FS_PP_PEDAL_CALIBRATION_RESULT[FS_PP_MAX_PEDALS] };
            for (int k = 0; k < n; k++)
            {
                result.PedalData[k] = new FS_PP_PEDAL_CALIBRATION_RESULT { Pedal = request.PedalType[k], nMinValue = 0, nMaxValue = 100 };
            }
            return result;
        }

        /// <summary>Runs a calibration of the pedals the caller lists: each ends at its full range, then the callback is called.</summary>
        private static int PPCalibrate(IntPtr pPP, IntPtr pCalibration, CallbackOnPPCalibrationMessage cb, string kind)
        {
            if (Itf(pPP) == null || pCalibration == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            FS_PP_CALIBRATION_RESULT result = FullRange(pCalibration);
            lock (_lock)
            {
                _ppLastResult = result;
                _ppLastMsgType = FS_PODIUMPEDALS_MSG_TYPE.FS_PP_MSG_DONE;
                _ppLastMessages = new[] { kind + " done" };
            }
            if (cb != null)
            {
                Task.Run(() => cb());
            }
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPCustomEndStopAdjustmentStart(IntPtr pPP, IntPtr pCalibration, CallbackOnPPCalibrationMessage cb) => PPCalibrate(pPP, pCalibration, cb, "End stop adjustment");

        public static int FSPPFactoryCalibrationStart(IntPtr pPP, IntPtr pCalibration, CallbackOnPPCalibrationMessage cb) => PPCalibrate(pPP, pCalibration, cb, "Factory calibration");

        public static int FSPPGetBrakeForce(IntPtr pPP, ref int force) => Load(pPP, "ppBrakeForce", ref force, v => (int)v, 50);

        public static int FSPPGetCurvePoints(IntPtr pPP, FS_PEDAL_TYPE pedal, int curveIdx, IntPtr pCurve)
        {
            int p = PedalIndex(pedal);
            if (Itf(pPP) == null || p < 0 || curveIdx < 0 || curveIdx >= PpCurveCount || pCurve == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) Marshal.StructureToPtr(_ppCurves[p, curveIdx], pCurve, false);
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetEndpointData(IntPtr pPP, IntPtr pPedalData, IntPtr pResult)
        {
            if (Itf(pPP) == null || pPedalData == IntPtr.Zero || pResult == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            Marshal.StructureToPtr(FullRange(pPedalData), pResult, false);
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetFirmwareVersion(IntPtr pPP, IntPtr pVersion)
        {
            SimInterface i = Itf(pPP);
            if (i == null || pVersion == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            Marshal.StructureToPtr(i.Device.Info.FirmwareVersion, pVersion, false);
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetLastCalibrationMessage(IntPtr pPP, int index, byte[] buffer, int size)
        {
            if (Itf(pPP) == null || buffer == null) return FS_ERROR.INVALID_PARAMETER;
            string msg;
            lock (_lock) msg = index >= 0 && index < _ppLastMessages.Length ? _ppLastMessages[index] : string.Empty;
            Array.Clear(buffer, 0, Math.Min(size, buffer.Length));
            byte[] text = System.Text.Encoding.ASCII.GetBytes(msg);
            Array.Copy(text, buffer, Math.Min(text.Length, Math.Min(size, buffer.Length) - 1));
            return msg.Length == 0 ? FS_ERROR.INVALID_PARAMETER : FS_ERROR.SUCCESS;
        }

        public static int FSPPGetLastCalibrationResult(IntPtr pPP, IntPtr pResult)
        {
            if (Itf(pPP) == null || pResult == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock)
            {
                FS_PP_CALIBRATION_RESULT r = _ppLastResult;
                r.PedalData ??= new FS_PP_PEDAL_CALIBRATION_RESULT[FS_PP_MAX_PEDALS];
                Marshal.StructureToPtr(r, pResult, false);
            }
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetLastMessageType(IntPtr pPP, ref int msgType)
        {
            if (Itf(pPP) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) msgType = _ppLastMsgType;
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetSelectedCurve(IntPtr pPP, FS_PEDAL_TYPE pedal, ref int curveIdx)
        {
            int p = PedalIndex(pedal);
            if (Itf(pPP) == null || p < 0) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) curveIdx = _ppSelectedCurve[p];
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPGetUsageStatistic(IntPtr pPP, IntPtr pStat)
        {
            if (Itf(pPP) == null || pStat == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            Marshal.StructureToPtr(new FS_PP_USAGE_STATISTIC(), pStat, false);
            return FS_ERROR.SUCCESS;
        }

        public static int FSPPResetToFactoryDefaults(IntPtr pPP)
        {
            if (Itf(pPP) == null) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) ResetCurves();
            return Store(pPP, "ppBrakeForce", 50);
        }

        public static int FSPPSetBrakeForce(IntPtr pPP, int force) => force < 0 || force > 100 ? FS_ERROR.INVALID_PARAMETER : Store(pPP, "ppBrakeForce", force);

        public static int FSPPSetCurvePoints(IntPtr pPP, FS_PEDAL_TYPE pedal, int curveIdx, IntPtr pCurve, bool savePermanent)
        {
            int p = PedalIndex(pedal);
            if (Itf(pPP) == null || p < 0 || curveIdx < 0 || curveIdx >= PpCurveCount || pCurve == IntPtr.Zero) return FS_ERROR.INVALID_PARAMETER;
            FS_PEDAL_CUSTOM_CURVE curve = Marshal.PtrToStructure<FS_PEDAL_CUSTOM_CURVE>(pCurve);
            if (curve.nNumPoints < 1 || curve.nNumPoints > FS_PP_MAX_CURVE_POINTS) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) _ppCurves[p, curveIdx] = curve;
            return Touch(pPP);
        }

        public static int FSPPSetSelectedCurve(IntPtr pPP, FS_PEDAL_TYPE pedal, int curveIdx)
        {
            int p = PedalIndex(pedal);
            if (Itf(pPP) == null || p < 0 || curveIdx < 0 || curveIdx >= PpCurveCount) return FS_ERROR.INVALID_PARAMETER;
            lock (_lock) _ppSelectedCurve[p] = curveIdx;
            return Store(pPP, "ppSelected" + p, curveIdx);
        }
    }
}
