/*
 * Upgrades a saved settings XML file one format step at a time, from 4.3 up to 5.0, with each
 * UpdateFrom method handling exactly one step. Every step loads the file, strips the root's
 * attributes and stamps the new Version, then reads a setting group stored as JSON inside a child
 * element. It removes that element, adjusts the parsed object, writes it back through a
 * FeaturePropertyUtilXML bound to the same root, and saves the file. Each step returns its target
 * version on success, or "0" if anything throws. PrivateIsCustomGame serves the 4.7 and 5.0 steps,
 * and ChangeTelemetryChannel serves the 4.8 step.
 */
using System;
using System.Reflection.Metadata;
using System.Xml;
using System.Xml.Linq;
using GameControlService;
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;
using Microsoft.Win32;

namespace ProfileUpdater {
	public static partial class PWSProfile
	{

		static string UpdateFrom4_3To4_4(string File)
		{
			// Any exception, such as a missing file or malformed XML, is caught and turned into
			// "0"; because the save is the last statement, a failure leaves the edits unwritten.
			try
			{
				string MinorVer = "4.4";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				// RemoveAttributes drops every root attribute, not only Version, so anything else
				// stored on the root is gone after this step.
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- ITMProfile
				ITMProfile ITMPRofile = FeaturePropertyUtilJsonParser.ItmFromJson(xRoot.GetJsonElement("ITMPRofile"));
				// The element is rewritten only when the JSON parsed into a profile; otherwise the
				// file is saved with just the new Version.
				if (ITMPRofile != null)
				{
					// The stale element is taken out first, and ITMProfileSave then writes the
					// updated profile into the root given to SetXMLRoot.
					XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("ITMPRofile");
					if (TempRofileNode != null)
						TempRofileNode.Remove();

					// The Gtswx and Bentley entries take the Bme settings as their starting
					// values.
					ITMPRofile.GtswxProfile = ITMPRofile.BmeProfile;
					ITMPRofile.BentleyProfile = ITMPRofile.BmeProfile;

					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					// The writer must be bound to xRoot before saving, so its changes land in xDoc
					// and are written out by xDoc.Save.
					XMLPropertyWriter.SetXMLRoot(xRoot);
					XMLPropertyWriter.ITMProfileSave(ITMPRofile);
				}

				xDoc.Save(File);
			} catch (Exception e) {
				return "0";
			}
			return "4.4";
		}




		static string UpdateFrom4_4To4_5(string File)
		{
			try
			{
				string MinorVer = "4.5";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- displayleds
				string displayLedJson = xRoot.GetJsonElement("DisplayLedProfile");
				string wheelLedJson = xRoot.GetJsonElement("RevLedProfileWheel");
				string baseLedJson = xRoot.GetJsonElement("RevLedProfileBase");

				DisplayLedProfile DisplayLeds = FeaturePropertyUtilJsonParser.DisplayLedProfileFromJson(displayLedJson);
				RevLedProfile WheelLeds = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(wheelLedJson);
				RevLedProfile BaseLeds = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(baseLedJson);

				if (DisplayLeds != null)
				{
					XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("DisplayLedProfile");
					if (TempRofileNode != null)
					{
						TempRofileNode.Remove();
					}

					// Game major ids 16 and 17 lose LED support, with both flags set to false; any
					// other id marks the group supported and keeps the stored IsEnabled, e.g. id 5
					// with IsEnabled false ends up supported but still disabled.
					if (DisplayLeds.GameMajorId == 16 || DisplayLeds.GameMajorId == 17 )
					{
						DisplayLeds.IsEnabled = false;
						DisplayLeds.IsSupported = false;
					}
					else
					{
						DisplayLeds.IsSupported = true;
					}

					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					XMLPropertyWriter.DisplayLedProfileSave(DisplayLeds);
				}


				// ---- wheel led
				if (WheelLeds != null)
				{
					XElement TempWheelNode = xRoot.Childrens2Dict().GetNode("RevLedProfileWheel");
					if (TempWheelNode != null)
					{
						TempWheelNode.Remove();
					}

					// The wheel LEDs follow the display profile's game id, not one of their own,
					// so when DisplayLeds did not parse the group is simply marked supported.
					if (DisplayLeds != null && (DisplayLeds.GameMajorId == 16 || DisplayLeds.GameMajorId == 17))
					{
						WheelLeds.IsEnabled = false;
						WheelLeds.IsSupported = false;
					}
					else
					{
						WheelLeds.IsSupported = true;
					}

					
					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					// The element name passed matches the one removed above, so one RevLedSave
					// call serves both the wheel and the base groups.
					XMLPropertyWriter.RevLedSave(WheelLeds, "RevLedProfileWheel");
				}

				// ---- base led
				if (BaseLeds != null)
				{
					XElement TempBaseNode = xRoot.Childrens2Dict().GetNode("RevLedProfileBase");
					if (TempBaseNode != null)
					{
						TempBaseNode.Remove();
					}

					// The base LEDs use the same rule, also keyed on the display profile's game
					// id.
					if (DisplayLeds != null && (DisplayLeds.GameMajorId == 16 || DisplayLeds.GameMajorId == 17))
					{
						BaseLeds.IsEnabled = false;
						BaseLeds.IsSupported = false;
					}
					else
					{
						BaseLeds.IsSupported = true;
					}


					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					XMLPropertyWriter.RevLedSave(BaseLeds, "RevLedProfileBase");
				}

				xDoc.Save(File);
			} catch (Exception e) {
				return "0";
			}
			return "4.5";
		}


		static string UpdateFrom4_5To4_6(string File)
		{
			try
			{
				string MinorVer = "4.6";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- revledz
				string wheelLedJson = xRoot.GetJsonElement("RevLedProfileWheel");
				string flagLedsJson = xRoot.GetJsonElement("FlagLed");

				RevLedProfile WheelLeds = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(wheelLedJson);
				Feature_FlagLed.FlagLedsProfile FlagsLeds = FeaturePropertyUtilJsonParser.FlagLedsFromJson(flagLedsJson);	

				// ---- rev leds
				if (WheelLeds != null)
				{
					XElement TempWheelNode = xRoot.Childrens2Dict().GetNode("RevLedProfileWheel");
					if (TempWheelNode != null)
					{
						TempWheelNode.Remove();
					}

					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					// Wheel rev LED brightness is forced to 100 whatever was stored; the base rev
					// LED group is not touched in this step.
					WheelLeds.Brightness = 100;
					XMLPropertyWriter.RevLedSave(WheelLeds, "RevLedProfileWheel");
				}

				// ---- flags
				if (FlagsLeds != null)
				{
					XElement TempFlagNode = xRoot.Childrens2Dict().GetNode("FlagLed");
					if (TempFlagNode != null)
					{
						TempFlagNode.Remove();
					}

					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					// The flag LEDs get the same fixed brightness of 100.
					FlagsLeds.Brightness = 100;
					XMLPropertyWriter.FlagLedSave(FlagsLeds, "FlagLed");
				}

				xDoc.Save(File);
			}
			catch (Exception e)
			{
				return "0";
			}
			return "4.6";
		}

		/// <summary>
		/// Reports whether the Settings/Game MajorId attribute is above 999, e.g. 1000 gives true
		/// and 999 or a missing attribute gives false. A missing Settings or Game node, or a
		/// non-numeric id, throws, and the calling steps turn that into "0". The file is saved back
		/// through XmlDocument before returning, so it is rewritten even though nothing changed.
		/// </summary>
		static bool PrivateIsCustomGame(string File)
		{
			XmlDocument ProfileFile = new XmlDocument();
			ProfileFile.Load(File);
			bool IsCustomGame = false;
			XmlAttribute XmlGameAttr = ProfileFile.SelectSingleNode("Settings").SelectSingleNode("Game").Attributes["MajorId"];
			if (XmlGameAttr != null)
			{
				if (Convert.ToInt32(XmlGameAttr.Value) > 999)
				{
					IsCustomGame = true;
				}
			}
			ProfileFile.Save(File);
			return IsCustomGame;
		}

		static string UpdateFrom4_6To4_7(string File)
		{
			try
			{
				// This runs before XDocument.Load because PrivateIsCustomGame loads and saves the
				// same file itself.
				bool isCustomGame = PrivateIsCustomGame(File);
				string MinorVer = "4.7";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- ITMPRofile
				string itmProfileJson = xRoot.GetJsonElement("ITMPRofile");
				ITMProfile ITMPRofile = FeaturePropertyUtilJsonParser.ITMProfileFromJSON(itmProfileJson);

				// The test is on the parsed profile; only custom games are changed, and other
				// files, or files with no ITM profile, just get the new Version.
				if (ITMPRofile != null )
				{
					if (isCustomGame)
					{
						XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("ITMPRofile");
						if (TempRofileNode != null)
						{
							TempRofileNode.Remove();
						}

						FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
						XMLPropertyWriter.SetXMLRoot(xRoot);
						// For custom games the ITM profile and every sub-profile are switched off.
						ITMPRofile.IsEnabled = false;
						ITMPRofile.IsEnabled = false;
						ITMPRofile.BaseProfile.IsEnabled	= false;
						ITMPRofile.BmeProfile.IsEnabled		= false;
						ITMPRofile.BentleyProfile.IsEnabled = false;
						ITMPRofile.GtswxProfile.IsEnabled	= false;
						// A stored base analysis page index of 0 or more is kept and a negative
						// one becomes 1, e.g. -1 becomes 1 and 3 stays 3; every other page and
						// favourite index is reset to -1.
						if (ITMPRofile.BaseProfile.PageAnalysisIDX < 0)
							ITMPRofile.BaseProfile.PageAnalysisIDX = 1;
						ITMPRofile.BaseProfile.PageIDX	= -1;
						ITMPRofile.BaseProfile.PageFavIDX		= -1;
						ITMPRofile.BmeProfile.PageIDX			= -1;
						ITMPRofile.BmeProfile.PageFavIDX		= -1;
						ITMPRofile.BmeProfile.PageAnalysisIDX	= -1;
						ITMPRofile.BentleyProfile.PageIDX		= -1;
						ITMPRofile.BentleyProfile.PageFavIDX	= -1;
						ITMPRofile.GtswxProfile.PageIDX			= -1;
						ITMPRofile.GtswxProfile.PageFavIDX		= -1;
						XMLPropertyWriter.ITMProfileSave(ITMPRofile);
					}
				}			

				xDoc.Save(File);
			} catch (Exception e) {
				return "0";
			}
			return "4.7";
		}

		/// <summary>
		/// Maps six older telemetry channels onto flag channels in a fixed pairing, e.g. ISLIGHTSON
		/// becomes FLAGYELLOW and ISINDICATORLEFT becomes FLAGWHITE; any other channel is returned
		/// unchanged.
		/// </summary>
		static TelmetryChannel ChangeTelemetryChannel(TelmetryChannel oldChannel)
		{
			if (oldChannel == TelmetryChannel.ISP2PAVAILABLE)
			{
				return TelmetryChannel.FLAGSALL;
			}
			else if (oldChannel == TelmetryChannel.ISP2PACTIVE)
			{
				return TelmetryChannel.FLAGRED;
			}
			else if (oldChannel == TelmetryChannel.ISLIGHTSON)
			{
				return TelmetryChannel.FLAGYELLOW;
			}
			else if (oldChannel == TelmetryChannel.ISRAINLIGHTS)
			{
				return TelmetryChannel.FLAGBLUE;
			}
			else if (oldChannel == TelmetryChannel.ISFLASHINGLIGHTS)
			{
				return TelmetryChannel.FLAGGREEN;
			}
			else if(oldChannel == TelmetryChannel.ISINDICATORLEFT)
			{
				return TelmetryChannel.FLAGWHITE;
			}
			return oldChannel;
		}

		static string UpdateFrom4_7To4_8(string File)
		{
			try
			{
				string MinorVer = "4.8";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- BTNLedProfile
				string buttonLedJson = xRoot.GetJsonElement("ButtonLedProfile");
				Feature_ButtonLed.FPButtonLedProfile ButtonLedProfile = FeaturePropertyUtilJsonParser.ButtonLedFromJson(buttonLedJson);

				if (ButtonLedProfile != null)
				{
					XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("ButtonLedProfile");
					if (TempRofileNode != null)
					{
						TempRofileNode.Remove();
					}

					// The BMW, BMR and GTSWX lists must each hold at least 12 buttons, or the
					// indexing throws and the step returns "0"; for every button the high, medium
					// and low priority channels are all remapped.
					for(int i=0; i<12; i++)
					{
						TelmetryChannel BMWHighChannel = ButtonLedProfile.ButtonLedsBMW[i].Telemetry.HighPrio.Channel;
						TelmetryChannel BMWMedChannel = ButtonLedProfile.ButtonLedsBMW[i].Telemetry.MedPrio.Channel;
						TelmetryChannel BMWLowChannel = ButtonLedProfile.ButtonLedsBMW[i].Telemetry.LowPrio.Channel;

						TelmetryChannel BMRHighChannel = ButtonLedProfile.ButtonLedsBMR[i].Telemetry.HighPrio.Channel;
						TelmetryChannel BMRMedChannel = ButtonLedProfile.ButtonLedsBMR[i].Telemetry.MedPrio.Channel;
						TelmetryChannel BMRLowChannel = ButtonLedProfile.ButtonLedsBMR[i].Telemetry.LowPrio.Channel;

						TelmetryChannel GTSWXHighChannel = ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.HighPrio.Channel;
						TelmetryChannel GTSWXMedChannel = ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.MedPrio.Channel;
						TelmetryChannel GTSWXLowChannel = ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.LowPrio.Channel;




						TelmetryChannel BMWHighNewChannel = ChangeTelemetryChannel(BMWHighChannel);
						TelmetryChannel BMWMedNewChannel = ChangeTelemetryChannel(BMWMedChannel);
						TelmetryChannel BMWLowNewChannel = ChangeTelemetryChannel(BMWLowChannel);


						TelmetryChannel BMRHighNewChannel = ChangeTelemetryChannel(BMRHighChannel);
						TelmetryChannel BMRMedNewChannel = ChangeTelemetryChannel(BMRMedChannel);
						TelmetryChannel BMRLowNewChannel = ChangeTelemetryChannel(BMRLowChannel);

						TelmetryChannel GTSWXHighNewChannel = ChangeTelemetryChannel(GTSWXHighChannel);
						TelmetryChannel GTSWXMedNewChannel = ChangeTelemetryChannel(GTSWXMedChannel);
						TelmetryChannel GTSWXLowNewChannel = ChangeTelemetryChannel(GTSWXLowChannel);

						ButtonLedProfile.ButtonLedsBMW[i].Telemetry.HighPrio.Channel = BMWHighNewChannel;
						ButtonLedProfile.ButtonLedsBMW[i].Telemetry.MedPrio.Channel = BMWMedNewChannel;
						ButtonLedProfile.ButtonLedsBMW[i].Telemetry.LowPrio.Channel = BMWLowNewChannel;

						ButtonLedProfile.ButtonLedsBMR[i].Telemetry.HighPrio.Channel = BMRHighNewChannel;
						ButtonLedProfile.ButtonLedsBMR[i].Telemetry.MedPrio.Channel = BMRMedNewChannel;
						ButtonLedProfile.ButtonLedsBMR[i].Telemetry.LowPrio.Channel = BMRLowNewChannel;

						ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.HighPrio.Channel = GTSWXHighNewChannel;
						ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.MedPrio.Channel = GTSWXMedNewChannel;
						ButtonLedProfile.ButtonLedsGTSWX[i].Telemetry.LowPrio.Channel = GTSWXLowNewChannel;
					}

					Feature_ButtonLed.FPButtonLedProfile SaveME = new Feature_ButtonLed.FPButtonLedProfile();
					SaveME = ButtonLedProfile;
					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					XMLPropertyWriter.ButtonLedProfileSave(SaveME);
				}

				xDoc.Save(File);
			}
			catch (Exception e)
			{
				return "0";
			}
			return "4.8";
		}

		static string UpdateFrom4_8To4_9(string File)
		{
			try
			{
				string MinorVer = "4.9";

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);


				// ---- TuningMenuProfile
				string tuningMenuJson= xRoot.GetJsonElement("TuningMenuProfile");
				FeaturePropertyTuningMenu tuningMenu = FeaturePropertyUtilJsonParser.TuningMenuFromJson(tuningMenuJson);

				if (tuningMenu != null)
				{
					XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("TuningMenuProfile");
					if (TempRofileNode != null)
					{
						// The menu is rewritten only when its element was found, so a parsed menu
						// whose node is missing is left alone and the file gets only the new
						// Version.
						TempRofileNode.Remove();


						FeaturePropertyTuningMenu SaveME = new FeaturePropertyTuningMenu();
						SaveME = tuningMenu;

						// BPC, CPC and TPC are all reset to 3 regardless of their stored values.
						SaveME.BPC = 3;
						SaveME.CPC = 3;
						SaveME.TPC = 3;

						FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
						XMLPropertyWriter.SetXMLRoot(xRoot);
						XMLPropertyWriter.TuningMenuSave(SaveME);
					}
				}
				xDoc.Save(File);
			}
			catch (Exception e)
			{
				return "0";
			}
			
			return "4.9";
		}

		static string UpdateFrom4_9To5_0(string File)
		{
			// Declared outside the try so the success path can return it directly.
			string MinorVer = "5.0";
			try
			{
				bool isCustomGame = PrivateIsCustomGame(File);

				XDocument xDoc = XDocument.Load(File);
				XElement xRoot = xDoc.Root;

				// remove all my attributes and add the major Version Attribute
				xRoot.RemoveAttributes();
				xRoot.SetAttributeValue("Version", MinorVer);

				// ---- ITMPRofile
				string itmProfileJson = xRoot.GetJsonElement("ITMPRofile");
				ITMProfile ITMPRofile = FeaturePropertyUtilJsonParser.ITMProfileFromJSON(itmProfileJson);

				// The custom-game path matches the 4.7 step and also disables FormV3Profile and
				// resets its page indexes.
				if (ITMPRofile != null && isCustomGame)
				{
					if (isCustomGame)
					{
						XElement TempRofileNode = xRoot.Childrens2Dict().GetNode("ITMPRofile");
						if (TempRofileNode != null)
						{
							TempRofileNode.Remove();
						}

						FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
						XMLPropertyWriter.SetXMLRoot(xRoot);
						ITMPRofile.IsEnabled = false;
						ITMPRofile.IsEnabled = false;
						ITMPRofile.BaseProfile.IsEnabled = false;
						ITMPRofile.BmeProfile.IsEnabled = false;
						ITMPRofile.BentleyProfile.IsEnabled = false;
						ITMPRofile.GtswxProfile.IsEnabled = false;
						ITMPRofile.FormV3Profile.IsEnabled = false;
						if (ITMPRofile.BaseProfile.PageAnalysisIDX < 0)
							ITMPRofile.BaseProfile.PageAnalysisIDX = 1;
						ITMPRofile.BaseProfile.PageIDX = -1;
						ITMPRofile.BaseProfile.PageFavIDX = -1;
						ITMPRofile.BmeProfile.PageIDX = -1;
						ITMPRofile.BmeProfile.PageFavIDX = -1;
						ITMPRofile.BmeProfile.PageAnalysisIDX = -1;
						ITMPRofile.BentleyProfile.PageIDX = -1;
						ITMPRofile.BentleyProfile.PageFavIDX = -1;
						ITMPRofile.GtswxProfile.PageIDX = -1;
						ITMPRofile.GtswxProfile.PageFavIDX = -1;
						ITMPRofile.FormV3Profile.PageIDX = -1;
						ITMPRofile.FormV3Profile.PageFavIDX = -1;
						XMLPropertyWriter.ITMProfileSave(ITMPRofile);
					}
				}
				else if (ITMPRofile != null && xRoot.Childrens2Dict().GetNode("ITMPRofile") != null)
				{
					// Non-custom games with a stored, parsed ITM profile come here; sub-profiles absent
					// from the stored element are filled from the Bme settings.
					XElement itmNode = xRoot.Childrens2Dict().GetNode("ITMPRofile");

					// Presence is tested by searching the element's serialized text for the
					// sub-profile name.
					if (!itmNode.ToString().Contains("FormV3Profile"))
					{
						ITMPRofile.FormV3Profile = ITMPRofile.BmeProfile;

					}
					// When GtswxProfile is already present, the old element is removed before the
					// profile is written back; when it is missing, the Bme settings fill it in and
					// the old element stays in place.
					if (!itmNode.ToString().Contains("GtswxProfile"))
					{
						ITMPRofile.GtswxProfile = ITMPRofile.BmeProfile;
					}
					else
					{
						if (itmNode != null)
						{
							itmNode.Remove();
						}
					}

					FeaturePropertyUtilXML XMLPropertyWriter = new FeaturePropertyUtilXML();
					XMLPropertyWriter.SetXMLRoot(xRoot);
					XMLPropertyWriter.ITMProfileSave(ITMPRofile);
				}

				xDoc.Save(File);
			}
			catch (Exception e)
			{

				return "0";
			}
			return MinorVer;
		}
	}
}
