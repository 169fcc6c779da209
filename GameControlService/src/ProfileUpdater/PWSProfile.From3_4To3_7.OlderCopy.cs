/*
 * Upgrades a profile XML file in place across three format steps: 3.4 to 3.5, 3.5 to 3.6 and 3.6
 * to 3.7. Each step loads the file and rewrites the root so it keeps only a Version attribute,
 * plus IsRecommended when it was exactly "True". It then reshapes the content and saves to the
 * same path. The 3.5 step reads the ITM and ITM_BME sections into an ITMProfile through
 * GetITMBaseProfileFromDict and hands it to FeaturePropertyUtilXML to write, and the 3.7 step does
 * the same for TuningMenu using the typed Get...FromNode readers. The 3.6 step only deletes
 * obsolete sections, and each step returns its new version string, or "0" when anything throws.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GameControlService.Features;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {

        #region "ITM"


        /// <summary>
        /// Builds an ITMBaseProfile from a name-to-element map of one section's children. It is
        /// called for both the ITM and the ITM_BME section, so both are read with the same element
        /// names. All nodes are looked up first and then copied field by field, so when an entry is
        /// added the lookup list and the copy list must stay paired.
        /// </summary>
        public static ITMBaseProfile GetITMBaseProfileFromDict(Dictionary<string, XElement> Dict)
        {
            ITMBaseProfile profile = new ITMBaseProfile();

            XElement node01 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FR_C_TEMP");
            XElement node02 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_DRS_ZONE");
            XElement node03 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_BRAKE_BIAS");
            XElement node04 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_FUEL");
            XElement node05 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RL_C_TEMP");
            XElement node06 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FR_C_TEMP");
            XElement node07 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RR_C_TEMP");
            XElement node08 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RR_C_TEMP");
            XElement node09 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_ENGINE_MAPPING");
            XElement node10 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RL_C_TEMP");
            XElement node11 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FL_C_TEMP");
            XElement node12 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_LAP");
            XElement node13 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_DRS_ACTIVE");
            XElement node14 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_OIL_TEMP");
            XElement node15 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_ERS_LEVEL");
            XElement node16 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RR_C_TEMP");
            XElement node17 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FR_C_TEMP");
            XElement node18 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_TC_SETTING");
            XElement node19 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RL_C_TEMP");
            XElement node20 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_OIL_TEMP");
            XElement node21 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_ERS_LEVEL");
            XElement node22 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_BEST_LAP_TIME");
            XElement node23 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_DISPLAY_DURATION");
            XElement node24 = LegacyPropertyXMLHelper.GetNode(Dict, "PAGEIDX");
            XElement node25 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FL_C_TEMP");
            XElement node26 = LegacyPropertyXMLHelper.GetNode(Dict, "PAGE_ANALYSIS_IDX");
            XElement node27 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RR_C_TEMP");
            XElement node28 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_FUEL");
            XElement node29 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_POSITION");
            XElement node30 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_ABS_SETTING");
            XElement node31 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FR_C_TEMP");
            XElement node32 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FL_C_TEMP");
            XElement node33 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RL_C_TEMP");
            XElement node34 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FL_C_TEMP");
            XElement node35 = LegacyPropertyXMLHelper.GetNode(Dict, "PAGEIDX_FAV");

            SetValueFromNode(node01, ref profile.ShowLimitLowerFRTireTemp);
            SetValueFromNode(node02, ref profile.ShowDRSZoneChange);
            SetValueFromNode(node03, ref profile.ShowBrakeBiasChange);
            SetValueFromNode(node04, ref profile.ShowLimitFuel);
            SetValueFromNode(node05, ref profile.ShowLimitLowerRLTireTemp);
            SetValueFromNode(node06, ref profile.ShowLimitLowerFRTireTempThreshold);
            SetValueFromNode(node07, ref profile.ShowLimitUpperRRTireTemp);
            SetValueFromNode(node08, ref profile.ShowLimitUpperRRTireTempThreshold);
            SetValueFromNode(node09, ref profile.ShowEngineMappingChange);
            SetValueFromNode(node10, ref profile.ShowLimitUpperRLTireTemp);
            SetValueFromNode(node11, ref profile.ShowLimitUpperFLTireTempThreshold);
            SetValueFromNode(node12, ref profile.ShowLapChange);
            SetValueFromNode(node13, ref profile.ShowDRSActive);
            SetValueFromNode(node14, ref profile.ShowLimitUpperOilThreshold);
            SetValueFromNode(node15, ref profile.ShowLimitERS);
            SetValueFromNode(node16, ref profile.ShowLimitLowerRRTireTemp);
            SetValueFromNode(node17, ref profile.ShowLimitUpperFRTireTempThreshold);
            SetValueFromNode(node18, ref profile.ShowTCSettingChange);
            SetValueFromNode(node19, ref profile.ShowLimitLowerRLTireTempThreshold);
            SetValueFromNode(node20, ref profile.ShowLimitUpperOilTemp);
            SetValueFromNode(node21, ref profile.ShowLimitERSPercentage);
            SetValueFromNode(node22, ref profile.ShowBestLapTimeChange);
            // The element is treated as seconds while the profile field holds milliseconds. The
            // current value is scaled down, possibly overwritten from the node, then scaled back
            // up, so a node value of 4 ends as 4000 ms.
            int durationSeconds = profile.DisplayDurationInMs / 1000;
            SetValueFromNode(node23, ref durationSeconds);
            profile.DisplayDurationInMs = durationSeconds * 1000;
            SetValueFromNode(node24, ref profile.PageIDX);
            SetValueFromNode(node25, ref profile.ShowLimitLowerFLTireTemp);
            SetValueFromNode(node26, ref profile.PageAnalysisIDX);
            SetValueFromNode(node27, ref profile.ShowLimitLowerRRTireTempThreshold);
            SetValueFromNode(node28, ref profile.ShowFuelThresholdInL);
            SetValueFromNode(node29, ref profile.ShowPositionChange);
            SetValueFromNode(node30, ref profile.ShowABSSettingChange);
            SetValueFromNode(node31, ref profile.ShowLimitUpperFRTireTemp);
            SetValueFromNode(node32, ref profile.ShowLimitLowerFLTireTempThreshold);
            SetValueFromNode(node33, ref profile.ShowLimitUpperRLTireTempThreshold);
            SetValueFromNode(node34, ref profile.ShowLimitUpperFLTireTemp);
            SetValueFromNode(node35, ref profile.PageFavIDX);

            return profile;
        }

        /// <summary>
        /// Reads the old ITM and ITM_BME sections into one ITMProfile and changes the passed
        /// document as it goes: it rewrites the root attributes to Version 3.5 and detaches both
        /// sections. It returns null when neither section exists or when anything throws; when
        /// neither section exists, the attribute rewrite still stays in the document.
        /// </summary>
        public static ITMProfile GetPropertyITMPRofile(XDocument XmlFile)
        {
            try
            {
                Dictionary<string, XElement> dictPpe = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                XElement elementRoot = XmlFile.Root;

                XAttribute attributeRecommended = elementRoot.Attribute("IsRecommended");
                bool isRecommended = false;

                // Only the exact text "True" counts, so "true" or any other value is dropped by
                // the rewrite below.
                if (attributeRecommended != null && attributeRecommended.Value == "True")
                {
                    isRecommended = true;
                }

                //remove all attributes and create a new one for Version
                elementRoot.RemoveAttributes();
                // IsRecommended had to be captured above because RemoveAttributes clears it along
                // with every other root attribute. It is added back after Version, so Version
                // comes first.
                elementRoot.SetAttributeValue("Version", "3.5");

                if (isRecommended)
                {
                    elementRoot.SetAttributeValue("IsRecommended", "True");
                }


                // The child map is built after the attributes are reset. ITM and ITM_BME are
                // looked up in it by name, and each section's own children become the map that the
                // base profile reader works on.
                Dictionary<string, XElement> dict = LegacyPropertyXMLHelper.Childrens2Dict(elementRoot);
                XElement itmNode = LegacyPropertyXMLHelper.GetNode(dict, "ITM");
                Dictionary<string, XElement> dictITM = LegacyPropertyXMLHelper.Childrens2Dict(itmNode);

                XElement itmBmeNode = LegacyPropertyXMLHelper.GetNode(dict, "ITM_BME");
                Dictionary<string, XElement> dictITMBme = LegacyPropertyXMLHelper.Childrens2Dict(itmBmeNode);

                //remove all ITM and ITM_BME data. if none is available, no new ITM will be added
                bool removeAll = false;

                ITMProfile itmProfile = new ITMProfile();

                if (itmNode != null)
                {
                    //item is available
                    XElement node = LegacyPropertyXMLHelper.GetNode(dictITM, "Enabled");
                    // Enabled is read only from the ITM section; the ITM_BME section supplies
                    // nothing but BmeProfile.
                    SetValueFromNode(node, ref itmProfile.IsEnabled);

                    itmProfile.BaseProfile = GetITMBaseProfileFromDict(dictITM);

                    // The old section is detached so the saved file holds only the layout the
                    // helper writes later.
                    itmNode.Remove();
                    removeAll = true;
                }

                if (itmBmeNode != null)
                {
                    itmProfile.BmeProfile = GetITMBaseProfileFromDict(dictITMBme);

                    itmBmeNode.Remove();
                    removeAll = true;
                }

                // removeAll is true when at least one of the two sections was found. With neither,
                // null tells the caller there is nothing new to write.
                if (removeAll)
                {
                    return itmProfile;
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Upgrades a 3.4 file to 3.5 in place. It returns "3.5" on success and "0" if loading,
        /// converting or saving throws. When GetPropertyITMPRofile finds nothing, the document is
        /// still saved with the rewritten root attributes.
        /// </summary>
        private static string UpdateFrom3_4To3_5(string File)
        {
            try
            {
                XDocument XmlFile = XDocument.Load(File);

                XElement elementRoot = XmlFile.Root;

                // This runs before ITMProfileSave, so the old sections are already gone and the
                // root already carries Version 3.5 when the new layout is written.
                ITMProfile itmProfile = GetPropertyITMPRofile(XmlFile);
                if (itmProfile != null)
                {
                    // The helper is pointed at the same root element, so whatever ITMProfileSave
                    // writes lands in this document and is saved with it.
                    FeaturePropertyUtilXML propHelper = new FeaturePropertyUtilXML();
                    propHelper.SetXMLRoot(elementRoot);

                    propHelper.ITMProfileSave(itmProfile);
                }

                XmlFile.Save(File);
            }
            catch (Exception ex)
            {
                return "0";
            }

            return "3.5";
        }

        #endregion

        /// <summary>
        /// Removes the child named NodeName if it exists; a name that is not there is a no-op. The
        /// map is rebuilt from the current children on every call, so a run of calls sees the
        /// earlier removals.
        /// </summary>
        private static void RemoveNodeIfAvailable(XElement ParentNode, string NodeName)
        {
            XElement removeNode = LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(ParentNode), NodeName);

            if (removeNode == null)
            {
                return;
            }

            removeNode.Remove();
        }


        /// <summary>
        /// Upgrades a 3.5 file to 3.6 in place. It rewrites the root attributes the same way the
        /// 3.5 step does, then deletes the listed sections without reading anything from them. It
        /// returns "3.6", or "0" on any exception; if the exception comes before Save, the file on
        /// disk stays as it was.
        /// </summary>
        private static string UpdateFrom3_5To3_6(string File)
        {
            try
            {
                XDocument XmlFile = XDocument.Load(File);

                XElement elementRoot = XmlFile.Root;

                XAttribute attributeRecommended = elementRoot.Attribute("IsRecommended");
                bool isRecommended = false;

                if (attributeRecommended != null && attributeRecommended.Value == "True")
                {
                    isRecommended = true;
                }

                elementRoot.RemoveAttributes();
                elementRoot.SetAttributeValue("Version", "3.6");

                if (isRecommended)
                {
                    elementRoot.SetAttributeValue("IsRecommended", "True");
                }

                //Remove nodes no longer in XML:
                RemoveNodeIfAvailable(elementRoot, "ThreeDigitLed");
                RemoveNodeIfAvailable(elementRoot, "RevLed");
                RemoveNodeIfAvailable(elementRoot, "RevLedRaw");
                RemoveNodeIfAvailable(elementRoot, "RevLedBase");
                RemoveNodeIfAvailable(elementRoot, "RevLedRawBase");
                RemoveNodeIfAvailable(elementRoot, "LedFlags");
                RemoveNodeIfAvailable(elementRoot, "ITM");
                RemoveNodeIfAvailable(elementRoot, "ITM_BME");
                RemoveNodeIfAvailable(elementRoot, "ITM_SW");
                RemoveNodeIfAvailable(elementRoot, "BehaviorRevLedWheel");
                RemoveNodeIfAvailable(elementRoot, "BehaviorRevLedBase");
                RemoveNodeIfAvailable(elementRoot, "BehaviorDisplayLed");

                XmlFile.Save(File);
            }
            catch (Exception ex)
            {
                return "0";
            }

            return "3.6";
        }



        #region "Tuning Menu"

        /// <summary>
        /// Each numeric reader leaves Value untouched when the node is absent or when its text
        /// fails to parse or to fit the type, so the field keeps whatever it held before. For a
        /// byte, "300" overflows, the exception is caught, and the old value stays.
        /// </summary>
        private static void GetByteFromNode(XElement Node, ref byte Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                byte test = Convert.ToByte(Node.Value);
                Value = test;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern for int: text such as "abc" throws a FormatException, which is
        /// caught, and Value is left unchanged.
        /// </summary>
        private static void GetIntFromNode(XElement Node, ref int Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                int test = Convert.ToInt32(Node.Value);
                Value = test;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Unsigned variant: "-1" overflows uint and is ignored, so the previous value is kept.
        /// </summary>
        private static void GetUIntFromNode(XElement Node, ref uint Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                uint test = Convert.ToUInt32(Node.Value);
                Value = test;
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads as 1.5 whatever the machine's locale.
        /// The integer readers use the default Convert overloads.
        /// </summary>
        private static void GetDoubleFromNode(XElement Node, ref double Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                double test = Convert.ToDouble(Node.Value, System.Globalization.CultureInfo.InvariantCulture);
                Value = test;
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Reads a whole number and stores a tenth of it, truncated, so "125" becomes 12. Because
        /// the text is parsed as ulong, negative text throws, the exception is ignored, and Value
        /// is left unchanged.
        /// </summary>
        private static void GetByteDividedBy10FromNode(XElement Node, ref byte Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                ulong test = Convert.ToUInt64(Node.Value);
                Value = (byte)(test / 10);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads a signed byte in the range -128 to 127; text outside that range overflows and is
        /// ignored.
        /// </summary>
        private static void GetSByteFromNode(XElement Node, ref sbyte Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                sbyte test = Convert.ToSByte(Node.Value);
                Value = test;
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Unlike the numeric readers, any text other than "true" (in any letter case) sets Value
        /// to false instead of keeping it. Only a missing node leaves Value unchanged.
        /// </summary>
        private static void GetBoolFromNode(XElement Node, ref bool Value)
        {
            if (Node == null)
            {
                return;
            }

            try
            {
                Value = Node.Value.ToLower() == "true";
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the TuningMenu section into a FeaturePropertyTuningMenu and then detaches the
        /// section. Along the way it stamps the root with ProfileVersion and keeps IsRecommended,
        /// the same way the ITM reader does. It returns null when there is no section map or on any
        /// exception; in the no-section case the root has still been rewritten.
        /// </summary>
        public static FeaturePropertyTuningMenu GetPropertyTuningMenu(XDocument XmlFile, string ProfileVersion)
        {
            try
            {
                Dictionary<string, XElement> dictPpe = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                XElement elementRoot = XmlFile.Root;

                XAttribute attributeRecommended = elementRoot.Attribute("IsRecommended");
                bool isRecommended = false;

                if (attributeRecommended != null && attributeRecommended.Value == "True")
                {
                    isRecommended = true;
                }

                //remove all attributes and create a new one for Version
                elementRoot.RemoveAttributes();

                elementRoot.SetAttributeValue("Version", ProfileVersion);

                if (isRecommended)
                {
                    elementRoot.SetAttributeValue("IsRecommended", "True");
                }


                Dictionary<string, XElement> dict = LegacyPropertyXMLHelper.Childrens2Dict(elementRoot);

                XElement tuningMenuNode = LegacyPropertyXMLHelper.GetNode(dict, "TuningMenu");
                Dictionary<string, XElement> dictTuningMenu = LegacyPropertyXMLHelper.Childrens2Dict(tuningMenuNode);

                FeaturePropertyTuningMenu tuningMenus = new FeaturePropertyTuningMenu();

                // A null map is treated as having no TuningMenu section, and the method returns
                // null, so the caller writes nothing new.
                if (dictTuningMenu != null)
                {
                    XElement mpsNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "MPS");
                    XElement senNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "SEN");
                    XElement setupIdx = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "SETUPIDX");
                    XElement ndpNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "NDP");
                    XElement dprNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "DPR");
                    XElement apmNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "APM");
                    XElement driNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "DRI");

                    XElement sprNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "SPR");
                    XElement ffNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "FF");
                    XElement feiNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "FEI");
                    XElement shoNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "SHO");
                    XElement intNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "INT");
                    XElement ninNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "NIN");
                    XElement brfNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "BRF");
                    XElement blNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "ABS");
                    XElement forNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "FOR");
                    XElement nfrNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "NFR");
                    XElement ffsNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "FFS");

                    XElement isInStandardModeNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "InStandardMode");

                    XElement cbpNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "CBP");
                    XElement fulNode = LegacyPropertyXMLHelper.GetNode(dictTuningMenu, "FUL");

                    GetByteFromNode(mpsNode, ref tuningMenus.MPS);
                    // SEN is stored divided by 10, so a stored value of 125 is read as 12.
                    GetByteDividedBy10FromNode(senNode, ref tuningMenus.SEN);
                    GetByteFromNode(setupIdx, ref tuningMenus.SetupIDX);
                    GetByteFromNode(ndpNode, ref tuningMenus.NDP);
                    GetByteFromNode(dprNode, ref tuningMenus.DPR);
                    GetByteFromNode(apmNode, ref tuningMenus.APM);
                    // DRI is the only signed field here; the other fields are read as unsigned
                    // bytes.
                    GetSByteFromNode(driNode, ref tuningMenus.DRI);

                    GetByteFromNode(sprNode, ref tuningMenus.SPR);
                    GetByteFromNode(ffNode, ref tuningMenus.FF);
                    GetByteFromNode(feiNode, ref tuningMenus.FEI);
                    GetByteFromNode(shoNode, ref tuningMenus.SHO);
                    GetByteFromNode(intNode, ref tuningMenus.INT);
                    GetByteFromNode(ninNode, ref tuningMenus.NIN);
                    GetByteFromNode(brfNode, ref tuningMenus.BRF);
                    // The ABS element fills the BLI field, so the element name and the field name
                    // differ here.
                    GetByteFromNode(blNode, ref tuningMenus.BLI);
                    GetByteFromNode(forNode, ref tuningMenus.FOR);
                    GetByteFromNode(nfrNode, ref tuningMenus.NFR);
                    GetByteFromNode(ffsNode, ref tuningMenus.FFS);

                    // For recommended profiles IsInStandardMode starts as false, but the stored
                    // element still overrides it when present. Non-recommended profiles keep the
                    // value the new FeaturePropertyTuningMenu was created with.
                    if (isRecommended)
                    {
                        tuningMenus.IsInStandardMode = false;
                    }
                    GetBoolFromNode(isInStandardModeNode, ref tuningMenus.IsInStandardMode);

                    GetByteFromNode(cbpNode, ref tuningMenus.CBP);
                    GetByteFromNode(fulNode, ref tuningMenus.FUL);

                    // The old section is detached only after every value has been copied, and the
                    // filled object goes back to the caller to be written in the new layout.
                    tuningMenuNode.Remove();
                    return tuningMenus;
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Upgrades a 3.6 file to 3.7 in place. The version string is passed into
        /// GetPropertyTuningMenu, which writes it onto the root, so that string and the returned
        /// "3.7" must stay equal. It returns "0" on any exception.
        /// </summary>
        private static string UpdateFrom3_6To3_7(string File)
        {
            try
            {
                string version = "3.7";

                XDocument XmlFile = XDocument.Load(File);

                XElement elementRoot = XmlFile.Root;
                FeaturePropertyTuningMenu tuningMenu1 = GetPropertyTuningMenu(XmlFile, version);

                if (tuningMenu1 != null)
                {
                    // Works the same way as the 3.5 step: the helper writes into the loaded root,
                    // and the save below keeps both the removal of the old section and the new
                    // content.
                    FeaturePropertyUtilXML propHelper = new FeaturePropertyUtilXML();
                    propHelper.SetXMLRoot(elementRoot);

                    propHelper.TuningMenuSave(tuningMenu1);
                }

                XmlFile.Save(File);
            }
            catch (Exception ex)
            {
                return "0";
            }
            return "3.7";
        }
        #endregion

    }
}
