/*
 * Answers capability questions about connected hardware by comparing type codes with constants
 * from BASE_TYPE, STEERINGWHEEL_TYPE and BUTTON_MODULE_TYPE. It also extracts a product ID from a
 * device path string. Every check is a plain equality test with no device access. Supporting a new
 * base or module therefore means adding its constant to the matching condition.
 */
using GameControlDll;
using System;
using System.Globalization;

namespace GameControlService.Helpers
{
    public static class UtilDevice
    {
        public static bool IsItmButtonModuleSupported(Int16 SteeringWheelType, int ButtonModuleType)
        {
            if (ButtonModuleType == BUTTON_MODULE_TYPE.PBME)
            {
                return true;
            }
            return false;
        }

        public static bool IsItmWheelBaseSupported(Int16 BaseType)
        {
            if ((BaseType == BASE_TYPE.PDD1) || (BaseType == BASE_TYPE.PDD1_PS4) || (BaseType == BASE_TYPE.PDD2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check BMW LED Flag support
        /// </summary>
        /// <param name="SteeringWheelType"></param>
        /// <param name="ModuleType"></param>
        /// <returns></returns>
        public static bool IsWheelRimButtonLedSupported(Int16 SteeringWheelType, int ModuleType)
        {
            bool blFlag = false;
            // Returns true when either the wheel type or the module type matches, so one of the
            // two is enough.
            if ((STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType) || (BUTTON_MODULE_TYPE.PBMR == ModuleType))
            {
                blFlag = true;
            }
            return blFlag;
        }

        public static bool IsDynamicFfbSupported(Int16 BaseType)
        {
                // Any base type other than UNINITIALIZED returns true.
                if (BaseType != BASE_TYPE.UNINITIALIZED)
                {
                    return true;
                }
                return false;
        }

        public static bool IsTuningMenuSupported(Int16 BaseType, Int16 WheelType)
        {
            // Delegates to HasMultipleTopLevelCollection, so both answers always cover the same
            // list of base types.
            if (UtilDevice.HasMultipleTopLevelCollection(BaseType, WheelType))
            {
                return true;
            }
            return false;
        }

        public static bool HasMultipleTopLevelCollection(Int16 BaseType, Int16 WheelType)
        {
            if ((BaseType == BASE_TYPE.PDD1) || (BaseType == BASE_TYPE.PDD1_PS4) || (BaseType == BASE_TYPE.PDD2) || 
                (BaseType == BASE_TYPE.PDD25) || (BaseType == BASE_TYPE.PDD25PLUS) || (BaseType == BASE_TYPE.CSLDD) ||
                (BaseType == BASE_TYPE.CSLEPS4) || (BaseType == BASE_TYPE.CSWV25) || (BaseType == BASE_TYPE.GTDDPRO) ||
                (BaseType == BASE_TYPE.CSDD) || (BaseType == BASE_TYPE.CSDDPlus) ||
                (BaseType == BASE_TYPE.MIATA) || (BaseType == BASE_TYPE.MIATAPS))
            {
                return true;
            }
            return false;
        }

        public static int ProductIdGet(string strSymbolicLinkName)
        {
            int idx = strSymbolicLinkName.IndexOf("pid", StringComparison.OrdinalIgnoreCase);
            if (idx < 0)
            {
                throw new FormatException("Product id marker not found in device path.");
            }
            // The search for "pid" ignores case. The four characters after the marker and one
            // separator are parsed as hex, so a path containing "pid_1234" gives 0x1234, which is
            // 4660.
            int ProductId = int.Parse(strSymbolicLinkName.Substring(idx + 4, 4), NumberStyles.HexNumber);

            return ProductId;
        }
    }
}
