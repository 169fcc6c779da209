/*
 * XML contract: build an XElement under the given name.
 */
using System.Xml.Linq;

namespace GameControlService.Features
{
    public interface LegacyPropertyIXMLserializable
    {
        XElement BuildXMLElement(string name);
    }
}
