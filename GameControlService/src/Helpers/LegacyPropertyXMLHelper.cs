/*
 * Converts settings between XElement trees and values. Struct values and lists of them are written
 * to and read from element text in the invariant culture. Lists of LegacyPropertyIXMLserializable
 * objects are built by each object and loaded through the item type's own static FromXMLElement.
 * For loading, Childrens2Dict keys a parent's children by name, GetNode returns null for a missing
 * name, and the converters return null for a null node. GetFullPath and ErrorMessage build log
 * text that names the element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.ComponentModel; // TypeDescriptor
using System.Globalization; // CultureInfo
using System.Linq;          // X.ToDictionary()
using System.Reflection;    // MethodInfo

using LogHelper;

namespace GameControlService.Helpers
{
    /*### Loading Helpers ###*/
    public class LegacyPropertyXMLHelper
    {
        // Full XML path, useful as logging help
        public static string GetFullPath(XElement Node)
        {
            // Recurses up to the root and appends each local name with no separator, so the Wheel
            // element in <Settings><Wheel/></Settings> gives "SettingsWheel".
            string lcFullPath = "";
            if (Node.Parent != null)
            {
                lcFullPath = GetFullPath(Node.Parent);
            }
            lcFullPath += Node.Name.LocalName;
            return lcFullPath;
        }

        public static string ErrorMessage(XElement Node, string ElementName)
        {
            return "Failed to Load " + GetFullPath(Node) + "." + ElementName + " using Default";
        }

        // Loading struct types (value types)
        // https://docs.microsoft.com/en-us/dotnet/csharp/programming-guide/types/generics#generics-and-nullable-types
        public static Nullable<T> StructTypeFromXMLElement<T>(XElement Node) where T : struct
        {
            if (Node == null)
            {
                return null;
            }
            // Parses the element text with the type's TypeDescriptor converter in the invariant
            // culture, matching how the save methods format values, so "1.5" reads as 1.5 on any
            // system locale.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, Node.Value);
        }
        public static List<T> StructTypeFromXMLElementList<T>(XElement Node) where T : struct
        {
            List<T> lcReturnList = new List<T>();
            // Every child is converted in document order whatever its name, so lists written with
            // "value" children load back.
            foreach (var el in Node.Elements())
            {
                Nullable<T> lcItem = StructTypeFromXMLElement<T>(el);
                if (!lcItem.HasValue)
                {
                    return null;
                }
                lcReturnList.Add(lcItem.Value);
            }
            return lcReturnList;
        }

        // Saving struct type
        public static XElement StructTypeBuildXMLElement<T>(string name, T Value) where T : struct
        {
            // Invariant formatting writes a double 1.5 as "1.5" rather than a locale form such as
            // "1,5", so the loader can parse it back.
            string ValueString = string.Format(CultureInfo.InvariantCulture, "{0}", Value);
            return new XElement(name, ValueString);
        }
        public static XElement StructTypeBuildXMLElement<T>(string name, List<T> Value) where T : struct
        {
            XElement listElement = new XElement(name);
            foreach (var el in Value)
            {
                XElement valueElement = StructTypeBuildXMLElement<T>("value", el);
                listElement.Add(valueElement);
            }
            return listElement;
        }
        public static void StructTypeBuildXMLElement<T>(XElement Parent, string name, List<T> Value) where T : struct
        {
            Parent.Add(StructTypeBuildXMLElement(name, Value));
        }

        // Load Helper: XElement into dictionary and then access children by string (element name)
        public static Dictionary<string, XElement> Childrens2Dict(XElement element)
        {
            if (element == null)
            {
                return null;
            }
            // ToDictionary throws if two children share a local name, so a parent with repeated
            // child names cannot go through this helper.
            var Dict = element.Elements().ToDictionary(x => x.Name.LocalName, x => x);
            if (Dict == null)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to get Dict from " + element.Name.LocalName);
            }
            return Dict;
        }

        public static XElement BuildXMLElement<T>(string name, List<T> Values) where T : LegacyPropertyIXMLserializable
        {
            XElement ReturnElement = new XElement(name);
            foreach (var l in Values)
            {
                // Each item is built with the same name as the container, so a list named Cars
                // becomes a Cars element holding one Cars element per item.
                XElement item = l.BuildXMLElement(name);
                ReturnElement.Add(item);
            }
            return ReturnElement;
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
            List<T> lcReturnList = new List<T>();
            if (Node == null)
            {
                return null;
            }
            // T must declare exactly one public method named FromXMLElement. It is invoked with a
            // null target, so it must be static, and it takes an XElement and returns T.
            MethodInfo LoadFunction = typeof(T).GetMethod("FromXMLElement");
            foreach (var el in Node.Elements())
            {
                object[] parameters = { el };
                T lcItem = (T)LoadFunction.Invoke(null, parameters);
                // A single item that loads as null discards the whole list, and the method returns
                // null instead of a partial list.
                if (lcItem == null)
                {
                    return null;
                }
                lcReturnList.Add(lcItem);
            }
            return lcReturnList;
        }

    }
}
