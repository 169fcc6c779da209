using System;

namespace DalviDex
{
    /// <summary>
    /// Data structure used to store values of one mouse button mapping
    /// </summary>
    public struct FS_MOUSE_BTN
    {
        /// <summary>
        /// Index of the data byte buffer in Jalnerio telemetry packet
        /// </summary>
        public byte BufIndex;
        /// <summary>
        /// Bit mask set for buffer value
        /// </summary>
        public byte Value;
    }

    /// <summary>
    /// Data structure used to store mouse emulation settings in the Windows registry as a REG_BINARY
    /// </summary>
    public struct FS_REG_MOUSE_SETTINGS
    {
        /// <summary>
        /// Enables mouse in the CPL configuration
        /// </summary>
        public byte CPLEnabled;
        /// <summary>
        /// Enables (emergency) hotkey
        /// </summary>
        public byte HotkeyEnabled;
        /// <summary>
        /// Mouse Hotkey Button
        /// </summary>
        public FS_MOUSE_BTN BtnHotkey;
        /// <summary>
        /// Mouse Button 1 (left)
        /// </summary>
        public FS_MOUSE_BTN BtnLeft;
        /// <summary>
        /// Mouse Button 2 (right)
        /// </summary>
        public FS_MOUSE_BTN BtnRight;
        /// <summary>
        /// Mouse Button 3 (middle)
        /// </summary>
        public FS_MOUSE_BTN BtnMiddle;
        /// <summary>
        /// Buffer index to calculate X-axis mouse position
        /// </summary>
        public byte AxisX_BufIndex;
        /// <summary>
        /// Buffer index to calculate Y-axis mouse position
        /// </summary>
        public byte AxisY_BufIndex;
        /// <summary>
        /// Mouse wheel buffer index
        /// </summary>
        public byte Wheel_BufIndex;
        /// <summary>
        /// Mouse cursor multiplier
        /// </summary>
        public byte CursorSensitivity;
    }
}
