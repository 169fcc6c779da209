/*
 * Declares the callback signatures. Most take and return nothing, one returns bool, and the raw
 * state array is passed by ref, so the callee may replace it.
 */
namespace DalviDex
{
    public delegate void DelegateDeviceSettingsChanged();
    public delegate void DelegateDeviceStateChanged();
    public delegate bool DelegateSdkEventDataArrival();
    public delegate void DelegateGetDeviceState(Win32.DEVICE_STATE m_deviceState);
    public delegate void DelegateGetDeviceStateRaw(ref byte[] m_deviceStateRaw);
    public delegate void FSTuningDelegateUpdateGui();
    public delegate void FSMouseEmulationDelegateUpdateGui();
    public delegate void FSCplDelegateUpdateGui();
    public delegate void FSFfbDelegateUpdateGui();
}
