/*
 * Maps device type codes, given as GameControlDll constants, to yes/no capability answers, and
 * pulls a product id out of a device path. Each check is a fixed comparison list, so supporting a
 * new device means adding its constant to the matching list.
 */
using System.Globalization;

namespace GameControlService.Helpers
{
	public static class UtilDevice
	{
		public static bool IsItmButtonModuleSupported(short SteeringWheelType, int ButtonModuleType)
		{
			if (ButtonModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBME)
			{
				return true;
			}
			return false;
		}

		public static bool IsItmWheelBaseSupported(short BaseType)
		{
			if (BaseType == GameControlDll.BASE_TYPE.PDD1 || BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 || BaseType == GameControlDll.BASE_TYPE.PDD2)
			{
				return true;
			}
			return false;
		}

		public static bool IsDynamicFfbSupported(short BaseType)
		{
			// Any base other than UNINITIALIZED counts as supported, including types not named
			// anywhere in this class.
			int uninitialized = GameControlDll.BASE_TYPE.UNINITIALIZED;
			if (BaseType == uninitialized)
			{
				return false;
			}
			return true;
		}

		public static bool IsWheelRimButtonLedSupported(short SteeringWheelType, int ModuleType)
		{
			bool result = false;
			// Either a matching wheel type or a matching module type on its own is enough.
			if (GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType || GameControlDll.BUTTON_MODULE_TYPE.PBMR == ModuleType)
			{
				result = true;
			}
			return result;
		}

		public static bool IsTuningMenuSupported(short BaseType, short WheelType)
		{
			// Answers with exactly the same base list as HasMultipleTopLevelCollection.
			if (HasMultipleTopLevelCollection(BaseType, WheelType))
			{
				return true;
			}
			return false;
		}

		public static bool HasMultipleTopLevelCollection(short BaseType, short WheelType)
		{
			if (BaseType == GameControlDll.BASE_TYPE.PDD1 || BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 || BaseType == GameControlDll.BASE_TYPE.PDD2 || BaseType == GameControlDll.BASE_TYPE.PDD25 || BaseType == GameControlDll.BASE_TYPE.PDD25PLUS || BaseType == GameControlDll.BASE_TYPE.CSLDD || BaseType == GameControlDll.BASE_TYPE.CSLEPS4 || BaseType == GameControlDll.BASE_TYPE.CSWV25 || BaseType == GameControlDll.BASE_TYPE.GTDDPRO || BaseType == GameControlDll.BASE_TYPE.CSDD || BaseType == GameControlDll.BASE_TYPE.CSDDPlus || BaseType == GameControlDll.BASE_TYPE.MIATA || BaseType == GameControlDll.BASE_TYPE.MIATAPS)
			{
				return true;
			}
			return false;
		}

		public static int ProductIdGet(string strSymbolicLinkName)
		{
			// Skips "pid" and one following character, then parses the next four characters as
			// hex; for example, "vid_1234&pid_0ABC#" gives 0x0ABC = 2748. The call throws if fewer
			// than four characters follow or if they are not hex.
			int num = strSymbolicLinkName.ToLower().IndexOf("pid");
			return int.Parse(strSymbolicLinkName.Substring(num + 4, 4), NumberStyles.HexNumber);
		}
	}
}
