/*
 * Carries the six live pedal pressure readings as strings under two-letter JSON keys. Under
 * default serializer options, a bare JSON number for any key fails to deserialize, so each value
 * must arrive as a JSON string.
 */
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    public class PedalsPressureModel
    {
        [JsonPropertyName("hb")]
        public string HandBrakePressureApplied { get; set; }
        [JsonPropertyName("cl")]
        public string ClutchPressureApplied { get; set; }
        [JsonPropertyName("th")]
        public string ThrottlePressureApplied { get; set; }
        [JsonPropertyName("br")]
        public string BrakePressureApplied { get; set; }
        [JsonPropertyName("cp")]
        public string CombinedPedalsPressureApplied { get; set; }
        [JsonPropertyName("cc")]
        public string ClutchCombinedPressureApplied { get; set; }
    }
}
