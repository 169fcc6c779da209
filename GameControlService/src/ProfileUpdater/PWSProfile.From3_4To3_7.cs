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
			XElement node = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FR_C_TEMP");
			XElement node2 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_DRS_ZONE");
			XElement node3 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_BRAKE_BIAS");
			XElement node4 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_FUEL");
			XElement node5 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RL_C_TEMP");
			XElement node6 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FR_C_TEMP");
			XElement node7 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RR_C_TEMP");
			XElement node8 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RR_C_TEMP");
			XElement node9 = LegacyPropertyXMLHelper.GetNode(Dict, "ITM_PARAM_VAL_CHANGED_ENGINE_MAPPING");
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
			SetValueFromNode(node, ref iTMBaseProfile.ShowLimitLowerFRTireTemp);
			SetValueFromNode(node2, ref iTMBaseProfile.ShowDRSZoneChange);
			SetValueFromNode(node3, ref iTMBaseProfile.ShowBrakeBiasChange);
			SetValueFromNode(node4, ref iTMBaseProfile.ShowLimitFuel);
			SetValueFromNode(node5, ref iTMBaseProfile.ShowLimitLowerRLTireTemp);
			SetValueFromNode(node6, ref iTMBaseProfile.ShowLimitLowerFRTireTempThreshold);
			SetValueFromNode(node7, ref iTMBaseProfile.ShowLimitUpperRRTireTemp);
			SetValueFromNode(node8, ref iTMBaseProfile.ShowLimitUpperRRTireTempThreshold);
			SetValueFromNode(node9, ref iTMBaseProfile.ShowEngineMappingChange);
			SetValueFromNode(node10, ref iTMBaseProfile.ShowLimitUpperRLTireTemp);
			SetValueFromNode(node11, ref iTMBaseProfile.ShowLimitUpperFLTireTempThreshold);
			SetValueFromNode(node12, ref iTMBaseProfile.ShowLapChange);
			SetValueFromNode(node13, ref iTMBaseProfile.ShowDRSActive);
			SetValueFromNode(node14, ref iTMBaseProfile.ShowLimitUpperOilThreshold);
			SetValueFromNode(node15, ref iTMBaseProfile.ShowLimitERS);
			SetValueFromNode(node16, ref iTMBaseProfile.ShowLimitLowerRRTireTemp);
			SetValueFromNode(node17, ref iTMBaseProfile.ShowLimitUpperFRTireTempThreshold);
			SetValueFromNode(node18, ref iTMBaseProfile.ShowTCSettingChange);
			SetValueFromNode(node19, ref iTMBaseProfile.ShowLimitLowerRLTireTempThreshold);
			SetValueFromNode(node20, ref iTMBaseProfile.ShowLimitUpperOilTemp);
			SetValueFromNode(node21, ref iTMBaseProfile.ShowLimitERSPercentage);
			SetValueFromNode(node22, ref iTMBaseProfile.ShowBestLapTimeChange);
			// The file stores the display duration in whole seconds while the profile keeps
			// milliseconds. The default is converted down, possibly overwritten from the node, and
			// then scaled back. A node of "3" gives 3000 ms; with no node, a default of 2500 would
			// come back as 2000 because of integer division.
			int value = iTMBaseProfile.DisplayDurationInMs / 1000;
			SetValueFromNode(node23, ref value);
			iTMBaseProfile.DisplayDurationInMs = value * 1000;
			SetValueFromNode(node24, ref iTMBaseProfile.PageIDX);
			SetValueFromNode(node25, ref iTMBaseProfile.ShowLimitLowerFLTireTemp);
			SetValueFromNode(node26, ref iTMBaseProfile.PageAnalysisIDX);
			SetValueFromNode(node27, ref iTMBaseProfile.ShowLimitLowerRRTireTempThreshold);
			SetValueFromNode(node28, ref iTMBaseProfile.ShowFuelThresholdInL);
			SetValueFromNode(node29, ref iTMBaseProfile.ShowPositionChange);
			SetValueFromNode(node30, ref iTMBaseProfile.ShowABSSettingChange);
			SetValueFromNode(node31, ref iTMBaseProfile.ShowLimitUpperFRTireTemp);
			SetValueFromNode(node32, ref iTMBaseProfile.ShowLimitLowerFLTireTempThreshold);
			SetValueFromNode(node33, ref iTMBaseProfile.ShowLimitUpperRLTireTempThreshold);
			SetValueFromNode(node34, ref iTMBaseProfile.ShowLimitUpperFLTireTemp);
			SetValueFromNode(node35, ref iTMBaseProfile.PageFavIDX);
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
				bool flag = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					flag = true;
				}
				// RemoveAttributes drops every root attribute, so anything other than Version and
				// IsRecommended is lost. IsRecommended is restored only when it was exactly
				// "True"; a value such as "true" is dropped.
				root.RemoveAttributes();
				root.SetAttributeValue("Version", "3.5");
				if (flag)
				{
					root.SetAttributeValue("IsRecommended", "True");
				}
				Dictionary<string, XElement> dict = LegacyPropertyXMLHelper.Childrens2Dict(root);
				XElement node = LegacyPropertyXMLHelper.GetNode(dict, "ITM");
				Dictionary<string, XElement> dict2 = LegacyPropertyXMLHelper.Childrens2Dict(node);
				XElement node2 = LegacyPropertyXMLHelper.GetNode(dict, "ITM_BME");
				Dictionary<string, XElement> dict3 = LegacyPropertyXMLHelper.Childrens2Dict(node2);
				bool flag2 = false;
				ITMProfile iTMProfile = new ITMProfile();
				// Only the ITM section supplies IsEnabled; the BME profile has no enabled flag
				// read here. Removing the section keeps the legacy element out of the saved file.
				if (node != null)
				{
					SetValueFromNode(LegacyPropertyXMLHelper.GetNode(dict2, "Enabled"), ref iTMProfile.IsEnabled);
					iTMProfile.BaseProfile = GetITMBaseProfileFromDict(dict2);
					node.Remove();
					flag2 = true;
				}
				if (node2 != null)
				{
					iTMProfile.BmeProfile = GetITMBaseProfileFromDict(dict3);
					node2.Remove();
					flag2 = true;
				}
				// A non-null result is returned if at least one of the two sections was found, so
				// a profile with only ITM_BME still yields an ITMProfile whose BaseProfile was
				// never assigned here.
				if (flag2)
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
				bool flag = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					flag = true;
				}
				root.RemoveAttributes();
				root.SetAttributeValue("Version", "3.6");
				if (flag)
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
				bool flag = false;
				if (xAttribute != null && xAttribute.Value == "True")
				{
					flag = true;
				}
				root.RemoveAttributes();
				root.SetAttributeValue("Version", ProfileVersion);
				if (flag)
				{
					root.SetAttributeValue("IsRecommended", "True");
				}
				XElement node = LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(root), "TuningMenu");
				Dictionary<string, XElement> dictionary = LegacyPropertyXMLHelper.Childrens2Dict(node);
				FeaturePropertyTuningMenu featurePropertyTuningMenu = new FeaturePropertyTuningMenu();
				if (dictionary != null)
				{
					XElement node2 = LegacyPropertyXMLHelper.GetNode(dictionary, "MPS");
					XElement node3 = LegacyPropertyXMLHelper.GetNode(dictionary, "SEN");
					XElement node4 = LegacyPropertyXMLHelper.GetNode(dictionary, "SETUPIDX");
					XElement node5 = LegacyPropertyXMLHelper.GetNode(dictionary, "NDP");
					XElement node6 = LegacyPropertyXMLHelper.GetNode(dictionary, "DPR");
					XElement node7 = LegacyPropertyXMLHelper.GetNode(dictionary, "APM");
					XElement node8 = LegacyPropertyXMLHelper.GetNode(dictionary, "DRI");
					XElement node9 = LegacyPropertyXMLHelper.GetNode(dictionary, "SPR");
					XElement node10 = LegacyPropertyXMLHelper.GetNode(dictionary, "FF");
					XElement node11 = LegacyPropertyXMLHelper.GetNode(dictionary, "FEI");
					XElement node12 = LegacyPropertyXMLHelper.GetNode(dictionary, "SHO");
					XElement node13 = LegacyPropertyXMLHelper.GetNode(dictionary, "INT");
					XElement node14 = LegacyPropertyXMLHelper.GetNode(dictionary, "NIN");
					XElement node15 = LegacyPropertyXMLHelper.GetNode(dictionary, "BRF");
					XElement node16 = LegacyPropertyXMLHelper.GetNode(dictionary, "ABS");
					XElement node17 = LegacyPropertyXMLHelper.GetNode(dictionary, "FOR");
					XElement node18 = LegacyPropertyXMLHelper.GetNode(dictionary, "NFR");
					XElement node19 = LegacyPropertyXMLHelper.GetNode(dictionary, "FFS");
					XElement node20 = LegacyPropertyXMLHelper.GetNode(dictionary, "InStandardMode");
					XElement node21 = LegacyPropertyXMLHelper.GetNode(dictionary, "CBP");
					XElement node22 = LegacyPropertyXMLHelper.GetNode(dictionary, "FUL");
					GetByteFromNode(node2, ref featurePropertyTuningMenu.MPS);
					// SEN is the only value rescaled on the way in; a stored 900 becomes 90.
					GetByteDividedBy10FromNode(node3, ref featurePropertyTuningMenu.SEN);
					GetByteFromNode(node4, ref featurePropertyTuningMenu.SetupIDX);
					GetByteFromNode(node5, ref featurePropertyTuningMenu.NDP);
					GetByteFromNode(node6, ref featurePropertyTuningMenu.DPR);
					GetByteFromNode(node7, ref featurePropertyTuningMenu.APM);
					// DRI is read as signed, so negative stored values carry over.
					GetSByteFromNode(node8, ref featurePropertyTuningMenu.DRI);
					GetByteFromNode(node9, ref featurePropertyTuningMenu.SPR);
					GetByteFromNode(node10, ref featurePropertyTuningMenu.FF);
					GetByteFromNode(node11, ref featurePropertyTuningMenu.FEI);
					GetByteFromNode(node12, ref featurePropertyTuningMenu.SHO);
					GetByteFromNode(node13, ref featurePropertyTuningMenu.INT);
					GetByteFromNode(node14, ref featurePropertyTuningMenu.NIN);
					GetByteFromNode(node15, ref featurePropertyTuningMenu.BRF);
					GetByteFromNode(node16, ref featurePropertyTuningMenu.BLI);
					GetByteFromNode(node17, ref featurePropertyTuningMenu.FOR);
					GetByteFromNode(node18, ref featurePropertyTuningMenu.NFR);
					GetByteFromNode(node19, ref featurePropertyTuningMenu.FFS);
					// For recommended profiles the standard-mode default is cleared first. An
					// InStandardMode node, when present, still decides the final value through
					// GetBoolFromNode.
					if (flag)
					{
						featurePropertyTuningMenu.IsInStandardMode = false;
					}
					GetBoolFromNode(node20, ref featurePropertyTuningMenu.IsInStandardMode);
					GetByteFromNode(node21, ref featurePropertyTuningMenu.CBP);
					GetByteFromNode(node22, ref featurePropertyTuningMenu.FUL);
					// Detaching the legacy TuningMenu before TuningMenuSave runs keeps the old
					// element out of the saved file.
					node.Remove();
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
