/*
 * Migrates a saved profile XML file forward one format version at a time: 3.4 to 3.5, 3.5 to 3.6,
 * and 3.6 to 3.7. Each UpdateFrom method loads the file and rewrites the root attributes so that
 * only Version and IsRecommended remain. It then pulls legacy sections into feature objects,
 * removes the old elements, hands the objects to FeaturePropertyUtilXML to write into the same
 * root, and saves back to the same path. Each returns the new version string, or "0" if anything
 * throws. The typed Get...FromNode readers leave their target unchanged when the node is missing
 * or its text fails to convert, so field defaults survive.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GameControlService.Features;

namespace ProfileUpdater
{
	public static partial class PWSProfile
	{
		/// <summary>
		/// Builds one ITMBaseProfile from the children of an ITM-style section, keyed by element
		/// name. The same mapping serves both the ITM and ITM_BME sections. Each lookup is passed
		/// by ref into an overload of SetValueFromNode chosen by the field's type.
		/// </summary>
		public static ITMBaseProfile GetITMBaseProfileFromDict(Dictionary<string, XElement> Dict)
		{
			ITMBaseProfile iTMBaseProfile = new ITMBaseProfile();
			XElement showLimitLowerFRTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FR_C_TEMP");
			XElement showDRSZoneChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_DRS_ZONE");
			XElement showBrakeBiasChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_BRAKE_BIAS");
			XElement showLimitFuelNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_FUEL");
			XElement showLimitLowerRLTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RL_C_TEMP");
			XElement showLimitLowerFRTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FR_C_TEMP");
			XElement showLimitUpperRRTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RR_C_TEMP");
			XElement showLimitUpperRRTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RR_C_TEMP");
			XElement showEngineMappingChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_ENGINE_MAPPING");
			XElement showLimitUpperRLTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RL_C_TEMP");
			XElement showLimitUpperFLTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FL_C_TEMP");
			XElement showLapChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_LAP");
			XElement showDRSActiveNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_DRS_ACTIVE");
			XElement showLimitUpperOilThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_OIL_TEMP");
			XElement showLimitERSNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_ERS_LEVEL");
			XElement showLimitLowerRRTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RR_C_TEMP");
			XElement showLimitUpperFRTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FR_C_TEMP");
			XElement showTCSettingChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_TC_SETTING");
			XElement showLimitLowerRLTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RL_C_TEMP");
			XElement showLimitUpperOilTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_OIL_TEMP");
			XElement showLimitERSPercentageNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_ERS_LEVEL");
			XElement showBestLapTimeChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_BEST_LAP_TIME");
			XElement displayDurationNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_DISPLAY_DURATION");
			XElement pageIDXNode = LegacyPropertyXMLHelper.GetNode(Dict, "PAGEIDX");
			XElement showLimitLowerFLTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FL_C_TEMP");
			XElement pageAnalysisIDXNode = LegacyPropertyXMLHelper.GetNode(Dict, "PAGE_ANALYSIS_IDX");
			XElement showLimitLowerRRTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RR_C_TEMP");
			XElement showFuelThresholdInLNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_FUEL");
			XElement showPositionChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_POSITION");
			XElement showABSSettingChangeNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_ABS_SETTING");
			XElement showLimitUpperFRTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FR_C_TEMP");
			XElement showLimitLowerFLTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FL_C_TEMP");
			XElement showLimitUpperRLTireTempThresholdNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RL_C_TEMP");
			XElement showLimitUpperFLTireTempNode = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FL_C_TEMP");
			XElement pageFavIDXNode = LegacyPropertyXMLHelper.GetNode(Dict, "PAGEIDX_FAV");
			SetValueFromNode(showLimitLowerFRTireTempNode, ref iTMBaseProfile.ShowLimitLowerFRTireTemp);
			SetValueFromNode(showDRSZoneChangeNode, ref iTMBaseProfile.ShowDRSZoneChange);
			SetValueFromNode(showBrakeBiasChangeNode, ref iTMBaseProfile.ShowBrakeBiasChange);
			SetValueFromNode(showLimitFuelNode, ref iTMBaseProfile.ShowLimitFuel);
			SetValueFromNode(showLimitLowerRLTireTempNode, ref iTMBaseProfile.ShowLimitLowerRLTireTemp);
			SetValueFromNode(showLimitLowerFRTireTempThresholdNode, ref iTMBaseProfile.ShowLimitLowerFRTireTempThreshold);
			SetValueFromNode(showLimitUpperRRTireTempNode, ref iTMBaseProfile.ShowLimitUpperRRTireTemp);
			SetValueFromNode(showLimitUpperRRTireTempThresholdNode, ref iTMBaseProfile.ShowLimitUpperRRTireTempThreshold);
			SetValueFromNode(showEngineMappingChangeNode, ref iTMBaseProfile.ShowEngineMappingChange);
			SetValueFromNode(showLimitUpperRLTireTempNode, ref iTMBaseProfile.ShowLimitUpperRLTireTemp);
			SetValueFromNode(showLimitUpperFLTireTempThresholdNode, ref iTMBaseProfile.ShowLimitUpperFLTireTempThreshold);
			SetValueFromNode(showLapChangeNode, ref iTMBaseProfile.ShowLapChange);
			SetValueFromNode(showDRSActiveNode, ref iTMBaseProfile.ShowDRSActive);
			SetValueFromNode(showLimitUpperOilThresholdNode, ref iTMBaseProfile.ShowLimitUpperOilThreshold);
			SetValueFromNode(showLimitERSNode, ref iTMBaseProfile.ShowLimitERS);
			SetValueFromNode(showLimitLowerRRTireTempNode, ref iTMBaseProfile.ShowLimitLowerRRTireTemp);
			SetValueFromNode(showLimitUpperFRTireTempThresholdNode, ref iTMBaseProfile.ShowLimitUpperFRTireTempThreshold);
			SetValueFromNode(showTCSettingChangeNode, ref iTMBaseProfile.ShowTCSettingChange);
			SetValueFromNode(showLimitLowerRLTireTempThresholdNode, ref iTMBaseProfile.ShowLimitLowerRLTireTempThreshold);
			SetValueFromNode(showLimitUpperOilTempNode, ref iTMBaseProfile.ShowLimitUpperOilTemp);
			SetValueFromNode(showLimitERSPercentageNode, ref iTMBaseProfile.ShowLimitERSPercentage);
			SetValueFromNode(showBestLapTimeChangeNode, ref iTMBaseProfile.ShowBestLapTimeChange);
			// The file stores the display duration in whole seconds while the profile keeps
			// milliseconds. The default is converted down, possibly overwritten from the node, and
			// then scaled back. A node of "3" gives 3000 ms; with no node, a default of 2500 would
			// come back as 2000 because of integer division.
			int value = iTMBaseProfile.DisplayDurationInMs / 1000;
			SetValueFromNode(displayDurationNode, ref value);
			iTMBaseProfile.DisplayDurationInMs = value * 1000;
			SetValueFromNode(pageIDXNode, ref iTMBaseProfile.PageIDX);
			SetValueFromNode(showLimitLowerFLTireTempNode, ref iTMBaseProfile.ShowLimitLowerFLTireTemp);
			SetValueFromNode(pageAnalysisIDXNode, ref iTMBaseProfile.PageAnalysisIDX);
			SetValueFromNode(showLimitLowerRRTireTempThresholdNode, ref iTMBaseProfile.ShowLimitLowerRRTireTempThreshold);
			SetValueFromNode(showFuelThresholdInLNode, ref iTMBaseProfile.ShowFuelThresholdInL);
			SetValueFromNode(showPositionChangeNode, ref iTMBaseProfile.ShowPositionChange);
			SetValueFromNode(showABSSettingChangeNode, ref iTMBaseProfile.ShowABSSettingChange);
			SetValueFromNode(showLimitUpperFRTireTempNode, ref iTMBaseProfile.ShowLimitUpperFRTireTemp);
			SetValueFromNode(showLimitLowerFLTireTempThresholdNode, ref iTMBaseProfile.ShowLimitLowerFLTireTempThreshold);
			SetValueFromNode(showLimitUpperRLTireTempThresholdNode, ref iTMBaseProfile.ShowLimitUpperRLTireTempThreshold);
			SetValueFromNode(showLimitUpperFLTireTempNode, ref iTMBaseProfile.ShowLimitUpperFLTireTemp);
			SetValueFromNode(pageFavIDXNode, ref iTMBaseProfile.PageFavIDX);
			return iTMBaseProfile;
		}

		/// <summary>
		/// Rewrites the root attributes, reads the ITM and ITM_BME sections into one ITMProfile,
		/// and detaches both sections from the document. The document is changed in place even when
		/// the result is null. Null means neither section exists or an exception occurred.
		/// </summary>
		public static ITMProfile GetPropertyITMPRofile(XDocument XmlFile)
		{
			try
			{
				LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
				XElement root = XmlFile.Root;
				XAttribute xAttribute = root.Attribute("IsRecommended");
				bool isRecommended = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					isRecommended = true;
				}
				// RemoveAttributes drops every root attribute, so anything other than Version and
				// IsRecommended is lost. IsRecommended is restored only when it was exactly
				// "True"; a value such as "true" is dropped.
				root.RemoveAttributes();
				root.SetAttributeValue("Version", "3.5");
				if (isRecommended)
				{
					root.SetAttributeValue("IsRecommended", "True");
				}
				Dictionary<string, XElement> dict = LegacyPropertyXMLHelper.Childrens2Dict(root);
				XElement itmNode = LegacyPropertyXMLHelper.GetNode(dict, "ITM");
				Dictionary<string, XElement> itmChildren = LegacyPropertyXMLHelper.Childrens2Dict(itmNode);
				XElement itmBmeNode = LegacyPropertyXMLHelper.GetNode(dict, "ITM_BME");
				Dictionary<string, XElement> itmBmeChildren = LegacyPropertyXMLHelper.Childrens2Dict(itmBmeNode);
				bool sectionFound = false;
				ITMProfile iTMProfile = new ITMProfile();
				// Only the ITM section supplies IsEnabled; the BME profile has no enabled flag
				// read here. Removing the section keeps the legacy element out of the saved file.
				if (itmNode != null)
				{
					SetValueFromNode(LegacyPropertyXMLHelper.GetNode(itmChildren, "Enabled"), ref iTMProfile.IsEnabled);
					iTMProfile.BaseProfile = GetITMBaseProfileFromDict(itmChildren);
					itmNode.Remove();
					sectionFound = true;
				}
				if (itmBmeNode != null)
				{
					iTMProfile.BmeProfile = GetITMBaseProfileFromDict(itmBmeChildren);
					itmBmeNode.Remove();
					sectionFound = true;
				}
				// A non-null result is returned if at least one of the two sections was found, so
				// a profile with only ITM_BME still yields an ITMProfile whose BaseProfile was
				// never assigned here.
				if (sectionFound)
				{
					return iTMProfile;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns "3.5" after saving, or "0" on any exception. If loading or extraction throws
		/// before Save, the file on disk stays as it was.
		/// </summary>
		private static string UpdateFrom3_4To3_5(string File)
		{
			try
			{
				XDocument xDocument = XDocument.Load(File);
				XElement root = xDocument.Root;
				ITMProfile propertyITMPRofile = GetPropertyITMPRofile(xDocument);
				if (propertyITMPRofile != null)
				{
					// SetXMLRoot is called before ITMProfileSave, binding the writer to this
					// document's root, which the Save below then writes out.
					FeaturePropertyUtilXML featurePropertyUtilXML = new FeaturePropertyUtilXML();
					featurePropertyUtilXML.SetXMLRoot(root);
					featurePropertyUtilXML.ITMProfileSave(propertyITMPRofile);
				}
				// Saves even when no ITM data was found, so the new Version attribute still
				// reaches disk.
				xDocument.Save(File);
			}
			catch (Exception)
			{
				return "0";
			}
			return "3.5";
		}

		/// <summary>
		/// Looks only among the direct children of ParentNode; a missing name is a no-op. With
		/// duplicate names, which one is removed depends on how Childrens2Dict keys them.
		/// </summary>
		private static void RemoveNodeIfAvailable(XElement ParentNode, string NodeName)
		{
			XElement node = LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(ParentNode), NodeName);
			if (node != null)
			{
				node.Remove();
			}
		}

		/// <summary>
		/// Carries no data forward: it only rewrites the root attributes the same way as the 3.5
		/// step and deletes the LED, ITM and display-behaviour sections. The ITM removals cover
		/// files where those sections are still present.
		/// </summary>
		private static string UpdateFrom3_5To3_6(string File)
		{
			try
			{
				XDocument xDocument = XDocument.Load(File);
				XElement root = xDocument.Root;
				XAttribute xAttribute = root.Attribute("IsRecommended");
				bool isRecommended = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					isRecommended = true;
				}
				root.RemoveAttributes();
				root.SetAttributeValue("Version", "3.6");
				if (isRecommended)
				{
					root.SetAttributeValue("IsRecommended", "True");
				}
				RemoveNodeIfAvailable(root, "ThreeDigitLed");
				RemoveNodeIfAvailable(root, "RevLed");
				RemoveNodeIfAvailable(root, "RevLedRaw");
				RemoveNodeIfAvailable(root, "RevLedBase");
				RemoveNodeIfAvailable(root, "RevLedRawBase");
				RemoveNodeIfAvailable(root, "LedFlags");
				RemoveNodeIfAvailable(root, "ITM");
				RemoveNodeIfAvailable(root, "ITM_BME");
				RemoveNodeIfAvailable(root, "ITM_SW");
				RemoveNodeIfAvailable(root, "BehaviorRevLedWheel");
				RemoveNodeIfAvailable(root, "BehaviorRevLedBase");
				RemoveNodeIfAvailable(root, "BehaviorDisplayLed");
				xDocument.Save(File);
			}
			catch (Exception)
			{
				return "0";
			}
			return "3.6";
		}

		/// <summary>
		/// Convert.ToByte accepts 0 to 255. Text such as "300", "-1" or "abc" throws, the exception
		/// is swallowed, and Value keeps its prior value.
		/// </summary>
		private static void GetByteFromNode(XElement Node, ref byte Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				Value = Convert.ToByte(Node.Value);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same pattern for Int32: unparsable or out-of-range text leaves Value untouched.
		/// </summary>
		private static void GetIntFromNode(XElement Node, ref int Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				Value = Convert.ToInt32(Node.Value);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Negative text such as "-5" overflows UInt32 and is ignored, leaving Value unchanged.
		/// </summary>
		private static void GetUIntFromNode(XElement Node, ref uint Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				Value = Convert.ToUInt32(Node.Value);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// InvariantCulture makes "1.5" parse the same regardless of the machine's locale settings.
		/// </summary>
		private static void GetDoubleFromNode(XElement Node, ref double Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				Value = Convert.ToDouble(Node.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The file holds ten times the stored value: "255" becomes 25, and "57" truncates to 5.
		/// Parsing as UInt64 rejects negatives. In the default unchecked context, the cast wraps
		/// quotients above 255, so "3000" gives 300, which becomes 44.
		/// </summary>
		private static void GetByteDividedBy10FromNode(XElement Node, ref byte Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				ulong num = Convert.ToUInt64(Node.Value);
				Value = (byte)(num / 10);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Used for values that may be negative; the accepted range is -128 to 127, and anything
		/// else keeps the prior value.
		/// </summary>
		private static void GetSByteFromNode(XElement Node, ref sbyte Value)
		{
			if (Node == null)
			{
				return;
			}
			try
			{
				Value = Convert.ToSByte(Node.Value);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Unlike the numeric readers, a present node always overwrites Value. Any text other than
		/// a case-insensitive "true", including "1" or "yes", yields false.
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
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Rewrites the root attributes with the caller's version, copies the TuningMenu children
		/// into a FeaturePropertyTuningMenu, and detaches TuningMenu from the document. Returns
		/// null when no child dictionary is produced or an exception occurs; the attribute rewrite
		/// stays in the document either way.
		/// </summary>
		public static FeaturePropertyTuningMenu GetPropertyTuningMenu(XDocument XmlFile, string ProfileVersion)
		{
			try
			{
				LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
				XElement root = XmlFile.Root;
				XAttribute xAttribute = root.Attribute("IsRecommended");
				bool isRecommended = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					isRecommended = true;
				}
				root.RemoveAttributes();
				root.SetAttributeValue("Version", ProfileVersion);
				if (isRecommended)
				{
					root.SetAttributeValue("IsRecommended", "True");
				}
				XElement tuningMenuNode = LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(root), "TuningMenu");
				Dictionary<string, XElement> dictionary = LegacyPropertyXMLHelper.Childrens2Dict(tuningMenuNode);
				FeaturePropertyTuningMenu featurePropertyTuningMenu = new FeaturePropertyTuningMenu();
				if (dictionary != null)
				{
					XElement mpsNode = LegacyPropertyXMLHelper.GetNode(dictionary, "MPS");
					XElement senNode = LegacyPropertyXMLHelper.GetNode(dictionary, "SEN");
					XElement setupIdxNode = LegacyPropertyXMLHelper.GetNode(dictionary, "SETUPIDX");
					XElement ndpNode = LegacyPropertyXMLHelper.GetNode(dictionary, "NDP");
					XElement dprNode = LegacyPropertyXMLHelper.GetNode(dictionary, "DPR");
					XElement apmNode = LegacyPropertyXMLHelper.GetNode(dictionary, "APM");
					XElement driNode = LegacyPropertyXMLHelper.GetNode(dictionary, "DRI");
					XElement sprNode = LegacyPropertyXMLHelper.GetNode(dictionary, "SPR");
					XElement ffNode = LegacyPropertyXMLHelper.GetNode(dictionary, "FF");
					XElement feiNode = LegacyPropertyXMLHelper.GetNode(dictionary, "FEI");
					XElement shoNode = LegacyPropertyXMLHelper.GetNode(dictionary, "SHO");
					XElement intNode = LegacyPropertyXMLHelper.GetNode(dictionary, "INT");
					XElement ninNode = LegacyPropertyXMLHelper.GetNode(dictionary, "NIN");
					XElement brfNode = LegacyPropertyXMLHelper.GetNode(dictionary, "BRF");
					XElement absNode = LegacyPropertyXMLHelper.GetNode(dictionary, "ABS");
					XElement forNode = LegacyPropertyXMLHelper.GetNode(dictionary, "FOR");
					XElement nfrNode = LegacyPropertyXMLHelper.GetNode(dictionary, "NFR");
					XElement ffsNode = LegacyPropertyXMLHelper.GetNode(dictionary, "FFS");
					XElement inStandardModeNode = LegacyPropertyXMLHelper.GetNode(dictionary, "InStandardMode");
					XElement cbpNode = LegacyPropertyXMLHelper.GetNode(dictionary, "CBP");
					XElement fulNode = LegacyPropertyXMLHelper.GetNode(dictionary, "FUL");
					GetByteFromNode(mpsNode, ref featurePropertyTuningMenu.MPS);
					// SEN is the only value rescaled on the way in; a stored 900 becomes 90.
					GetByteDividedBy10FromNode(senNode, ref featurePropertyTuningMenu.SEN);
					GetByteFromNode(setupIdxNode, ref featurePropertyTuningMenu.SetupIDX);
					GetByteFromNode(ndpNode, ref featurePropertyTuningMenu.NDP);
					GetByteFromNode(dprNode, ref featurePropertyTuningMenu.DPR);
					GetByteFromNode(apmNode, ref featurePropertyTuningMenu.APM);
					// DRI is read as signed, so negative stored values carry over.
					GetSByteFromNode(driNode, ref featurePropertyTuningMenu.DRI);
					GetByteFromNode(sprNode, ref featurePropertyTuningMenu.SPR);
					GetByteFromNode(ffNode, ref featurePropertyTuningMenu.FF);
					GetByteFromNode(feiNode, ref featurePropertyTuningMenu.FEI);
					GetByteFromNode(shoNode, ref featurePropertyTuningMenu.SHO);
					GetByteFromNode(intNode, ref featurePropertyTuningMenu.INT);
					GetByteFromNode(ninNode, ref featurePropertyTuningMenu.NIN);
					GetByteFromNode(brfNode, ref featurePropertyTuningMenu.BRF);
					GetByteFromNode(absNode, ref featurePropertyTuningMenu.BLI);
					GetByteFromNode(forNode, ref featurePropertyTuningMenu.FOR);
					GetByteFromNode(nfrNode, ref featurePropertyTuningMenu.NFR);
					GetByteFromNode(ffsNode, ref featurePropertyTuningMenu.FFS);
					// For recommended profiles the standard-mode default is cleared first. An
					// InStandardMode node, when present, still decides the final value through
					// GetBoolFromNode.
					if (isRecommended)
					{
						featurePropertyTuningMenu.IsInStandardMode = false;
					}
					GetBoolFromNode(inStandardModeNode, ref featurePropertyTuningMenu.IsInStandardMode);
					GetByteFromNode(cbpNode, ref featurePropertyTuningMenu.CBP);
					GetByteFromNode(fulNode, ref featurePropertyTuningMenu.FUL);
					// Detaching the legacy TuningMenu before TuningMenuSave runs keeps the old
					// element out of the saved file.
					tuningMenuNode.Remove();
					return featurePropertyTuningMenu;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The version is passed into GetPropertyTuningMenu, which writes it as the root Version
		/// attribute. The file is saved whether or not a tuning menu was found. On exception the
		/// method returns "0" and the file on disk is left as it was.
		/// </summary>
		private static string UpdateFrom3_6To3_7(string File)
		{
			try
			{
				string profileVersion = "3.7";
				XDocument xDocument = XDocument.Load(File);
				XElement root = xDocument.Root;
				FeaturePropertyTuningMenu propertyTuningMenu = GetPropertyTuningMenu(xDocument, profileVersion);
				if (propertyTuningMenu != null)
				{
					FeaturePropertyUtilXML featurePropertyUtilXML = new FeaturePropertyUtilXML();
					featurePropertyUtilXML.SetXMLRoot(root);
					featurePropertyUtilXML.TuningMenuSave(propertyTuningMenu);
				}
				xDocument.Save(File);
			}
			catch (Exception)
			{
				return "0";
			}
			return "3.7";
		}
	}
}
