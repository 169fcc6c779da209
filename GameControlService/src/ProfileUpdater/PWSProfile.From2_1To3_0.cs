/*
 * Rewrites saved profile XML files in place and reports the version each step reached, returning
 * "0" when a step throws. The 2.1-to-2.2 step uses the XmlDocument DOM. It resets the attributes
 * of the Settings root and, when a LedBacklightButtons node exists, appends four zero-valued
 * flash-LED elements for each of twelve buttons. The 2.1-to-3.0 step uses LINQ to XML: GetProperty
 * reads an old percentage section and an old raw-RPM section into a LegacyPropertyRevLED,
 * unpacking packed colour values through FromLongValue, and the step appends one built element for
 * the wheel sections and one for the base sections. GetProperty also rewrites the root attributes
 * of the document it is given, so both calls change the same loaded tree before it is saved back
 * over the source file.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using GameControlService.Features;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        // Allow to update a PWSProfile from V2.1 to V2.2
        private static String UpdateFrom2_1To2_2(string File)
        {
            // Any exception ends in the catch, so callers get "0" instead of an exception. This
            // covers a load failure, a missing Settings node (xmlnode is then null and the
            // attribute reset throws) and a failed save. A failure before the Save call leaves the
            // file on disk unchanged.
            try
            {
                // This step uses the DOM API, while the 3.0 step below uses LINQ to XML; the two
                // steps share no objects.
                XmlDocument Xml = new XmlDocument();

                // Load reads the whole file into memory, and Save at the end writes back to the
                // same path, so the method edits the file in place.
                Xml.Load(File);

                // Get the root node
                XmlNode xmlnode = Xml.SelectSingleNode("Settings");

                // Update the main attribute
                xmlnode.Attributes.RemoveAll();

                // RemoveAll above drops every attribute on the root, including ones unrelated to
                // the version, so after this step the root carries only the Version attribute
                // created here.
                XmlAttribute Version = null;
                Version = Xml.CreateAttribute("Version");
                Version.Value = "2.1";
                xmlnode.Attributes.Append(Version);

                // The new elements go under the existing LedBacklightButtons node. A profile
                // without that node skips the whole block but is still saved and still reported as
                // "2.2".
                XmlNode FlashLed = xmlnode.SelectSingleNode("LedBacklightButtons");

                if (FlashLed != null)
                {
                    // Each of twelve buttons gets four elements named ButtonN_RedFlashLed,
                    // ButtonN_GreenFlashLed, ButtonN_BlueFlashLed and ButtonN_BrightnessFlashLed,
                    // with N from 1 to 12. CreateElement only makes detached nodes owned by this
                    // document; nothing enters the tree until the AppendChild calls further down.
                    XmlElement red1 = Xml.CreateElement("Button1_RedFlashLed");
                    XmlElement green1 = Xml.CreateElement("Button1_GreenFlashLed");
                    XmlElement blue1 = Xml.CreateElement("Button1_BlueFlashLed");
                    XmlElement bright1 = Xml.CreateElement("Button1_BrightnessFlashLed");

                    XmlElement red2 = Xml.CreateElement("Button2_RedFlashLed");
                    XmlElement green2 = Xml.CreateElement("Button2_GreenFlashLed");
                    XmlElement blue2 = Xml.CreateElement("Button2_BlueFlashLed");
                    XmlElement bright2 = Xml.CreateElement("Button2_BrightnessFlashLed");

                    XmlElement red3 = Xml.CreateElement("Button3_RedFlashLed");
                    XmlElement green3 = Xml.CreateElement("Button3_GreenFlashLed");
                    XmlElement blue3 = Xml.CreateElement("Button3_BlueFlashLed");
                    XmlElement bright3 = Xml.CreateElement("Button3_BrightnessFlashLed");

                    XmlElement red4 = Xml.CreateElement("Button4_RedFlashLed");
                    XmlElement green4 = Xml.CreateElement("Button4_GreenFlashLed");
                    XmlElement blue4 = Xml.CreateElement("Button4_BlueFlashLed");
                    XmlElement bright4 = Xml.CreateElement("Button4_BrightnessFlashLed");

                    XmlElement red5 = Xml.CreateElement("Button5_RedFlashLed");
                    XmlElement green5 = Xml.CreateElement("Button5_GreenFlashLed");
                    XmlElement blue5 = Xml.CreateElement("Button5_BlueFlashLed");
                    XmlElement bright5 = Xml.CreateElement("Button5_BrightnessFlashLed");

                    XmlElement red6 = Xml.CreateElement("Button6_RedFlashLed");
                    XmlElement green6 = Xml.CreateElement("Button6_GreenFlashLed");
                    XmlElement blue6 = Xml.CreateElement("Button6_BlueFlashLed");
                    XmlElement bright6 = Xml.CreateElement("Button6_BrightnessFlashLed");

                    XmlElement red7 = Xml.CreateElement("Button7_RedFlashLed");
                    XmlElement green7 = Xml.CreateElement("Button7_GreenFlashLed");
                    XmlElement blue7 = Xml.CreateElement("Button7_BlueFlashLed");
                    XmlElement bright7 = Xml.CreateElement("Button7_BrightnessFlashLed");

                    XmlElement red8 = Xml.CreateElement("Button8_RedFlashLed");
                    XmlElement green8 = Xml.CreateElement("Button8_GreenFlashLed");
                    XmlElement blue8 = Xml.CreateElement("Button8_BlueFlashLed");
                    XmlElement bright8 = Xml.CreateElement("Button8_BrightnessFlashLed");

                    XmlElement red9 = Xml.CreateElement("Button9_RedFlashLed");
                    XmlElement green9 = Xml.CreateElement("Button9_GreenFlashLed");
                    XmlElement blue9 = Xml.CreateElement("Button9_BlueFlashLed");
                    XmlElement bright9 = Xml.CreateElement("Button9_BrightnessFlashLed");

                    XmlElement red10 = Xml.CreateElement("Button10_RedFlashLed");
                    XmlElement green10 = Xml.CreateElement("Button10_GreenFlashLed");
                    XmlElement blue10 = Xml.CreateElement("Button10_BlueFlashLed");
                    XmlElement bright10 = Xml.CreateElement("Button10_BrightnessFlashLed");

                    XmlElement red11 = Xml.CreateElement("Button11_RedFlashLed");
                    XmlElement green11 = Xml.CreateElement("Button11_GreenFlashLed");
                    XmlElement blue11 = Xml.CreateElement("Button11_BlueFlashLed");
                    XmlElement bright11 = Xml.CreateElement("Button11_BrightnessFlashLed");

                    XmlElement red12 = Xml.CreateElement("Button12_RedFlashLed");
                    XmlElement green12 = Xml.CreateElement("Button12_GreenFlashLed");
                    XmlElement blue12 = Xml.CreateElement("Button12_BlueFlashLed");
                    XmlElement bright12 = Xml.CreateElement("Button12_BrightnessFlashLed");

                    XmlAttribute Attr = null;

                    //Set the basic attributes
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    XmlAttribute Attr2 = null;
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    XmlAttribute Attr3 = null;
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    XmlAttribute Attr4 = null;
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";

                    // Each element gets the text "0" and exactly one attribute, also "0". The red
                    // element carries RPMRawFlash, green carries RPMPercentageFlash, blue carries
                    // RevLedFlashEnabled and brightness carries RevLedFlashIntervall. The same
                    // pattern repeats for every button below.
                    red1.InnerText = "0";
                    green1.InnerText = "0";
                    blue1.InnerText = "0";
                    bright1.InnerText = "0";
                    // A new XmlAttribute is created for each element rather than reusing one
                    // instance, because a DOM attribute node has a single owner element. The Attr
                    // variables only hold each freshly created node until it is appended.
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red1.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green1.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue1.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright1.Attributes.Append(Attr4);

                    // Button 2 repeats the button 1 pattern: zero text in all four elements and
                    // one zero-valued attribute on each, with the same attribute name per colour.
                    red2.InnerText = "0";
                    green2.InnerText = "0";
                    blue2.InnerText = "0";
                    bright2.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red2.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green2.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue2.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright2.Attributes.Append(Attr4);

                    red3.InnerText = "0";
                    green3.InnerText = "0";
                    blue3.InnerText = "0";
                    bright3.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red3.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green3.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue3.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright3.Attributes.Append(Attr4);

                    red4.InnerText = "0";
                    green4.InnerText = "0";
                    blue4.InnerText = "0";
                    bright4.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red4.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green4.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue4.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright4.Attributes.Append(Attr4);

                    red5.InnerText = "0";
                    green5.InnerText = "0";
                    blue5.InnerText = "0";
                    bright5.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red5.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green5.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue5.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright5.Attributes.Append(Attr4);

                    red6.InnerText = "0";
                    green6.InnerText = "0";
                    blue6.InnerText = "0";
                    bright6.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red6.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green6.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue6.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright6.Attributes.Append(Attr4);

                    red7.InnerText = "0";
                    green7.InnerText = "0";
                    blue7.InnerText = "0";
                    bright7.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red7.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green7.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue7.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright7.Attributes.Append(Attr4);

                    red8.InnerText = "0";
                    green8.InnerText = "0";
                    blue8.InnerText = "0";
                    bright8.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red8.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green8.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue8.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright8.Attributes.Append(Attr4);

                    red9.InnerText = "0";
                    green9.InnerText = "0";
                    blue9.InnerText = "0";
                    bright9.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red9.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green9.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue9.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright9.Attributes.Append(Attr4);

                    red10.InnerText = "0";
                    green10.InnerText = "0";
                    blue10.InnerText = "0";
                    bright10.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red10.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green10.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue10.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright10.Attributes.Append(Attr4);

                    red11.InnerText = "0";
                    green11.InnerText = "0";
                    blue11.InnerText = "0";
                    bright11.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red11.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green11.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue11.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright11.Attributes.Append(Attr4);

                    // Button 12 is the last set; the loop-free layout means adding a thirteenth
                    // button needs a new block here, new CreateElement lines above and new
                    // AppendChild lines below.
                    red12.InnerText = "0";
                    green12.InnerText = "0";
                    blue12.InnerText = "0";
                    bright12.InnerText = "0";
                    Attr = Xml.CreateAttribute("RPMRawFlash");
                    Attr.Value = "0";
                    red12.Attributes.Append(Attr);
                    Attr2 = Xml.CreateAttribute("RPMPercentageFlash");
                    Attr2.Value = "0";
                    green12.Attributes.Append(Attr2);
                    Attr3 = Xml.CreateAttribute("RevLedFlashEnabled");
                    Attr3.Value = "0";
                    blue12.Attributes.Append(Attr3);
                    Attr4 = Xml.CreateAttribute("RevLedFlashIntervall");
                    Attr4.Value = "0";
                    bright12.Attributes.Append(Attr4);

                    // Children are appended after any existing children of LedBacklightButtons,
                    // grouped per button in red, green, blue, brightness order, giving 48 new
                    // elements in all. Nothing checks for elements that already exist, so a
                    // profile that already has these names ends up with a second set.
                    FlashLed.AppendChild(red1);
                    FlashLed.AppendChild(green1);
                    FlashLed.AppendChild(blue1);
                    FlashLed.AppendChild(bright1);

                    FlashLed.AppendChild(red2);
                    FlashLed.AppendChild(green2);
                    FlashLed.AppendChild(blue2);
                    FlashLed.AppendChild(bright2);

                    FlashLed.AppendChild(red3);
                    FlashLed.AppendChild(green3);
                    FlashLed.AppendChild(blue3);
                    FlashLed.AppendChild(bright3);

                    FlashLed.AppendChild(red4);
                    FlashLed.AppendChild(green4);
                    FlashLed.AppendChild(blue4);
                    FlashLed.AppendChild(bright4);

                    FlashLed.AppendChild(red5);
                    FlashLed.AppendChild(green5);
                    FlashLed.AppendChild(blue5);
                    FlashLed.AppendChild(bright5);

                    FlashLed.AppendChild(red6);
                    FlashLed.AppendChild(green6);
                    FlashLed.AppendChild(blue6);
                    FlashLed.AppendChild(bright6);

                    FlashLed.AppendChild(red7);
                    FlashLed.AppendChild(green7);
                    FlashLed.AppendChild(blue7);
                    FlashLed.AppendChild(bright7);

                    FlashLed.AppendChild(red8);
                    FlashLed.AppendChild(green8);
                    FlashLed.AppendChild(blue8);
                    FlashLed.AppendChild(bright8);

                    FlashLed.AppendChild(red9);
                    FlashLed.AppendChild(green9);
                    FlashLed.AppendChild(blue9);
                    FlashLed.AppendChild(bright9);

                    FlashLed.AppendChild(red10);
                    FlashLed.AppendChild(green10);
                    FlashLed.AppendChild(blue10);
                    FlashLed.AppendChild(bright10);

                    FlashLed.AppendChild(red11);
                    FlashLed.AppendChild(green11);
                    FlashLed.AppendChild(blue11);
                    FlashLed.AppendChild(bright11);

                    FlashLed.AppendChild(red12);
                    FlashLed.AppendChild(green12);
                    FlashLed.AppendChild(blue12);
                    FlashLed.AppendChild(bright12);
                }
                // Save writes the modified DOM back over the input path; if it throws, the catch
                // returns "0".
                Xml.Save(File);
            }
            catch (Exception)
            {
                // The exception itself is discarded; "0" is the only failure signal the caller
                // gets, and it carries no detail of what went wrong.
                return "0";
            }

            // Reached only when load, edit and save all completed, including the case where
            // LedBacklightButtons was absent and nothing was added.
            return "2.2";
        }

        //Update the CombinedLed to RevLEDColorStrip class
        private static LegacyPropertyRevLEDColorStrip FromLongValue(long CombinedLedColor)
        {
            // Reads nine 4-bit fields from the low 36 bits of the packed value, highest field
            // first: field k sits at bit 4*k, so a shift by 32 with mask 0xF gives the first
            // value. Example: 0x123456789 (decimal 4886718345) yields 1, 2, 3, 4, 5 for red,
            // yellow, blue, purple and green, then 6, 7, 8, 9 for the second red, yellow, blue and
            // purple. Bits above bit 35 are ignored, and the mask keeps each result in 0 to 15
            // even for a negative input.
            int nRed = (int)((CombinedLedColor >> (8 * 4)) & 0xF);
            int nYellow = (int)((CombinedLedColor >> (7 * 4)) & 0xF);
            int nBlue = (int)((CombinedLedColor >> (6 * 4)) & 0xF);
            int nPurple = (int)((CombinedLedColor >> (5 * 4)) & 0xF);
            int nGreen = (int)((CombinedLedColor >> (4 * 4)) & 0xF);

            int nRed2 = (int)((CombinedLedColor >> (3 * 4)) & 0xF);
            int nYellow2 = (int)((CombinedLedColor >> (2 * 4)) & 0xF);
            int nBlue2 = (int)((CombinedLedColor >> (1 * 4)) & 0xF);
            int nPurple2 = (int)((CombinedLedColor >> (0 * 4)) & 0xF);

            // Argument order matches the field order above, so the constructor receives the
            // highest field first and the lowest last.
            return new LegacyPropertyRevLEDColorStrip(nRed, nYellow, nBlue, nPurple, nGreen, nRed2, nYellow2, nBlue2, nPurple2);
        }

        //Fill the LegacyProperty class
        public static LegacyPropertyRevLED GetProperty(System.Xml.Linq.XDocument XmlFile, string PercentageName, string RawName)
        {
            // Reads one pair of legacy rev-LED sections, named by PercentageName and RawName, into
            // a LegacyPropertyRevLED. It returns null when neither section exists or when any read
            // or conversion throws. The document is changed as a side effect: the root attributes
            // are rewritten before any section is read, so they stay rewritten even when the
            // method later returns null.
            try
            {
                Dictionary<string, System.Xml.Linq.XElement> RootNodes = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                System.Xml.Linq.XElement Root = XmlFile.Root;
                System.Xml.Linq.XAttribute IsRecommendedAttrib;
                bool IsRecommended = false;
                // Only the exact text "True" counts. "true" or "TRUE" leave IsRecommended false,
                // and the attribute is then dropped by the reset below.
                IsRecommendedAttrib = Root.Attribute("IsRecommended");
                if (IsRecommendedAttrib != null)
                {
                    if (IsRecommendedAttrib.Value == "True")
                    {
                        IsRecommended = true;
                    }
                }

                // All root attributes are removed, and only Version and, when it was set,
                // IsRecommended are written back. The same XDocument is passed in for the wheel
                // and then the base. The second call therefore finds Version already "3.0" and
                // IsRecommended already restored, so two calls give the same root attributes as
                // one.
                Root.RemoveAttributes();

                Root.SetAttributeValue("Version", "3.0");
                if (IsRecommended)
                {
                    Root.SetAttributeValue("IsRecommended", "True");
                }

                Dictionary<string, System.Xml.Linq.XElement> PropertyNodes = LegacyPropertyXMLHelper.Childrens2Dict(Root);

                // Both sections are looked up using the names the caller passes, so the same code
                // serves the wheel and the base. The null checks below treat a null result as a
                // missing section.
                System.Xml.Linq.XElement RevLedNode = LegacyPropertyXMLHelper.GetNode(PropertyNodes, PercentageName);
                Dictionary<string, System.Xml.Linq.XElement> RevLedNodes = LegacyPropertyXMLHelper.Childrens2Dict(RevLedNode);
                System.Xml.Linq.XElement RevLedRawNode = LegacyPropertyXMLHelper.GetNode(PropertyNodes, RawName);
                Dictionary<string, System.Xml.Linq.XElement> RevLedRawNodes = LegacyPropertyXMLHelper.Childrens2Dict(RevLedRawNode);

                // The defaults are set before any file value is read. Every member the file does
                // not supply, including all members of a section that is absent, keeps the value
                // these two calls set.
                LegacyPropertyRevLED LedProperty = new LegacyPropertyRevLED();
                // Fill with the default value
                LedProperty.TelemtryListDefault();
                LedProperty.PCBehaviorRPMDefault();

                // The percentage section supplies the enable switch, nine RPM percentage
                // thresholds, the flash threshold and period, the pit limiter, pit lane and flash
                // colours with their switches, the raw-mode switch and the base colour. A missing
                // attribute or unparsable text throws, and the catch turns the whole result into
                // null.
                if (RevLedNode != null)
                {

                    System.Xml.Linq.XElement EnabledNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "Enabled");
                    System.Xml.Linq.XElement BrightNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "Brightness");
                    System.Xml.Linq.XElement RevPercentage1Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider1");
                    System.Xml.Linq.XElement RevPercentage2Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider2");
                    System.Xml.Linq.XElement RevPercentage3Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider3");
                    System.Xml.Linq.XElement RevPercentage4Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider4");
                    System.Xml.Linq.XElement RevPercentage5Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider5");
                    System.Xml.Linq.XElement RevPercentage6Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider6");
                    System.Xml.Linq.XElement RevPercentage7Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider7");
                    System.Xml.Linq.XElement RevPercentage8Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider8");
                    System.Xml.Linq.XElement RevPercentage9Node = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSlider9");
                    System.Xml.Linq.XElement RevPercentageFlashNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSliderFlash");
                    System.Xml.Linq.XElement RevPercentageFlashIntervallNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmSliderFlashIntervall");

                    System.Xml.Linq.XElement PitLimiterNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "IsPitLimiterOn");
                    // Pit_Disabled is true when the Disabled attribute reads "false" in any
                    // casing, and it is stored below as the enabled flag. Example:
                    // Disabled="False" gives true, so the pit limiter is enabled; "true" or any
                    // other text gives false. A missing Disabled attribute makes Attribute return
                    // null, and the .Value access throws.
                    bool Pit_Disabled = (PitLimiterNode.Attribute("Disabled").Value.ToLower() == "false");
                    // The packed colour is stored as decimal integer text and parsed with the
                    // invariant culture, so it reads the same under any machine locale.
                    // Hexadecimal text such as "0x1F" does not parse and throws.
                    long PitLimiter = System.Convert.ToInt64(PitLimiterNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    System.Xml.Linq.XElement PitLaneNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "IsInPit");
                    bool Lane_Disabled = (PitLaneNode.Attribute("Disabled").Value.ToLower() == "false");
                    long PitLane = System.Convert.ToInt64(PitLaneNode.Value, System.Globalization.CultureInfo.InvariantCulture);


                    // Pit lane and flash follow the pit limiter pattern: a Disabled attribute of
                    // "false" becomes true in the matching enabled flag, and the element text is a
                    // packed colour for FromLongValue.
                    System.Xml.Linq.XElement RevLedFlashEnableNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RevLedFlash");
                    bool Flash_Disabled = (RevLedFlashEnableNode.Attribute("Disabled").Value.ToLower() == "false");
                    long FlashColor = System.Convert.ToInt64(RevLedFlashEnableNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Rpm here is the colour entry of the percentage section, and its text becomes
                    // the percentage colour strip below. Its Disabled attribute is still
                    // dereferenced, so a missing attribute on this node also makes the whole
                    // result null.
                    System.Xml.Linq.XElement RpmModeNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "Rpm");
                    bool Gear_Disabled = (RpmModeNode.Attribute("Disabled").Value.ToLower() == "false");
                    long RpmMode = System.Convert.ToInt64(RpmModeNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    System.Xml.Linq.XElement MirrorEnabledNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "MirrorEnabled");

                    // RpmMode, unlike Rpm, holds the raw-mode switch as "true" or "false" text.
                    System.Xml.Linq.XElement RpmModeRawNode = LegacyPropertyXMLHelper.GetNode(RevLedNodes, "RpmMode");

                    // Only the text "true" in any casing turns the rev LEDs on; "1" or "yes" count
                    // as off.
                    LedProperty.IsRevLedEnabled = (EnabledNode.Value.ToLower() == "true");
                    // Slider N fills index N-1. Thresholds are parsed as doubles with the
                    // invariant culture, so "85.5" gives 85.5 on every machine, while "85,5" is
                    // read as 855 because the comma is taken as a group separator.
                    LedProperty.DefaultGearProperty.RevPercentage[0] = System.Convert.ToDouble(RevPercentage1Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[1] = System.Convert.ToDouble(RevPercentage2Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[2] = System.Convert.ToDouble(RevPercentage3Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[3] = System.Convert.ToDouble(RevPercentage4Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[4] = System.Convert.ToDouble(RevPercentage5Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[5] = System.Convert.ToDouble(RevPercentage6Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[6] = System.Convert.ToDouble(RevPercentage7Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[7] = System.Convert.ToDouble(RevPercentage8Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevPercentage[8] = System.Convert.ToDouble(RevPercentage9Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                    // The flash threshold is a double like the sliders, but the flash period goes
                    // through ToUInt32. A negative or fractional period such as "-1" or "2.5"
                    // therefore throws, and the whole result becomes null.
                    LedProperty.DefaultGearProperty.RevFlashPercentage = System.Convert.ToDouble(RevPercentageFlashNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.FlashPeriodPercentage = System.Convert.ToUInt32(RevPercentageFlashIntervallNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    // Each packed colour is split by FromLongValue into nine fields of 0 to 15,
                    // and each enabled flag takes the Disabled check computed above for the same
                    // node.
                    LedProperty.PitLimiterColor = FromLongValue(PitLimiter);
                    LedProperty.IsPitLimiterEnabled = Pit_Disabled;
                    LedProperty.PitLaneColorStrip = FromLongValue(PitLane);
                    LedProperty.IsPitLaneEnabled = Lane_Disabled;
                    LedProperty.RevLedFlashColor = FromLongValue(FlashColor);
                    LedProperty.IsRevLedFlashEnabled = Flash_Disabled;
                    LedProperty.IsInRawMode = (RpmModeRawNode.Value.ToLower() == "true");
                    // The Rpm colour lands in the per-gear default next to the percentage
                    // thresholds, while the pit and flash colours sit on the property itself.
                    LedProperty.DefaultGearProperty.ColorPercentage = FromLongValue(RpmMode);
                }
                else
                {
                    // With no percentage section the LEDs are marked off explicitly. Other members
                    // keep the defaults, and the raw section below may still fill the raw values.
                    LedProperty.IsRevLedEnabled = false;
                }

                // The raw section is read independently of the percentage section. A profile with
                // only raw settings therefore still yields a property, but with the rev LEDs off.
                if (RevLedRawNode != null)
                {
                    System.Xml.Linq.XElement RevRawMinRPMNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRawRpmMin");
                    System.Xml.Linq.XElement RevRawMaxRPMNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRawRpmMax");
                    System.Xml.Linq.XElement RevRawNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw1");
                    System.Xml.Linq.XElement RevRawNode2 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw2");
                    System.Xml.Linq.XElement RevRawNode3 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw3");
                    System.Xml.Linq.XElement RevRawNode4 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw4");
                    System.Xml.Linq.XElement RevRawNode5 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw5");
                    System.Xml.Linq.XElement RevRawNode6 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw6");
                    System.Xml.Linq.XElement RevRawNode7 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw7");
                    System.Xml.Linq.XElement RevRawNode8 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw8");
                    System.Xml.Linq.XElement RevRawNode9 = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRaw9");
                    System.Xml.Linq.XElement RevFlashRawNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRawFlash");
                    System.Xml.Linq.XElement RevFlashIntervalNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "RpmSliderRawFlashIntervall");

                    // The raw colour comes from the Rpm node inside the raw section, separate from
                    // the Rpm colour of the percentage section.
                    System.Xml.Linq.XElement RevRawInitialColorNode = LegacyPropertyXMLHelper.GetNode(RevLedRawNodes, "Rpm");
                    // The Disabled attribute must be present on this raw Rpm node too; if it is
                    // missing, Attribute returns null, the access throws and the whole result
                    // becomes null.
                    bool Raw_Disabled = (RevRawInitialColorNode.Attribute("Disabled").Value.ToLower() == "false");
                    long RawInitialColor = System.Convert.ToInt64(RevRawInitialColorNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Raw thresholds are whole RPM values parsed as Int32, so "6500" works while
                    // "6500.0" throws. Slider N fills index N-1, as in the percentage section.
                    LedProperty.DefaultGearProperty.RevRaw[0] = System.Convert.ToInt32(RevRawNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[1] = System.Convert.ToInt32(RevRawNode2.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[2] = System.Convert.ToInt32(RevRawNode3.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[3] = System.Convert.ToInt32(RevRawNode4.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[4] = System.Convert.ToInt32(RevRawNode5.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[5] = System.Convert.ToInt32(RevRawNode6.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[6] = System.Convert.ToInt32(RevRawNode7.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[7] = System.Convert.ToInt32(RevRawNode8.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevRaw[8] = System.Convert.ToInt32(RevRawNode9.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.RevFlashRaw = System.Convert.ToInt32(RevFlashRawNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.FlashPeriodRaw = System.Convert.ToUInt32(RevFlashIntervalNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Min and max use ToUInt32, so a negative bound throws. Nothing here checks
                    // that min is below max or that the thresholds fall between them.
                    LedProperty.RPMRawMin = System.Convert.ToUInt32(RevRawMinRPMNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.RPMRawMax = System.Convert.ToUInt32(RevRawMaxRPMNode.Value, System.Globalization.CultureInfo.InvariantCulture);
                    LedProperty.DefaultGearProperty.FlashPeriodRaw = System.Convert.ToUInt32(RevFlashIntervalNode.Value, System.Globalization.CultureInfo.InvariantCulture);

                    LedProperty.DefaultGearProperty.ColorRaw = FromLongValue(RawInitialColor);

                }

                // Null is returned only when both sections are absent; one present section is
                // enough for a result. By this point the root attributes have already been
                // rewritten.
                if (RevLedNode == null && RevLedRawNode == null)
                {
                    return null;
                }
                return LedProperty;
            }
            catch (Exception)
            {
                // Any exception, from a missing attribute to a bad number, becomes null, which the
                // caller cannot tell apart from both sections being absent.
                return null;
            }
        }

        /// <summary>
        /// Converts a profile to the 3.0 layout by appending new behaviour elements built from the
        /// old wheel and base rev-LED sections. Returns "3.0" on success and "0" if loading,
        /// building or saving throws.
        /// </summary>
        private static String UpdateFrom2_1To3_0(string File)
        {
            try
            {
                System.Xml.Linq.XDocument XmlFile;


                // XDocument.Load reads the whole file; all edits are made in memory and written
                // back over the same path at the end.
                XmlFile = System.Xml.Linq.XDocument.Load(File);

                System.Xml.Linq.XElement Root = XmlFile.Root;

                // The wheel is read from RevLed and RevLedRaw. This call also rewrites the root
                // attributes, and the base call below then finds them already rewritten.
                LegacyPropertyRevLED LedPropsWheel = GetProperty(XmlFile, "RevLed", "RevLedRaw");

                // A null result, whether from missing sections or a read failure inside
                // GetProperty, just skips the wheel element. It does not stop the migration or
                // change the return value.
                if (LedPropsWheel != null)
                {
                    // Root.Add places the new element after the root's existing children, so the
                    // old sections stay in place beside it; this method removes none of them.
                    System.Xml.Linq.XElement Node = LedPropsWheel.BuildXMLElement("BehaviorRevLedWheel");
                    Root.Add(Node);
                }

                // The base uses the same reader with its own section names, RevLedBase and
                // RevLedRawBase. Because it runs second, its element follows the wheel element in
                // the saved file.
                LegacyPropertyRevLED LedPropsBase = GetProperty(XmlFile, "RevLedBase", "RevLedRawBase");

                if (LedPropsBase != null)
                {
                    System.Xml.Linq.XElement Node = LedPropsBase.BuildXMLElement("BehaviorRevLedBase");
                    Root.Add(Node);
                }

                // The file is saved even when neither element was added, so the rewritten root
                // attributes, with Version set to "3.0", are written in every successful run.
                XmlFile.Save(File);
            }
            catch (Exception)
            {
                // Only exceptions from this method's own steps reach here. Errors while reading
                // the old sections were already turned into null inside GetProperty.
                return "0";
            }

            // Returned whenever load, both reads and the save finished, even if no behaviour
            // element was added.
            return "3.0";
        }
    }
}
