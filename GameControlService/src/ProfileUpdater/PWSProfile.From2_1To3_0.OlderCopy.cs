/*
 * Two upgrade steps rewrite a stored profile XML file in place and each returns the version string
 * it reached, or "0" when any step throws. The first step loads the file as an XmlDocument, resets
 * the attributes of the Settings root, and appends twelve groups of four zeroed flash-light
 * elements under LedBacklightButtons. The second step loads the file as an XDocument and calls
 * GetProperty to read the old shift-light sections into a LegacyPropertyRevLED object. GetProperty
 * also rewrites the root attributes of the document it is given, so the version change is saved
 * even when no behaviour element is added. Each non-null result is turned into a new behaviour
 * element under the root by BuildXMLElement. FromLongValue unpacks the packed colour values that
 * the old sections store as single integers.
 */
using GameControlService.Common.Device;
using GameControlService.Features;
using GameControlService.Tooling.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        /// <summary>
        /// Works on the file at the path File, which is both read and overwritten. The result is
        /// "2.2" when load, edit and save all complete, and "0" when anything throws, including a
        /// missing Settings root.
        /// </summary>
        private static string UpdateFrom2_1To2_2(string File)
        {
            // Every failure is reduced to the "0" result, so a caller cannot tell a missing file
            // from a malformed one.
            try
            {
                // This uses the DOM XmlDocument API, while the 3.0 step uses LINQ to XML. Elements
                // and attributes must be created through this same document instance before they
                // can be appended to it.
                var XmlDocument = new System.Xml.XmlDocument();
                XmlDocument.Load(File);

                // SelectSingleNode on the document only matches a root element named Settings. For
                // any other root it returns null, the next line throws, and the catch returns "0"
                // before anything is saved.
                System.Xml.XmlNode Settings = XmlDocument.SelectSingleNode("Settings");
                // Drops every attribute on the root, including any flag such as IsRecommended. The
                // Version attribute created next is therefore the only attribute Settings keeps
                // after this step.
                Settings.Attributes.RemoveAll();

                System.Xml.XmlAttribute Version = null;

                // The attribute is created from XmlDocument, so it belongs to this document and
                // can be appended to Settings.
                Version = XmlDocument.CreateAttribute("Version");
                Version.Value = "2.1";
                Settings.Attributes.Append(Version);

                //LedBacklightButtons
                System.Xml.XmlNode LedBackLightButtons = Settings.SelectSingleNode("LedBacklightButtons");

                // The flash-light entries are only added when the profile already has a
                // LedBacklightButtons section. Without it, the file is still saved with only the
                // root attribute change.
                if (LedBackLightButtons != null)
                {
                    //Buttons
                    System.Xml.XmlElement Button1_RedFlashLed = XmlDocument.CreateElement("Button1_RedFlashLed");
                    // Each button gets four elements, Red, Green, Blue and Brightness, for buttons
                    // 1 to 12, which makes 48 new elements. They are only created here; nothing
                    // reaches the file until the AppendChild calls further down.
                    System.Xml.XmlElement Button1_GreenFlashLed = XmlDocument.CreateElement("Button1_GreenFlashLed");
                    System.Xml.XmlElement Button1_BlueFlashLed = XmlDocument.CreateElement("Button1_BlueFlashLed");
                    System.Xml.XmlElement Button1_BrightnessFlashLed = XmlDocument.CreateElement("Button1_BrightnessFlashLed");

                    System.Xml.XmlElement Button2_RedFlashLed = XmlDocument.CreateElement("Button2_RedFlashLed");
                    System.Xml.XmlElement Button2_GreenFlashLed = XmlDocument.CreateElement("Button2_GreenFlashLed");
                    System.Xml.XmlElement Button2_BlueFlashLed = XmlDocument.CreateElement("Button2_BlueFlashLed");
                    System.Xml.XmlElement Button2_BrightnessFlashLed = XmlDocument.CreateElement("Button2_BrightnessFlashLed");

                    System.Xml.XmlElement Button3_RedFlashLed = XmlDocument.CreateElement("Button3_RedFlashLed");
                    System.Xml.XmlElement Button3_GreenFlashLed = XmlDocument.CreateElement("Button3_GreenFlashLed");
                    System.Xml.XmlElement Button3_BlueFlashLed = XmlDocument.CreateElement("Button3_BlueFlashLed");
                    System.Xml.XmlElement Button3_BrightnessFlashLed = XmlDocument.CreateElement("Button3_BrightnessFlashLed");

                    System.Xml.XmlElement Button4_RedFlashLed = XmlDocument.CreateElement("Button4_RedFlashLed");
                    System.Xml.XmlElement Button4_GreenFlashLed = XmlDocument.CreateElement("Button4_GreenFlashLed");
                    System.Xml.XmlElement Button4_BlueFlashLed = XmlDocument.CreateElement("Button4_BlueFlashLed");
                    System.Xml.XmlElement Button4_BrightnessFlashLed = XmlDocument.CreateElement("Button4_BrightnessFlashLed");

                    System.Xml.XmlElement Button5_RedFlashLed = XmlDocument.CreateElement("Button5_RedFlashLed");
                    System.Xml.XmlElement Button5_GreenFlashLed = XmlDocument.CreateElement("Button5_GreenFlashLed");
                    System.Xml.XmlElement Button5_BlueFlashLed = XmlDocument.CreateElement("Button5_BlueFlashLed");
                    System.Xml.XmlElement Button5_BrightnessFlashLed = XmlDocument.CreateElement("Button5_BrightnessFlashLed");

                    System.Xml.XmlElement Button6_RedFlashLed = XmlDocument.CreateElement("Button6_RedFlashLed");
                    System.Xml.XmlElement Button6_GreenFlashLed = XmlDocument.CreateElement("Button6_GreenFlashLed");
                    System.Xml.XmlElement Button6_BlueFlashLed = XmlDocument.CreateElement("Button6_BlueFlashLed");
                    System.Xml.XmlElement Button6_BrightnessFlashLed = XmlDocument.CreateElement("Button6_BrightnessFlashLed");

                    System.Xml.XmlElement Button7_RedFlashLed = XmlDocument.CreateElement("Button7_RedFlashLed");
                    System.Xml.XmlElement Button7_GreenFlashLed = XmlDocument.CreateElement("Button7_GreenFlashLed");
                    System.Xml.XmlElement Button7_BlueFlashLed = XmlDocument.CreateElement("Button7_BlueFlashLed");
                    System.Xml.XmlElement Button7_BrightnessFlashLed = XmlDocument.CreateElement("Button7_BrightnessFlashLed");

                    System.Xml.XmlElement Button8_RedFlashLed = XmlDocument.CreateElement("Button8_RedFlashLed");
                    System.Xml.XmlElement Button8_GreenFlashLed = XmlDocument.CreateElement("Button8_GreenFlashLed");
                    System.Xml.XmlElement Button8_BlueFlashLed = XmlDocument.CreateElement("Button8_BlueFlashLed");
                    System.Xml.XmlElement Button8_BrightnessFlashLed = XmlDocument.CreateElement("Button8_BrightnessFlashLed");

                    System.Xml.XmlElement Button9_RedFlashLed = XmlDocument.CreateElement("Button9_RedFlashLed");
                    System.Xml.XmlElement Button9_GreenFlashLed = XmlDocument.CreateElement("Button9_GreenFlashLed");
                    System.Xml.XmlElement Button9_BlueFlashLed = XmlDocument.CreateElement("Button9_BlueFlashLed");
                    System.Xml.XmlElement Button9_BrightnessFlashLed = XmlDocument.CreateElement("Button9_BrightnessFlashLed");

                    System.Xml.XmlElement Button10_RedFlashLed = XmlDocument.CreateElement("Button10_RedFlashLed");
                    System.Xml.XmlElement Button10_GreenFlashLed = XmlDocument.CreateElement("Button10_GreenFlashLed");
                    System.Xml.XmlElement Button10_BlueFlashLed = XmlDocument.CreateElement("Button10_BlueFlashLed");
                    System.Xml.XmlElement Button10_BrightnessFlashLed = XmlDocument.CreateElement("Button10_BrightnessFlashLed");

                    System.Xml.XmlElement Button11_RedFlashLed = XmlDocument.CreateElement("Button11_RedFlashLed");
                    System.Xml.XmlElement Button11_GreenFlashLed = XmlDocument.CreateElement("Button11_GreenFlashLed");
                    System.Xml.XmlElement Button11_BlueFlashLed = XmlDocument.CreateElement("Button11_BlueFlashLed");
                    System.Xml.XmlElement Button11_BrightnessFlashLed = XmlDocument.CreateElement("Button11_BrightnessFlashLed");

                    System.Xml.XmlElement Button12_RedFlashLed = XmlDocument.CreateElement("Button12_RedFlashLed");
                    System.Xml.XmlElement Button12_GreenFlashLed = XmlDocument.CreateElement("Button12_GreenFlashLed");
                    System.Xml.XmlElement Button12_BlueFlashLed = XmlDocument.CreateElement("Button12_BlueFlashLed");
                    System.Xml.XmlElement Button12_BrightnessFlashLed = XmlDocument.CreateElement("Button12_BrightnessFlashLed");

                    System.Xml.XmlAttribute RPMRawFlash = null;
                    System.Xml.XmlAttribute RPMPercentageFlash = null;
                    System.Xml.XmlAttribute RevLedFlashEnabled = null;
                    System.Xml.XmlAttribute RevLedFlashIntervall = null;

                    //RPMRawFlash
                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    //RPMPercentageFlash
                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    //RevLedFlashEnabled
                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    //RevLedFlashIntervall
                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";

                    // Every flash element gets the text "0" as its stored value. The same four
                    // assignments repeat unchanged for buttons 2 to 12.
                    Button1_RedFlashLed.InnerText = "0";
                    Button1_GreenFlashLed.InnerText = "0";
                    Button1_BlueFlashLed.InnerText = "0";
                    Button1_BrightnessFlashLed.InnerText = "0";

                    // A fresh attribute is created before each Append, so every element owns its
                    // own attribute node. The mapping is the same for every button: Red gets
                    // RPMRawFlash, Green gets RPMPercentageFlash, Blue gets RevLedFlashEnabled and
                    // Brightness gets RevLedFlashIntervall, each with the value "0".
                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button1_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button1_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button1_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button1_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    // Button 2 repeats the same zero text and attribute pattern as button 1.
                    Button2_RedFlashLed.InnerText = "0";
                    Button2_GreenFlashLed.InnerText = "0";
                    Button2_BlueFlashLed.InnerText = "0";
                    Button2_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button2_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button2_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button2_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button2_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button3_RedFlashLed.InnerText = "0";
                    Button3_GreenFlashLed.InnerText = "0";
                    Button3_BlueFlashLed.InnerText = "0";
                    Button3_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button3_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button3_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button3_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button3_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button4_RedFlashLed.InnerText = "0";
                    Button4_GreenFlashLed.InnerText = "0";
                    Button4_BlueFlashLed.InnerText = "0";
                    Button4_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button4_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button4_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button4_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button4_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button5_RedFlashLed.InnerText = "0";
                    Button5_GreenFlashLed.InnerText = "0";
                    Button5_BlueFlashLed.InnerText = "0";
                    Button5_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button5_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button5_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button5_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button5_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button6_RedFlashLed.InnerText = "0";
                    Button6_GreenFlashLed.InnerText = "0";
                    Button6_BlueFlashLed.InnerText = "0";
                    Button6_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button6_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button6_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button6_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button6_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button7_RedFlashLed.InnerText = "0";
                    Button7_GreenFlashLed.InnerText = "0";
                    Button7_BlueFlashLed.InnerText = "0";
                    Button7_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button7_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button7_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button7_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button7_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button8_RedFlashLed.InnerText = "0";
                    Button8_GreenFlashLed.InnerText = "0";
                    Button8_BlueFlashLed.InnerText = "0";
                    Button8_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button8_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button8_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button8_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button8_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button9_RedFlashLed.InnerText = "0";
                    Button9_GreenFlashLed.InnerText = "0";
                    Button9_BlueFlashLed.InnerText = "0";
                    Button9_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button9_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button9_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button9_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button9_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button10_RedFlashLed.InnerText = "0";
                    Button10_GreenFlashLed.InnerText = "0";
                    Button10_BlueFlashLed.InnerText = "0";
                    Button10_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button10_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button10_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button10_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button10_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button11_RedFlashLed.InnerText = "0";
                    Button11_GreenFlashLed.InnerText = "0";
                    Button11_BlueFlashLed.InnerText = "0";
                    Button11_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button11_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button11_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button11_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button11_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    Button12_RedFlashLed.InnerText = "0";
                    Button12_GreenFlashLed.InnerText = "0";
                    Button12_BlueFlashLed.InnerText = "0";
                    Button12_BrightnessFlashLed.InnerText = "0";

                    RPMRawFlash = XmlDocument.CreateAttribute("RPMRawFlash");
                    RPMRawFlash.Value = "0";
                    Button12_RedFlashLed.Attributes.Append(RPMRawFlash);

                    RPMPercentageFlash = XmlDocument.CreateAttribute("RPMPercentageFlash");
                    RPMPercentageFlash.Value = "0";
                    Button12_GreenFlashLed.Attributes.Append(RPMPercentageFlash);

                    RevLedFlashEnabled = XmlDocument.CreateAttribute("RevLedFlashEnabled");
                    RevLedFlashEnabled.Value = "0";
                    Button12_BlueFlashLed.Attributes.Append(RevLedFlashEnabled);

                    RevLedFlashIntervall = XmlDocument.CreateAttribute("RevLedFlashIntervall");
                    RevLedFlashIntervall.Value = "0";
                    Button12_BrightnessFlashLed.Attributes.Append(RevLedFlashIntervall);

                    // The elements go to the end of LedBacklightButtons, in button order and then
                    // Red, Green, Blue, Brightness. No existing element is checked, so running
                    // this step on a file that already has these names adds a second copy of each.
                    LedBackLightButtons.AppendChild(Button1_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button1_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button1_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button1_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button2_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button2_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button2_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button2_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button3_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button3_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button3_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button3_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button4_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button4_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button4_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button4_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button5_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button5_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button5_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button5_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button6_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button6_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button6_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button6_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button7_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button7_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button7_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button7_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button8_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button8_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button8_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button8_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button9_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button9_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button9_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button9_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button10_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button10_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button10_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button10_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button11_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button11_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button11_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button11_BrightnessFlashLed);

                    LedBackLightButtons.AppendChild(Button12_RedFlashLed);
                    LedBackLightButtons.AppendChild(Button12_GreenFlashLed);
                    LedBackLightButtons.AppendChild(Button12_BlueFlashLed);
                    LedBackLightButtons.AppendChild(Button12_BrightnessFlashLed);
                }

                // Overwrites the source file in place. When Save throws, the catch below returns
                // "0".
                XmlDocument.Save(File);
            }
            catch (Exception e)
            {
                // The exception is discarded. The caller only sees "0", whether the failure
                // happened while loading, editing or saving.
                return "0";
            }

            // This is only reached after Save returns, so "2.2" means the file on disk was
            // rewritten.
            return "2.2";
        }

        /// <summary>
        /// Splits a packed colour value into nine 4-bit fields, most significant first, and passes
        /// them in that order to the colour-strip constructor. For example 0x123456789 gives Value1
        /// = 1, Value2 = 2, and so on up to Value9 = 9.
        /// </summary>
        private static GameControlService.Features.LegacyPropertyRevLEDColorStrip FromLongValue( Int64 CombinedLedColor)
        {
            // Masking with 0xF keeps each field in the range 0 to 15, so Convert.ToInt32 cannot
            // overflow. Bits above bit 35 are ignored, and a negative input still yields fields
            // between 0 and 15.
            int Value1 = Convert.ToInt32((CombinedLedColor >> 32) & 0xF);
            int Value2 = Convert.ToInt32((CombinedLedColor >> 28) & 0xF);
            int Value3 = Convert.ToInt32((CombinedLedColor >> 24) & 0xF);
            int Value4 = Convert.ToInt32((CombinedLedColor >> 20) & 0xF);
            int Value5 = Convert.ToInt32((CombinedLedColor >> 16) & 0xF);
            int Value6 = Convert.ToInt32((CombinedLedColor >> 12) & 0xF);
            int Value7 = Convert.ToInt32((CombinedLedColor >> 8) & 0xF);
            int Value8 = Convert.ToInt32((CombinedLedColor >> 4) & 0xF);
            int Value9 = Convert.ToInt32((CombinedLedColor >> 0) & 0xF);

            return new GameControlService.Features.LegacyPropertyRevLEDColorStrip(Value1, Value2, Value3, Value4, Value5, Value6, Value7, Value8, Value9);
        }

        /// <summary>
        /// Builds a LegacyPropertyRevLED from the PercentageName and RawName children of the root. It
        /// returns null when neither section exists or when any lookup or parse throws. As a side
        /// effect, it replaces the root attributes of XmlFile with Version 3.0, keeping
        /// IsRecommended only when it was "True".
        /// </summary>
        public static GameControlService.Features.LegacyPropertyRevLED GetProperty(XDocument XmlFile, String PercentageName, String RawName)
        {
            // A missing Disabled attribute, missing child node, or unparsable number anywhere
            // below throws. The catch turns that into null, and the caller then adds no behaviour
            // element.
            try
            {
                System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> Children3 = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                System.Xml.Linq.XElement temp2 = XmlFile.Root;

                // The flag is read before the attributes are removed, because RemoveAttributes
                // would otherwise lose it.
                XAttribute IsRecommended = temp2.Attribute("IsRecommended");
                bool BIsRecommended = false;

                if (IsRecommended != null)
                {
                    // The comparison is exact and case-sensitive, so "true" or "TRUE" do not count
                    // and the flag is dropped.
                    if (IsRecommended.Value == "True")
                    {
                        BIsRecommended = true;
                    }
                }

                // This mutates the caller's document, not a copy. The change stays in the document
                // even when a later step throws and null is returned, and UpdateFrom2_1To3_0 saves
                // it.
                temp2.RemoveAttributes();
                temp2.SetAttributeValue("Version", "3.0");

                // IsRecommended is written back, so a second GetProperty call on the same document
                // still finds it and keeps it.
                if (BIsRecommended)
                {
                    temp2.SetAttributeValue("IsRecommended", "True");
                }

                // The child dictionary is rebuilt from the root after the attribute rewrite, and
                // both old sections are looked up in it by name.
                System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> Children = LegacyPropertyXMLHelper.Childrens2Dict(temp2);

                // A null RevLed or RevLedRaw node is treated as an absent section by the null
                // checks below.
                System.Xml.Linq.XElement RevNode = LegacyPropertyXMLHelper.GetNode(Children, PercentageName);

                System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> Revs = LegacyPropertyXMLHelper.Childrens2Dict(RevNode);

                System.Xml.Linq.XElement RevRawNode = LegacyPropertyXMLHelper.GetNode(Children, RawName);

                System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> RevRaws = LegacyPropertyXMLHelper.Childrens2Dict(RevRawNode);

                GameControlService.Features.LegacyPropertyRevLED rev_Led = new GameControlService.Features.LegacyPropertyRevLED();

                // These two default routines run before any file value is assigned. Any field that
                // the file does not supply keeps whatever these calls leave in it.
                rev_Led.TelemtryListDefault();
                rev_Led.PCBehaviorRPMDefault();

                // Percentage thresholds, enable flags and colours come only from the RevLed
                // section. When it is absent, the else branch turns the rev LED off.
                if (RevNode != null)
                {
                    XElement Enabled = LegacyPropertyXMLHelper.GetNode(Revs, "Enabled");
                    XElement Brightness = LegacyPropertyXMLHelper.GetNode(Revs, "Brightness");

                    XElement RPM1 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider1");
                    XElement RPM2 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider2");
                    XElement RPM3 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider3");
                    XElement RPM4 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider4");
                    XElement RPM5 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider5");
                    XElement RPM6 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider6");
                    XElement RPM7 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider7");
                    XElement RPM8 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider8");
                    XElement RPM9 = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSlider9");

                    XElement RPMFlash = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSliderFlash");
                    XElement RPMFlashIntervall = LegacyPropertyXMLHelper.GetNode(Revs, "RpmSliderFlashIntervall");

                    XElement IsPitLimiterEnabled = LegacyPropertyXMLHelper.GetNode(Revs, "IsPitLimiterOn");

                    // A colour entry is active only when its Disabled attribute reads "false" in
                    // any letter case. Any other text counts as inactive. A missing attribute
                    // throws here and makes the whole method return null.
                    bool IsPitLimiterEnabledState = (IsPitLimiterEnabled.Attribute("Disabled").Value.ToLower() == "false");
                    // The element text holds one packed colour integer. It is parsed with the
                    // invariant culture and unpacked later by FromLongValue.
                    Int64 IsPitLimiterEnabledValue = Convert.ToInt64(IsPitLimiterEnabled.Value, System.Globalization.CultureInfo.InvariantCulture);

                    XElement IsInPit = LegacyPropertyXMLHelper.GetNode(Revs, "IsInPit");

                    bool IsInPitState = (IsInPit.Attribute("Disabled").Value.ToLower() == "false");
                    Int64 IsInPitValue = Convert.ToInt64(IsInPit.Value, System.Globalization.CultureInfo.InvariantCulture);

                    XElement RevLedFlash = LegacyPropertyXMLHelper.GetNode(Revs, "RevLedFlash");

                    bool RevLedFlashState = (RevLedFlash.Attribute("Disabled").Value.ToLower() == "false");
                    Int64 RevLedFlashValue = Convert.ToInt64(RevLedFlash.Value, System.Globalization.CultureInfo.InvariantCulture);

                    XElement Rpm = LegacyPropertyXMLHelper.GetNode(Revs, "Rpm");

                    bool RpmState = (Rpm.Attribute("Disabled").Value.ToLower() == "false");
                    Int64 RpmValue = Convert.ToInt64(Rpm.Value, System.Globalization.CultureInfo.InvariantCulture);
                    
                    
                    XElement MIrror = LegacyPropertyXMLHelper.GetNode(Revs, "MirrorEnabled");

                    //Determinate RPMMode
                    XElement RpmMode = LegacyPropertyXMLHelper.GetNode(Revs, "RpmMode");

                    // Enabled is true only for the text "true" in any letter case. Any other value
                    // leaves the LED disabled.
                    rev_Led.IsRevLedEnabled = (Enabled.Value.ToLower() == "true");
                    

                    // The nine slider values fill RevPercentage indices 0 to 8 in slider order.
                    // The invariant culture makes "85.5" read as 85.5 on every system locale.
                    rev_Led.DefaultGearProperty.RevPercentage[0] = Convert.ToDouble(RPM1.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[1] = Convert.ToDouble(RPM2.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[2] = Convert.ToDouble(RPM3.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[3] = Convert.ToDouble(RPM4.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[4] = Convert.ToDouble(RPM5.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[5] = Convert.ToDouble(RPM6.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[6] = Convert.ToDouble(RPM7.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[7] = Convert.ToDouble(RPM8.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevPercentage[8] = Convert.ToDouble(RPM9.Value, System.Globalization.CultureInfo.InvariantCulture);
                    // The flash threshold is read as a double, like the sliders. The flash
                    // interval must be a whole non-negative number: negative text overflows UInt32
                    // and "1.5" fails to parse, and either case throws and makes the result null.
                    rev_Led.DefaultGearProperty.RevFlashPercentage = Convert.ToDouble(RPMFlash.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.FlashPeriodPercentage = Convert.ToUInt32(RPMFlashIntervall.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Each packed colour goes through FromLongValue and is paired with the enabled
                    // state read from its Disabled attribute. This is done for the pit limiter,
                    // the pit lane and the flash colour.
                    rev_Led.PitLimiterColor = FromLongValue(IsPitLimiterEnabledValue);
                    rev_Led.IsPitLimiterEnabled = IsPitLimiterEnabledState;

                    rev_Led.PitLaneColorStrip = FromLongValue(IsInPitValue);
                    rev_Led.IsPitLaneEnabled = IsInPitState;

                    rev_Led.RevLedFlashColor = FromLongValue(RevLedFlashValue);
                    rev_Led.IsRevLedFlashEnabled = RevLedFlashState;

                    // "True".ToLower() is "true", so raw mode is selected when RpmMode holds
                    // "true" in any letter case.
                    rev_Led.IsInRawMode = (RpmMode.Value.ToLower() == "True".ToLower());

                    // The colour of the percentage-mode strip comes from the Rpm entry of RevLed.
                    rev_Led.DefaultGearProperty.ColorPercentage = FromLongValue(RpmValue);
                }
                else
                {
                    // Without a RevLed section the LED stays off. Raw values can still be filled
                    // in below when RevLedRaw exists.
                    rev_Led.IsRevLedEnabled = false;
                }

                // The raw engine-speed thresholds are read independently of the percentage
                // section. A profile with only RevLedRaw still gives a non-null result, but with
                // IsRevLedEnabled set to false.
                if (RevRawNode != null)
                {
                    // The Min and Max nodes supply the raw range, and the nine RpmSliderRaw nodes
                    // supply the per-LED thresholds.
                    XElement RawRPM1 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRawRpmMin");
                    XElement RawRPM2 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRawRpmMax");

                    XElement RawRPMSlider1 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw1");
                    XElement RawRPMSlider2 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw2");
                    XElement RawRPMSlider3 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw3");
                    XElement RawRPMSlider4 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw4");
                    XElement RawRPMSlider5 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw5");
                    XElement RawRPMSlider6 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw6");
                    XElement RawRPMSlider7 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw7");
                    XElement RawRPMSlider8 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw8");
                    XElement RawRPMSlider9 = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRaw9");

                    XElement RawRpmFlash = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRawFlash");
                    XElement RawRpmFlashIntervall = LegacyPropertyXMLHelper.GetNode(RevRaws, "RpmSliderRawFlashIntervall");

                    XElement RawRPM = LegacyPropertyXMLHelper.GetNode(RevRaws, "Rpm");

                    bool RawRpmState = (RawRPM.Attribute("Disabled").Value.ToLower() == "false");
                    Int64 RawRpmValue = Convert.ToInt64(RawRPM.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Raw thresholds are parsed as Int32, so decimal text throws and the method
                    // returns null. They fill RevRaw indices 0 to 8 in slider order.
                    rev_Led.DefaultGearProperty.RevRaw[0] = Convert.ToInt32(RawRPMSlider1.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[1] = Convert.ToInt32(RawRPMSlider2.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[2] = Convert.ToInt32(RawRPMSlider3.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[3] = Convert.ToInt32(RawRPMSlider4.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[4] = Convert.ToInt32(RawRPMSlider5.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[5] = Convert.ToInt32(RawRPMSlider6.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[6] = Convert.ToInt32(RawRPMSlider7.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[7] = Convert.ToInt32(RawRPMSlider8.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.DefaultGearProperty.RevRaw[8] = Convert.ToInt32(RawRPMSlider9.Value, System.Globalization.CultureInfo.InvariantCulture);

                    rev_Led.DefaultGearProperty.RevFlashRaw = Convert.ToInt32(RawRpmFlash.Value, System.Globalization.CultureInfo.InvariantCulture);
                    
                    rev_Led.DefaultGearProperty.FlashPeriodRaw = Convert.ToUInt32(RawRpmFlashIntervall.Value, System.Globalization.CultureInfo.InvariantCulture);

                    
                    // The raw range bounds are parsed as UInt32, so a negative text value throws.
                    // Nothing here checks that Min is at most Max.
                    rev_Led.RPMRawMin = Convert.ToUInt32(RawRPM1.Value, System.Globalization.CultureInfo.InvariantCulture);
                    rev_Led.RPMRawMax = Convert.ToUInt32(RawRPM2.Value, System.Globalization.CultureInfo.InvariantCulture);

                    rev_Led.DefaultGearProperty.FlashPeriodRaw = Convert.ToUInt32(RawRpmFlashIntervall.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // The Rpm entry of RevLedRaw supplies the colour strip used in raw mode.
                    rev_Led.DefaultGearProperty.ColorRaw = FromLongValue(RawRpmValue);

                }

                // Null is returned only when both sections are missing. Any single section is
                // enough for the partly filled object to be returned.
                if ((RevNode == null) && (RevRawNode == null))
                {
                    return null;
                }
                else
                {
                    return rev_Led;
                }
            }
            catch (Exception e)
            {
                // Any exception gives the same null as missing sections, so the caller cannot tell
                // them apart.
                return null;
            }
        }

        /// <summary>
        /// Upgrades the file at File to the 3.0 layout by adding behaviour elements under the root.
        /// It returns "3.0" after a successful save and "0" when loading, reading or saving throws.
        /// </summary>
        private static string UpdateFrom2_1To3_0(string File)
        {
            try
            {
                // The whole file is read into memory, and both GetProperty calls work on this
                // single document instance.
                XDocument doc = XDocument.Load(File);
                XElement root = doc.Root;

                // The first call also rewrites the root attributes of doc to Version 3.0. The
                // second call below therefore sees the already rewritten root.
                GameControlService.Features.LegacyPropertyRevLED BehaviorRevLed = GetProperty(doc, "RevLed", "RevLedRaw");
                GameControlService.Features.LegacyPropertyRevLED BehaviorRevLedBase;

                if (BehaviorRevLed != null)
                {
                    // BuildXMLElement produces the element that is stored under the given name.
                    XElement x1_monti = BehaviorRevLed.BuildXMLElement("BehaviorRevLedWheel");

                    // The new element is added as the last child of the root. The old RevLed and
                    // RevLedRaw elements stay in the file.
                    root.Add(x1_monti);
                }

                // This runs after BehaviorRevLedWheel may have been added, so the root it reads
                // can already contain that new child.
                BehaviorRevLedBase = GetProperty(doc, "RevLedBase", "RevLedRawBase");

                if (BehaviorRevLedBase != null)
                {
                    // The result is stored under its own element name, so both results can exist
                    // under the root side by side.
                    XElement x1_monti = BehaviorRevLedBase.BuildXMLElement("BehaviorRevLedBase");

                    root.Add(x1_monti);
                }

                // The file is saved even when both calls returned null. In that case the only
                // change is the root attribute rewrite done inside GetProperty.
                doc.Save(File);
            }
            catch (Exception e)
            {
                // GetProperty catches its own failures, so "0" here comes from XDocument.Load,
                // BuildXMLElement or Save.
                return "0";
            }

            // This is only reached after Save succeeds, so "3.0" means the rewritten file is on
            // disk.
            return "3.0";
        }
    }
}
