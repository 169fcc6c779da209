/*
 * Converts between plain booleans or byte-sized integers and the GTBoolValue enum, and defines
 * GTData, a flat record of one vehicle telemetry reading. GTBoolValueUtil holds no state, so its
 * static methods can be called in any order. GTData has no logic of its own. Its numeric fields
 * start at NaN or int.MinValue and its strings start empty, so a field nobody assigned can be told
 * apart from a genuine zero. Its GTBoolValue fields start at the enum's default value.
 */
namespace GameTelemetry
{
    public class GTBoolValueUtil
    {
        /// <summary>
        /// Only GTBoolValue.True yields true; False and any other value, including an integer cast
        /// to the enum that matches no member, yield false.
        /// </summary>
        public static bool ToBool(GTBoolValue Value)
        {
            if (Value == GTBoolValue.True)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The bool overload maps one-to-one: true gives True and false gives False.
        /// </summary>
        public static GTBoolValue ToGTBool(bool Value)
        {
            if (Value == true)
            {
                return GTBoolValue.True;
            }

            return GTBoolValue.False;
        }

        /// <summary>
        /// Any nonzero byte counts as True, so 1 and 255 both give True and only 0 gives False.
        /// </summary>
        public static GTBoolValue ToGTBool(byte Value)
        {
            if (Value != 0)
            {
                return GTBoolValue.True;
            }

            return GTBoolValue.False;
        }

        /// <summary>
        /// The sbyte overload uses the same nonzero test, so negative values such as -1 also give
        /// True.
        /// </summary>
        public static GTBoolValue ToGTBool(sbyte Value)
        {
            if (Value != 0)
            {
                return GTBoolValue.True;
            }

            return GTBoolValue.False;
        }
    }

    /// <summary>
    /// All fields are public and mutable with no validation, so code reading this object has to
    /// check each field against its starting value before using it.
    /// </summary>
    public class GTData
    {
        public GTBoolValue IsInGame;
        public GTBoolValue IsGamePaused;

        /// <summary>
        /// Test these with double.IsNaN, because NaN compares unequal to everything, itself
        /// included; a check like value == double.NaN is false even when the field was never set.
        /// </summary>
        public double SuspensionTravelFrontLeft = double.NaN;
        public double SuspensionTravelFrontRight = double.NaN;
        public double SuspensionTravelRearLeft = double.NaN;
        public double SuspensionTravelRearRight = double.NaN;

        public double SuspensionTravelDeltaFrontLeft = double.NaN;
        public double SuspensionTravelDeltaFrontRight = double.NaN;
        public double SuspensionTravelDeltaRearLeft = double.NaN;
        public double SuspensionTravelDeltaRearRight = double.NaN;

        /// <summary>
        /// The Delta and Previous fields are separate from the current-travel fields; nothing in
        /// this class computes them from the current travel, so each stays NaN until it is assigned
        /// directly.
        /// </summary>
        public double SuspensionTravelPreviousFrontLeft = double.NaN;
        public double SuspensionTravelPreviousFrontRight = double.NaN;
        public double SuspensionTravelPreviousRearLeft = double.NaN;
        public double SuspensionTravelPreviousRearRight = double.NaN;

        public double WheelAngularSpeedFrontLeft = double.NaN;
        public double WheelAngularSpeedFrontRight = double.NaN;
        public double WheelAngularSpeedRearLeft = double.NaN;
        public double WheelAngularSpeedRearRight = double.NaN;

        public double WheelSlipFrontLeft = double.NaN;
        public double WheelSlipFrontRight = double.NaN;
        public double WheelSlipRearLeft = double.NaN;
        public double WheelSlipRearRight = double.NaN;

        public double WheelSlipAngleFrontLeft = double.NaN;
        public double WheelSlipAngleFrontRight = double.NaN;
        public double WheelSlipAngleRearLeft = double.NaN;
        public double WheelSlipAngleRearRight = double.NaN;

        public float WheelSpinThreshold = float.NaN;
        public float WheelLockThreshold = float.NaN;

        /// <summary>
        /// UnderPlayerControl is an int rather than a GTBoolValue, so its unset state is
        /// int.MinValue and every other number has to be interpreted by the caller.
        /// </summary>
        public int UnderPlayerControl = int.MinValue;

        public float Throttle = float.NaN;
        public float Brake = float.NaN;
        public float Clutch = float.NaN;

        public float SteeringWheelAngle = float.NaN;
        public float SteeringWheelTorque = float.NaN;
        public float SteeringWheelTorque_ST = float.NaN;

        public float SpeedInKMH = float.NaN;
        public float VelocityX = float.NaN;
        public float VelocityY = float.NaN;
        public float VelocityZ = float.NaN;

        /// <summary>
        /// Fuel is stored twice, as ints and as floats; the two sets are independent fields with
        /// different starting values, so assigning one set leaves the other at int.MinValue or NaN.
        /// </summary>
        public int FuelInPercentage_I = int.MinValue;
        public int FuelInLiters_I = int.MinValue;
        public int FuelMaxInLiters_I = int.MinValue;

        public float FuelInPercentage_F = float.NaN;
        public float FuelInLiters_F = float.NaN;
        public float FuelMaxInLiters_F = float.NaN;

        public float FuelPerLap = float.NaN;
        public float FuelUsed = float.NaN;

        public int FrameID = int.MinValue;
        public GTBoolValue GarageStall;

        /// <summary>
        /// For integer fields, detect an unset value by comparing exactly against int.MinValue; for
        /// example, RPM == int.MinValue means RPM was never assigned.
        /// </summary>
        public int RPM = int.MinValue;
        public int MaxRPM = int.MinValue;
        public int EngineMap = int.MinValue;
        public GTBoolValue ManualBoost;
        public GTBoolValue ManualNoBoost;
        public int ErsPowerLevel = int.MinValue;
        public GTBoolValue PushToPass;
        public int PushToPassCount = int.MinValue;
        public GTBoolValue PushToPassStatus;
        public GTBoolValue IsP2PActive;
        public GTBoolValue IsP2PAvailable;
        public int iGear = int.MinValue;

        public float TyreTemperatureFrontLeftInCelsius = float.NaN;
        public float TyreTemperatureFrontRightInCelsius = float.NaN;
        public float TyreTemperatureRearLeftInCelsius = float.NaN;
        public float TyreTemperatureRearRightInCelsius = float.NaN;
        public float TyrePressureFrontLeftInPSI = float.NaN;
        public float TyrePressureFrontRightInPSI = float.NaN;
        public float TyrePressureRearLeftInPSI = float.NaN;
        public float TyrePressureRearRightInPSI = float.NaN;

        public int TcValue = int.MinValue;
        public int TcCutValue = int.MinValue;
        public GTBoolValue IsTcActive;
        public GTBoolValue IsTcCutActive;

        public int AbsValue = int.MinValue;
        public GTBoolValue IsAbsActive;

        public float BrakeBias = float.NaN;
      
        public int Major = int.MinValue;
        public int Minor = int.MinValue;
        public int GamePhase = int.MinValue;

        public GTBoolValue IsDrsAllowed;
        public GTBoolValue IsDrsActive;

        /// <summary>
        /// These integer brake bias parts are not derived from the float BrakeBias field, and each
        /// keeps int.MinValue until it is set.
        /// </summary>
        public int BrakeBiasWhole = int.MinValue;
        public int BrakeBiasDecimal = int.MinValue;
        public int BrakeBiasOffset = int.MinValue;

        public int LapNumber = int.MinValue;
        public int LapTotal = int.MinValue;
        public int Sector = int.MinValue;
        public int Position = int.MinValue;
        public int CountCar = int.MinValue;

        public float WaterTemperatureInCelsius = float.NaN;
        public float OilTemperatureInCelsius = float.NaN;

        public GTBoolValue IsInPit;
        public GTBoolValue IsInPitLane;
        public GTBoolValue IsPitLimiterOn;
        public GTBoolValue IsInPitLedDisplay;

        public GTBoolValue IsFlagRed;
        public GTBoolValue IsFlagYellow;
        public GTBoolValue IsFlagBlue;
        public GTBoolValue IsFlagBlack;
        public GTBoolValue IsFlagGreen;
        public GTBoolValue IsFlagWhite;
        public GTBoolValue IsFlagCheckered;
        public GTBoolValue IsFlagOrange;

        public GTBoolValue IsGlobalFlagRed;
        public GTBoolValue IsGlobalFlagYellow;
        public GTBoolValue IsGlobalFlagYellow1;
        public GTBoolValue IsGlobalFlagYellow2;
        public GTBoolValue IsGlobalFlagYellow3;
        public GTBoolValue IsGlobalFlagBlue;
        public GTBoolValue IsGlobalFlagGreen;
        public GTBoolValue IsGlobalFlagWhite;
        public GTBoolValue IsGlobalFlagChequered;
        public GTBoolValue IsGlobalFlagOrange;

        public GTBoolValue IsRainLights;
        public GTBoolValue IsFlashinglights;
        public GTBoolValue IsLightsOn;
        public GTBoolValue IsDirectionLightsLeft;
        public GTBoolValue IsDirectionLightsRight;

        public float TimeLapCurrent = float.NaN;
        public float TimeLapLast = float.NaN;
        public float TimeLapBest = float.NaN;
        public float DeltaLapTime = float.NaN;
        public float EstimatedLapTime = float.NaN;
        public float SplitTime = float.NaN;
        public float TimeCarAhead = float.NaN;
        public float TimeCarBehind = float.NaN;
        public int iGapAhead = int.MinValue;
        public int iGapBehind = int.MinValue;
        public int PLayerCarId = int.MinValue;
        /// <summary>
        /// The strings start as string.Empty instead of null, so string members can be called on a
        /// freshly created GTData without a null check.
        /// </summary>
        public string CarId = string.Empty;
        public string CarIdLong = string.Empty;

        /// <summary>
        /// The display indexes follow the same int.MinValue convention as the other integer fields.
        /// </summary>
        public int MainDisplayIndex = int.MinValue;
        public int SecondaryDisplayIndex = int.MinValue;
    }
}
