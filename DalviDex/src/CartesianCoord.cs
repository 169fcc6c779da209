/*
 * Converts points between cartesian X/Y form and polar radius/angle form, each class building a
 * new instance of the other.
 */
using System;

namespace DalviDex
{
    public class CartesianCoord
    {
        public double X { get; set; }
        public double Y { get; set; }

        public PolarCoord ToPolarCoord()
        {
            PolarCoord polarCoord = new PolarCoord();
            polarCoord.Radius = Math.Sqrt(this.X * this.X + this.Y * this.Y);
            // Atan2 returns radians in (-π, π], converted here to degrees, e.g. (0, -1) gives -90.
            polarCoord.Angle = Math.Atan2(this.Y, this.X)*180/Math.PI;

            // Negative angles wrap into 0..360, so -90 becomes 270.
            if (polarCoord.Angle < 0)
            {
                polarCoord.Angle = 360 + polarCoord.Angle;
            }
            return polarCoord;
        }
    }

    public class PolarCoord
    {
        public double Radius { get; set; }
        public double Angle { get; set; }

        public double AngleDegree
        {
            // Angle is in degrees (SteeringWheelAdapter compares it with degree bounds).
            get { return this.Angle; }
            set { this.Angle = value; }
        }

        public CartesianCoord ToCartesianCoors()
        {
            // Cos and Sin take radians, so the degree Angle is converted first.
            return new CartesianCoord { X = Radius * Math.Cos(Angle * Math.PI / 180), Y = Radius * Math.Sin(Angle * Math.PI / 180) };
        }
    }
}
