/*
 * Translates tuning data between the device-side FeaturePropertyTuningMenu record and the
 * string-keyed PCControlBindingValueContainer used by the tuning-menu view. TuningMenuViewModelGet
 * copies each device field into the entry of the same key, scaling SEN and collapsing SHO.
 * TuningMenuDataFromContainer does the reverse and narrows each int back to byte or sbyte. Both
 * methods are static, keep no state, and expect entries registered under the keys the tuning-menu
 * model's constructor adds.
 */
using System;

namespace GameControlService.Features.Feature_TuningMenu
{
    /// <summary>
    /// TuningMenu Screen related Model Converter
    /// </summary>
    public class PCViewModelTuningMenuModelConverter
    {
        /// <summary>
        /// MaxTorqueOutput is not written here, so that entry keeps whatever it held before, yet
        /// TuningMenuDataFromContainer still reads it back.
        /// </summary>
        public static void TuningMenuViewModelGet(FeaturePropertyTuningMenu TMData, ref PCControlBindingValueContainer Container, int TorqueMode, bool IsPodiumDD, bool UnknownSteeringWheel)
        {
            var HighTorqueMode = TorqueMode == 15;

            // Display value is ten times the device value, e.g. 90 becomes 900; the reverse
            // conversion divides by ten.
            Container["SEN"].IntValue = TMData.SEN * 10;
            Container["FF"].IntValue = TMData.FF;
            Container["FUL"].IntValue = TMData.FUL;

            if (IsPodiumDD && UnknownSteeringWheel || (IsPodiumDD && !HighTorqueMode))
            {
                Container["FFS"].IntValue = 0; // it will be ignored anyway
            }
            else
            {
                Container["FFS"].IntValue = TMData.FFS;
            }

            if (IsPodiumDD && !UnknownSteeringWheel)
                Container["FFS"].IntValue = HighTorqueMode ? TMData.FFS : 0; // For Podium

            // Any nonzero strength shows as 100, e.g. 40 shows as 100 and is later written back to
            // the device as 100.
            Container["SHO"].IntValue = TMData.SHO != 0 ? 100 : 0;
            Container["BLI"].IntValue = TMData.BLI;
            // DRI is the one signed field, so negative device values keep their sign here.
            Container["DRI"].IntValue = TMData.DRI;
            Container["FOR"].IntValue = TMData.FOR;
            Container["BRF"].IntValue = TMData.BRF;
            Container["SPR"].IntValue = TMData.SPR;
            Container["DPR"].IntValue = TMData.DPR;
            Container["NDP"].IntValue = TMData.NDP;
            Container["NFR"].IntValue = TMData.NFR;


            Container["FEI"].IntValue = TMData.FEI;
            Container["MPS"].IntValue = TMData.MPS;
            Container["APM"].IntValue = TMData.APM;


            Container["INT"].IntValue = TMData.INT;
            Container["NIN"].IntValue = TMData.NIN;
            Container["CBP"].IntValue = TMData.CBP;
            Container["BIL"].IntValue = TMData.BIL;

            Container["ROT"].IntValue = TMData.ROT;
            Container["BPC"].IntValue = TMData.BPC;
            Container["CPC"].IntValue = TMData.CPC;
            Container["TPC"].IntValue = TMData.TPC;
            Container["SETUPIDX"].IntValue = TMData.SetupIDX;
            Container["InStandardMode"].BoolValue = TMData.IsInStandardMode;
        }

      
        /// <summary>
        /// Builds a fresh FeaturePropertyTuningMenu from the container; the container itself is
        /// left unchanged.
        /// </summary>
        public static FeaturePropertyTuningMenu TuningMenuDataFromContainer(PCControlBindingValueContainer Container)
        {
            // SEN uses integer division, so 905 becomes 90 and 2530 becomes 253. The casts run
            // unchecked by default and wrap instead of failing, e.g. 300 becomes 44 as a byte. DRI
            // goes through sbyte, so values from -128 to 127 keep their sign. SHO is normalized to
            // 0 or 100.
            return new FeaturePropertyTuningMenu()
            {
                SEN = (byte)(Container["SEN"].IntValue / 10),
                FF = (byte)Container["FF"].IntValue,
                FUL = (byte)Container["FUL"].IntValue,
                FFS = (byte)Container["FFS"].IntValue,
                SHO = Container["SHO"].IntValue != 0 ? (byte)100 : (byte)0,
                BLI = (byte)Container["BLI"].IntValue,
                DRI = (sbyte)Container["DRI"].IntValue,
                FOR = (byte)Container["FOR"].IntValue,
                BRF = (byte)Container["BRF"].IntValue,
                SPR = (byte)Container["SPR"].IntValue,
                DPR = (byte)Container["DPR"].IntValue,
                NDP = (byte)Container["NDP"].IntValue,
                NFR = (byte)Container["NFR"].IntValue,
                FEI = (byte)Container["FEI"].IntValue,
                MPS = (byte)Container["MPS"].IntValue,
                APM = (byte)Container["APM"].IntValue,
                INT = (byte)Container["INT"].IntValue,
                NIN = (byte)Container["NIN"].IntValue,
                CBP = (byte)Container["CBP"].IntValue,
                BIL = (byte)Container["BIL"].IntValue,
                ROT = (byte)Container["ROT"].IntValue,
                BPC = (byte)Container["BPC"].IntValue,
                CPC = (byte)Container["CPC"].IntValue,
                TPC = (byte)Container["TPC"].IntValue,
                SetupIDX = (byte)Container["SETUPIDX"].IntValue,
                IsInStandardMode = Container["InStandardMode"].BoolValue,
                MaxTorqueOutput = Container["MaxTorqueOutput"].DoubleValue
            }; 
        }
    }
}
