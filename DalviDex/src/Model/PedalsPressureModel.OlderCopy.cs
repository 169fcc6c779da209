using System.Text.Json.Serialization;

namespace DalviDex.Model;

public class PedalsPressureModel
{
	/// <summary>
	/// Handbrake pressure
	/// </summary>
	[JsonPropertyName("hb")]
	public string HandBrakePressureApplied { get; set; }
	/// <summary>
	/// Clutch pressure
	/// </summary>
	[JsonPropertyName("cl")]
	public string ClutchPressureApplied { get; set; }
	/// <summary>
	/// Throttle pressure
	/// </summary>
	[JsonPropertyName("th")]
	public string ThrottlePressureApplied { get; set; }
	/// <summary>
	/// Brake pressure
	/// </summary>
	[JsonPropertyName("br")]
	public string BrakePressureApplied { get; set; }
	/// <summary>
	/// Combined pedals pressure
	/// </summary>
	[JsonPropertyName("cp")]
	public string CombinedPedalsPressureApplied { get; set; }
	/// <summary>
	/// Clutch combined presure
	/// </summary>
	[JsonPropertyName("cc")]
	public string ClutchCombinedPressureApplied { get; set; }
}
