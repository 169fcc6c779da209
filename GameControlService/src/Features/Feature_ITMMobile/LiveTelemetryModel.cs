/*
 * Holds one mutable snapshot of car state as public auto-properties with no logic, so each value
 * keeps its type default until a caller assigns it.
 */
namespace GameControlService.Features.Feature_ITMMobile
{
    /// <summary>
    /// Nothing checks ranges or pairs, so RPM may exceed MaxRPM, or LapCurrent exceed LapTotal.
    /// </summary>
    public class LiveTelemetryModel
    {
        public float SpeedInKMH { get; set; }
        public float FuelPerLap { get; set; }
        public float FuelInLiters { get; set; }
        public float FuelMaxInLiters { get; set; }
        public int RPM { get; set; }              
        public int MaxRPM { get; set; }
        public int EngineMap { get; set; }
        public int ErsValue { get; set; }
        public int Gear { get; set; }
        public float TyreTemperatureFrontLeftInCelsius { get; set; }
        public float TyreTemperatureFrontRightInCelsius { get; set; }
        public float TyreTemperatureRearLeftInCelsius { get; set; }
        public float TyreTemperatureRearRightInCelsius { get; set; }
        public int TcValue { get; set; }
        public int TcCutValue { get; set; }
        public int AbsValue { get; set; }
        public bool IsDrsActive { get; set; }
        public bool IsDrsZone { get; set; }
        public bool IsInPit { get; set; }
        public bool IsPitLimiterOn { get; set; }
        /// <summary>
        /// Unlike the tyre and oil temperatures, brake temperatures carry no unit in their names
        /// and are declared in FL, RL, FR, RR order.
        /// </summary>
        public float BrakeBias { get; set; }
        public float BrakeTemperatureFL { get; set; }
        public float BrakeTemperatureRL { get; set; }
        public float BrakeTemperatureFR { get; set; }
        public float BrakeTemperatureRR { get; set; }
        public int LapTotal { get; set; }
        public int LapCurrent { get; set; }
        public int CountCar { get; set; }
        public int Position { get; set; }
        public float OilTemperatureInCelsius { get; set; }
        /// <summary>
        /// These timing values default to zero, which a reader cannot tell apart from a real zero
        /// reading.
        /// </summary>
        public float TimeLapCurrent { get; set; }
        public float TimeLapLast { get; set; }
        public float TimeLapBest { get; set; }
        public float Delta { get; set; }
        public float TimeLeft { get; set; }
        public float EstimatedLapTime { get; set; }
        public float TimeCarAhead { get; set; }
        public float TimeCarBehind { get; set; }
        /// <summary>
        /// Both identifiers default to null, not an empty string, so readers must handle null.
        /// </summary>
        public string CarId { get; set; }
        public string CarIdLong { get; set; }   
        public int FlagLeds { get; set; }
    }

}
