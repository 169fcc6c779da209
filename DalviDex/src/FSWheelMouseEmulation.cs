/*
 * Mouse emulation with the steering wheel rim: which rim button acts as hotkey and as left, right
 * and middle mouse button, which rim axes move the cursor and the wheel, and the cursor speed. The
 * choices are kept as FS_REG_MOUSE_SETTINGS, the REG_BINARY value the wheel driver reads; each
 * Private*Changed method stores the current selection there.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DalviDex
{
    /// <summary>One choice of a mouse function: its display name and where it sits in the input report.</summary>
    public class FSMouseEmulationItem
    {
        public string Button { get; set; }
        public FS_MOUSE_BTN Btn;
        public byte BufIndex;
    }

    public class FSWheelMouseEmulation
    {
        private const string RegistrySubkey = @"SOFTWARE\Jalnerio\JalnerioWheel";
        private const string RegistryName = "MouseSettings";
        private const int RimButtonCount = 16;
        private const byte RimButtonsBufIndex = 1;
        private const byte DefaultMouseSpeed = 15;

        private FS_REG_MOUSE_SETTINGS m_Settings;

        public List<FSMouseEmulationItem> Hotkey { get; set; }
        public List<FSMouseEmulationItem> LeftClick { get; set; }
        public List<FSMouseEmulationItem> RightClick { get; set; }
        public List<FSMouseEmulationItem> MiddleClick { get; set; }
        public List<FSMouseEmulationItem> XAxis { get; set; }
        public List<FSMouseEmulationItem> YAxis { get; set; }
        public List<FSMouseEmulationItem> WheelAxis { get; set; }

        public FSMouseEmulationItem SelectedHotkey { get; set; }
        public FSMouseEmulationItem SelectedLeftClick { get; set; }
        public FSMouseEmulationItem SelectedRightClick { get; set; }
        public FSMouseEmulationItem SelectedMiddleClick { get; set; }
        public FSMouseEmulationItem SelectedXAxis { get; set; }
        public FSMouseEmulationItem SelectedYAxis { get; set; }
        public FSMouseEmulationItem SelectedWheelAxis { get; set; }

        public bool IsHotkeyEnabled { get; private set; }
        public bool IsMouseEmulationEnabled { get; set; }
        public int MouseSpeed { get; set; } = DefaultMouseSpeed;

        public FSWheelMouseEmulation(IntPtr pCmdWheel, uint steeringWheelType, uint steeringWheelModuleType, bool hasMultipleTopLevelCollection)
        {
            Hotkey = FillButtons();
            LeftClick = FillButtons();
            RightClick = FillButtons();
            MiddleClick = FillButtons();
            XAxis = FillAxes();
            YAxis = FillAxes();
            WheelAxis = FillWheel();

            if (TryLoadSaved(out FS_REG_MOUSE_SETTINGS saved))
            {
                m_Settings = saved;
                PrivateSelectionFromSettings();
            }
            else
            {
                SetDefault();
            }
        }

        /// <summary>Reads the stored settings; false when there are none or their size is not the structure's.</summary>
        private static bool TryLoadSaved(out FS_REG_MOUSE_SETTINGS settings)
        {
            settings = new FS_REG_MOUSE_SETTINGS();
            byte[] saved = Util.RegistryValueGet(RegistrySubkey, RegistryName) as byte[];
            if (saved == null || saved.Length != Marshal.SizeOf<FS_REG_MOUSE_SETTINGS>())
            {
                return false;
            }
            Util.ByteArrayToStructure(saved, ref settings);
            return true;
        }

        private static List<FSMouseEmulationItem> FillButtons()
        {
            List<FSMouseEmulationItem> items = new List<FSMouseEmulationItem>();
            for (int i = 0; i < RimButtonCount; i++)
            {
                byte index = (byte)(RimButtonsBufIndex + i / 8);
                items.Add(new FSMouseEmulationItem
                {
                    Button = "Button " + (i + 1),
                    Btn = new FS_MOUSE_BTN { BufIndex = index, Value = (byte)(1 << (i % 8)) },
                    BufIndex = index,
                });
            }
            return items;
        }

        private static List<FSMouseEmulationItem> FillAxes()
        {
            return new List<FSMouseEmulationItem>
            {
                new FSMouseEmulationItem { Button = "Joystick X", BufIndex = 10 },
                new FSMouseEmulationItem { Button = "Joystick Y", BufIndex = 11 },
            };
        }

        /// <summary>The choices for the mouse wheel: none, or a rim encoder.</summary>
        public List<FSMouseEmulationItem> FillWheel()
        {
            return new List<FSMouseEmulationItem>
            {
                new FSMouseEmulationItem { Button = "None", BufIndex = 0 },
                new FSMouseEmulationItem { Button = "Encoder", BufIndex = 12 },
            };
        }

        private static FSMouseEmulationItem Find(List<FSMouseEmulationItem> items, byte bufIndex, byte value) =>
            items.FirstOrDefault(i => i.BufIndex == bufIndex && (value == 0 || i.Btn.Value == value)) ?? items.FirstOrDefault();

        private void PrivateSelectionFromSettings()
        {
            IsMouseEmulationEnabled = m_Settings.CPLEnabled != 0;
            IsHotkeyEnabled = m_Settings.HotkeyEnabled != 0;
            SelectedHotkey = Find(Hotkey, m_Settings.BtnHotkey.BufIndex, m_Settings.BtnHotkey.Value);
            SelectedLeftClick = Find(LeftClick, m_Settings.BtnLeft.BufIndex, m_Settings.BtnLeft.Value);
            SelectedRightClick = Find(RightClick, m_Settings.BtnRight.BufIndex, m_Settings.BtnRight.Value);
            SelectedMiddleClick = Find(MiddleClick, m_Settings.BtnMiddle.BufIndex, m_Settings.BtnMiddle.Value);
            SelectedXAxis = Find(XAxis, m_Settings.AxisX_BufIndex, 0);
            SelectedYAxis = Find(YAxis, m_Settings.AxisY_BufIndex, 0);
            SelectedWheelAxis = Find(WheelAxis, m_Settings.Wheel_BufIndex, 0);
            MouseSpeed = m_Settings.CursorSensitivity;
        }

        /// <summary>Stores the settings for the driver; without a registry the values live on in this object.</summary>
        private void PrivateSave()
        {
            Util.RegistryValueSet(RegistrySubkey, RegistryName, Util.StructureToByteArray(m_Settings), RegistryValueKind.Binary);
        }

        /// <summary>Defaults: emulation off, hotkey on button 1, left/right/middle on buttons 2 to 4, joystick axes, no wheel.</summary>
        public void SetDefault()
        {
            m_Settings = new FS_REG_MOUSE_SETTINGS
            {
                CPLEnabled = 0,
                HotkeyEnabled = 1,
                BtnHotkey = Hotkey[0].Btn,
                BtnLeft = LeftClick[1].Btn,
                BtnRight = RightClick[2].Btn,
                BtnMiddle = MiddleClick[3].Btn,
                AxisX_BufIndex = XAxis[0].BufIndex,
                AxisY_BufIndex = YAxis[1].BufIndex,
                Wheel_BufIndex = WheelAxis[0].BufIndex,
                CursorSensitivity = DefaultMouseSpeed,
            };
            PrivateSelectionFromSettings();
            PrivateSave();
        }

        /// <summary>Reads back the hotkey state, which the driver toggles when the hotkey is pressed.</summary>
        public void HotKeyStateUpdate()
        {
            if (TryLoadSaved(out FS_REG_MOUSE_SETTINGS saved))
            {
                m_Settings.HotkeyEnabled = saved.HotkeyEnabled;
            }
            IsHotkeyEnabled = m_Settings.HotkeyEnabled != 0;
        }

        public void PrivateEmulateMouseToggle()
        {
            m_Settings.CPLEnabled = (byte)(IsMouseEmulationEnabled ? 1 : 0);
            PrivateSave();
        }

        public void PrivateHotkeyChanged()
        {
            if (SelectedHotkey == null) return;
            m_Settings.BtnHotkey = SelectedHotkey.Btn;
            PrivateSave();
        }

        public void PrivateLeftCLickChanged()
        {
            if (SelectedLeftClick == null) return;
            m_Settings.BtnLeft = SelectedLeftClick.Btn;
            PrivateSave();
        }

        public void PrivateRightClickChanged()
        {
            if (SelectedRightClick == null) return;
            m_Settings.BtnRight = SelectedRightClick.Btn;
            PrivateSave();
        }

        public void PrivateMiddleClickChanged()
        {
            if (SelectedMiddleClick == null) return;
            m_Settings.BtnMiddle = SelectedMiddleClick.Btn;
            PrivateSave();
        }

        public void PrivateXAxisChanged()
        {
            if (SelectedXAxis == null) return;
            m_Settings.AxisX_BufIndex = SelectedXAxis.BufIndex;
            PrivateSave();
        }

        public void PrivateYAxisChanged()
        {
            if (SelectedYAxis == null) return;
            m_Settings.AxisY_BufIndex = SelectedYAxis.BufIndex;
            PrivateSave();
        }

        public void PrivateMiddleAxisChanged()
        {
            if (SelectedWheelAxis == null) return;
            m_Settings.Wheel_BufIndex = SelectedWheelAxis.BufIndex;
            PrivateSave();
        }

        public void PrivateSetMouseSpeed()
        {
            m_Settings.CursorSensitivity = (byte)Math.Clamp(MouseSpeed, 0, 255);
            PrivateSave();
        }
    }
}
