/*
 * Converts setting values and objects to and from LINQ to XML elements, and supplies the name
 * lookups and error text the loaders rely on. Simple values are formatted with the invariant
 * culture and parsed back through TypeDescriptor converters. Object lists are written as a
 * container of same-named children and read back by calling each type's static FromXMLElement
 * through reflection. Readers return null for a missing node, which lets callers log with
 * ErrorMessage and then either abort or use a default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;

namespace GameControlService.Features
{
    class LegacyPropertyXMLHelper
    {
        /// <summary>
        /// Joins local names from the root down without a separator; for example, RevLed under
        /// Settings gives SettingsRevLed.
        /// </summary>
        public static string GetFullPath(XElement Node)
        {
            string FullPath = "";
            if (Node.Parent != null)
            {
                FullPath = GetFullPath(Node.Parent);
            }
            FullPath += Node.Name.LocalName;
            return FullPath;
        }

        /// <summary>
        /// With the example above, the result reads "Failed to Load SettingsRevLed.RawMin using
        /// Default".
        /// </summary>
        public static string ErrorMessage(XElement Node, string ElementName)
        {
            return "Failed to Load " + GetFullPath(Node) + "." + ElementName + " using Default";
        }

        /// <summary>
        /// Parses with the invariant culture so text written by StructTypeBuildXMLElement
        /// round-trips on any locale. A null node gives null, but text the converter cannot parse
        /// throws instead of returning null.
        /// </summary>
        public static T? StructTypeFromXMLElement<T>(XElement Node) where T : struct
        {
            if (Node == null)
            {
                return null;
            }
            

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, Node.Value);
        }

        /// <summary>
        /// Reads every child in document order and ignores the child names.
        /// </summary>
        public static List<T> StructTypeFromXMLElementList<T>(XElement Node) where T : struct
        {
            List<T> ReturnValue = new List<T>();
            if (Node == null)
            {
                return null;
            }

            foreach (XElement Ele in Node.Elements())
            {
                T? lBufferValue = StructTypeFromXMLElement<T>(Ele);
                if (!lBufferValue.HasValue)
                {
                    return null;
                }
                ReturnValue.Add(lBufferValue.Value);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Invariant formatting writes, for example, 86.5 with a dot and bools as True or False,
        /// and the converter in StructTypeFromXMLElement reads both forms back.
        /// </summary>
        public static XElement StructTypeBuildXMLElement<T>(string name, T Value) where T : struct
        {
            string? text = string.Format(CultureInfo.InvariantCulture, "{0}", Value);

            return new XElement(name, text);
        }

        /// <summary>
        /// Each item becomes a child element named value.
        /// </summary>
        public static XElement StructTypeBuildXMLElement<T>(string name, List<T> Value) where T : struct
        {
            XElement ret = new XElement(name);

            foreach (T BasicValue in Value)
            {
                XElement lEle = StructTypeBuildXMLElement<T>("value", BasicValue);
                ret.Add(lEle);
            }
            return ret;
        }
        public static void StructTypeBuildXMLElement<T>(XElement Parent, string name, List<T> Value) where T : struct
        {
            Parent.Add(StructTypeBuildXMLElement<T>(name, Value));
        }


        /// <summary>
        /// ToDictionary throws when two children share a local name, so the loaders depend on child
        /// names being unique. An element with no children gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, XElement>
        Childrens2Dict(XElement element)
        {
            if (element == null)
            {
                return null;
            }
            Dictionary<string, XElement> dict = element.Elements().ToDictionary(x => x.Name.LocalName, x => x);
            if (dict == null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to get Dict from " + element.Name.LocalName);
            }
            return dict;
        }

        /// <summary>
        /// Each child reuses the container's name; only the container name matters on load, because
        /// the readers ignore child names.
        /// </summary>
        public static XElement BuildXMLElement<T>(string name, List<T> Values) where T: LegacyPropertyIXMLserializable
        {
            XElement ReturnValue = new XElement(name);

            foreach (T BasicValue in Values)
            {
                XElement lTempEle = BasicValue.BuildXMLElement(name);
                ReturnValue.Add(lTempEle);
            }
            return ReturnValue;
        }
        public static void BuildXMLElement(XElement Parent, string name, List<LegacyPropertyIXMLserializable> Values)
        {
            Parent.Add(BuildXMLElement<LegacyPropertyIXMLserializable>(name, Values));
        }

        /// <summary>
        /// An absent name gives null instead of throwing, which the readers treat as a missing
        /// value.
        /// </summary>
        public static XElement GetNode(Dictionary<string, XElement> Dict, string ElementName)
        {
            return Dict.ContainsKey(ElementName) ? Dict[ElementName] : null;
        }

        /// <summary>
        /// Looks up T's public FromXMLElement by name and calls it with a null target, so the
        /// method must be static and take one XElement. If any child yields null, the whole list is
        /// discarded; an empty container gives an empty list.
        /// </summary>
        public static List<T> FromXMLElement<T>(XElement Node) where T: LegacyPropertyIXMLserializable
        {
            List<T> ReturnValue = new List<T>();
            if (Node == null)
            {
                return null;
            }
            
            System.Reflection.MethodInfo mi = typeof(T).GetMethod("FromXMLElement");

            foreach (XElement ele in Node.Elements())
            {
                object[] args = { ele };
                T buffer = (T)mi.Invoke(null, args);

                if (buffer == null)
                {
                    return null;
                }
                ReturnValue.Add(buffer);
            }
            return ReturnValue;
        }
    }

}
