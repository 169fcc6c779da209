/*
 * Holds control-binding values keyed by name and moves them to and from an XML element tree. Each
 * value with an XmlKey maps to elements named by its XmlKey beneath elements named by its
 * XmlParentNodeName, all searched under XmlParentNode. The build methods write current values into
 * that tree. The transform methods first point XmlParentNode at the last matching element of a
 * loaded document, then read values back, using each value's default string when its element can't
 * be read. Because the transform methods replace XmlParentNode, a later build writes into the
 * loaded document rather than a fresh element.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace GameControlService.Features
{
    public class PCControlBindingValueContainer : ConcurrentDictionary<string, ControlBindingValue>
    {
        /// <summary>
        /// Root under which every read and write searches; it stays null after the parameterless
        /// and capacity-only constructors until it is assigned directly or by a transform method.
        /// </summary>
        public XElement XmlParentNode { get; set; }

        public PCControlBindingValueContainer()
        {

        }

        /// <summary>
        /// Capacity sets the initial capacity of the underlying dictionary; no XML node is created,
        /// so XmlParentNode stays null.
        /// </summary>
        public PCControlBindingValueContainer(int Capacity) : base(100, Capacity)
        {
        }

        public PCControlBindingValueContainer(string XmlParentName, int Capacity) : base(100, Capacity)
        {
            XmlParentNode     = new XElement(XmlParentName);
        }

        public PCControlBindingValueContainer(string XmlParentName)
        {
            XmlParentNode     = new XElement(XmlParentName);
        }

        public PCControlBindingValueContainer(XElement XmlParentNode)
        {
            this.XmlParentNode = XmlParentNode;
        }

        public virtual object Clone()
        {
            // The copy shares the same XmlParentNode object, so XML edits made through either
            // container affect both; each value is replaced by the result of its own Clone.
            PCControlBindingValueContainer NewObj = new PCControlBindingValueContainer
            {
                XmlParentNode     = XmlParentNode
            };

            foreach (KeyValuePair<string, ControlBindingValue> item in this)
            {
                NewObj.TryAdd(item.Key, (ControlBindingValue)item.Value.Clone());
            }

            return NewObj;
        }        

        public void XmlAddElement(string ParentName, string ElementName)
        {
            // Walks the tree from XmlParentNode in document order and adds an empty child only to
            // the first element whose local name equals ParentName; if none matches, nothing
            // changes.
            foreach (XElement PotentialMatch in XmlParentNode.DescendantsAndSelf())
            {
                if (ParentName == PotentialMatch.Name.LocalName)
                {
                    PotentialMatch.Add(new XElement(ElementName));
                    return;
                }
            }
        }        

        public virtual bool XmlBuildFromSettings()
        {
            try
            {
                // Values with a null XmlKey are skipped and never written.
                foreach (KeyValuePair<string, ControlBindingValue> item in this)
                {
                    ControlBindingValue ItemSetting = item.Value;
                    if (ItemSetting.XmlKey != null)
                    {
                        // Every element named XmlParentNodeName at or below XmlParentNode receives
                        // the value, so repeated parent elements are all written.
                        foreach (XElement SettingXmlParentNode in from XmlNodeDescendants in XmlParentNode.DescendantsAndSelf(item.Value.XmlParentNodeName) where XmlNodeDescendants.Name.LocalName == ItemSetting.XmlParentNodeName select XmlNodeDescendants)
                        {
                            // Example: with XmlParentNodeName "Wheel", XmlKey "Gain" and a value
                            // string "75", an empty Wheel element gets a child Gain with text 75.
                            // A later call finds that Gain and overwrites its text, and when
                            // several Gain descendants exist, only the last in document order
                            // changes.
                            if (SettingXmlParentNode.Descendants(ItemSetting.XmlKey).Count() == 0)
                            {
                                SettingXmlParentNode.Add(new XElement(ItemSetting.XmlKey, ItemSetting.GetValueAsString()));
                            }
                            else
                            {
                                SettingXmlParentNode.Descendants(ItemSetting.XmlKey).Last().Value = ItemSetting.GetValueAsString();
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                // Any failure stops the loop and returns false, leaving in place whatever elements
                // were already written.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PrivateDynamicFfbSave | Failed! " + Ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the same steps as XmlBuildFromSettings over the same entries and tree.
        /// </summary>
        public virtual bool XmlBuildFromSettingsBacklightButtons()
        {
            try
            {
                foreach (KeyValuePair<string, ControlBindingValue> item in this)
                {
                    ControlBindingValue ItemSetting = item.Value;
                    if (ItemSetting.XmlKey != null)
                    {
                        foreach (XElement SettingXmlParentNode in from XmlNodeDescendants in XmlParentNode.DescendantsAndSelf(item.Value.XmlParentNodeName) where XmlNodeDescendants.Name.LocalName == ItemSetting.XmlParentNodeName select XmlNodeDescendants)
                        {
                            if (SettingXmlParentNode.Descendants(ItemSetting.XmlKey).Count() == 0)
                            {
                                SettingXmlParentNode.Add(new XElement(ItemSetting.XmlKey, ItemSetting.GetValueAsString()));
                            }
                            else
                            {
                                SettingXmlParentNode.Descendants(ItemSetting.XmlKey).Last().Value = ItemSetting.GetValueAsString();
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PrivateDynamicFfbSave | Failed! " + Ex.Message.ToString());
                return false;
            }
        }

        public virtual bool XmlTransformToSettings(XDocument XmlFile, string XmlParentName)
        {
            // The Version attribute of the last Settings element is parsed as an invariant-culture
            // decimal; a missing Settings element or attribute throws here, outside any catch.
            decimal XmlSettingsFileVersion = Convert.ToDecimal(XmlFile.Descendants("Settings").Select(Descendant => Descendant).Last().Attribute("Version").Value, CultureInfo.InvariantCulture);
            decimal XmlSettingsAppVersion = Convert.ToDecimal("5.0", CultureInfo.InvariantCulture);
            // The comparison is numeric, so "5.00" counts as current while "4.2" marks an old
            // file.
            bool OldXmlFile = XmlSettingsFileVersion != XmlSettingsAppVersion;

            var TempXmlParentNode = XmlFile.Descendants(XmlParentName).Select(Descendant => Descendant).ToList();

            // The last element named XmlParentName in the document becomes XmlParentNode,
            // replacing any node set earlier.
            if (TempXmlParentNode.Count() != 0)
            {
                XmlParentNode = TempXmlParentNode.Last();
            }
            else if (TempXmlParentNode.Count() == 0 && OldXmlFile == false)
            {
                // A current-version file without the parent element leaves all values unchanged
                // and reports false.
                return false;
            }

            foreach (KeyValuePair<string, ControlBindingValue> item in this)
            {
                ControlBindingValue ItemSetting = item.Value;
                if (ItemSetting.XmlKey != null)
                {
                    string XmlValue = "";
                    try
                    {

                        var XmlElements = XmlParentNode.DescendantsAndSelf(ItemSetting.XmlParentNodeName);
                        // When the parent element was absent, which happens only for an old file,
                        // keyed values are skipped and keep their current values, and the method
                        // still returns true. If XmlParentNode is null at that point, the call
                        // above throws first and the default is used instead.
                        if (TempXmlParentNode.Count() != 0)
                        {
                            // Reads only direct children named XmlKey under the matching parent
                            // elements and takes the last one; when none exist, Last throws and
                            // the catch supplies the default string.
                            XmlValue = XmlElements.Elements(ItemSetting.XmlKey).Last().Value.ToString();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        // Any read failure falls back to the value's default as a string, which is
                        // then passed to SetValueFromString just like a value read from the file.
                        XmlValue = ItemSetting.GetDefaultValueAsString();
                    }

                    // Convert XML value to string and save in the ControlBindingValue object
                    this[item.Key].SetValueFromString(XmlValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Same steps as XmlTransformToSettings, including the version check and the replacement of
        /// XmlParentNode.
        /// </summary>
        public virtual bool XmlTransformToSettingsBacklightButtons(XDocument XmlFile, string XmlParentName)
        {
            decimal XmlSettingsFileVersion = Convert.ToDecimal(XmlFile.Descendants("Settings").Select(Descendant => Descendant).Last().Attribute("Version").Value, CultureInfo.InvariantCulture);
            decimal XmlSettingsAppVersion = Convert.ToDecimal("5.0", CultureInfo.InvariantCulture);
            bool OldXmlFile = XmlSettingsFileVersion != XmlSettingsAppVersion;

            var TempXmlParentNode = XmlFile.Descendants(XmlParentName).Select(Descendant => Descendant).ToList();

            if (TempXmlParentNode.Count() != 0)
            {
                XmlParentNode = TempXmlParentNode.Last();
            }
            else if (TempXmlParentNode.Count() == 0 && OldXmlFile == false)
            {
                return false;
            }

            foreach (KeyValuePair<string, ControlBindingValue> item in this)
            {
                ControlBindingValue ItemSetting = item.Value;
                if (ItemSetting.XmlKey != null)
                {
                    string XmlValue = "";
                    try
                    {
                        var XmlElements = XmlParentNode.DescendantsAndSelf(ItemSetting.XmlParentNodeName);
                        if (TempXmlParentNode.Count() != 0)
                        {
                            XmlValue = XmlElements.Elements(ItemSetting.XmlKey).Last().Value.ToString();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        XmlValue = ItemSetting.GetDefaultValueAsString();
                    }

                    // Convert XML value to string and save in the ControlBindingValue object
                    this[item.Key].SetValueFromString(XmlValue);
                }
            }
            return true;
        }        

        /// <summary>
        /// Resets every stored value through its own DefaultValueApply, whether or not it has an
        /// XmlKey.
        /// </summary>
        public void DefaultValuesApply()
        {
            foreach (ControlBindingValue item in Values)
            {
                item.DefaultValueApply();
            }
        }

        /// <summary>
        /// Filter is matched as a case-sensitive substring of the key: "Led" matches "LedColor" and
        /// "BacklightLed" but not "ledMode".
        /// </summary>
        public void DefaultValuesApply(string Filter)
        {
            foreach (KeyValuePair<string, ControlBindingValue> item in this)
            {
                if (item.Key.Contains(Filter))
                {
                    item.Value.DefaultValueApply();
                }
            }
        }
    }
}
