/*
 * Describes a pedal set's force curves, mechanical limits and calibration exchange.
 * PodiumPedalsModel and PodiumPedalSetCurveModel use the SDK curve type, with three curve slots
 * per pedal. PodiumPedalsOutputModel uses local types with six slots per pedal, each slot holding
 * a point list. On both sides, mechanical limits default to the range 0 through 100.
 */
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex.Model
{
    public class PodiumPedalsModel
    {

        public int BRF { get; set; }
        public PodiumPedalsCharacteristics Throttle { get; set; }
        public PodiumPedalsCharacteristics Brake { get; set; }
        public PodiumPedalsCharacteristics Clutch { get; set; }

    }

    public class PodiumPedalsCharacteristics
    {
        public int CurveIndex { get; set; }
        public int MechanicalLimitMin { get; set; }
        public int MechanicalLimitMax { get; set; } = 100;
        public FS_PEDAL_CUSTOM_CURVE Curve0 { get; set; }
        public FS_PEDAL_CUSTOM_CURVE Curve1 { get; set; }
        public FS_PEDAL_CUSTOM_CURVE Curve2 { get; set; }
    }
    public class PodiumPedalSetCurveModel
    {
        public FS_PEDAL_TYPE Pedal { get; set; }
        /// <summary>
        /// CurveIdx selects the slot to set; nothing here checks it against the number of slots.
        /// </summary>
        public int CurveIdx { get; set; }
        public FS_PEDAL_CUSTOM_CURVE CurveInfo { get; set; }
        public bool bSavePermanent { get; set; }
    }

    /// <summary>
    /// The three Adjusted flags start false, so a pedal counts as adjusted only when explicitly
    /// marked.
    /// </summary>
    public class PodiumPedalsCalibrationModel
    {
        public string ActionType { get; set; }
        public int MsgType { get; set; }
        public string CalibrationRes { get; set; }
        public bool BrakeAdjusted { get; set; }
        public bool ClutchAdjusted { get; set; }
        public bool ThrottleAdjusted { get; set; }
    }

    public class PodiumPedalsOutputModel
    {
        public string PodiumPedalsFirmwareVersion { get; set; }
        public int BRF { get; set; }
        public PodiumPedalsOutputCharacteristics Throttle { get; set; }
        public PodiumPedalsOutputCharacteristics Brake { get; set; }
        public PodiumPedalsOutputCharacteristics Clutch { get; set; }
    }
    public class PodiumPedalsOutputCharacteristics
    {
        public int CurveIndex { get; set; }
        public int MechanicalLimitMin { get; set; }
        public int MechanicalLimitMax { get; set; } = 100;
        public PodiumPedalsCustomCurve Curve0 { get; set; }
        public PodiumPedalsCustomCurve Curve1 { get; set; }
        public PodiumPedalsCustomCurve Curve2 { get; set; }
        public PodiumPedalsCustomCurve Curve3 { get; set; }
        public PodiumPedalsCustomCurve Curve4 { get; set; }
        public PodiumPedalsCustomCurve Curve5 { get; set; }
    }
    public class PodiumPedalsCustomCurve
    {
        /// <summary>
        /// nNumPoints defaults to 7, but Points starts null, and nothing ties nNumPoints to
        /// Points.Length; a reader should check both before indexing.
        /// </summary>
        public int nNumPoints { get; set; } = 7;
        public PodiumPedalsPoint[] Points { get; set; }
    }
    public class PodiumPedalsPoint
    {
        /// <summary>
        /// Coordinates are integers, so a fractional JSON value fails to deserialize.
        /// </summary>
        public int x { get; set; }
        public int y { get; set; }
    }
}
