/*
 * Reads and writes settings as XElement trees. Struct values go through TypeDescriptor converters
 * with the invariant culture, so the text round-trips whatever the machine locale. Lists become a
 * parent element with one child per item. Types implementing LegacyPropertyIXMLserializable are
 * rebuilt by calling their static FromXMLElement through reflection. The list readers return null
 * as soon as one item fails, so callers get all or nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using LogHelper;

namespace GameControlService.Helpers
{
	public class LegacyPropertyXMLHelper
	{
		/// <summary>
		/// Joins the local names from the root down with no separator; for example, root Settings
		/// with child Car gives SettingsCar.
		/// </summary>
		public static string GetFullPath(XElement Node)
		{
			string text = "";
			if (Node.Parent != null)
			{
				text = GetFullPath(Node.Parent);
			}
			return text + Node.Name.LocalName;
		}

		public static string ErrorMessage(XElement Node, string ElementName)
		{
			return "Failed to Load " + GetFullPath(Node) + "." + ElementName + " using Default";
		}

		public static T? StructTypeFromXMLElement<T>(XElement Node) where T : struct
		{
			if (Node == null)
			{
				return null;
			}
			// Returns null only for a missing node; text that the converter cannot parse throws
			// instead.
			return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, Node.Value);
		}

		public static List<T> StructTypeFromXMLElementList<T>(XElement Node) where T : struct
		{
			List<T> list = new List<T>();
			foreach (XElement item in Node.Elements())
			{
				T? val = StructTypeFromXMLElement<T>(item);
				if (!val.HasValue)
				{
					return null;
				}
				list.Add(val.Value);
			}
			return list;
		}

		public static XElement StructTypeBuildXMLElement<T>(string name, T Value) where T : struct
		{
			// Formats with the invariant culture, so 1.5 is written with a dot and matches the
			// invariant parse above.
			string value = string.Format(CultureInfo.InvariantCulture, "{0}", Value);
			return new XElement(name, value);
		}

		public static XElement StructTypeBuildXMLElement<T>(string name, List<T> Value) where T : struct
		{
			XElement xElement = new XElement(name);
			foreach (T item in Value)
			{
				XElement content = StructTypeBuildXMLElement("value", item);
				xElement.Add(content);
			}
			return xElement;
		}

		public static void StructTypeBuildXMLElement<T>(XElement Parent, string name, List<T> Value) where T : struct
		{
			Parent.Add(StructTypeBuildXMLElement(name, Value));
		}

		public static Dictionary<string, XElement> Childrens2Dict(XElement element)
		{
			if (element == null)
			{
				return null;
			}
			// Keys are the children's local names, and ToDictionary throws if two children share
			// the same name.
			Dictionary<string, XElement> dictionary = element.Elements().ToDictionary((XElement x) => x.Name.LocalName, (XElement x) => x);
			if (dictionary == null)
			{
				LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to get Dict from " + element.Name.LocalName);
			}
			return dictionary;
		}

		public static XElement BuildXMLElement<T>(string name, List<T> Values) where T : LegacyPropertyIXMLserializable
		{
			XElement xElement = new XElement(name);
			foreach (T Value in Values)
			{
				// Each item receives the list element's name, and how the item uses it is left to
				// its own BuildXMLElement.
				XElement content = Value.BuildXMLElement(name);
				xElement.Add(content);
			}
			return xElement;
		}

		public static void BuildXMLElement(XElement Parent, string name, List<LegacyPropertyIXMLserializable> Values)
		{
			Parent.Add(BuildXMLElement(name, Values));
		}

		public static XElement GetNode(Dictionary<string, XElement> Dict, string ElementName)
		{
			if (Dict.ContainsKey(ElementName))
			{
				return Dict[ElementName];
			}
			return null;
		}

		public static List<T> FromXMLElement<T>(XElement Node) where T : LegacyPropertyIXMLserializable
		{
			List<T> list = new List<T>();
			if (Node == null)
			{
				return null;
			}
			// Looks up a public FromXMLElement on T and invokes it with no instance. If T has no
			// such method, this lookup returns null and the Invoke below throws.
			MethodInfo method = typeof(T).GetMethod("FromXMLElement");
			foreach (XElement item in Node.Elements())
			{
				object[] parameters = new object[1] { item };
				T val = (T)method.Invoke(null, parameters);
				if (val == null)
				{
					return null;
				}
				list.Add(val);
			}
			return list;
		}
	}
}
