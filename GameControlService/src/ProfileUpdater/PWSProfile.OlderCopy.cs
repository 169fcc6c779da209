/*
 * Migrates a saved settings XML profile, one step at a time, from an older format version up to
 * the running program's version. Update compares the stored and current version numbers and, while
 * the profile is older, calls the single step method keyed to the stored version. Each step loads
 * the file, resets the root Version attribute, rewrites the elements that changed and saves the
 * file. It then returns the version string it produced, or "0" on any exception. Update calls
 * itself with that string, so steps run as a chain until the versions match or a step fails, and
 * the file on disk is the only state passed between steps.
 */
using System;
using System.Globalization;
using System.Xml;

namespace ProfileUpdater
{
    /// <summary>
    /// This class contains the necessary functions to load the data from profile files of different basis settings program versions into the memory for use in the main program 
    ///   If a version change is necessary for additional features, the corresponding new update function be called from within the Update funcion
    /// </summary>
    public static partial class PWSProfile
    {
        /// <summary>
        /// This function must be extended for each new version
        /// </summary>
        /// <param name="File">string containing the filename with the last stored WSettings</param>
        /// <param name="Version">string with the version of the stored profile</param>
        /// <param name="CurrentVersionUsed">string with the actual version</param>
        /// <returns>int returning the success of the execution</returns>
        public static int Update(string File, string Version, string CurrentVersionUsed)
        {
            // Both versions are parsed as decimals with the invariant culture, so "1.2" reads as
            // 1.2 on any locale. A null string gives 0, while text that is not a number throws
            // FormatException out of Update, because nothing here catches it.
            decimal PrevVersion = Convert.ToDecimal(Version, System.Globalization.CultureInfo.InvariantCulture);
            decimal CurrVersion = Convert.ToDecimal(CurrentVersionUsed, System.Globalization.CultureInfo.InvariantCulture);

            // No Update needed
            if (Version == "2.2")
                return 0;

            // Result codes: 0 when the profile ends at the current version or a special case stops
            // early, -1 when a version is 0 or has no matching step, and 1 when the stored profile
            // is newer than the program. Only a stored version other than "2.2" gets here; "2.2"
            // returns 0 above whatever the current version is.
            int ret;
            // Update needed 
            ret = -1;
            // Equals
            if (Version == CurrentVersionUsed)
            {
                // Compared as strings, so no parsing result is involved when both texts are
                // identical.
                ret = 0;
            }
            else if (PrevVersion == 0)
            {
                // Also reached on the recursive call after a failed step, because every step
                // returns "0" on an exception, and this turns that failure into -1 for the caller.
                ret = -1;
            }
            else if (PrevVersion > CurrVersion)
            {
                // should never happen, use a newer config tool...
                ret = 1;
            }
            else if (PrevVersion < CurrVersion)
            {
                // Update needed 
                string NewVersion = "0";
                // Decimal case labels match by value, so a stored "2.0" parses to 2.0M and takes
                // the 2M case. For example, stored "1.0" with current "2.0" runs 1.0 to 1.2, then
                // 1.2 to 1.3, then 1.3 to 2.0, and the next call sees equal strings and returns 0.
                // Each step's return value picks the next case, so a label must equal the version
                // its step reads.
                switch (PrevVersion)
                {
                    // Versions 1.0 and 1.1 both go straight to 1.2 through different steps, and
                    // neither passes through a 1.1 case afterwards.
                    case 1.0M:
                        NewVersion = UpdateFrom1_0To1_2(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 1.1M:
                        NewVersion = UpdateFrom1_1To1_2(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 1.2M:
                        NewVersion = UpdateFrom1_2To1_3(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 1.3M:
                        NewVersion = UpdateFrom1_3To2_0(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 2M:
                        NewVersion = UpdateFrom2_0To2_1(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 2.1M:
                        NewVersion = UpdateFrom2_1To3_0(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3M:
                        NewVersion = UpdateFrom3_0To3_1(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.1M:
                        NewVersion = UpdateFrom3_1To3_2(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.2M:
                        NewVersion = UpdateFrom3_2To3_3(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.3M:
                        NewVersion = UpdateFrom3_3To3_4(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.4M:
                        NewVersion = UpdateFrom3_4To3_5(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.5M:
                        NewVersion = UpdateFrom3_5To3_6(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.6M:
                        NewVersion = UpdateFrom3_6To3_7(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.7M:
                        NewVersion = UpdateFrom3_7To3_8(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.8M:
                        NewVersion = UpdateFrom3_8To3_9(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 3.9M:
                        NewVersion = UpdateFrom3_9To4_0(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4M:
                        // Workaround. Recommended config saved at wrong place over wrong profile file, revert whole update in case of problem
                        if (File.Contains("Recommended FFB Settings"))
                            return 0;
                        // Any other 4.0 profile continues through the chain. A path containing the
                        // text checked above returns 0 instead, so that file stays at 4.0 and the
                        // caller sees success.
                        NewVersion = UpdateFrom4_0To4_1(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.1M:
                        NewVersion = UpdateFrom4_1To4_2(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.2M:
                        NewVersion = UpdateFrom4_2To4_3(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.3M:
                        NewVersion = UpdateFrom4_3To4_4(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.4M:
                        NewVersion = UpdateFrom4_4To4_5(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.5M:
                        NewVersion = UpdateFrom4_5To4_6(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.6M:
                        NewVersion = UpdateFrom4_6To4_7(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.7M:
                        NewVersion = UpdateFrom4_7To4_8(File); 
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.8M:
                        NewVersion = UpdateFrom4_8To4_9(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    case 4.9M:
                        NewVersion = UpdateFrom4_9To5_0(File);
                        ret = Update(File, NewVersion, CurrentVersionUsed);
                        break;
                    // An older stored version with no case here leaves ret at -1 and the file
                    // unchanged; 0.5 is one example.
                    default:
                        break;
                }
            }
            // ret comes from the deepest recursive call, so the caller sees the outcome of the
            // last step that ran, not of the first.
            return ret;
        }

        /// <summary>
        /// Update from Version 1.0 to 1.2
        /// </summary>
        /// <param name="File">string containing the filename with the last stored WSettings</param>
        /// <returns>string returning the success of the execution as new profile version</returns>
        private static string UpdateFrom1_0To1_2(string File)
        {
            // All edits are made on an in-memory document and the file is saved only at the end.
            // Any exception therefore leaves the file as it was and returns "0", which stops the
            // chain in Update. A missing Settings root, Device attribute or LIN element each cause
            // one.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                // On the document, this path matches only a root element named Settings. With any
                // other root name the result is null and the next line throws, so the step returns
                // "0".
                XmlNode settings_node = doc.SelectSingleNode("Settings");

                // Add attribute version with new version number
                settings_node.Attributes.RemoveAll();
                // Every root attribute was removed on the line before, so Version becomes the only
                // attribute on Settings.
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.2";
                settings_node.Attributes.Append(attr);

                // Convert Device with missing BaseType
                XmlNode device_node = settings_node.SelectSingleNode("Device");
                // BaseType stays "0" for any Base value that is not in the table below.
                string BaseType = "0";
                // The old names Base, Rim and Pedal, plus BME, are read before the attributes are
                // cleared. If any of the four is missing, the indexer yields null, the Value
                // access throws and the step fails.
                string WheelType = device_node.Attributes["Base"].Value.ToString();
                string SWType = device_node.Attributes["Rim"].Value.ToString();
                string PedalType = device_node.Attributes["Pedal"].Value.ToString();
                string BME = device_node.Attributes["BME"].Value.ToString();
                // Maps the old Base value to a BaseType code: Base "13" gives BaseType "2", and
                // Base "17" gives "10". The Base value itself is kept unchanged as WheelType.
                switch (WheelType)
                {
                    case "10":
                        BaseType = "1";
                        break;
                    case "11":
                        BaseType = "3";
                        break;
                    case "12":
                        BaseType = "5";
                        break;
                    case "13":
                        BaseType = "2";
                        break;
                    case "14":
                        BaseType = "6";
                        break;
                    case "15":
                        BaseType = "8";
                        break;
                    case "16":
                        BaseType = "7";
                        break;
                    case "17":
                        BaseType = "10";
                        break;
                    default:
                        break;
                }

                // Device is rebuilt from scratch with the new names in a fixed order, so any
                // Device attribute other than these five is dropped.
                device_node.Attributes.RemoveAll();
                attr = null;
                attr = doc.CreateAttribute("BaseType");
                attr.Value = BaseType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("WheelType");
                attr.Value = WheelType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("SWType");
                attr.Value = SWType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("PedalType");
                attr.Value = PedalType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("BME");
                attr.Value = BME;
                device_node.Attributes.Append(attr);

                // Rename TuningMenu LIN to FFS
                XmlNode CurFw_tuning_node = settings_node.SelectSingleNode("TuningMenu");
                // TuningMenu is optional. When it is present, it must contain LIN, or RemoveChild
                // gets null, throws and the step returns "0".
                if (CurFw_tuning_node != null)
                {
                    XmlNode CurFw_FFB_Strength = CurFw_tuning_node.SelectSingleNode("LIN");
                    string CurFw_LIN = CurFw_FFB_Strength.InnerText.ToString();
                    CurFw_tuning_node.RemoveChild(CurFw_FFB_Strength);
                    // FFS is appended, so it ends up as the last child of TuningMenu rather than
                    // where LIN was. The text moves across unchanged.
                    XmlElement CurFw_FFS = doc.CreateElement("FFS");
                    CurFw_FFS.InnerText = CurFw_LIN;
                    CurFw_tuning_node.AppendChild(CurFw_FFS);
                }

                // Add RpmSliderRawX tags with default values under RevLedRaw and RevLedRawBase
                XmlElement RpmSR1 = doc.CreateElement("RpmSliderRaw1");
                // Thirteen slider elements are created here; none is attached to the document
                // until it is appended to RevLedRaw below.
                XmlElement RpmSR2 = doc.CreateElement("RpmSliderRaw2");
                XmlElement RpmSR3 = doc.CreateElement("RpmSliderRaw3");
                XmlElement RpmSR4 = doc.CreateElement("RpmSliderRaw4");
                XmlElement RpmSR5 = doc.CreateElement("RpmSliderRaw5");
                XmlElement RpmSR6 = doc.CreateElement("RpmSliderRaw6");
                XmlElement RpmSR7 = doc.CreateElement("RpmSliderRaw7");
                XmlElement RpmSR8 = doc.CreateElement("RpmSliderRaw8");
                XmlElement RpmSR9 = doc.CreateElement("RpmSliderRaw9");
                XmlElement RpmSRF = doc.CreateElement("RpmSliderRawFlash");
                XmlElement RpmSRRMN = doc.CreateElement("RpmSliderRawRpmMin");
                XmlElement RpmSRRMX = doc.CreateElement("RpmSliderRawRpmMax");
                XmlElement RpmSRFI = doc.CreateElement("RpmSliderRawFlashIntervall");
                // The nine slider thresholds rise in steps of 200, from 6500 to 8100. The flash
                // value 8200 sits just above the last one, and all of them lie inside the 1000 to
                // 20000 range written as RpmMin and RpmMax.
                RpmSR1.InnerText = "6500";
                RpmSR2.InnerText = "6700";
                RpmSR3.InnerText = "6900";
                RpmSR4.InnerText = "7100";
                RpmSR5.InnerText = "7300";
                RpmSR6.InnerText = "7500";
                RpmSR7.InnerText = "7700";
                RpmSR8.InnerText = "7900";
                RpmSR9.InnerText = "8100";
                RpmSRF.InnerText = "8200";
                RpmSRRMN.InnerText = "1000";
                RpmSRRMX.InnerText = "20000";
                RpmSRFI.InnerText = "200";

                // Add Rpm tag with Disabled attribute
                XmlElement RpmSRRpm = doc.CreateElement("Rpm");
                // The Rpm text is a fixed default written as is. Disabled is stored as the string
                // "False", not as a boolean.
                RpmSRRpm.InnerText = "18321838899";
                XmlAttribute attr_Disabled = null;
                attr_Disabled = doc.CreateAttribute("Disabled");
                attr_Disabled.Value = "False";
                RpmSRRpm.Attributes.Append(attr_Disabled);

                // Children go in a fixed order: the nine sliders, then flash, min, max and
                // interval, with Rpm last.
                XmlElement CurFw_rio_rcw_node = doc.CreateElement("RevLedRaw");
                CurFw_rio_rcw_node.AppendChild(RpmSR1);
                CurFw_rio_rcw_node.AppendChild(RpmSR2);
                CurFw_rio_rcw_node.AppendChild(RpmSR3);
                CurFw_rio_rcw_node.AppendChild(RpmSR4);
                CurFw_rio_rcw_node.AppendChild(RpmSR5);
                CurFw_rio_rcw_node.AppendChild(RpmSR6);
                CurFw_rio_rcw_node.AppendChild(RpmSR7);
                CurFw_rio_rcw_node.AppendChild(RpmSR8);
                CurFw_rio_rcw_node.AppendChild(RpmSR9);
                CurFw_rio_rcw_node.AppendChild(RpmSRF);
                CurFw_rio_rcw_node.AppendChild(RpmSRRMN);
                CurFw_rio_rcw_node.AppendChild(RpmSRRMX);
                CurFw_rio_rcw_node.AppendChild(RpmSRFI);
                CurFw_rio_rcw_node.AppendChild(RpmSRRpm);

                XmlElement CurFw_rio_rcw_base_node = doc.CreateElement("RevLedRawBase");
                // Each child is deep-cloned because an XmlNode can have only one parent. Appending
                // the original would move it out of RevLedRaw and change the ChildNodes list while
                // the loop walks it. RevLedRawBase therefore starts as an exact copy of RevLedRaw,
                // including Rpm and its Disabled attribute.
                foreach (XmlNode RpmSRChild in CurFw_rio_rcw_node.ChildNodes)
                    CurFw_rio_rcw_base_node.AppendChild(RpmSRChild.CloneNode(true));

                // Both new sections become the last two children of Settings, RevLedRaw first.
                settings_node.AppendChild(CurFw_rio_rcw_node);
                settings_node.AppendChild(CurFw_rio_rcw_base_node);

                // Save overwrites the source file in place. The returned "1.2" then selects the
                // 1.2 case when Update calls itself.
                doc.Save(File);
            }
            catch (Exception) { return "0"; }

            return "1.2";
        }

        /// <summary>
        /// Update from Version 1.1 to 1.2
        /// </summary>
        /// <param name="File">string containing the filename with the last stored WSettings</param>
        /// <returns>string returning the success of the execution as new profile version</returns>
        private static string UpdateFrom1_1To1_2(string File)
        {
            // Makes the same Device conversion and LIN rename as the 1.0 step. Instead of adding
            // RevLedRaw sections, it only rewrites flash intervals of "99" to "0" in whichever
            // RevLed sections exist.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                XmlNode settings_node = doc.SelectSingleNode("Settings");

                // Add attribute version with new version number
                settings_node.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.2";
                settings_node.Attributes.Append(attr);

                // Convert Device with missing BaseType
                XmlNode device_node = settings_node.SelectSingleNode("Device");
                // Any Device attribute that is not read here is lost when the attributes are
                // cleared below.
                string BaseType = "0";
                string WheelType = device_node.Attributes["Base"].Value.ToString();
                string SWType = device_node.Attributes["Rim"].Value.ToString();
                string PedalType = device_node.Attributes["Pedal"].Value.ToString();
                string BME = device_node.Attributes["BME"].Value.ToString();
                // Uses the same table as UpdateFrom1_0To1_2, so Base "11" gives BaseType "3" and
                // unknown values keep "0".
                switch (WheelType)
                {
                    case "10":
                        BaseType = "1";
                        break;
                    case "11":
                        BaseType = "3";
                        break;
                    case "12":
                        BaseType = "5";
                        break;
                    case "13":
                        BaseType = "2";
                        break;
                    case "14":
                        BaseType = "6";
                        break;
                    case "15":
                        BaseType = "8";
                        break;
                    case "16":
                        BaseType = "7";
                        break;
                    case "17":
                        BaseType = "10";
                        break;
                    default:
                        break;
                }

                device_node.Attributes.RemoveAll();
                attr = null;
                attr = doc.CreateAttribute("BaseType");
                attr.Value = BaseType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("WheelType");
                attr.Value = WheelType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("SWType");
                attr.Value = SWType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("PedalType");
                attr.Value = PedalType;
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("BME");
                attr.Value = BME;
                device_node.Attributes.Append(attr);

                // Update RevLed nodes with RpmSliderFlashIntervall containing 99, replace 99 with 0
                XmlNode rcw_node = settings_node.SelectSingleNode("RevLed");
                // Each section is optional. When a section is present, its interval element must
                // exist, or the null child throws and the step returns "0". Only the exact text
                // "99" changes; "099" or " 99" are left as they are.
                if (rcw_node != null)
                {
                    XmlNode rcw_RCWFI = rcw_node.SelectSingleNode("RpmSliderFlashIntervall");
                    if (rcw_RCWFI.InnerText.ToString() == "99")
                        rcw_RCWFI.InnerText = "0";
                }

                // Update RevLedRaw nodes with RpmSliderRawFlashIntervall containing 99, replace 99 with 0
                XmlNode rcw_raw_node = settings_node.SelectSingleNode("RevLedRaw");
                // The Raw sections use the element name RpmSliderRawFlashIntervall, while RevLed
                // and RevLedBase use RpmSliderFlashIntervall.
                if (rcw_raw_node != null)
                {
                    XmlNode rcw_raw_RCWRAWFI = rcw_raw_node.SelectSingleNode("RpmSliderRawFlashIntervall");
                    if (rcw_raw_RCWRAWFI.InnerText.ToString() == "99")
                        rcw_raw_RCWRAWFI.InnerText = "0";
                }

                // Update RevLedBase nodes with RpmSliderFlashIntervall containing 99, replace 99 with 0
                XmlNode rcw_base_node = settings_node.SelectSingleNode("RevLedBase");
                // This check is the same as the one for RevLed, applied to the base copy of that
                // section.
                if (rcw_base_node != null)
                {
                    XmlNode rcw_base_RCWFI = rcw_base_node.SelectSingleNode("RpmSliderFlashIntervall");
                    if (rcw_base_RCWFI.InnerText.ToString() == "99")
                        rcw_base_RCWFI.InnerText = "0";
                }

                // Update RevLedRawBase nodes with RpmSliderRawFlashIntervall containing 99, replace 99 with 0
                XmlNode rcw_raw_base_node = settings_node.SelectSingleNode("RevLedRawBase");
                // This check is the same as the one for RevLedRaw, applied to its base copy.
                if (rcw_raw_base_node != null)
                {
                    XmlNode rcw_raw_base_RCWRAWFI = rcw_raw_base_node.SelectSingleNode("RpmSliderRawFlashIntervall");
                    if (rcw_raw_base_RCWRAWFI.InnerText.ToString() == "99")
                        rcw_raw_base_RCWRAWFI.InnerText = "0";
                }

                // Rename TuningMenu LIN to FFS
                XmlNode CurFw_tuning_node = settings_node.SelectSingleNode("TuningMenu");
                // LIN must exist whenever TuningMenu does, just as in the 1.0 step.
                if (CurFw_tuning_node != null)
                {
                    XmlNode CurFw_FFB_Strength = CurFw_tuning_node.SelectSingleNode("LIN");
                    string CurFw_LIN = CurFw_FFB_Strength.InnerText.ToString();
                    CurFw_tuning_node.RemoveChild(CurFw_FFB_Strength);
                    XmlElement CurFw_FFS = doc.CreateElement("FFS");
                    CurFw_FFS.InnerText = CurFw_LIN;
                    CurFw_tuning_node.AppendChild(CurFw_FFS);
                }

                // Nothing is written unless every edit above succeeded.
                doc.Save(File);
            }
            catch (Exception) { return "0"; }

            return "1.2";
        }

        /// <summary>
        /// Update from Version 1.2 to 1.3
        /// </summary>
        /// <param name="File">string containing the filename with the last stored WSettings</param>
        /// <returns>string returning the success of the execution as new profile version</returns>
        private static string UpdateFrom1_2To1_3(string File)
        {
            // Expects the Device attribute names written by the 1.2 steps. If any of them is
            // missing, the step fails and returns "0".
            try
            {
                XmlDocument doc = new();
                doc.Load(File);

                XmlNode settings_node = doc.SelectSingleNode("Settings");

                // Add attribute version with new version number
                settings_node.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.3";
                settings_node.Attributes.Append(attr);

                // Rewrite device attributes and add APM
                XmlNode device_node = settings_node.SelectSingleNode("Device");
                // Each value is read from the existing attribute before Append runs. Appending an
                // attribute whose name is already present replaces the old one and places the new
                // one last. Values stay the same, and these five end up in this order after any
                // other Device attributes.
                attr = doc.CreateAttribute("BaseType");
                attr.Value = device_node.Attributes["BaseType"].Value.ToString();
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("WheelType");
                attr.Value = device_node.Attributes["WheelType"].Value.ToString();
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("SWType");
                attr.Value = device_node.Attributes["SWType"].Value.ToString();
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("PedalType");
                attr.Value = device_node.Attributes["PedalType"].Value.ToString();
                device_node.Attributes.Append(attr);
                attr = doc.CreateAttribute("BME");
                attr.Value = device_node.Attributes["BME"].Value.ToString();
                device_node.Attributes.Append(attr);
                // APM is set to "False", overwriting any APM value already present.
                attr = doc.CreateAttribute("APM");
                attr.Value = "False";
                device_node.Attributes.Append(attr);
 
                // Only the version bump and the APM attribute change the file's content; the other
                // attributes are only reordered.
                doc.Save(File);
            }
            catch (Exception) { return "0"; }

            return "1.3";
        }

        /// <summary>
        /// Update from Version 1.3 to 2.0
        /// </summary>
        /// <param name="File">string containing the filename with the last stored WSettings</param>
        /// <returns>string returning the success of the execution as new profile version</returns>
        private static string UpdateFrom1_3To2_0(string File)
        {
            // Changes only TuningMenu values and the root version; Device is left as it is.
            try
            {
                XmlDocument doc = new();
                doc.Load(File);

                XmlNode settings_node = doc.SelectSingleNode("Settings");

                // Add attribute version with new version number
                settings_node.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "2.0";
                settings_node.Attributes.Append(attr);

                // Convert TuningMenu values
                XmlNode CurFw_tuning_node = settings_node.SelectSingleNode("TuningMenu");
                // TuningMenu is optional. When it is present, both FFS and MPS must exist, or a
                // null access throws and the step returns "0".
                if (CurFw_tuning_node != null)
                {
                    // invert the FF slider
                    XmlNode CurFw_FFB_Slider = CurFw_tuning_node.SelectSingleNode("FFS");
                    // Only "1" becomes "0". Every other text, including "0" or an empty value,
                    // becomes "1".
                    CurFw_FFB_Slider.InnerText = CurFw_FFB_Slider.InnerText.ToString() == "1" ? "0" : "1";
                    // remap the MPS values
                    XmlNode CurFw_FFB_Filter = CurFw_tuning_node.SelectSingleNode("MPS");
                    // The else-if chain applies at most one mapping, so "0" becomes "3" and is not
                    // then turned into "1". The full mapping is 0 to 3, 1 to 0 and 3 to 1, and "2"
                    // or any other value is kept.
                    if (CurFw_FFB_Filter.InnerText.ToString() == "0") { CurFw_FFB_Filter.InnerText = "3"; }
                    else if (CurFw_FFB_Filter.InnerText.ToString() == "1") { CurFw_FFB_Filter.InnerText = "0"; }
                    else if (CurFw_FFB_Filter.InnerText.ToString() == "3") { CurFw_FFB_Filter.InnerText = "1"; }
                }

                // Both TuningMenu edits are saved together, or neither is if an exception occurred
                // above.
                doc.Save(File);
            }
            catch (Exception) { return "0"; }

            // "2.0" parses to 2.0M in Update, which matches the 2M case and continues the chain.
            return "2.0";
        }
    }

}
