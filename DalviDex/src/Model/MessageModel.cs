/*
 * Plain data-transfer classes with auto-properties and no serializer attributes. Each serializes
 * under its own property name unless a naming policy says otherwise, and none of them raises
 * change notifications.
 */
using static System.Collections.Specialized.BitVector32;

namespace DalviDex.Model
{
    public class BaseMessageModel
    {
        public string Action { get; set; }
        public string Message { get; set; }
    }

    public class TuningIndexModel
    {
        public int UserSetupIndex { get; set; }
        public int SimplifiedMode { get; set; }
    }

    public class PedalsTunningSettingsModel
    {
        /// <summary>
        /// Null until assigned; the class never creates the list itself.
        /// </summary>
        public List<PedalsTuningsModel> PedalsTuningSettings { get; set; }
    }
    public class PedalsTuningsModel
    {
        public string PropertyName { get; set; }
        public int PropertyValue { get; set; }
    }
    /// <summary>
    /// Every instance carries both SettingValue and IntSettingValue; whichever one is left unset
    /// stays false or 0.
    /// </summary>
    public class ForceFeedbackTestSettingsModel
    {
        public string SettingName { get; set; }
        public bool SettingValue { get; set; }
        public int IntSettingValue { get; set; }
    }
    public class TuningSettingsModel
    {
        public int SEN { get; set; }
        public int FFB { get; set; }
        public int SHO { get; set; }
        public int BLI { get; set; }
        public int FFS { get; set; }
        public int DEA { get; set; }
        public int DRI { get; set; }
        public int FOR { get; set; }
        public int SPR { get; set; }
        public int DPR { get; set; }
        public int NDP { get; set; }
        public int NFR { get; set; }
        public int BRF { get; set; }
        public int BRG { get; set; }
        public int FEI { get; set; }
        public int MPS { get; set; }
        public int ACP { get; set; }
        public int INT { get; set; }
        public int NIN { get; set; }
        public int FUL { get; set; }
    }

    public class OneJalnerioFunctionTestsModel
    {
        public string TestFunctionName { get; set; }
    }

    public class WheelBaseModeModel
    {
        /// <summary>
        /// Mode is an unrestricted string. These constants name two values, but nothing in the
        /// class rejects other strings, including "pc" in a different case.
        /// </summary>
        public const string MODE_PC = "PC";
        public const string MODE_PC_COMP = "PCComp";
        public string Mode { get; set; }
    }
}
