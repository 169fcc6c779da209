/*
 * Carries one steering setting change: function and event names, integer settings using the same
 * codes as StandardACP and AdvancedACP, and flags for the SHO toggle and the rev stripe.
 */
namespace DalviDex.Model
{
    public class SteeringWheelInputModel
    {
        public string FunctionType { get; set; }
        public string EventType { get; set; }
        public int CBP { get; set; }
        public int BIL { get; set; }
        public int ROT { get; set; }
        public int MPS { get; set; }
        public int APM { get; set; }
        public int FFS { get; set; }
        public int SHO { get; set; }
        public bool SHOToggle { get; set; }
        public int ACP { get; set; }
        public bool EnableRevStripe { get; set; }
    }
}
