/*
 * Carries one snapshot of game telemetry as public auto-properties with no logic, validation or
 * initializers, so a new instance holds zeros, false and null strings until something fills it in.
 * Many quantities appear in more than one unit or numeric type, and every copy is a separate
 * field. Nothing here converts between them or keeps them in step, so a writer has to set each
 * variant that a reader relies on.
 */
namespace GameControlService.Model
{
	public class TelemetryData
	{
		public int Major { get; set; }

		public int Minor { get; set; }

		/// <summary>
		/// These two flags are independent, so the class allows IsGamePaused to be true while
		/// IsInGame is false; readers that care must check both.
		/// </summary>
		public bool IsInGame { get; set; }

		public bool IsGamePaused { get; set; }

		public int GamePhase { get; set; }

		/// <summary>
		/// HasFrameIDChanged is not computed from FrameID; whoever fills the object must compare
		/// against the previous frame and set it.
		/// </summary>
		public bool HasFrameID { get; set; }

		public bool HasFrameIDChanged { get; set; }

		public int FrameID { get; set; }

		public int GameMode { get; set; }

		public bool IsNew { get; set; }

		public int NetworkGame { get; set; }

		public int UnderPlayerControl { get; set; }

		/// <summary>
		/// Pedal and steering inputs are stored exactly as given, with no clamping to any range.
		/// </summary>
		public float Throttle { get; set; }

		public float Brake { get; set; }

		public float Clutch { get; set; }

		public float Steering { get; set; }

		public float SteeringWheelAngle { get; set; }

		public float SteeringWheelTorque { get; set; }

		public float SteeringWheelTorque_ST { get; set; }

		/// <summary>
		/// The KMH and MPH speeds are not derived from each other here; for example, setting
		/// SpeedInKMH to 100 leaves SpeedInMPH at 0 until it is set too.
		/// </summary>
		public float SpeedInKMH { get; set; }

		public float SpeedInMPH { get; set; }

		public float ISpeedInKMH { get; set; }

		public float ISpeedInMPH { get; set; }

		public float VelocityX { get; set; }

		public float VelocityY { get; set; }

		public float VelocityZ { get; set; }

		/// <summary>
		/// Fuel is kept in several variants told apart by suffix, and each is an independent int or
		/// float with its own default of zero.
		/// </summary>
		public int FuelInPercentage_I { get; set; }

		public int FuelInLiters_I { get; set; }

		public int FuelMaxInLiters_I { get; set; }

		public int FuelInPercentage_F { get; set; }

		public float FuelInLiters_F { get; set; }

		public float FuelMaxInLiters_F { get; set; }

		public int FuelInLiters_IG { get; set; }

		public int FuelMaxInLiters_IG { get; set; }

		public float FuelInLiters_FG { get; set; }

		public float FuelMaxInLiters_FG { get; set; }

		public float FuelPerLap { get; set; }

		public float FuelUsed { get; set; }

		/// <summary>
		/// Engine speed values are integers, so any fraction is dropped before the value lands
		/// here.
		/// </summary>
		public int RPM { get; set; }

		public int IRPM { get; set; }

		public int MaxRPM { get; set; }

		public int EngineMap { get; set; }

		public int ErsPowerLevel { get; set; }

		public bool ManualBoost { get; set; }

		public bool ManualNoBoost { get; set; }

		public int PushToPass { get; set; }

		public bool PushToPassStatus { get; set; }

		public bool IsP2PActive { get; set; }

		public bool IsP2PAvailable { get; set; }

		public bool PushToPassCount { get; set; }

		/// <summary>
		/// The gear exists as two ints and as the string sGear, which stays null until it is set.
		/// </summary>
		public int Gear { get; set; }

		public int IGear { get; set; }

		public string sGear { get; set; }

		/// <summary>
		/// Each wheel has two tyre temperature floats, the InCelsius one and the _F one, and each
		/// is written separately.
		/// </summary>
		public float TyreTemperatureFrontLeftInCelsius { get; set; }

		public float TyreTemperatureFrontLeft_F { get; set; }

		public float TyreTemperatureFrontRightInCelsius { get; set; }

		public float TyreTemperatureFrontRight_F { get; set; }

		public float TyreTemperatureRearLeftInCelsius { get; set; }

		public float TyreTemperatureRearLeft_F { get; set; }

		public float TyreTemperatureRearRightInCelsius { get; set; }

		public float TyreTemperatureRearRight_F { get; set; }

		public float TyrePressureFrontLeftInPSI { get; set; }

		public float TyrePressureFrontRightInPSI { get; set; }

		public float TyrePressureRearLeftInPSI { get; set; }

		public float TyrePressureRearRightInPSI { get; set; }

		/// <summary>
		/// These values are ints rather than bools even where the name reads as a yes/no state, so
		/// readers must compare them as numbers.
		/// </summary>
		public int TCGraphics { get; set; }

		public int ABSGraphics { get; set; }

		public int IsTcActive { get; set; }

		public int IsTcCutActive { get; set; }

		public int IsAbsActive { get; set; }

		public int TcValue { get; set; }

		public int TcCutValue { get; set; }

		public int AbsValue { get; set; }

		public bool IsDrsAllowed { get; set; }

		public bool IsDrsActive { get; set; }

		public bool IsInPit { get; set; }

		public bool IsInPitLane { get; set; }

		public bool IsPitLimiterOn { get; set; }

		public bool IsInPitLedDisplay { get; set; }

		/// <summary>
		/// Brake bias is held both as floats and as separate whole, decimal and offset ints; none
		/// of these is derived from another here.
		/// </summary>
		public float BrakeBias { get; set; }

		public float IBrakeBias { get; set; }

		public int BrakeBiasWhole { get; set; }

		public int BrakeBiasDecimal { get; set; }

		public int BrakeBiasOffset { get; set; }

		public float BrakeTemperatureFL { get; set; }

		public float BrakeTemperatureRL { get; set; }

		public float BrakeTemperatureFR { get; set; }

		public float BrakeTemperatureRR { get; set; }

		public int LapNumber { get; set; }

		public int LapTotal { get; set; }

		public int Sector { get; set; }

		public int CountCar { get; set; }

		public int Position { get; set; }

		public float OilTemp { get; set; }

		public float OilTemp_F { get; set; }

		public float WaterTemp { get; set; }

		public float WaterTemp_F { get; set; }

		/// <summary>
		/// Suspension and wheel values use double, and each corner has current, delta and previous
		/// fields. The delta is not calculated in this class, so the writer supplies all three.
		/// </summary>
		public double SuspensionTravelFrontLeft { get; set; }

		public double SuspensionTravelFrontRight { get; set; }

		public double SuspensionTravelRearLeft { get; set; }

		public double SuspensionTravelRearRight { get; set; }

		public double SuspensionTravelDeltaFrontLeft { get; set; }

		public double SuspensionTravelDeltaFrontRight { get; set; }

		public double SuspensionTravelDeltaRearLeft { get; set; }

		public double SuspensionTravelDeltaRearRight { get; set; }

		public double SuspensionTravelPreviousFrontLeft { get; set; }

		public double SuspensionTravelPreviousFrontRight { get; set; }

		public double SuspensionTravelPreviousRearLeft { get; set; }

		public double SuspensionTravelPreviousRearRight { get; set; }

		public double WheelAngularSpeedFrontLeft { get; set; }

		public double WheelAngularSpeedFrontRight { get; set; }

		public double WheelAngularSpeedRearLeft { get; set; }

		public double WheelAngularSpeedRearRight { get; set; }

		public double WheelSlipFrontLeft { get; set; }

		public double WheelSlipFrontRight { get; set; }

		public double WheelSlipRearLeft { get; set; }

		public double WheelSlipRearRight { get; set; }

		public double WheelSlipAngleFrontLeft { get; set; }

		public double WheelSlipAngleFrontRight { get; set; }

		public double WheelSlipAngleRearLeft { get; set; }

		public double WheelSlipAngleRearRight { get; set; }

		public float WheelSpinThreshold { get; set; }

		public float WheelLockThreshold { get; set; }

		/// <summary>
		/// Lap and gap times are floats in whatever unit the producer writes, and no conversion
		/// happens here.
		/// </summary>
		public float TimeLapCurrent { get; set; }

		public float TimeLapLast { get; set; }

		public float TimeLapBest { get; set; }

		public float Delta { get; set; }

		public float TimeLeft { get; set; }

		public float EstimatedLapTime { get; set; }

		public float SplitTime { get; set; }

		public float TimeCarAhead { get; set; }

		public float TimeCarBehind { get; set; }

		/// <summary>
		/// Car identifiers stay null until assigned, so string operations on them need a null
		/// check.
		/// </summary>
		public string PLayerCarId { get; set; }

		public string CarId { get; set; }

		public string CarIdLong { get; set; }

		/// <summary>
		/// Per-car and global flags are separate sets of bools that can be true at the same time.
		/// FlagIndex is an independent int and is not derived from them.
		/// </summary>
		public bool IsFlagRed { get; set; }

		public bool IsFlagYellow { get; set; }

		public bool IsFlagBlue { get; set; }

		public bool IsFlagBlack { get; set; }

		public bool IsFlagGreen { get; set; }

		public bool IsFlagWhite { get; set; }

		public bool IsFlagCheckered { get; set; }

		public bool IsFlagOrange { get; set; }

		public bool IsGlobalFlagRed { get; set; }

		public bool IsGlobalFlagYellow { get; set; }

		public bool IsGlobalFlagYellow1 { get; set; }

		public bool IsGlobalFlagYellow2 { get; set; }

		public bool IsGlobalFlagYellow3 { get; set; }

		public bool IsGlobalFlagBlue { get; set; }

		public bool IsGlobalFlagGreen { get; set; }

		public bool IsGlobalFlagWhite { get; set; }

		public bool IsGlobalFlagChequered { get; set; }

		public bool IsGlobalFlagOrange { get; set; }

		public int FlagIndex { get; set; }

		/// <summary>
		/// Light and wiper state are stored as given; WiperLevel has no range limit here.
		/// </summary>
		public bool IsRainLights { get; set; }

		public bool IsFlashinglights { get; set; }

		public bool IsLightsOn { get; set; }

		public bool IsDirectionLightsLeft { get; set; }

		public bool IsDirectionLightsRight { get; set; }

		public int WiperLevel { get; set; }

		/// <summary>
		/// Display indices default to 0 on a new instance.
		/// </summary>
		public int MainDisplayIndex { get; set; }

		public int SecondaryDisplayIndex { get; set; }
	}
}
