/*
 * Settings holder for steering calibration: angle values, maximum angle, unit, calibration type
 * and slider defaults, with no logic of its own.
 */
using System;

namespace GameControlService.Model
{
    public class MeasurementModel
    {
        public String? BaseTypeID { get; set; }
        public string CalibrationType { get; set; } = "SW";
        /// <summary>
        /// Both angle properties are nullable and stay null until assigned, unlike MaxAngle, which
        /// starts at 0.
        /// </summary>
        public Int32? CalibrationAngleText { get; set; }
        public Int32? CalibrationAngle { get; set; }
        public Int32 MaxAngle { get; set; }
        public String? MeasurementUnit { get; set; }
        public Int32 SteeringSliderTickerFrequency { get; set; } = 10910;
        public Int32 SteeringSliderMaximumValue { get; set; } = 65535;
        public Int32 SteeringSliderSmallChange { get; set; } = 1;
        public Int32 SteeringSliderValue { get; set; } = 2530;

    }
}
