using System.Text.Json.Serialization;

namespace DalviDex.Model;

public class SteeringInputsModel
{
	/// <summary>
	/// The throttle brake Right
	/// </summary>
	/// <remarks>
	/// In the range of 0.0 to 1.0. 1.0 is full.
	/// </remarks>
	[JsonPropertyName("btR")]
	public double BrakeThrottleRight { get; set; }

	/// <summary>
	/// Clutch biting point Right
	/// </summary>
	/// <remarks>
	/// 1.0 means fully released, 0.0 is full press. Less than 0 to -1.0 is overpress.
	/// </remarks>
	[JsonPropertyName("cbpR")]
	public double ClutchBytePointRight { get; set; }

	/// <summary>
	/// Handbrake usage (Right)
	/// </summary>
	/// <remarks>
	/// 1.0 is applied to max, 0.0 fully released.
	/// </remarks>
	[JsonPropertyName("hbR")]
	public double HandbrakeRight { get; set; }

	/// <summary>
	/// Analog (Shifter) Paddle Right
	/// </summary>
	/// <remarks>
	/// 1.0 means fully released, 0.0 is full press. Less than 0 to -1.0 is overpress.
	/// </remarks>
	[JsonPropertyName("apR")]
	public double AnalogPaddleRight { get; set; }

	/// <summary>
	/// The throttle brake Left
	/// </summary>
	/// <remarks>
	/// In the range of 0.0 to 1.0. 1.0 is full.
	/// </remarks>
	[JsonPropertyName("btL")]
	public double BrakeThrottleLeft { get; set; }

	/// <summary>
	/// Clutch biting point Left
	/// </summary>
	/// <remarks>
	/// 1.0 means fully released, 0.0 is full press. Less than 0 to -1.0 is overpress.
	/// </remarks>
	[JsonPropertyName("cbpL")]
	public double ClutchBytePointLeft { get; set; }

	/// <summary>
	/// Handbrake usage (Left)
	/// </summary>
	/// <remarks>
	/// 1.0 is applied to max, 0.0 fully released.
	/// </remarks>
	[JsonPropertyName("hbL")]
	public double HandbrakeLeft { get; set; }

	/// <summary>
	/// Analog (Shifter) Paddle Left
	/// </summary>
	/// <remarks>
	/// 1.0 means fully released, 0.0 is full press. Less than 0 to -1.0 is overpress.
	/// </remarks>
	[JsonPropertyName("apL")]
	public double AnalogPaddleLeft { get; set; }
}
