/*
 * Wraps a native device pointer in a SafeHandle that starts as IntPtr.Zero and treats zero as
 * invalid. Releasing only clears the stored pointer, returning true when it was non-zero and false
 * otherwise.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using LogHelper;
using GameControlService.Features;

namespace GameControlService
{
    #region Interop headers

    // ReSharper disable InconsistentNaming
    public class DeviceWheelHandle : SafeHandle
    {
        public DeviceWheelHandle() : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            if (handle != IntPtr.Zero)
            {
                handle = IntPtr.Zero;
                return true;
            }
            return false;
        }
    }

    #endregion
}
