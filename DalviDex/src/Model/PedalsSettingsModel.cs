/*
 * Two integer containers: six pedal tuning values under the codes BRF to TPC, and one UpdationType
 * code.
 */
namespace DalviDex.Model
{
    public class PedalsTuningSetting
    {
        public int BRF { get; set; }
        public int BRG { get; set; }
        public int BLI { get; set; }
        public int BPC { get; set; }
        public int CPC { get; set; }
        public int TPC { get; set; }
    }
    public class PedalsSettingsModel
    {
        public int UpdationType { get; set; }
    }
}
