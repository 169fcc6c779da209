/*
 * Static flags shared by all code in the process; both start false until set.
 */
namespace GameControlService.Helpers
{
	public static class Settings
	{
		public static bool IsDeviceStateChanged;
		public static bool DampingOverlayIsExpanded;
	}
}
