/*
 * Extension-call forms of the Features XML helpers that the 4.3-to-5.0 migration steps use
 * (xRoot.GetJsonElement(...), xRoot.Childrens2Dict().GetNode(...)); each forwards to the static.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using GameControlService.Features;

namespace ProfileUpdater
{
    internal static class PWSProfileXmlExtensions
    {
        public static string GetJsonElement(this XElement xElement, string ElementName) =>
            PCBehaviorXMLUtility.GetJsonElement(xElement, ElementName);

        public static Dictionary<string, XElement> Childrens2Dict(this XElement element) =>
            LegacyPropertyXMLHelper.Childrens2Dict(element);

        public static XElement GetNode(this Dictionary<string, XElement> Dict, string ElementName) =>
            LegacyPropertyXMLHelper.GetNode(Dict, ElementName);
    }
}
