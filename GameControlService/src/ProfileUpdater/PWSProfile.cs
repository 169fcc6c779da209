/*
 * Brings a saved settings profile up to the current format by rewriting the XML file in place, one
 * version step at a time. Update compares the file's version with the current one and calls the
 * matching step method. Each step loads the file, edits the root Settings element and its Device,
 * TuningMenu and rev-light children, saves it, and returns the version it wrote, or "0" on any
 * exception. Update then calls itself with that returned version, so a profile several versions
 * behind moves through every step in order until it matches the current version or the chain
 * stops.
 */
using System;
using System.Xml;
using Microsoft.Win32;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        /// <summary>
        /// Returns 0 when the profile is already current or the chain reaches the current version,
        /// 1 when the file is newer than supported, and -1 when the version is zero, has no step,
        /// or a step failed. Example with current "2.1" and a file at "1.3": UpdateFrom1_3To2_0
        /// returns "2.0", the next call parses 2.0 and runs UpdateFrom2_0To2_1, and the call after
        /// that returns 0.
        /// </summary>
        public static int Update(string File, string Version, string CurrentVersionUsed)
        {
            // Parsing uses the invariant culture so "1.2" reads as one point two whatever the
            // machine locale; text that is not a number throws here and leaves this method, while
            // a null string converts to 0.
            decimal FileVersion = Convert.ToDecimal(Version, System.Globalization.CultureInfo.InvariantCulture);
            decimal CurrentVersion = Convert.ToDecimal(CurrentVersionUsed, System.Globalization.CultureInfo.InvariantCulture);

            // A "2.2" profile is reported as current before any comparison and is never migrated.
            if (Version == "2.2")
                return 0;
            // Stays -1 for any older version that matches none of the branches below, so such
            // files are left untouched and reported as unknown.
            int res = -1;
            string NewVersionInDoc;
            // This test compares the strings as text, while the branches below compare parsed
            // decimal values.
            if (Version == CurrentVersionUsed)
            {
                res = 0;
            }
            else if (FileVersion == 0M)
            {
                //unknown version
                res = -1;
            }
            else if (FileVersion > CurrentVersion)
            {
                res = 1;
            }
            else if (FileVersion < CurrentVersion)
            {
                // Every branch below overwrites this value, so it only holds "0" when no step is
                // run.
                NewVersionInDoc = "0";
                // Decimal equality ignores trailing zeros, so "1", "1.0" and "1.00" all select
                // this branch, just as "2.0" selects the FileVersion == 2 branch.
                if (FileVersion == 1M)
                {
                    NewVersionInDoc = UpdateFrom1_0To1_2(File);
                    // When a step fails it returns "0", which makes this recursive call take the
                    // zero-version branch and return -1; the file keeps whatever the earlier,
                    // successful steps saved.
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 1.1M)
                {
                    NewVersionInDoc = UpdateFrom1_1To1_2(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 1.2M)
                {
                    NewVersionInDoc = UpdateFrom1_2To1_3(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 1.3M)
                {
                    NewVersionInDoc = UpdateFrom1_3To2_0(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 2)
                {
                    NewVersionInDoc = UpdateFrom2_0To2_1(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 2.1M)
                {
                    NewVersionInDoc = UpdateFrom2_1To3_0(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3)
                {
                    NewVersionInDoc = UpdateFrom3_0To3_1(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.1M)
                {
                    NewVersionInDoc = UpdateFrom3_1To3_2(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.2M)
                {
                    NewVersionInDoc = UpdateFrom3_2To3_3(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.3M)
                {
                    NewVersionInDoc = UpdateFrom3_3To3_4(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.4M)
                {
                    NewVersionInDoc = UpdateFrom3_4To3_5(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.5M)
                {
                    NewVersionInDoc = UpdateFrom3_5To3_6(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.6M)
                {
                    NewVersionInDoc = UpdateFrom3_6To3_7(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.7M)
                {
                    NewVersionInDoc = UpdateFrom3_7To3_8(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.8M)
                {
                    NewVersionInDoc = UpdateFrom3_8To3_9(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 3.9M)
                {
                    NewVersionInDoc = UpdateFrom3_9To4_0(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4)
                {
                    // The check is made on the file path text; a path containing this phrase stops
                    // at version 4 and is reported as current without being changed.
                    if(File.Contains("Recommended FFB Settings"))
                        return 0;
                    NewVersionInDoc = UpdateFrom4_0To4_1(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.1M)
                {
                    NewVersionInDoc = UpdateFrom4_1To4_2(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.2M)
                {
                    NewVersionInDoc = UpdateFrom4_2To4_3(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.3M)
                {
                    NewVersionInDoc = UpdateFrom4_3To4_4(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.4M)
                {
                    NewVersionInDoc = UpdateFrom4_4To4_5(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.5M)
                {
                    NewVersionInDoc = UpdateFrom4_5To4_6(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.6M)
                {
                    NewVersionInDoc = UpdateFrom4_6To4_7(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.7M)
                {
                    NewVersionInDoc = UpdateFrom4_7To4_8(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.8M)
                {
                    NewVersionInDoc = UpdateFrom4_8To4_9(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }
                else if (FileVersion == 4.9M)
                {
                    NewVersionInDoc = UpdateFrom4_9To5_0(File);
                    res = Update(File, NewVersionInDoc, CurrentVersionUsed);
                }


            }
            // The value comes from the deepest recursive call, so the outer call reports the
            // outcome of the whole chain.
            return res;
        }

        /// <summary>
        /// Handles version 1.0 profiles and takes them straight to 1.2; it returns "1.2" on success
        /// or "0" if any step throws, in which case nothing is saved.
        /// </summary>
        private static string UpdateFrom1_0To1_2(string File)
        {
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                XmlNode Settings = doc.SelectSingleNode("Settings");
                // Every attribute on the root is dropped, so Version ends up as the root's only
                // attribute.
                Settings.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.2";
                Settings.Attributes.Append(attr);

                XmlNode Device = Settings.SelectSingleNode("Device");
                string baseType = "0";
                // These lookups throw if Device or any of the four attributes is missing, and the
                // catch below turns that into "0".
                string wheelType = Device.Attributes["Base"].Value.ToString();
                string swType = Device.Attributes["Rim"].Value.ToString();
                string pedalType = Device.Attributes["Pedal"].Value.ToString();
                string bme = Device.Attributes["BME"].Value.ToString();
                // The old Base code is kept as WheelType and mapped to a BaseType code; for
                // example "12" gives BaseType "5", and any code outside 10 to 17 leaves BaseType
                // at "0".
                if (wheelType == "10")
                    baseType = "1";
                else if (wheelType == "11")
                    baseType = "3";
                else if (wheelType == "12")
                    baseType = "5";
                else if (wheelType == "13")
                    baseType = "2";
                else if (wheelType == "14")
                    baseType = "6";
                else if (wheelType == "15")
                    baseType = "8";
                else if (wheelType == "16")
                    baseType = "7";
                else if (wheelType == "17")
                    baseType = "10";
                // The old attribute values were read into locals above, so they survive this
                // removal and are written back under the new names Base to WheelType and Rim to
                // SWType, with PedalType and BME.
                Device.Attributes.RemoveAll();

                XmlAttribute el = null;
                el = doc.CreateAttribute("BaseType");
                el.Value = baseType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("WheelType");
                el.Value = wheelType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("SWType");
                el.Value = swType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("PedalType");
                el.Value = pedalType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("BME");
                el.Value = bme;
                Device.Attributes.Append(el);

                // The LIN entry is renamed to FFS with its text kept, and the new element goes to
                // the end of TuningMenu; if TuningMenu has no LIN, reading its InnerText throws
                // and the step returns "0".
                XmlNode FFB = Settings.SelectSingleNode("TuningMenu");
                if (FFB != null)
                {
                    XmlNode InprocessSetting = FFB.SelectSingleNode("LIN");

                    string ExValue = InprocessSetting.InnerText.ToString();
                    FFB.RemoveChild(InprocessSetting);
                    XmlElement inpro = doc.CreateElement("FFS");
                    inpro.InnerText = ExValue;
                    FFB.AppendChild(inpro);
                }

                // Default rev-light thresholds rise in steps of 200 from 6500 to 8100, followed by
                // a flash value of 8200, a range of 1000 to 20000 and a flash interval of 200.
                XmlElement r1 = doc.CreateElement("RpmSliderRaw1"); r1.InnerText = "6500";
                XmlElement r2 = doc.CreateElement("RpmSliderRaw2"); r2.InnerText = "6700";
                XmlElement r3 = doc.CreateElement("RpmSliderRaw3"); r3.InnerText = "6900";
                XmlElement r4 = doc.CreateElement("RpmSliderRaw4"); r4.InnerText = "7100";
                XmlElement r5 = doc.CreateElement("RpmSliderRaw5"); r5.InnerText = "7300";
                XmlElement r6 = doc.CreateElement("RpmSliderRaw6"); r6.InnerText = "7500";
                XmlElement r7 = doc.CreateElement("RpmSliderRaw7"); r7.InnerText = "7700";
                XmlElement r8 = doc.CreateElement("RpmSliderRaw8"); r8.InnerText = "7900";
                XmlElement r9 = doc.CreateElement("RpmSliderRaw9"); r9.InnerText = "8100";
                XmlElement rf = doc.CreateElement("RpmSliderRawFlash"); rf.InnerText = "8200";
                XmlElement rmin = doc.CreateElement("RpmSliderRawRpmMin"); rmin.InnerText = "1000";
                XmlElement rmax = doc.CreateElement("RpmSliderRawRpmMax"); rmax.InnerText = "20000";
                XmlElement rfi = doc.CreateElement("RpmSliderRawFlashIntervall"); rfi.InnerText = "200";
                // This entry carries its text value unchanged and a Disabled attribute set to
                // "False".
                XmlElement revcol1 = doc.CreateElement("Rpm");
                revcol1.InnerText = "18321838899";
                XmlAttribute att = null;
                att = doc.CreateAttribute("Disabled");
                att.Value = "False";
                revcol1.Attributes.Append(att);


                XmlElement rl = doc.CreateElement("RevLedRaw");
                rl.AppendChild(r1); rl.AppendChild(r2); rl.AppendChild(r3);
                rl.AppendChild(r4); rl.AppendChild(r5); rl.AppendChild(r6);
                rl.AppendChild(r7); rl.AppendChild(r8); rl.AppendChild(r9);
                rl.AppendChild(rf); rl.AppendChild(rmin); rl.AppendChild(rmax);
                rl.AppendChild(rfi);
                rl.AppendChild(revcol1);

                XmlElement rlb = doc.CreateElement("RevLedRawBase");
                rlb.AppendChild(r1.CloneNode(true)); rlb.AppendChild(r2.CloneNode(true)); rlb.AppendChild(r3.CloneNode(true));
                rlb.AppendChild(r4.CloneNode(true)); rlb.AppendChild(r5.CloneNode(true)); rlb.AppendChild(r6.CloneNode(true));
                rlb.AppendChild(r7.CloneNode(true)); rlb.AppendChild(r8.CloneNode(true)); rlb.AppendChild(r9.CloneNode(true));
                rlb.AppendChild(rf.CloneNode(true)); rlb.AppendChild(rmin.CloneNode(true)); rlb.AppendChild(rmax.CloneNode(true));
                rlb.AppendChild(rfi.CloneNode(true));
                rlb.AppendChild(revcol1.CloneNode(true));

                // Both rev-light blocks are added after the existing children of the root Settings
                // element.
                Settings.AppendChild(rl);
                Settings.AppendChild(rlb);

                // Saving happens only after every edit has succeeded, so a failing step leaves the
                // file as it was.
                doc.Save(File);
            }
            catch (Exception oge)
            {
                // "0" is the failure marker that Update reads as an unknown version.
                return "0";
            }
            return "1.2";
        }

        /// <summary>
        /// Handles version 1.1 profiles and makes the same root, Device and TuningMenu changes as
        /// the 1.0 step, but it keeps existing rev-light blocks instead of adding defaults and only
        /// adjusts their flash interval.
        /// </summary>
        private static string UpdateFrom1_1To1_2(string File)
        {
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                XmlNode Settings = doc.SelectSingleNode("Settings");
                Settings.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.2";
                Settings.Attributes.Append(attr);

                XmlNode Device = Settings.SelectSingleNode("Device");
                string baseType = "0";
                string wheelType = Device.Attributes["Base"].Value.ToString();
                string swType = Device.Attributes["Rim"].Value.ToString();
                string pedalType = Device.Attributes["Pedal"].Value.ToString();
                string bme = Device.Attributes["BME"].Value.ToString();
                if (wheelType == "10")
                    baseType = "1";
                else if (wheelType == "11")
                    baseType = "3";
                else if (wheelType == "12")
                    baseType = "5";
                else if (wheelType == "13")
                    baseType = "2";
                else if (wheelType == "14")
                    baseType = "6";
                else if (wheelType == "15")
                    baseType = "8";
                else if (wheelType == "16")
                    baseType = "7";
                else if (wheelType == "17")
                    baseType = "10";
                Device.Attributes.RemoveAll();

                XmlAttribute el = null;
                el = doc.CreateAttribute("BaseType");
                el.Value = baseType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("WheelType");
                el.Value = wheelType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("SWType");
                el.Value = swType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("PedalType");
                el.Value = pedalType;
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("BME");
                el.Value = bme;
                Device.Attributes.Append(el);

                XmlNode RevLed = Settings.SelectSingleNode("RevLed");
                if (RevLed != null)
                {
                    XmlNode RevLedRpmSliderFlashIntervall = RevLed.SelectSingleNode("RpmSliderFlashIntervall");
                    // A flash interval of "99" becomes "0"; any other value is left as it is, and
                    // a block lacking this child throws and ends the step with "0".
                    if (RevLedRpmSliderFlashIntervall.InnerText.ToString() == "99")
                        RevLedRpmSliderFlashIntervall.InnerText = "0";
                }

                XmlNode RevLedRaw = Settings.SelectSingleNode("RevLedRaw");
                if (RevLedRaw != null)
                {
                    XmlNode RevLedRawRpmSliderFlashIntervall = RevLedRaw.SelectSingleNode("RpmSliderRawFlashIntervall");
                    if (RevLedRawRpmSliderFlashIntervall.InnerText.ToString() == "99")
                        RevLedRawRpmSliderFlashIntervall.InnerText = "0";
                }

                XmlNode RevLedBase = Settings.SelectSingleNode("RevLedBase");
                if (RevLedBase != null)
                {
                    XmlNode RevLedBaseRpmSliderFlashIntervall = RevLedBase.SelectSingleNode("RpmSliderFlashIntervall");
                    if (RevLedBaseRpmSliderFlashIntervall.InnerText.ToString() == "99")
                        RevLedBaseRpmSliderFlashIntervall.InnerText = "0";
                }

                XmlNode RevLedRawBase = Settings.SelectSingleNode("RevLedRawBase");
                if (RevLedRawBase != null)
                {
                    XmlNode RevLedRawBaseRpmSliderFlashIntervall = RevLedRawBase.SelectSingleNode("RpmSliderRawFlashIntervall");
                    if (RevLedRawBaseRpmSliderFlashIntervall.InnerText.ToString() == "99")
                        RevLedRawBaseRpmSliderFlashIntervall.InnerText = "0";
                }

                XmlNode FFB = Settings.SelectSingleNode("TuningMenu");
                if (FFB != null)
                {
                    XmlNode InprocessSetting = FFB.SelectSingleNode("LIN");

                    string ExValue = InprocessSetting.InnerText.ToString();
                    FFB.RemoveChild(InprocessSetting);
                    XmlElement inpro = doc.CreateElement("FFS");
                    inpro.InnerText = ExValue;
                    FFB.AppendChild(inpro);
                }

                doc.Save(File);
            }
            catch (Exception oge)
            {
                return "0";
            }
            return "1.2";
        }

        /// <summary>
        /// Moves a 1.2 profile to 1.3 by rewriting the root Version and adding an APM attribute to
        /// Device.
        /// </summary>
        private static string UpdateFrom1_2To1_3(string File)
        {
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                XmlNode Settings = doc.SelectSingleNode("Settings");
                Settings.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "1.3";
                Settings.Attributes.Append(attr);

                XmlNode Device = Settings.SelectSingleNode("Device");

                // Each value is read from the existing attribute before the new one is appended;
                // appending an attribute with a name already present replaces the old one, so
                // values stay the same and only their order changes.
                XmlAttribute el = null;
                el = doc.CreateAttribute("BaseType");
                el.Value = Device.Attributes["BaseType"].Value.ToString();
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("WheelType");
                el.Value = Device.Attributes["WheelType"].Value.ToString();
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("SWType");
                el.Value = Device.Attributes["SWType"].Value.ToString();
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("PedalType");
                el.Value = Device.Attributes["PedalType"].Value.ToString();
                Device.Attributes.Append(el);
                el = doc.CreateAttribute("BME");
                el.Value = Device.Attributes["BME"].Value.ToString();
                Device.Attributes.Append(el);
                // APM is new in 1.3 and always starts as "False".
                el = doc.CreateAttribute("APM");
                el.Value = "False";
                Device.Attributes.Append(el);

                doc.Save(File);
            }
            catch (Exception oge)
            {
                return "0";
            }
            return "1.3";
        }

        /// <summary>
        /// Moves a 1.3 profile to 2.0 by recoding two TuningMenu values; Device and the rev-light
        /// blocks are left as they are.
        /// </summary>
        private static string UpdateFrom1_3To2_0(string File)
        {
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(File);

                XmlNode Settings = doc.SelectSingleNode("Settings");
                Settings.Attributes.RemoveAll();
                XmlAttribute attr = null;
                attr = doc.CreateAttribute("Version");
                attr.Value = "2.0";
                Settings.Attributes.Append(attr);

                XmlNode tuningMenu = Settings.SelectSingleNode("TuningMenu");
                if (tuningMenu != null)
                {
                    XmlNode tuningMenuFFS = tuningMenu.SelectSingleNode("FFS");
                    // FFS flips between two codes: "1" becomes "0", and every other value,
                    // including empty text, becomes "1".
                    tuningMenuFFS.InnerText = (tuningMenuFFS.InnerText.ToString() == "1") ? "0" : "1";

                    XmlNode tuningMenuMPS = tuningMenu.SelectSingleNode("MPS");
                    // MPS is remapped with 0 to 3, 1 to 0 and 3 to 1, and any other value such as
                    // "2" is left unchanged; the else-if chain makes sure a value is remapped only
                    // once, because separate ifs would turn a "0" into "3" and then into "1".
                    if (tuningMenuMPS.InnerText.ToString() == "0")
                        tuningMenuMPS.InnerText = "3";
                    else if (tuningMenuMPS.InnerText.ToString() == "1")
                        tuningMenuMPS.InnerText = "0";
                    else if (tuningMenuMPS.InnerText.ToString() == "3")
                        tuningMenuMPS.InnerText = "1";
                }

                doc.Save(File);
            }
            catch (Exception oge)
            {
                // A missing TuningMenu is skipped, but a TuningMenu lacking FFS or MPS throws and
                // ends the step here with "0".
                return "0";
            }
            return "2.0";
        }





    }

}
