/*
 * Carries the JSON "mode" string together with two known mode values.
 */
using Newtonsoft.Json;

namespace DalviDex.Model
{
    public class WheelBaseModeModel
    {
        [JsonProperty("mode")]
        public string Mode { get; set; }
        public const string MODE_PC = "PC";
        public const string MODE_PC_COMP = "PCComp";
    }
}
