/*
 * A plain settings record holding a standard-mode flag, a setup index, many byte fields, one
 * signed byte field and a double, with a field-by-field copy.
 */
namespace GameControlService.Features
{
    public class FeaturePropertyTuningMenu : IDeepCopy<FeaturePropertyTuningMenu>
    {
        /// <summary>
        /// New instances start in standard mode; every other field starts at 0.
        /// </summary>
        public bool IsInStandardMode = true;
        public byte SetupIDX;
        public byte SEN;
        public byte FF;
        public byte BLI;
        public byte FUL;
        public byte DEA;
        /// <summary>
        /// The only signed field, so it alone can hold negative values, from -128 to 127.
        /// </summary>
        public sbyte DRI;
        public byte NDP;
        public byte NFR;
        public byte NIN;
        public byte INT;
        public byte FEI;
        public byte FOR;
        public byte SPR;
        public byte DPR;
        public byte SHO;
        public byte MPS;
        public byte APM;
        public byte BRF;
        public byte CBP;
        public byte FFS;
        public byte BIL;
        public byte ROT;
        public byte BPC;
        public byte CPC;
        public byte TPC;
        public double MaxTorqueOutput;

        /// <summary>
        /// Every field is a value type and is copied one by one, so the copy shares nothing with
        /// the original. A new field must be added here as well, or copies will carry its default.
        /// </summary>
        public FeaturePropertyTuningMenu DeepCopy()
        {
            var copy = new FeaturePropertyTuningMenu();
            copy.IsInStandardMode = IsInStandardMode;
            copy.SetupIDX = SetupIDX;
            copy.SEN = SEN;
            copy.FF = FF;
            copy.FUL = FUL;
            copy.NDP = NDP;
            copy.NFR = NFR;
            copy.NIN = NIN;
            copy.INT = INT;
            copy.FEI = FEI;
            copy.FOR = FOR;
            copy.SPR = SPR;
            copy.DPR = DPR;
            copy.BLI = BLI;
            copy.SHO = SHO;
            copy.MPS = MPS;
            copy.APM = APM;
            copy.BRF = BRF;
            copy.CBP = CBP;
            copy.DEA = DEA;
            copy.DRI = DRI;
            copy.FFS = FFS;
            copy.BIL = BIL;
            copy.ROT = ROT;
            copy.BPC = BPC;
            copy.CPC = CPC;
            copy.TPC = TPC;
            copy.MaxTorqueOutput = MaxTorqueOutput;
            return copy;
        }
    }
}
