/*
 * Records whether the rim changed and the prior wheel type code.
 */
namespace DalviDex.Model
{
    public class SteeringConnectedStatus
    {
        public bool HasRimChange { get; set; }
        public uint OldSteeringWheelType { get; set; } 
    }
}
