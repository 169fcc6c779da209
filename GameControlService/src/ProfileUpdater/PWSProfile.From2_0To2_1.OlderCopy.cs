/*
 * Migrates one XML settings document in place: it loads the file at the given path, strips the
 * root Settings element's attributes down to a single Version, builds one new LedBacklightButtons
 * child filled with fixed defaults, appends it, and writes the document back over the same path.
 * Data makes a single pass from disk into an XmlDocument, through element and attribute objects
 * owned by that document, and back to disk. The XmlDocument is the only state, and it lives only
 * for the duration of the call. Every step sits in one try block, so any exception becomes the
 * string result "0", and the file is written only after every earlier step has succeeded.
 */
using DalviDex;
using DalviDex.Enums;
using DalviDex.EventHandler;
using DalviDex.WinUsb;
using System;
using System.Linq;

using System.IO;
using System.Net.Mail;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {

        /// <summary>
        /// Takes a file path and returns the format version the file now has: "2.1" after a
        /// successful save, or "0" when anything threw. The old content is not inspected for its
        /// version, so the caller decides when this step applies. Within this method the parameter
        /// name File hides the System.IO.File type, so any static File helper added here would need
        /// its full name. The returned string and the Version attribute written below must stay
        /// equal.
        /// </summary>
        private static string UpdateFrom2_0To2_1(string File)
        {
            // The whole migration, from reading to saving, shares this one try block, so the
            // single catch below sees every failure and no exception reaches the caller.
            try
            {
                // Load File
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                // Reads and parses the whole file before anything is changed. A missing file, a
                // file that cannot be read, or text that is not well-formed XML throws here and
                // the method returns "0" without writing anything. A relative path resolves
                // against the process's current directory.
                xml.Load(File);

                // Create new elements
                System.Xml.XmlNode Xsettings = xml.SelectSingleNode("Settings");
                // SelectSingleNode on the document node with "Settings" matches only a root
                // element named exactly Settings, case-sensitively and with no namespace. Any
                // other root yields null, the RemoveAll call then throws, and the result is "0"
                // with the file left as it was. RemoveAll drops every attribute on the root, not
                // just an old Version, while all existing child elements stay in place and are
                // kept when saving.
                Xsettings.Attributes.RemoveAll();

                // Set Attribute Version
                System.Xml.XmlAttribute v;
                // The attribute is created by the document but is not yet attached to any element.
                // Creating it through this same document is needed because Append requires the
                // attribute to belong to the root's own document.
                v = xml.CreateAttribute("Version");
                // This value is what the saved file reports as its version, and it must match the
                // "2.1" returned after the save.
                v.Value = "2.1";
                // Because RemoveAll has just emptied the collection, Append adds Version as the
                // only attribute of the root rather than replacing an existing one.
                Xsettings.Attributes.Append(v);

                // Missing elements from earlier Template as placeholders
                System.Xml.XmlElement Xold_Rpm_Led_Enabled = xml.CreateElement("Button1_RedNormal");
                System.Xml.XmlElement Xold_Rpm_Led_Blink = xml.CreateElement("Button1_GreenNormal");
                System.Xml.XmlElement Xold_Rpm_Led_Blink_Color = xml.CreateElement("Button1_BlueNormal");
                System.Xml.XmlElement Xold_Rpm_Led_Blink_Color_Brightness = xml.CreateElement("Button1_BrightnessNormal");
                // Button1's Telemetry1 group. All four of these elements receive "0" below, and
                // only the Red one carries a Telemetry1 attribute.
                System.Xml.XmlElement XButton1RedTelemetry1 = xml.CreateElement("Button1_RedTelemetry1");
                System.Xml.XmlElement XButton1GreenTelemetry1 = xml.CreateElement("Button1_GreenTelemetry1");
                System.Xml.XmlElement XButton1BlueTelemetry1 = xml.CreateElement("Button1_BlueTelemetry1");
                System.Xml.XmlElement XButton1BrightnessTelemetry1 = xml.CreateElement("Button1_BrightnessTelemetry1");
                // The variable Xold_Rpm_Led_Color_TCS_Active holds Button1_RedTelemetry2. The
                // matching Green, Blue and Brightness elements follow under Button1-style names.
                System.Xml.XmlElement Xold_Rpm_Led_Color_TCS_Active = xml.CreateElement("Button1_RedTelemetry2");
                System.Xml.XmlElement XButton1GreenTelemetry2 = xml.CreateElement("Button1_GreenTelemetry2");
                System.Xml.XmlElement XButton1BlueTelemetry2 = xml.CreateElement("Button1_BlueTelemetry2");
                System.Xml.XmlElement XButton1BrightnessTelemetry2 = xml.CreateElement("Button1_BrightnessTelemetry2");
                // Xold_Rpm_Led_Color_TCS_Inactive holds Button1_RedTelemetry3. It is the element
                // that later carries Button1's Telemetry3 attribute.
                System.Xml.XmlElement Xold_Rpm_Led_Color_TCS_Inactive = xml.CreateElement("Button1_RedTelemetry3");
                System.Xml.XmlElement XButton1GreenTelemetry3 = xml.CreateElement("Button1_GreenTelemetry3");
                System.Xml.XmlElement XButton1BlueTelemetry3 = xml.CreateElement("Button1_BlueTelemetry3");
                System.Xml.XmlElement XButton1BrightnessTelemetry3 = xml.CreateElement("Button1_BrightnessTelemetry3");
                // Button1's RevLed group maps as RevLed to Red, GearIndic to Green, White to Blue
                // and Brightness to Brightness. The first three of these carry the RPMRaw,
                // RPMPercentage and RevLedEnabled attributes respectively.
                System.Xml.XmlElement Xold_Rpm_Led_Color_RevLed = xml.CreateElement("Button1_RedRevLed");
                System.Xml.XmlElement Xold_Rpm_Led_Color_GearIndic = xml.CreateElement("Button1_GreenRevLed");
                System.Xml.XmlElement Xold_Rpm_Led_Color_White = xml.CreateElement("Button1_BlueRevLed");
                System.Xml.XmlElement Xold_Rpm_Led_Color_Brightness = xml.CreateElement("Button1_BrightnessRevLed");

                // Button2 repeats the same twenty-element layout. Only the button number in each
                // element name differs, so copying a line from another block without changing the
                // variable would write that value into the wrong button's element.
                System.Xml.XmlElement Xold_Advanced_Rpm_Red = xml.CreateElement("Button2_RedNormal");
                System.Xml.XmlElement Xold_Advanced_Rpm_Green = xml.CreateElement("Button2_GreenNormal");
                System.Xml.XmlElement Xold_Advanced_Rpm_Blue = xml.CreateElement("Button2_BlueNormal");
                System.Xml.XmlElement Xold_Advanced_Rpm_Brightness = xml.CreateElement("Button2_BrightnessNormal");
                System.Xml.XmlElement XButton2RedTelemetry1 = xml.CreateElement("Button2_RedTelemetry1");
                System.Xml.XmlElement XButton2GreenTelemetry1 = xml.CreateElement("Button2_GreenTelemetry1");
                System.Xml.XmlElement XButton2BlueTelemetry1 = xml.CreateElement("Button2_BlueTelemetry1");
                System.Xml.XmlElement XButton2BrightnessTelemetry1 = xml.CreateElement("Button2_BrightnessTelemetry1");
                System.Xml.XmlElement XButton2RedTelemetry2 = xml.CreateElement("Button2_RedTelemetry2");
                System.Xml.XmlElement XButton2GreenTelemetry2 = xml.CreateElement("Button2_GreenTelemetry2");
                System.Xml.XmlElement XButton2BlueTelemetry2 = xml.CreateElement("Button2_BlueTelemetry2");
                System.Xml.XmlElement XButton2BrightnessTelemetry2 = xml.CreateElement("Button2_BrightnessTelemetry2");
                System.Xml.XmlElement XButton2RedTelemetry3 = xml.CreateElement("Button2_RedTelemetry3");
                System.Xml.XmlElement XButton2GreenTelemetry3 = xml.CreateElement("Button2_GreenTelemetry3");
                System.Xml.XmlElement XButton2BlueTelemetry3 = xml.CreateElement("Button2_BlueTelemetry3");
                System.Xml.XmlElement XButton2BrightnessTelemetry3 = xml.CreateElement("Button2_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Advanced_Rpm_RedRevLed = xml.CreateElement("Button2_RedRevLed");
                System.Xml.XmlElement Xold_Advanced_Rpm_GreenRevLed = xml.CreateElement("Button2_GreenRevLed");
                System.Xml.XmlElement Xold_Advanced_Rpm_BlueRevLed = xml.CreateElement("Button2_BlueRevLed");
                System.Xml.XmlElement Xold_Advanced_Rpm_BrightnessRevLed = xml.CreateElement("Button2_BrightnessRevLed");

                // Button3's elements. Its Normal variables reuse the Rpm_Led_Enabled, Blink and
                // Blink_Color names pattern from Button1 but hold Button3_RedNormal, GreenNormal,
                // BlueNormal and BrightnessNormal.
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Enabled = xml.CreateElement("Button3_RedNormal");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Blink = xml.CreateElement("Button3_GreenNormal");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Blink_Color = xml.CreateElement("Button3_BlueNormal");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Blink_Color_Brightness = xml.CreateElement("Button3_BrightnessNormal");
                System.Xml.XmlElement XButton3RedTelemetry1 = xml.CreateElement("Button3_RedTelemetry1");
                System.Xml.XmlElement XButton3GreenTelemetry1 = xml.CreateElement("Button3_GreenTelemetry1");
                System.Xml.XmlElement XButton3BlueTelemetry1 = xml.CreateElement("Button3_BlueTelemetry1");
                System.Xml.XmlElement XButton3BrightnessTelemetry1 = xml.CreateElement("Button3_BrightnessTelemetry1");
                System.Xml.XmlElement XButton3RedTelemetry2 = xml.CreateElement("Button3_RedTelemetry2");
                System.Xml.XmlElement XButton3GreenTelemetry2 = xml.CreateElement("Button3_GreenTelemetry2");
                System.Xml.XmlElement XButton3BlueTelemetry2 = xml.CreateElement("Button3_BlueTelemetry2");
                System.Xml.XmlElement XButton3BrightnessTelemetry2 = xml.CreateElement("Button3_BrightnessTelemetry2");
                System.Xml.XmlElement XButton3RedTelemetry3 = xml.CreateElement("Button3_RedTelemetry3");
                System.Xml.XmlElement XButton3GreenTelemetry3 = xml.CreateElement("Button3_GreenTelemetry3");
                System.Xml.XmlElement XButton3BlueTelemetry3 = xml.CreateElement("Button3_BlueTelemetry3");
                System.Xml.XmlElement XButton3BrightnessTelemetry3 = xml.CreateElement("Button3_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Color_RevLed = xml.CreateElement("Button3_RedRevLed");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Color_GearIndic = xml.CreateElement("Button3_GreenRevLed");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Color_White = xml.CreateElement("Button3_BlueRevLed");
                System.Xml.XmlElement Xold_Multi_Rpm_Led_Color_Brightness = xml.CreateElement("Button3_BrightnessRevLed");

                // Button4's elements. The Byte1 to Byte8 suffixes on these variables appear
                // nowhere in the file: Byte1 to Byte4 hold the Normal Red, Green, Blue and
                // Brightness elements, and Byte5 to Byte8 hold the RevLed ones.
                System.Xml.XmlElement Xold_Elect_Rpm_Red_Byte1 = xml.CreateElement("Button4_RedNormal");
                System.Xml.XmlElement Xold_Elect_Rpm_Green_Byte2 = xml.CreateElement("Button4_GreenNormal");
                System.Xml.XmlElement Xold_Elect_Rpm_Blue_Byte3 = xml.CreateElement("Button4_BlueNormal");
                System.Xml.XmlElement Xold_Elect_Rpm_Brightness_Byte4 = xml.CreateElement("Button4_BrightnessNormal");
                System.Xml.XmlElement XButton4RedTelemetry1 = xml.CreateElement("Button4_RedTelemetry1");
                System.Xml.XmlElement XButton4GreenTelemetry1 = xml.CreateElement("Button4_GreenTelemetry1");
                System.Xml.XmlElement XButton4BlueTelemetry1 = xml.CreateElement("Button4_BlueTelemetry1");
                System.Xml.XmlElement XButton4BrightnessTelemetry1 = xml.CreateElement("Button4_BrightnessTelemetry1");
                System.Xml.XmlElement XButton4RedTelemetry2 = xml.CreateElement("Button4_RedTelemetry2");
                System.Xml.XmlElement XButton4GreenTelemetry2 = xml.CreateElement("Button4_GreenTelemetry2");
                System.Xml.XmlElement XButton4BlueTelemetry2 = xml.CreateElement("Button4_BlueTelemetry2");
                System.Xml.XmlElement XButton4BrightnessTelemetry2 = xml.CreateElement("Button4_BrightnessTelemetry2");
                System.Xml.XmlElement XButton4RedTelemetry3 = xml.CreateElement("Button4_RedTelemetry3");
                System.Xml.XmlElement XButton4GreenTelemetry3 = xml.CreateElement("Button4_GreenTelemetry3");
                System.Xml.XmlElement XButton4BlueTelemetry3 = xml.CreateElement("Button4_BlueTelemetry3");
                System.Xml.XmlElement XButton4BrightnessTelemetry3 = xml.CreateElement("Button4_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Elect_Rpm_RedRevLed_Byte5 = xml.CreateElement("Button4_RedRevLed");
                System.Xml.XmlElement Xold_Elect_Rpm_GreenRevLed_Byte6 = xml.CreateElement("Button4_GreenRevLed");
                System.Xml.XmlElement Xold_Elect_Rpm_BlueRevLed_Byte7 = xml.CreateElement("Button4_BlueRevLed");
                System.Xml.XmlElement Xold_Elect_Rpm_BrightnessRevLed_Byte8 = xml.CreateElement("Button4_BrightnessRevLed");

                // Button5 uses the same Byte1 to Byte8 variable pattern as Button4, mapping in the
                // same order to the Normal and RevLed elements of Button5.
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_Red_Byte1 = xml.CreateElement("Button5_RedNormal");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_Green_Byte2 = xml.CreateElement("Button5_GreenNormal");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_Blue_Byte3 = xml.CreateElement("Button5_BlueNormal");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_Brightness_Byte4 = xml.CreateElement("Button5_BrightnessNormal");
                System.Xml.XmlElement XButton5RedTelemetry1 = xml.CreateElement("Button5_RedTelemetry1");
                System.Xml.XmlElement XButton5GreenTelemetry1 = xml.CreateElement("Button5_GreenTelemetry1");
                System.Xml.XmlElement XButton5BlueTelemetry1 = xml.CreateElement("Button5_BlueTelemetry1");
                System.Xml.XmlElement XButton5BrightnessTelemetry1 = xml.CreateElement("Button5_BrightnessTelemetry1");
                System.Xml.XmlElement XButton5RedTelemetry2 = xml.CreateElement("Button5_RedTelemetry2");
                System.Xml.XmlElement XButton5GreenTelemetry2 = xml.CreateElement("Button5_GreenTelemetry2");
                System.Xml.XmlElement XButton5BlueTelemetry2 = xml.CreateElement("Button5_BlueTelemetry2");
                System.Xml.XmlElement XButton5BrightnessTelemetry2 = xml.CreateElement("Button5_BrightnessTelemetry2");
                System.Xml.XmlElement XButton5RedTelemetry3 = xml.CreateElement("Button5_RedTelemetry3");
                System.Xml.XmlElement XButton5GreenTelemetry3 = xml.CreateElement("Button5_GreenTelemetry3");
                System.Xml.XmlElement XButton5BlueTelemetry3 = xml.CreateElement("Button5_BlueTelemetry3");
                System.Xml.XmlElement XButton5BrightnessTelemetry3 = xml.CreateElement("Button5_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_RedRevLed_Byte5 = xml.CreateElement("Button5_RedRevLed");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_GreenRevLed_Byte6 = xml.CreateElement("Button5_GreenRevLed");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_BlueRevLed_Byte7 = xml.CreateElement("Button5_BlueRevLed");
                System.Xml.XmlElement Xold_Advanced_Elect_Rpm_BrightnessRevLed_Byte8 = xml.CreateElement("Button5_BrightnessRevLed");

                // Button6's elements. The Blindspot variables hold Button6 Normal and RevLed
                // elements, and the Telemetry ones use plain XButton6 names.
                System.Xml.XmlElement Xold_Blindspot_Red = xml.CreateElement("Button6_RedNormal");
                System.Xml.XmlElement Xold_Blindspot_Green = xml.CreateElement("Button6_GreenNormal");
                System.Xml.XmlElement Xold_Blindspot_Blue = xml.CreateElement("Button6_BlueNormal");
                System.Xml.XmlElement Xold_Blindspot_Brightness = xml.CreateElement("Button6_BrightnessNormal");
                System.Xml.XmlElement XButton6RedTelemetry1 = xml.CreateElement("Button6_RedTelemetry1");
                System.Xml.XmlElement XButton6GreenTelemetry1 = xml.CreateElement("Button6_GreenTelemetry1");
                System.Xml.XmlElement XButton6BlueTelemetry1 = xml.CreateElement("Button6_BlueTelemetry1");
                System.Xml.XmlElement XButton6BrightnessTelemetry1 = xml.CreateElement("Button6_BrightnessTelemetry1");
                System.Xml.XmlElement XButton6RedTelemetry2 = xml.CreateElement("Button6_RedTelemetry2");
                System.Xml.XmlElement XButton6GreenTelemetry2 = xml.CreateElement("Button6_GreenTelemetry2");
                System.Xml.XmlElement XButton6BlueTelemetry2 = xml.CreateElement("Button6_BlueTelemetry2");
                System.Xml.XmlElement XButton6BrightnessTelemetry2 = xml.CreateElement("Button6_BrightnessTelemetry2");
                System.Xml.XmlElement XButton6RedTelemetry3 = xml.CreateElement("Button6_RedTelemetry3");
                System.Xml.XmlElement XButton6GreenTelemetry3 = xml.CreateElement("Button6_GreenTelemetry3");
                System.Xml.XmlElement XButton6BlueTelemetry3 = xml.CreateElement("Button6_BlueTelemetry3");
                System.Xml.XmlElement XButton6BrightnessTelemetry3 = xml.CreateElement("Button6_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Blindspot_RedRevLed = xml.CreateElement("Button6_RedRevLed");
                System.Xml.XmlElement Xold_Blindspot_GreenRevLed = xml.CreateElement("Button6_GreenRevLed");
                System.Xml.XmlElement Xold_Blindspot_BlueRevLed = xml.CreateElement("Button6_BlueRevLed");
                System.Xml.XmlElement Xold_Blindspot_BrightnessRevLed = xml.CreateElement("Button6_BrightnessRevLed");

                // Button7's elements. The Status_Colour_AbsTCS variables hold Button7's Normal and
                // RevLed values.
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_Red = xml.CreateElement("Button7_RedNormal");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_Green = xml.CreateElement("Button7_GreenNormal");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_Blue = xml.CreateElement("Button7_BlueNormal");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_Brightness = xml.CreateElement("Button7_BrightnessNormal");
                System.Xml.XmlElement XButton7RedTelemetry1 = xml.CreateElement("Button7_RedTelemetry1");
                System.Xml.XmlElement XButton7GreenTelemetry1 = xml.CreateElement("Button7_GreenTelemetry1");
                System.Xml.XmlElement XButton7BlueTelemetry1 = xml.CreateElement("Button7_BlueTelemetry1");
                System.Xml.XmlElement XButton7BrightnessTelemetry1 = xml.CreateElement("Button7_BrightnessTelemetry1");
                System.Xml.XmlElement XButton7RedTelemetry2 = xml.CreateElement("Button7_RedTelemetry2");
                System.Xml.XmlElement XButton7GreenTelemetry2 = xml.CreateElement("Button7_GreenTelemetry2");
                System.Xml.XmlElement XButton7BlueTelemetry2 = xml.CreateElement("Button7_BlueTelemetry2");
                System.Xml.XmlElement XButton7BrightnessTelemetry2 = xml.CreateElement("Button7_BrightnessTelemetry2");
                System.Xml.XmlElement XButton7RedTelemetry3 = xml.CreateElement("Button7_RedTelemetry3");
                System.Xml.XmlElement XButton7GreenTelemetry3 = xml.CreateElement("Button7_GreenTelemetry3");
                System.Xml.XmlElement XButton7BlueTelemetry3 = xml.CreateElement("Button7_BlueTelemetry3");
                System.Xml.XmlElement XButton7BrightnessTelemetry3 = xml.CreateElement("Button7_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_RedRevLed = xml.CreateElement("Button7_RedRevLed");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_GreenRevLed = xml.CreateElement("Button7_GreenRevLed");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_BlueRevLed = xml.CreateElement("Button7_BlueRevLed");
                System.Xml.XmlElement Xold_Status_Colour_AbsTCS_BrightnessRevLed = xml.CreateElement("Button7_BrightnessRevLed");

                // Button8's elements. The Gearbox_Neutral_Colour variables hold Button8's Normal
                // and RevLed values.
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_Red = xml.CreateElement("Button8_RedNormal");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_Green = xml.CreateElement("Button8_GreenNormal");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_Blue = xml.CreateElement("Button8_BlueNormal");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_Brightness = xml.CreateElement("Button8_BrightnessNormal");
                System.Xml.XmlElement XButton8RedTelemetry1 = xml.CreateElement("Button8_RedTelemetry1");
                System.Xml.XmlElement XButton8GreenTelemetry1 = xml.CreateElement("Button8_GreenTelemetry1");
                System.Xml.XmlElement XButton8BlueTelemetry1 = xml.CreateElement("Button8_BlueTelemetry1");
                System.Xml.XmlElement XButton8BrightnessTelemetry1 = xml.CreateElement("Button8_BrightnessTelemetry1");
                System.Xml.XmlElement XButton8RedTelemetry2 = xml.CreateElement("Button8_RedTelemetry2");
                System.Xml.XmlElement XButton8GreenTelemetry2 = xml.CreateElement("Button8_GreenTelemetry2");
                System.Xml.XmlElement XButton8BlueTelemetry2 = xml.CreateElement("Button8_BlueTelemetry2");
                System.Xml.XmlElement XButton8BrightnessTelemetry2 = xml.CreateElement("Button8_BrightnessTelemetry2");
                System.Xml.XmlElement XButton8RedTelemetry3 = xml.CreateElement("Button8_RedTelemetry3");
                System.Xml.XmlElement XButton8GreenTelemetry3 = xml.CreateElement("Button8_GreenTelemetry3");
                System.Xml.XmlElement XButton8BlueTelemetry3 = xml.CreateElement("Button8_BlueTelemetry3");
                System.Xml.XmlElement XButton8BrightnessTelemetry3 = xml.CreateElement("Button8_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_RedRevLed = xml.CreateElement("Button8_RedRevLed");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_GreenRevLed = xml.CreateElement("Button8_GreenRevLed");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_BlueRevLed = xml.CreateElement("Button8_BlueRevLed");
                System.Xml.XmlElement Xold_Gearbox_Neutral_Colour_BrightnessRevLed = xml.CreateElement("Button8_BrightnessRevLed");

                // Button9's elements. The Shiftlight_Blink_Colour variables hold Button9's Normal
                // and RevLed values.
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_Red = xml.CreateElement("Button9_RedNormal");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_Green = xml.CreateElement("Button9_GreenNormal");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_Blue = xml.CreateElement("Button9_BlueNormal");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_Brightness = xml.CreateElement("Button9_BrightnessNormal");
                System.Xml.XmlElement XButton9RedTelemetry1 = xml.CreateElement("Button9_RedTelemetry1");
                System.Xml.XmlElement XButton9GreenTelemetry1 = xml.CreateElement("Button9_GreenTelemetry1");
                System.Xml.XmlElement XButton9BlueTelemetry1 = xml.CreateElement("Button9_BlueTelemetry1");
                System.Xml.XmlElement XButton9BrightnessTelemetry1 = xml.CreateElement("Button9_BrightnessTelemetry1");
                System.Xml.XmlElement XButton9RedTelemetry2 = xml.CreateElement("Button9_RedTelemetry2");
                System.Xml.XmlElement XButton9GreenTelemetry2 = xml.CreateElement("Button9_GreenTelemetry2");
                System.Xml.XmlElement XButton9BlueTelemetry2 = xml.CreateElement("Button9_BlueTelemetry2");
                System.Xml.XmlElement XButton9BrightnessTelemetry2 = xml.CreateElement("Button9_BrightnessTelemetry2");
                System.Xml.XmlElement XButton9RedTelemetry3 = xml.CreateElement("Button9_RedTelemetry3");
                System.Xml.XmlElement XButton9GreenTelemetry3 = xml.CreateElement("Button9_GreenTelemetry3");
                System.Xml.XmlElement XButton9BlueTelemetry3 = xml.CreateElement("Button9_BlueTelemetry3");
                System.Xml.XmlElement XButton9BrightnessTelemetry3 = xml.CreateElement("Button9_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_RedRevLed = xml.CreateElement("Button9_RedRevLed");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_GreenRevLed = xml.CreateElement("Button9_GreenRevLed");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_BlueRevLed = xml.CreateElement("Button9_BlueRevLed");
                System.Xml.XmlElement Xold_Shiftlight_Blink_Colour_BrightnessRevLed = xml.CreateElement("Button9_BrightnessRevLed");

                // Button10's elements. Here the names do not follow a colour pattern at all:
                // Wheel_Bite_Active is Red, Active_Enough is Green, Inactive is Blue and
                // Colour_Wheel_Bite_Inactive_Brightness is Brightness, with the same order
                // repeated for the RevLed group.
                System.Xml.XmlElement Xold_Wheel_Bite_Active = xml.CreateElement("Button10_RedNormal");
                System.Xml.XmlElement Xold_Wheel_Bite_Active_Enough = xml.CreateElement("Button10_GreenNormal");
                System.Xml.XmlElement Xold_Wheel_Bite_Inactive = xml.CreateElement("Button10_BlueNormal");
                System.Xml.XmlElement Xold_Colour_Wheel_Bite_Inactive_Brightness = xml.CreateElement("Button10_BrightnessNormal");
                System.Xml.XmlElement XButton10RedTelemetry1 = xml.CreateElement("Button10_RedTelemetry1");
                System.Xml.XmlElement XButton10GreenTelemetry1 = xml.CreateElement("Button10_GreenTelemetry1");
                System.Xml.XmlElement XButton10BlueTelemetry1 = xml.CreateElement("Button10_BlueTelemetry1");
                System.Xml.XmlElement XButton10BrightnessTelemetry1 = xml.CreateElement("Button10_BrightnessTelemetry1");
                System.Xml.XmlElement XButton10RedTelemetry2 = xml.CreateElement("Button10_RedTelemetry2");
                System.Xml.XmlElement XButton10GreenTelemetry2 = xml.CreateElement("Button10_GreenTelemetry2");
                System.Xml.XmlElement XButton10BlueTelemetry2 = xml.CreateElement("Button10_BlueTelemetry2");
                System.Xml.XmlElement XButton10BrightnessTelemetry2 = xml.CreateElement("Button10_BrightnessTelemetry2");
                System.Xml.XmlElement XButton10RedTelemetry3 = xml.CreateElement("Button10_RedTelemetry3");
                System.Xml.XmlElement XButton10GreenTelemetry3 = xml.CreateElement("Button10_GreenTelemetry3");
                System.Xml.XmlElement XButton10BlueTelemetry3 = xml.CreateElement("Button10_BlueTelemetry3");
                System.Xml.XmlElement XButton10BrightnessTelemetry3 = xml.CreateElement("Button10_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Wheel_Bite_Active_RedRevLed = xml.CreateElement("Button10_RedRevLed");
                System.Xml.XmlElement Xold_Wheel_Bite_Active_Enough_GreenRevLed = xml.CreateElement("Button10_GreenRevLed");
                System.Xml.XmlElement Xold_Wheel_Bite_Inactive_BlueRevLed = xml.CreateElement("Button10_BlueRevLed");
                System.Xml.XmlElement Xold_Wheel_Bite_Inactive_BrightnessRevLed = xml.CreateElement("Button10_BrightnessRevLed");

                // Button11's elements. The Led_Team_Color variables hold Button11's Normal and
                // RevLed values.
                System.Xml.XmlElement Xold_Led_Team_Color_Red = xml.CreateElement("Button11_RedNormal");
                System.Xml.XmlElement Xold_Led_Team_Color_Green = xml.CreateElement("Button11_GreenNormal");
                System.Xml.XmlElement Xold_Led_Team_Color_Blue = xml.CreateElement("Button11_BlueNormal");
                System.Xml.XmlElement Xold_Led_Team_Color_Brightness = xml.CreateElement("Button11_BrightnessNormal");
                System.Xml.XmlElement XButton11RedTelemetry1 = xml.CreateElement("Button11_RedTelemetry1");
                System.Xml.XmlElement XButton11GreenTelemetry1 = xml.CreateElement("Button11_GreenTelemetry1");
                System.Xml.XmlElement XButton11BlueTelemetry1 = xml.CreateElement("Button11_BlueTelemetry1");
                System.Xml.XmlElement XButton11BrightnessTelemetry1 = xml.CreateElement("Button11_BrightnessTelemetry1");
                System.Xml.XmlElement XButton11RedTelemetry2 = xml.CreateElement("Button11_RedTelemetry2");
                System.Xml.XmlElement XButton11GreenTelemetry2 = xml.CreateElement("Button11_GreenTelemetry2");
                System.Xml.XmlElement XButton11BlueTelemetry2 = xml.CreateElement("Button11_BlueTelemetry2");
                System.Xml.XmlElement XButton11BrightnessTelemetry2 = xml.CreateElement("Button11_BrightnessTelemetry2");
                System.Xml.XmlElement XButton11RedTelemetry3 = xml.CreateElement("Button11_RedTelemetry3");
                System.Xml.XmlElement XButton11GreenTelemetry3 = xml.CreateElement("Button11_GreenTelemetry3");
                System.Xml.XmlElement XButton11BlueTelemetry3 = xml.CreateElement("Button11_BlueTelemetry3");
                System.Xml.XmlElement XButton11BrightnessTelemetry3 = xml.CreateElement("Button11_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Led_Team_Color_RedRevLed = xml.CreateElement("Button11_RedRevLed");
                System.Xml.XmlElement Xold_Led_Team_Color_GreenRevLed = xml.CreateElement("Button11_GreenRevLed");
                System.Xml.XmlElement Xold_Led_Team_Color_BlueRevLed = xml.CreateElement("Button11_BlueRevLed");
                System.Xml.XmlElement Xold_Led_Team_Color_BrightnessRevLed = xml.CreateElement("Button11_BrightnessRevLed");

                
                // Button12, the last of the twelve. The Tcs_Intervention_RGB variables hold its
                // Normal and RevLed values.
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_Red = xml.CreateElement("Button12_RedNormal");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_Green = xml.CreateElement("Button12_GreenNormal");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_Blue = xml.CreateElement("Button12_BlueNormal");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_Brightness = xml.CreateElement("Button12_BrightnessNormal");
                System.Xml.XmlElement XButton12RedTelemetry1 = xml.CreateElement("Button12_RedTelemetry1");
                System.Xml.XmlElement XButton12GreenTelemetry1 = xml.CreateElement("Button12_GreenTelemetry1");
                System.Xml.XmlElement XButton12BlueTelemetry1 = xml.CreateElement("Button12_BlueTelemetry1");
                System.Xml.XmlElement XButton12BrightnessTelemetry1 = xml.CreateElement("Button12_BrightnessTelemetry1");
                System.Xml.XmlElement XButton12RedTelemetry2 = xml.CreateElement("Button12_RedTelemetry2");
                System.Xml.XmlElement XButton12GreenTelemetry2 = xml.CreateElement("Button12_GreenTelemetry2");
                System.Xml.XmlElement XButton12BlueTelemetry2 = xml.CreateElement("Button12_BlueTelemetry2");
                System.Xml.XmlElement XButton12BrightnessTelemetry2 = xml.CreateElement("Button12_BrightnessTelemetry2");
                System.Xml.XmlElement XButton12RedTelemetry3 = xml.CreateElement("Button12_RedTelemetry3");
                System.Xml.XmlElement XButton12GreenTelemetry3 = xml.CreateElement("Button12_GreenTelemetry3");
                System.Xml.XmlElement XButton12BlueTelemetry3 = xml.CreateElement("Button12_BlueTelemetry3");
                System.Xml.XmlElement XButton12BrightnessTelemetry3 = xml.CreateElement("Button12_BrightnessTelemetry3");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_RedRevLed = xml.CreateElement("Button12_RedRevLed");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_GreenRevLed = xml.CreateElement("Button12_GreenRevLed");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_BlueRevLed = xml.CreateElement("Button12_BlueRevLed");
                System.Xml.XmlElement Xold_Tcs_Intervention_RGB_BrightnessRevLed = xml.CreateElement("Button12_BrightnessRevLed");

                // Attributes For all 12 Buttons in Telemtry mode
                System.Xml.XmlAttribute Attribute1;
                // Attribute1 is a variable that is reassigned to a fresh XmlAttribute inside each
                // button's block below. It is always named Telemetry1 with value "0" and ends up
                // only on RedTelemetry1 elements.
                Attribute1 = xml.CreateAttribute("Telemetry1");
                Attribute1.Value = "0";

                System.Xml.XmlAttribute Attribute2;
                // Attribute2 and Attribute3 follow the same scheme, named Telemetry2 and
                // Telemetry3 and placed on RedTelemetry2 and RedTelemetry3 elements, always with
                // value "0".
                Attribute2 = xml.CreateAttribute("Telemetry2");
                Attribute2.Value = "0";

                System.Xml.XmlAttribute Attribute3;
                Attribute3 = xml.CreateAttribute("Telemetry3");
                Attribute3.Value = "0";


                // RPMRaw, always "0", is placed on each button's RedRevLed element.
                System.Xml.XmlAttribute AttributeRPMRaw;
                AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                AttributeRPMRaw.Value = "0";


                // RPMPercentage, always "0", is placed on each button's GreenRevLed element.
                System.Xml.XmlAttribute AttributeRPMPercentage;
                AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                AttributeRPMPercentage.Value = "0";

                // RevLedEnabled, always "0", is placed on each button's BlueRevLed element.
                // BrightnessRevLed receives no attribute.
                System.Xml.XmlAttribute AttributeRevLedEnabled;
                AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                AttributeRevLedEnabled.Value = "0";



                // Design of Buttons 1
                Xold_Rpm_Led_Enabled.InnerText = "15";
                // Together with the Red line above, Button1's Normal colour is Red 15, Green 15,
                // Blue 15, with brightness 12 on the next line. InnerText replaces any content
                // with a single text node, and the strings are written exactly as given, with no
                // number or culture formatting.
                Xold_Rpm_Led_Blink.InnerText = "15";
                Xold_Rpm_Led_Blink_Color.InnerText = "15";
                Xold_Rpm_Led_Blink_Color_Brightness.InnerText = "12";
                // Every Telemetry value, brightness included, is "0" for all twelve buttons. Only
                // the Normal and RevLed groups get a nonzero brightness (12).
                XButton1RedTelemetry1.InnerText = "0";
                XButton1GreenTelemetry1.InnerText = "0";
                XButton1BlueTelemetry1.InnerText = "0";
                XButton1BrightnessTelemetry1.InnerText = "0";
                // A new attribute object is created for each element because an XmlAttribute can
                // belong to only one element at a time. Reusing one instance would not leave a
                // copy on every button.
                Attribute1 = xml.CreateAttribute("Telemetry1"); // Telemetry 1
                Attribute1.Value = "0";                         // is fix

                // Only the Red element of each telemetry group carries the group's attribute; the
                // Green, Blue and Brightness siblings have text only.
                XButton1RedTelemetry1.Attributes.Append(Attribute1);
                Xold_Rpm_Led_Color_TCS_Active.InnerText = "0";
                XButton1GreenTelemetry2.InnerText = "0";
                XButton1BlueTelemetry2.InnerText = "0";
                XButton1BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2"); // Telemetry 2
                Attribute2.Value = "0";                         // is fix
                // For Button1 the Telemetry2 attribute goes on Xold_Rpm_Led_Color_TCS_Active,
                // which is the element Button1_RedTelemetry2, so it matches the placement on every
                // other button.
                Xold_Rpm_Led_Color_TCS_Active.Attributes.Append(Attribute2);

                Xold_Rpm_Led_Color_TCS_Inactive.InnerText = "0";
                XButton1GreenTelemetry3.InnerText = "0";
                XButton1BlueTelemetry3.InnerText = "0";
                XButton1BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3"); // Telemetry 3
                Attribute3.Value = "0";                         // is fix
                // Likewise Xold_Rpm_Led_Color_TCS_Inactive is Button1_RedTelemetry3, so Telemetry3
                // lands on the Red element as it does for the other buttons.
                Xold_Rpm_Led_Color_TCS_Inactive.Attributes.Append(Attribute3);

                // The RevLed colour channels for Button1 are all "0". Every button in this method
                // gets the same RevLed defaults: Red, Green and Blue 0 and brightness 12.
                Xold_Rpm_Led_Color_RevLed.InnerText = "0";
                Xold_Rpm_Led_Color_GearIndic.InnerText = "0";
                Xold_Rpm_Led_Color_White.InnerText = "0";
                // Brightness 12 matches the Normal brightness of every button, so Normal and
                // RevLed share one default level while the telemetry groups stay at 0.
                Xold_Rpm_Led_Color_Brightness.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    // The RPM-related attributes are split across three elements of the RevLed
                    // group rather than grouped on one: RPMRaw goes on Red, RPMPercentage on
                    // Green, and RevLedEnabled on Blue.
                    Xold_Rpm_Led_Color_RevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    // Fresh attribute again for the Green RevLed element. Each of the three RPM
                    // attributes is created once per button, giving 36 across the twelve buttons.
                    Xold_Rpm_Led_Color_GearIndic.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    // After this, Button1 carries six attributes in total: Telemetry1, Telemetry2
                    // and Telemetry3 on its three Red telemetry elements and the three RPM
                    // attributes on its RevLed elements.
                    Xold_Rpm_Led_Color_White.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 2
                Xold_Advanced_Rpm_Red.InnerText = "7";
                // Button2's Normal colour is Red 7, Green 15, Blue 0, brightness 12. It is the
                // only button with a value other than 0, 4 or 15 in a colour channel.
                Xold_Advanced_Rpm_Green.InnerText = "15";
                Xold_Advanced_Rpm_Blue.InnerText = "0";
                Xold_Advanced_Rpm_Brightness.InnerText = "12";
                XButton2RedTelemetry1.InnerText = "0";
                XButton2GreenTelemetry1.InnerText = "0";
                XButton2BlueTelemetry1.InnerText = "0";
                XButton2BrightnessTelemetry1.InnerText = "0";
                // From Button2 onward the telemetry variables all follow the XButtonNRedTelemetryK
                // naming, so each attribute is appended to the element of the same name.
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1
                Attribute1.Value = "0";                                 // is fix
                XButton2RedTelemetry1.Attributes.Append(Attribute1);
                XButton2RedTelemetry2.InnerText = "0";
                XButton2GreenTelemetry2.InnerText = "0";
                XButton2BlueTelemetry2.InnerText = "0";
                XButton2BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2"); // Telemetry 2
                Attribute2.Value = "0";                         // is fix
                XButton2RedTelemetry2.Attributes.Append(Attribute2);

                XButton2RedTelemetry3.InnerText = "0";
                XButton2GreenTelemetry3.InnerText = "0";
                XButton2BlueTelemetry3.InnerText = "0";
                XButton2BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3"); // Telemetry 3
                Attribute3.Value = "0";                         // is fix
                XButton2RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Advanced_Rpm_RedRevLed.InnerText = "0";
                Xold_Advanced_Rpm_GreenRevLed.InnerText = "0";
                Xold_Advanced_Rpm_BlueRevLed.InnerText = "0";
                Xold_Advanced_Rpm_BrightnessRevLed.InnerText = "12";
                    // Button2's RevLed attributes follow the same Red, Green, Blue placement as
                    // Button1, through the Xold_Advanced_Rpm RevLed variables.
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Advanced_Rpm_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Advanced_Rpm_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Advanced_Rpm_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 3
                Xold_Multi_Rpm_Led_Enabled.InnerText = "15";
                // Button3's Normal colour works out as Red 15, Green 0, Blue 0, brightness 12.
                Xold_Multi_Rpm_Led_Blink.InnerText = "0";
                Xold_Multi_Rpm_Led_Blink_Color.InnerText = "0";
                Xold_Multi_Rpm_Led_Blink_Color_Brightness.InnerText = "12";
                XButton3RedTelemetry1.InnerText = "0";
                XButton3GreenTelemetry1.InnerText = "0";
                XButton3BlueTelemetry1.InnerText = "0";
                XButton3BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1"); // Telemetry 1
                Attribute1.Value = "0";                         // is fix
                XButton3RedTelemetry1.Attributes.Append(Attribute1);
                XButton3RedTelemetry2.InnerText = "0";
                XButton3GreenTelemetry2.InnerText = "0";
                XButton3BlueTelemetry2.InnerText = "0";
                XButton3BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2"); // Telemetry 2
                Attribute2.Value = "0";                         // is fix
                XButton3RedTelemetry2.Attributes.Append(Attribute2);
                XButton3RedTelemetry3.InnerText = "0";
                XButton3GreenTelemetry3.InnerText = "0";
                XButton3BlueTelemetry3.InnerText = "0";
                XButton3BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3"); // Telemetry 3
                Attribute3.Value = "0";                         // is fix
                XButton3RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Multi_Rpm_Led_Color_RevLed.InnerText = "0";
                Xold_Multi_Rpm_Led_Color_GearIndic.InnerText = "0";
                Xold_Multi_Rpm_Led_Color_White.InnerText = "0";
                Xold_Multi_Rpm_Led_Color_Brightness.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Multi_Rpm_Led_Color_RevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Multi_Rpm_Led_Color_GearIndic.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Multi_Rpm_Led_Color_White.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 4
                Xold_Elect_Rpm_Red_Byte1.InnerText = "0";
                // Button4's Normal colour is Red 0 from the line above, then Green 15, Blue 0,
                // brightness 12.
                Xold_Elect_Rpm_Green_Byte2.InnerText = "15";
                Xold_Elect_Rpm_Blue_Byte3.InnerText = "0";
                Xold_Elect_Rpm_Brightness_Byte4.InnerText = "12";
                XButton4RedTelemetry1.InnerText = "0";
                XButton4GreenTelemetry1.InnerText = "0";
                XButton4BlueTelemetry1.InnerText = "0";
                XButton4BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");     // Telemetry 1
                Attribute1.Value = "0";                             // is fix
                XButton4RedTelemetry1.Attributes.Append(Attribute1);
                XButton4RedTelemetry2.InnerText = "0";
                XButton4GreenTelemetry2.InnerText = "0";
                XButton4BlueTelemetry2.InnerText = "0";
                XButton4BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2"); // Telemetry 2
                Attribute2.Value = "0";                         // is fix
                XButton4RedTelemetry2.Attributes.Append(Attribute2);
                XButton4RedTelemetry3.InnerText = "0";
                XButton4GreenTelemetry3.InnerText = "0";
                XButton4BlueTelemetry3.InnerText = "0";
                XButton4BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3"); // Telemetry 3
                Attribute3.Value = "0";                         // is fix
                XButton4RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Elect_Rpm_RedRevLed_Byte5.InnerText = "0";
                Xold_Elect_Rpm_GreenRevLed_Byte6.InnerText = "0";
                Xold_Elect_Rpm_BlueRevLed_Byte7.InnerText = "0";
                Xold_Elect_Rpm_BrightnessRevLed_Byte8.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Elect_Rpm_RedRevLed_Byte5.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Elect_Rpm_GreenRevLed_Byte6.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Elect_Rpm_BlueRevLed_Byte7.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 5
                Xold_Advanced_Elect_Rpm_Red_Byte1.InnerText = "15";
                // Button5's Normal colour is Red 15, Green 15, Blue 0, brightness 12.
                Xold_Advanced_Elect_Rpm_Green_Byte2.InnerText = "15";
                Xold_Advanced_Elect_Rpm_Blue_Byte3.InnerText = "0";
                Xold_Advanced_Elect_Rpm_Brightness_Byte4.InnerText = "12";
                XButton5RedTelemetry1.InnerText = "0";
                XButton5GreenTelemetry1.InnerText = "0";
                XButton5BlueTelemetry1.InnerText = "0";
                XButton5BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");             // Telemetry 1
                Attribute1.Value = "0";                                     // is fix
                XButton5RedTelemetry1.Attributes.Append(Attribute1);
                XButton5RedTelemetry2.InnerText = "0";
                XButton5GreenTelemetry2.InnerText = "0";
                XButton5BlueTelemetry2.InnerText = "0";
                XButton5BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");             // Telemetry 2
                Attribute2.Value = "0";                                     // is fix
                XButton5RedTelemetry2.Attributes.Append(Attribute2);
                XButton5RedTelemetry3.InnerText = "0";
                XButton5GreenTelemetry3.InnerText = "0";
                XButton5BlueTelemetry3.InnerText = "0";
                XButton5BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");             // Telemetry 3
                Attribute3.Value = "0";                                     // is fix
                XButton5RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Advanced_Elect_Rpm_RedRevLed_Byte5.InnerText = "0";
                Xold_Advanced_Elect_Rpm_GreenRevLed_Byte6.InnerText = "0";
                Xold_Advanced_Elect_Rpm_BlueRevLed_Byte7.InnerText = "0";
                Xold_Advanced_Elect_Rpm_BrightnessRevLed_Byte8.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Advanced_Elect_Rpm_RedRevLed_Byte5.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Advanced_Elect_Rpm_GreenRevLed_Byte6.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Advanced_Elect_Rpm_BlueRevLed_Byte7.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 6
                Xold_Blindspot_Red.InnerText = "0";
                // Button6's Normal colour is Red 0, Green 15, Blue 15, brightness 12.
                Xold_Blindspot_Green.InnerText = "15";
                Xold_Blindspot_Blue.InnerText = "15";
                Xold_Blindspot_Brightness.InnerText = "12";
                XButton6RedTelemetry1.InnerText = "0";
                XButton6GreenTelemetry1.InnerText = "0";
                XButton6BlueTelemetry1.InnerText = "0";
                XButton6BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1      
                Attribute1.Value = "0";                                 // is fix
                XButton6RedTelemetry1.Attributes.Append(Attribute1);
                XButton6RedTelemetry2.InnerText = "0";
                XButton6GreenTelemetry2.InnerText = "0";
                XButton6BlueTelemetry2.InnerText = "0";
                XButton6BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");     // Telemetry 2    
                Attribute2.Value = "0";                             // is fix
                XButton6RedTelemetry2.Attributes.Append(Attribute2);
                XButton6RedTelemetry3.InnerText = "0";
                XButton6GreenTelemetry3.InnerText = "0";
                XButton6BlueTelemetry3.InnerText = "0";
                XButton6BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");     // Telemetry 3      
                Attribute3.Value = "0";                             // is fix
                XButton6RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Blindspot_RedRevLed.InnerText = "0";
                Xold_Blindspot_GreenRevLed.InnerText = "0";
                Xold_Blindspot_BlueRevLed.InnerText = "0";
                Xold_Blindspot_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Blindspot_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Blindspot_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Blindspot_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 7
                Xold_Status_Colour_AbsTCS_Red.InnerText = "0";
                // Button7's Normal colour is Red 0, Green 0, Blue 15, brightness 12.
                Xold_Status_Colour_AbsTCS_Green.InnerText = "0";
                Xold_Status_Colour_AbsTCS_Blue.InnerText = "15";
                Xold_Status_Colour_AbsTCS_Brightness.InnerText = "12";
                XButton7RedTelemetry1.InnerText = "0";
                XButton7GreenTelemetry1.InnerText = "0";
                XButton7BlueTelemetry1.InnerText = "0";
                XButton7BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");     // Telemetry 1
                Attribute1.Value = "0";                             // is fix
                XButton7RedTelemetry1.Attributes.Append(Attribute1);
                XButton7RedTelemetry2.InnerText = "0";
                XButton7GreenTelemetry2.InnerText = "0";
                XButton7BlueTelemetry2.InnerText = "0";
                XButton7BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");     // Telemetry 2
                Attribute2.Value = "0";                             // is fix
                XButton7RedTelemetry2.Attributes.Append(Attribute2);
                XButton7RedTelemetry3.InnerText = "0";
                XButton7GreenTelemetry3.InnerText = "0";
                XButton7BlueTelemetry3.InnerText = "0";
                XButton7BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");     // Telemetry 3
                Attribute3.Value = "0";                             // is fix
                XButton7RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Status_Colour_AbsTCS_RedRevLed.InnerText = "0";
                Xold_Status_Colour_AbsTCS_GreenRevLed.InnerText = "0";
                Xold_Status_Colour_AbsTCS_BlueRevLed.InnerText = "0";
                Xold_Status_Colour_AbsTCS_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Status_Colour_AbsTCS_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Status_Colour_AbsTCS_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Status_Colour_AbsTCS_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 8
                Xold_Gearbox_Neutral_Colour_Red.InnerText = "15";
                // Button8's Normal colour is Red 15, Green 15, Blue 15, brightness 12, the same as
                // Button1 and Button12.
                Xold_Gearbox_Neutral_Colour_Green.InnerText = "15";
                Xold_Gearbox_Neutral_Colour_Blue.InnerText = "15";
                Xold_Gearbox_Neutral_Colour_Brightness.InnerText = "12";
                XButton8RedTelemetry1.InnerText = "0";
                XButton8GreenTelemetry1.InnerText = "0";
                XButton8BlueTelemetry1.InnerText = "0";
                XButton8BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1
                Attribute1.Value = "0";                                 // is fix
                XButton8RedTelemetry1.Attributes.Append(Attribute1);
                XButton8RedTelemetry2.InnerText = "0";
                XButton8GreenTelemetry2.InnerText = "0";
                XButton8BlueTelemetry2.InnerText = "0";
                XButton8BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");         // Telemetry 2
                Attribute2.Value = "0";                                 // is fix
                XButton8RedTelemetry2.Attributes.Append(Attribute2);
                XButton8RedTelemetry3.InnerText = "0";
                XButton8GreenTelemetry3.InnerText = "0";
                XButton8BlueTelemetry3.InnerText = "0";
                XButton8BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");         // Telemetry 3
                Attribute3.Value = "0";                                 // is fix
                XButton8RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Gearbox_Neutral_Colour_RedRevLed.InnerText = "0";
                Xold_Gearbox_Neutral_Colour_GreenRevLed.InnerText = "0";
                Xold_Gearbox_Neutral_Colour_BlueRevLed.InnerText = "0";
                Xold_Gearbox_Neutral_Colour_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Gearbox_Neutral_Colour_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Gearbox_Neutral_Colour_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Gearbox_Neutral_Colour_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);

                // Design of Buttons 9
                Xold_Shiftlight_Blink_Colour_Red.InnerText = "0";
                // Button9's Normal colour is Red 0, Green 15, Blue 0, brightness 12, the same
                // values as Button4.
                Xold_Shiftlight_Blink_Colour_Green.InnerText = "15";
                Xold_Shiftlight_Blink_Colour_Blue.InnerText = "0";
                Xold_Shiftlight_Blink_Colour_Brightness.InnerText = "12";
                XButton9RedTelemetry1.InnerText = "0";
                XButton9GreenTelemetry1.InnerText = "0";
                XButton9BlueTelemetry1.InnerText = "0";
                XButton9BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1
                Attribute1.Value = "0";                                 // is fix
                XButton9RedTelemetry1.Attributes.Append(Attribute1);
                XButton9RedTelemetry2.InnerText = "0";
                XButton9GreenTelemetry2.InnerText = "0";
                XButton9BlueTelemetry2.InnerText = "0";
                XButton9BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");         // Telemetry 2
                Attribute2.Value = "0";                                 // is fix
                XButton9RedTelemetry2.Attributes.Append(Attribute2);
                XButton9RedTelemetry3.InnerText = "0";
                XButton9GreenTelemetry3.InnerText = "0";
                XButton9BlueTelemetry3.InnerText = "0";
                XButton9BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");         // Telemetry 3
                Attribute3.Value = "0";                                 // is fix
                XButton9RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Shiftlight_Blink_Colour_RedRevLed.InnerText = "0";
                Xold_Shiftlight_Blink_Colour_GreenRevLed.InnerText = "0";
                Xold_Shiftlight_Blink_Colour_BlueRevLed.InnerText = "0";
                Xold_Shiftlight_Blink_Colour_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Shiftlight_Blink_Colour_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Shiftlight_Blink_Colour_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Shiftlight_Blink_Colour_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 10
                Xold_Wheel_Bite_Active.InnerText = "4";
                // Button10's Normal colour is 4 on each of Red, Green and Blue, with brightness
                // 12. The Wheel_Bite variable names do not change that these are the plain Red,
                // Green and Blue Normal elements.
                Xold_Wheel_Bite_Active_Enough.InnerText = "4";
                Xold_Wheel_Bite_Inactive.InnerText = "4";
                Xold_Colour_Wheel_Bite_Inactive_Brightness.InnerText = "12";
                XButton10RedTelemetry1.InnerText = "0";
                XButton10GreenTelemetry1.InnerText = "0";
                XButton10BlueTelemetry1.InnerText = "0";
                XButton10BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1
                Attribute1.Value = "0";                                 // is fix
                XButton10RedTelemetry1.Attributes.Append(Attribute1);
                XButton10RedTelemetry2.InnerText = "0";
                XButton10GreenTelemetry2.InnerText = "0";
                XButton10BlueTelemetry2.InnerText = "0";
                XButton10BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");         // Telemetry 2
                Attribute2.Value = "0";                                 // is fix
                XButton10RedTelemetry2.Attributes.Append(Attribute2);
                XButton10RedTelemetry3.InnerText = "0";
                XButton10GreenTelemetry3.InnerText = "0";
                XButton10BlueTelemetry3.InnerText = "0";
                XButton10BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");         // Telemetry 3
                Attribute3.Value = "0";                                 // is fix
                XButton10RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Wheel_Bite_Active_RedRevLed.InnerText = "0";
                Xold_Wheel_Bite_Active_Enough_GreenRevLed.InnerText = "0";
                Xold_Wheel_Bite_Inactive_BlueRevLed.InnerText = "0";
                Xold_Wheel_Bite_Inactive_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Wheel_Bite_Active_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Wheel_Bite_Active_Enough_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Wheel_Bite_Inactive_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 11
                Xold_Led_Team_Color_Red.InnerText = "15";
                // Button11's Normal colour is Red 15, Green 0, Blue 15, brightness 12.
                Xold_Led_Team_Color_Green.InnerText = "0";
                Xold_Led_Team_Color_Blue.InnerText = "15";
                Xold_Led_Team_Color_Brightness.InnerText = "12";
                XButton11RedTelemetry1.InnerText = "0";
                XButton11GreenTelemetry1.InnerText = "0";
                XButton11BlueTelemetry1.InnerText = "0";
                XButton11BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");         // Telemetry 1
                Attribute1.Value = "0";                                 // is fix
                XButton11RedTelemetry1.Attributes.Append(Attribute1);
                XButton11RedTelemetry2.InnerText = "0";
                XButton11GreenTelemetry2.InnerText = "0";
                XButton11BlueTelemetry2.InnerText = "0";
                XButton11BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");         // Telemetry 2
                Attribute2.Value = "0";                                 // is fix
                XButton11RedTelemetry2.Attributes.Append(Attribute2);
                XButton11RedTelemetry3.InnerText = "0";
                XButton11GreenTelemetry3.InnerText = "0";
                XButton11BlueTelemetry3.InnerText = "0";
                XButton11BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");         // Telemetry 3
                Attribute3.Value = "0";                                 // is fix
                XButton11RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Led_Team_Color_RedRevLed.InnerText = "0";
                Xold_Led_Team_Color_GreenRevLed.InnerText = "0";
                Xold_Led_Team_Color_BlueRevLed.InnerText = "0";
                Xold_Led_Team_Color_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Led_Team_Color_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Led_Team_Color_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Led_Team_Color_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // Design of Buttons 12
                Xold_Tcs_Intervention_RGB_Red.InnerText = "15";
                // Button12's Normal colour is Red 15, Green 15, Blue 15, brightness 12.
                Xold_Tcs_Intervention_RGB_Green.InnerText = "15";
                Xold_Tcs_Intervention_RGB_Blue.InnerText = "15";
                Xold_Tcs_Intervention_RGB_Brightness.InnerText = "12";
                XButton12RedTelemetry1.InnerText = "0";
                XButton12GreenTelemetry1.InnerText = "0";
                XButton12BlueTelemetry1.InnerText = "0";
                XButton12BrightnessTelemetry1.InnerText = "0";
                Attribute1 = xml.CreateAttribute("Telemetry1");     // Telemetry 1
                Attribute1.Value = "0";                             // is fix
                // The final Telemetry1 attribute. After Button12, the method has attached 36
                // Telemetry attributes and 36 RPM attributes across all buttons.
                XButton12RedTelemetry1.Attributes.Append(Attribute1);                
                XButton12RedTelemetry2.InnerText = "0";
                XButton12GreenTelemetry2.InnerText = "0";
                XButton12BlueTelemetry2.InnerText = "0";
                XButton12BrightnessTelemetry2.InnerText = "0";
                Attribute2 = xml.CreateAttribute("Telemetry2");     // Telemetry 2
                Attribute2.Value = "0";                             // is fix
                XButton12RedTelemetry2.Attributes.Append(Attribute2);
                XButton12RedTelemetry3.InnerText = "0";
                XButton12GreenTelemetry3.InnerText = "0";
                XButton12BlueTelemetry3.InnerText = "0";
                XButton12BrightnessTelemetry3.InnerText = "0";
                Attribute3 = xml.CreateAttribute("Telemetry3");     // Telemetry 3
                Attribute3.Value = "0";                             // is fix
                XButton12RedTelemetry3.Attributes.Append(Attribute3);

                Xold_Tcs_Intervention_RGB_RedRevLed.InnerText = "0";
                Xold_Tcs_Intervention_RGB_GreenRevLed.InnerText = "0";
                Xold_Tcs_Intervention_RGB_BlueRevLed.InnerText = "0";
                Xold_Tcs_Intervention_RGB_BrightnessRevLed.InnerText = "12";
                    AttributeRPMRaw = xml.CreateAttribute("RPMRaw");
                    AttributeRPMRaw.Value = "0";
                    Xold_Tcs_Intervention_RGB_RedRevLed.Attributes.Append(AttributeRPMRaw);
                    AttributeRPMPercentage = xml.CreateAttribute("RPMPercentage");
                    AttributeRPMPercentage.Value = "0";
                    Xold_Tcs_Intervention_RGB_GreenRevLed.Attributes.Append(AttributeRPMPercentage);
                    AttributeRevLedEnabled = xml.CreateAttribute("RevLedEnabled");
                    AttributeRevLedEnabled.Value = "0";
                    Xold_Tcs_Intervention_RGB_BlueRevLed.Attributes.Append(AttributeRevLedEnabled);


                // New items
                System.Xml.XmlElement XEnabled = xml.CreateElement("Enabled");
                // These eight elements sit after the 240 button elements in the same
                // LedBacklightButtons parent. Boolean-looking values are written as the literal
                // strings "True" and "False".
                XEnabled.InnerText = "True";
                // The variable XSupportCheck holds an element named BaseRGBCapable, and that name
                // is what appears in the file.
                System.Xml.XmlElement XSupportCheck = xml.CreateElement("BaseRGBCapable");
                XSupportCheck.InnerText = "True";
                // RpmSliderFlash and RpmSliderRawFlash both start at "0".
                System.Xml.XmlElement XSliderFlash = xml.CreateElement("RpmSliderFlash");
                XSliderFlash.InnerText = "0";
                System.Xml.XmlElement XSliderRawFlash = xml.CreateElement("RpmSliderRawFlash");
                XSliderRawFlash.InnerText = "0";
                // XSliderRawMax holds RpmSliderRawRpmMax with "20000". Together with
                // RpmSliderRawRpmMin at "0", the stored range runs from 0 up to 20000, minimum
                // below maximum.
                System.Xml.XmlElement XSliderRawMax = xml.CreateElement("RpmSliderRawRpmMax");
                XSliderRawMax.InnerText = "20000";
                // The minimum of the raw range is "0", so the flash values above also start at the
                // bottom of that range.
                System.Xml.XmlElement XSliderRawMin = xml.CreateElement("RpmSliderRawRpmMin");
                XSliderRawMin.InnerText = "0";
                // Of the two RPM switches, RPMEnabled is written as "False" and RPMRawEnabled as
                // "True".
                System.Xml.XmlElement XRPMEnabled = xml.CreateElement("RPMEnabled");
                XRPMEnabled.InnerText = "False";
                // RPMRawEnabled is "True", so the raw-range elements above are the ones paired
                // with an enabled flag in the defaults.
                System.Xml.XmlElement XRpmRawEnabled = xml.CreateElement("RPMRawEnabled");
                XRpmRawEnabled.InnerText = "True";

                // Create new element and append all elements to the new element
                System.Xml.XmlElement XsettingsBacklight_Text = xml.CreateElement("LedBacklightButtons");
                // Children are serialized in the order of these AppendChild calls: for each
                // button, Normal, then Telemetry1, 2 and 3, then RevLed, each as Red, Green, Blue,
                // Brightness. An element whose value is set above but is never appended here never
                // reaches the file. Appending the same node twice moves it rather than copying it.
                // Nothing checks for an existing LedBacklightButtons, so a file that already has
                // one gains a second block.
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Enabled);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Blink);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Blink_Color);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Blink_Color_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton1RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton1GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton1BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton1BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_TCS_Active);
                XsettingsBacklight_Text.AppendChild(XButton1GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton1BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton1BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_TCS_Inactive);
                XsettingsBacklight_Text.AppendChild(XButton1GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton1BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton1BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_RevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_GearIndic);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_White);
                XsettingsBacklight_Text.AppendChild(Xold_Rpm_Led_Color_Brightness);

                // Button2's twenty elements, in the same group and channel order as Button1.
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton2RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton2GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton2BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton2BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton2RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton2GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton2BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton2BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton2RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton2GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton2BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton2BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Rpm_BrightnessRevLed);

                // Button3's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Enabled);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Blink);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Blink_Color);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Blink_Color_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton3RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton3GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton3BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton3BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton3RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton3GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton3BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton3BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton3RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton3GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton3BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton3BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Color_RevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Color_GearIndic);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Color_White);
                XsettingsBacklight_Text.AppendChild(Xold_Multi_Rpm_Led_Color_Brightness);

                // Button4's twenty elements; the Byte-suffixed variables still follow the Normal,
                // Telemetry1 to 3, RevLed order.
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_Red_Byte1);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_Green_Byte2);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_Blue_Byte3);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_Brightness_Byte4);
                XsettingsBacklight_Text.AppendChild(XButton4RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton4GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton4BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton4BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton4RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton4GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton4BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton4BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton4RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton4GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton4BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton4BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_RedRevLed_Byte5);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_GreenRevLed_Byte6);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_BlueRevLed_Byte7);
                XsettingsBacklight_Text.AppendChild(Xold_Elect_Rpm_BrightnessRevLed_Byte8);

                // Button5's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_Red_Byte1);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_Green_Byte2);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_Blue_Byte3);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_Brightness_Byte4);
                XsettingsBacklight_Text.AppendChild(XButton5RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton5GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton5BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton5BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton5RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton5GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton5BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton5BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton5RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton5GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton5BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton5BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_RedRevLed_Byte5);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_GreenRevLed_Byte6);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_BlueRevLed_Byte7);
                XsettingsBacklight_Text.AppendChild(Xold_Advanced_Elect_Rpm_BrightnessRevLed_Byte8);

                // Button6's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton6RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton6GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton6BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton6BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton6RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton6GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton6BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton6BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton6RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton6GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton6BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton6BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Blindspot_BrightnessRevLed);

                // Button7's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton7RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton7GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton7BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton7BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton7RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton7GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton7BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton7BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton7RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton7GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton7BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton7BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Status_Colour_AbsTCS_BrightnessRevLed);

                // Button8's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton8RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton8GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton8BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton8BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton8RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton8GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton8BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton8BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton8RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton8GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton8BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton8BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Gearbox_Neutral_Colour_BrightnessRevLed);

                // Button9's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton9RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton9GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton9BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton9BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton9RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton9GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton9BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton9BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton9RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton9GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton9BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton9BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Shiftlight_Blink_Colour_BrightnessRevLed);

                // Button10's twenty elements, appended in the same order despite the irregular
                // variable names.
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Active);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Active_Enough);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Inactive);
                XsettingsBacklight_Text.AppendChild(Xold_Colour_Wheel_Bite_Inactive_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton10RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton10GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton10BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton10BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton10RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton10GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton10BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton10BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton10RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton10GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton10BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton10BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Active_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Active_Enough_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Inactive_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Wheel_Bite_Inactive_BrightnessRevLed);

                // Button11's twenty elements, appended in the same order.
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton11RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton11GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton11BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton11BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton11RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton11GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton11BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton11BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton11RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton11GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton11BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton11BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Led_Team_Color_BrightnessRevLed);


                // Button12's twenty elements complete the 240 button entries.
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_Red);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_Green);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_Blue);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_Brightness);
                XsettingsBacklight_Text.AppendChild(XButton12RedTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton12GreenTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton12BlueTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton12BrightnessTelemetry1);
                XsettingsBacklight_Text.AppendChild(XButton12RedTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton12GreenTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton12BlueTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton12BrightnessTelemetry2);
                XsettingsBacklight_Text.AppendChild(XButton12RedTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton12GreenTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton12BlueTelemetry3);
                XsettingsBacklight_Text.AppendChild(XButton12BrightnessTelemetry3);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_RedRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_GreenRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_BlueRevLed);
                XsettingsBacklight_Text.AppendChild(Xold_Tcs_Intervention_RGB_BrightnessRevLed);

                // The eight general settings follow the button entries, bringing
                // LedBacklightButtons to 248 children. The new block then becomes the last child
                // of Settings, after every element the file already had, and the document is saved
                // over the original path.
                XsettingsBacklight_Text.AppendChild(XEnabled);
                XsettingsBacklight_Text.AppendChild(XSupportCheck);
                XsettingsBacklight_Text.AppendChild(XSliderFlash);
                XsettingsBacklight_Text.AppendChild(XSliderRawFlash);
                XsettingsBacklight_Text.AppendChild(XSliderRawMax);
                XsettingsBacklight_Text.AppendChild(XSliderRawMin);
                XsettingsBacklight_Text.AppendChild(XRPMEnabled);
                XsettingsBacklight_Text.AppendChild(XRpmRawEnabled);

                //Change File for saving.
                Xsettings.AppendChild(XsettingsBacklight_Text);


                //save Changes
                xml.Save(File);
                // Reached only after Save has returned, so "2.1" means the new Version attribute
                // and the LedBacklightButtons block were written to the same path that was read.
                return "2.1";
            }
            catch (Exception)
            {
                // Any exception, whether from loading, the missing Settings root, or saving, ends
                // here. Its details are discarded and the caller only sees "0". When the failure
                // happens before Save, the file on disk is unchanged.
                return "0";
            }

        }        
    }
}
