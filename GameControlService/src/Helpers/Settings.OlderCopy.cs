/*
 * Holds process-wide static flags, plus an interface for types that can build a named XElement.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel.Design.Serialization;
using System.Management;
using System.Xml.Linq;
using LogHelper;
using GameControlService.Features;
using DalviDex;

namespace GameControlService.Helpers
{
    public interface LegacyPropertyIXMLserializable
    {
        XElement BuildXMLElement(String name);
    }

    public static class Settings
    {
        /// <summary>
        /// Public and static, so any code can read or change it; starts as false.
        /// </summary>
        public static bool IsDeviceStateChanged = false;

        public static bool DampingOverlayIsExpanded = false;
    }
}
