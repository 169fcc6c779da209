/*
 * Holds vibration settings for the steering wheel, brake and throttle as plain auto-properties
 * with no logic, grouped by their SW, Brake and Throttle name prefixes, with capability flags at
 * the end. Each effect has an Enabled switch and, where present, integer strength or duration
 * values; nothing here limits their range.
 */
namespace GameControlService.Model
{
	public class VibrationModel
	{
		public bool SWAbsEnabled { get; set; }

		public int SWAbsStrength { get; set; }

		public int SWAbsDuration { get; set; }

		public bool SWEngineEnabled { get; set; }

		public int SWEngineStrength { get; set; }

		public int SWEngineInitialVibration { get; set; }

		public bool SWRevLimiterEnabled { get; set; }

		public int SWRevLimiterStrength { get; set; }

		/// <summary>
		/// Thresholds and friction limits are strings rather than numbers, so any consumer must
		/// parse them and handle null, which is the default.
		/// </summary>
		public string SWRevLimiterThreshold { get; set; }

		public bool SWSuspensionTravelEnabled { get; set; }

		public int SWSuspensionTravelStrength { get; set; }

		public string SWSuspensionTravelThreshold { get; set; }

		public bool SWTractionControlEnabled { get; set; }

		public int SWTractionControlStrength { get; set; }

		public int SWTractionControlDuration { get; set; }

		public bool SWWheelLockEnabled { get; set; }

		public int SWWheelLockStrength { get; set; }

		public bool SWWheelSpinEnabled { get; set; }

		public int SWWheelSpinStrength { get; set; }

		public bool SWUnderSteerEnabled { get; set; }

		public int SWUnderSteerStrength { get; set; }

		public string SWUnderSteerFrictionLimit { get; set; }

		public bool SWOverSteerEnabled { get; set; }

		public int SWOverSteerStrength { get; set; }

		public string SWOverSteerFrictionLimit { get; set; }

		/// <summary>
		/// The Brake and Throttle groups have Enabled switches and string thresholds, but unlike
		/// the SW group they carry no strength values.
		/// </summary>
		public bool BrakeAbsEnabled { get; set; }

		public int BrakeAbsDuration { get; set; }

		public bool BrakeSuspensionTravelEnabled { get; set; }

		public string BrakeSuspensionTravelThreshold { get; set; }

		public bool BrakeWheelLockEnabled { get; set; }

		public bool BrakeUnderSteerEnabled { get; set; }

		public string BrakeUnderSteerFrictionLimit { get; set; }

		public bool BrakeOverSteerEnabled { get; set; }

		public string BrakeOverSteerFrictionLimit { get; set; }

		public bool ThrottleRevEnabled { get; set; }

		public string ThrottleRevThreshold { get; set; }

		public bool ThrottleSuspensionTravelEnabled { get; set; }

		public string ThrottleSuspensionTravelThreshold { get; set; }

		public bool ThrottleWheelSpinEnabled { get; set; }

		public bool ThrottleUnderSteerEnabled { get; set; }

		public string ThrottleUnderSteerFrictionLimit { get; set; }

		public bool ThrottleOverSteerEnabled { get; set; }

		public string ThrottleOverSteerFrictionLimit { get; set; }

		/// <summary>
		/// The Is...Supported flags are independent of the Enabled flags above; this class does not
		/// switch an effect off when its support flag is false.
		/// </summary>
		public bool IsWheelSpinSupported { get; set; }

		public bool IsSuspensionTravelSupported { get; set; }

		public bool IsABSSupported { get; set; }

		public bool IsTractionControlSupported { get; set; }

		public bool IsUnderOverSteerSupported { get; set; }

		public bool IsWheelSpinAndLockSupportedInGame { get; set; }

		public bool IsEngineVibrationSupportedInGame { get; set; }

		public bool IsRevLimiterVibrationSupportedInGame { get; set; }
	}
}
