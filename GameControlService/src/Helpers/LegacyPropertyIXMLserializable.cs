using System.Xml.Linq;

namespace GameControlService.Helpers
{
	/// <summary>
	///     Interface that will force developer to create a "Legacy" version of MergedProperty
	/// </summary>
	public interface LegacyPropertyIXMLserializable
	{
		/// <summary>
		///     This method will be in charge of returning the Legacy Version of the Merged Property
		/// </summary>
		/// <param name="name">This parameter is in case that node has Parameters </param>
		public XElement BuildXMLElement(string name);
	}
}
