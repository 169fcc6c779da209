/*
 * Helpers of the HID layer: logging, registry access and what a HID interface path tells about the
 * device (product id, console or update mode, a second top-level collection). The console modes
 * follow the product id ranges: 0x0E04-0x0E9F PlayStation, 0x0F00-0x0F9F Xbox, anything else PC.
 */
using System;
using Microsoft.Win32;

namespace DalviDex;

public static class FSUtil
{
    public static void Log(string message)
    {
        UtilLogger.Log(message);
    }

    public static object RegistryValueGet(string Subkey, string Name)
    {
        return Util.RegistryValueGet(Subkey, Name);
    }

    public static bool RegistryValueSet(string Subkey, string Name, object Value, RegistryValueKind valueKind = RegistryValueKind.DWord)
    {
        return Util.RegistryValueSet(Subkey, Name, Value, valueKind);
    }

    public static int ProductIdGet(string strSymbolicLinkName)
    {
        return UtilDevice.ProductIdGet(strSymbolicLinkName);
    }

    public static bool IsModePC(int ProductId)
    {
        return !IsProductIdPlayStation(ProductId) && !IsProductIdXbox(ProductId);
    }

    public static bool IsModePlayStation(string strSymbolicLinkName)
    {
        return IsProductIdPlayStation(ProductIdGet(strSymbolicLinkName));
    }

    public static bool IsModeXbox(string strSymbolicLinkName)
    {
        return IsProductIdXbox(ProductIdGet(strSymbolicLinkName));
    }

    /// <summary>
    /// A device of the vendor in update mode answers with none of the product ids it has while
    /// running (wheel, pedals, shifter, handbrake, USB rim, MPS connector) nor a console one.
    /// </summary>
    public static bool IsModeUpdate(string strSymbolicLinkName)
    {
        var pid = ProductIdGet(strSymbolicLinkName);
        return IsModePC(pid) && !UtilDevice.IsProductIdWheel(pid) && !UtilDevice.IsProductIdUsbPedals(pid)
            && !UtilDevice.IsProductIdUsbShifter(pid) && !UtilDevice.IsProductIdUsbHandbrake(pid)
            && !UtilDevice.IsProductIdUsbSteeringWheel(pid) && !UtilDevice.ProductIdSkip(pid);
    }

    /// <summary>
    /// Devices with several top-level collections expose one interface path per collection,
    /// marked "&amp;col01", "&amp;col02" …; a single-collection device has no such mark.
    /// </summary>
    public static bool HasTopLevelCollection2(string strSymbolicLinkName)
    {
        return strSymbolicLinkName.ToLower().Contains("&col01");
    }

    private static bool IsProductIdPlayStation(int ProductId)
    {
        return ProductId >= 0xE04 && ProductId < 0xEA0;
    }

    private static bool IsProductIdXbox(int ProductId)
    {
        return ProductId >= 0xF00 && ProductId < 0xFA0;
    }
}
