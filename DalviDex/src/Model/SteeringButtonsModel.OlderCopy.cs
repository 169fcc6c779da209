/*
 * Groups ButtonModel entries into one list.
 */
using System.Collections.Generic;

namespace DalviDex.Model;

public class SteeringButtonsModel
{
	/// <summary>
	/// Starts empty rather than null, so callers can add immediately.
	/// </summary>
	public List<ButtonModel> Buttons { get; set; } = [];
}
