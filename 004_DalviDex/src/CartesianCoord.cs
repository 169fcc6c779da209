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
            // Treats Angle as radians: an Angle of π reads as 180.
            get { return (this.Angle * 360) / (2 * Math.PI); }
            set { this.Angle = (value * 2 * Math.PI) / 360; }
        }

        public CartesianCoord ToCartesianCoors()
        {
            // Cos and Sin take Angle as radians.
            return new CartesianCoord { X = Radius * Math.Cos(Angle), Y = Radius * Math.Sin(Angle) };
        }
    }
}
