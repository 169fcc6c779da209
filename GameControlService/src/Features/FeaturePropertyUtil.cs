/*
 * Converts wheel feature profiles to and from JSON and stores them in an XML tree, one child
 * element per profile. A save serializes a profile with FeaturePropertyUtilJsonParser, wraps the
 * text as a named element holding a JSON child through PCBehaviorXMLUtility.GetXElement, and adds
 * it to the root kept by FeaturePropertyUtilXML. A load finds the first child with that name,
 * reads its text back through GetJsonElement, deserializes it and attaches the file's Game ids.
 * The root must be set with SetXMLRoot or LoadXMLFile first, and saves change only that in-memory
 * tree. Recommended tuning presets take a separate path: a plain XML element is read with
 * XmlSerializer and narrowed into a tuning menu profile.
 */
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Model;
using LogHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace GameControlService.Features
{
    /// <summary>
    /// Base for profiles that carry the game they belong to. Both ids start at -1, which
    /// GetGameIdFromXml also uses to mean no game was found.
    /// </summary>
    public class ProfileBase
    {
        public ProfileBase()
        {
            GameMajorId = -1;
            GameMinorId = -1;
        }

        public void SetGameId(int MajorId,int MinorId)
        {
            GameMajorId = MajorId;
            GameMinorId = MinorId;
        }
        public int GameMajorId { get; set; }
        public int GameMinorId { get; set; }      

    }
    /// <summary>
    /// ClassTag and StructTag carry no data. Their only use is as the type of BCUtility's dummy
    /// parameter, which gives the two list DeepCopy overloads different signatures, since generic
    /// constraints alone do not. Callers leave the tag out, and the class or struct constraint
    /// decides which overload applies.
    /// </summary>
    public class ClassTag<V> where V : class
    {
        public ClassTag()
        {

        }
    }
    public class StructTag<V> where V : struct
    {
        public StructTag()
        {
        }
    }
    public static class BCUtility
    {
        /// <summary>
        /// Forwards to the item's own DeepCopy, so a null argument throws NullReferenceException.
        /// </summary>
        public static T DeepCopy<T>(T Other) where T : IDeepCopy<T>
        {
            return Other.DeepCopy();
        }
        /// <summary>
        /// Builds a list of the same length holding each element's DeepCopy in order. For example,
        /// three profiles in give a new three-element list. A null list or a null element throws.
        /// </summary>
        public static List<T> DeepCopy<T>(this List<T> Other, ClassTag<T> dummy = null!) where T : class, IDeepCopy<T>
        {
            List<T> Copy = new List<T>(Other.Count);
            for (int index = 0; index < Other.Count; ++index)
            {
                Copy.Add(Other[index].DeepCopy());
            }
            return Copy;
        }
        /// <summary>
        /// For value types, adding an element copies the struct itself. The new list is therefore
        /// separate from the old one, except that reference-type fields inside each struct still
        /// point at the same objects.
        /// </summary>
        public static List<T> DeepCopy<T>(List<T> Other, StructTag<T> dummy = null!) where T : struct
        {
            List<T> Copy = new List<T>(Other.Count);
            for (int index = 0; index < Other.Count; ++index)
            {
                Copy.Add(Other[index]);
            }
            return Copy;
        }
    }
    public class FeaturePropertyUtilJsonParser
    {
        #region Json Related
        /// <summary>
        /// Passing ObjectCreationHandling.Replace makes Newtonsoft build new collections instead of
        /// filling the ones a constructor already created. With the default reuse, a list that the
        /// constructor pre-fills with 8 entries would end up with 16 after 8 more are read from
        /// JSON.
        /// </summary>
        public static FlagLedsProfile FlagLedsFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<FlagLedsProfile>(Json, new JsonSerializerSettings()
            {   
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static FPButtonLedProfileVariant1 ButtonLedFromJsonVariant1(string Json)
        {
            return JsonConvert.DeserializeObject<FPButtonLedProfileVariant1>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static ITMProfile ItmFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<ITMProfile>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static FPButtonLedProfile ButtonLedFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<FPButtonLedProfile>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static VibrationProfile VibrationProfileFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<VibrationProfile>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static FeaturePropertyDynamicFFB FFBProfileFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<FeaturePropertyDynamicFFB>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static DisplayLedProfile DisplayLedProfileFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<DisplayLedProfile>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static FeaturePropertyTuningMenu TuningMenuFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<FeaturePropertyTuningMenu>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        /// <summary>
        /// Serializes with default Newtonsoft settings; a null profile becomes the text null.
        /// </summary>
        public static string FlagLedsToJson(FlagLedsProfile Value)
        {
			return JsonConvert.SerializeObject(Value);
		}

        public static string VibrationProfileToJson(VibrationProfile Value)
        {
			return JsonConvert.SerializeObject(Value);
		}

        public static string FFBProfileToJson(FeaturePropertyDynamicFFB Value)
        {
			return JsonConvert.SerializeObject(Value);
		}

        public static string DisplayLedProfileToJson(DisplayLedProfile Value)
        {
			return JsonConvert.SerializeObject(Value);
		}

        public static RevLedProfile RevLedProfileFromJson(string Json)
        {
            return JsonConvert.DeserializeObject<RevLedProfile>(Json, new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
        }

        public static string RevLedsToJson(RevLedProfile Value)
        {
			return JsonConvert.SerializeObject(Value);
		}

		public static string ITMProfileToJson(ITMProfile ITMProfie)
        {
          return JsonConvert.SerializeObject(ITMProfie);
        }

        /// <summary>
        /// Unlike ItmFromJson, this uses default settings, so JSON entries are added to any
        /// collections the ITMProfile constructor already filled instead of replacing them.
        /// ITMProfileLoad reads through this method.
        /// </summary>
        public static ITMProfile ITMProfileFromJSON(string Json)
        {
            return JsonConvert.DeserializeObject<ITMProfile>(Json);
		}

		/// <summary>
		/// Has the same default-settings difference from TuningMenuFromJson; TuningMenuLoad uses
		/// this method for its JSON path.
		/// </summary>
		public static FeaturePropertyTuningMenu TuningMenuProfileFromJson(string Json)
		{
			return JsonConvert.DeserializeObject<FeaturePropertyTuningMenu>(Json);
		}

        /// <summary>
        /// XmlSerializer needs the element's name to match the root name it expects for T, or
        /// Deserialize throws InvalidOperationException. A null element throws earlier, when
        /// CreateReader is called on it.
        /// </summary>
        static T DeserializeXElement<T>(System.Xml.Linq.XElement xElement)
        {
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(T));

            using (var reader = xElement.CreateReader())
            {
                return (T)ser.Deserialize(reader);
            }
        }

		/// <summary>
		/// Reads no JSON: XmlSerializer turns the element into a TuningMenu, each value is copied
		/// into a new FeaturePropertyTuningMenu, and null is returned when deserialization yields
		/// nothing.
		/// </summary>
		public static FeaturePropertyTuningMenu RecommendedTuningProfileFromJson(System.Xml.Linq.XElement xElement)
		{
            TuningMenu Profile = DeserializeXElement<TuningMenu>(xElement);

            if(Profile != null)
            {
                // Each value is cast to a byte field, except DRI, which goes to sbyte as the one
                // signed field and so can hold negative values. If a source value is an int,
                // unchecked narrowing keeps only its low 8 bits, so 300 becomes 44. Only the exact
                // text False turns IsInStandardMode off; false, 0, empty or missing all give true.
                return new FeaturePropertyTuningMenu
                {
                    SPR = (byte)Profile.SPR,
                    FF = (byte)Profile.FF,
                    MPS = (byte)Profile.MPS,
                    SetupIDX = (byte)Profile.SETUPIDX,
                    FFS = (byte)Profile.FFS,
                    ROT = (byte)Profile.ROT,
                    NFR = (byte)Profile.NFR,
                    NIN = (byte)Profile.NIN,
                    APM = (byte)Profile.APM,
                    DPR = (byte)Profile.DPR,
                    NDP = (byte)Profile.NDP,
                    BIL = (byte)Profile.BIL,
                    IsInStandardMode = Profile.InStandardMode == "False" ? false : true,
                    BLI = (byte)Profile.BLI,
                    CBP = (byte)Profile.CBP,
                    FEI = (byte)Profile.FEI,
                    INT = (byte)Profile.INT,
                    SEN = (byte)Profile.SEN,
                    FUL = (byte)Profile.FUL,
                    DEA = (byte)Profile.DEA,
                    DRI = (sbyte)Profile.DRI,
                    FOR = (byte)Profile.FOR,
                    SHO = (byte)Profile.SHO,
                    BRF = (byte)Profile.BRF
                };
            }

            return null;
		}

        public static string TuningMenuProfileToJson(FeaturePropertyTuningMenu TuningMenuProfil)
        {
            return JsonConvert.SerializeObject(TuningMenuProfil);
        }
        public static string ButtonLedProfileToJson(FPButtonLedProfile Profil)
        {
            return JsonConvert.SerializeObject(Profil);
		}

        public static string ButtonLedProfileToJsonVariant1(ProfileUpdater.FPButtonLedProfileVariant1 Profil)
        {
            return JsonConvert.SerializeObject(Profil);
        }

        #endregion
    }
    /// <summary>
    /// Wraps one XML root, _XRoot, which every save adds to and every load reads from. Until
    /// SetXMLRoot or LoadXMLFile sets it, saves return false and loads throw
    /// NullReferenceException.
    /// </summary>
    class FeaturePropertyUtilXML
    {
		XElement _XRoot;

		public FeaturePropertyUtilXML()
		{

		}

		public void SetXMLRoot(XElement Root)
        {
            _XRoot = Root;
        }

        /// <summary>
        /// Writes under ButtonLedProfile, the same name ButtonLedProfileSave uses, and
        /// ButtonLedProfileLoad reads that element as FPButtonLedProfile.
        /// </summary>
        public bool ButtonLedProfileSaveVariant1(ProfileUpdater.FPButtonLedProfileVariant1 Profile)
        {
            ProfileUpdater.FPButtonLedProfileVariant1 PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.ButtonLedProfileToJsonVariant1(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("ButtonLedProfile", jsonString);
                // Add never replaces an existing element of the same name. Saving twice leaves two
                // children, and the loads, which use Element, read only the first one.
                _XRoot.Add(key);
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadLedFlags | Failed! " + e1.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes under the caller's Name; FlagLedsLoad finds it only when Name is FlagLedProfile
        /// or FlagLed. A string that is not a valid XML name makes XElement throw, which the catch
        /// turns into false.
        /// </summary>
        public bool FlagLedSave(FlagLedsProfile Profile, string Name)
        {
            FlagLedsProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.FlagLedsToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement(Name, jsonString);
                _XRoot.Add(key);
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadLedFlags | Failed! " + e1.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false for a missing file or one that fails to load or parse, and in both cases
        /// keeps the previous _XRoot. Only a successful load replaces it with the document's root
        /// element.
        /// </summary>
        public bool LoadXMLFile(string FileName)
        {
            try
            {
                if (!File.Exists(FileName))
                {
                    return false;
                }
                XDocument xmlDoc = XDocument.Load(FileName);
                _XRoot = xmlDoc.Root;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the MajorId and MinorId attributes of the root's Game child into the profile.
        /// Both ids are first reset to -1, so a null root or a missing Game element leaves the
        /// profile marked as having no game.
        /// </summary>
        public void GetGameIdFromXml(ProfileBase profile)
        {
            //Get the game ID
            try
            {
                if (profile != null)
                {
                    profile.GameMajorId = -1;
                    profile.GameMinorId = -1;
                    if (_XRoot != null)
                    {
                        XElement GameIdElement = null;
                        {
                            GameIdElement = _XRoot.Element("Game");
                            if (GameIdElement != null)
                            {
                                if (true == GameIdElement.HasAttributes)
                                {
                                    var MajorIdAttribute = GameIdElement.Attribute("MajorId");
                                    var MinorIdAttribute = GameIdElement.Attribute("MinorId");

                                    // Major is assigned before Minor is read, and any failure is
                                    // caught and logged. With only MajorId="5" present, the major
                                    // id becomes 5, then the missing MinorId attribute throws and
                                    // the minor id stays -1. A missing MajorId or a non-numeric
                                    // value throws earlier in the same way.
                                    profile.GameMajorId = Convert.ToInt32(MajorIdAttribute.Value);
                                    profile.GameMinorId = Convert.ToInt32(MinorIdAttribute.Value);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::GetGameIdFromXml | Failed! " + e1.Message.ToString());
            }


        }
        
        /// <summary>
        /// Prefers the FlagLedProfile element and falls back to FlagLed, which FlagLedsSave writes,
        /// when the first is absent or blank. Loads have no try block, so malformed JSON throws to
        /// the caller.
        /// </summary>
        public FlagLedsProfile FlagLedsLoad()
        {
            string FlagLedProfile = PCBehaviorXMLUtility.GetJsonElement(_XRoot, "FlagLedProfile");
            if (string.IsNullOrWhiteSpace(FlagLedProfile))
            {
                FlagLedProfile = PCBehaviorXMLUtility.GetJsonElement(_XRoot, "FlagLed");
            }

            FlagLedsProfile flagledsProfile = FeaturePropertyUtilJsonParser.FlagLedsFromJson(FlagLedProfile);
            GetGameIdFromXml(flagledsProfile);

            return flagledsProfile;
        }

        public FPButtonLedProfile ButtonLedProfileLoad()
        {
            FPButtonLedProfile profile = FeaturePropertyUtilJsonParser.ButtonLedFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, "ButtonLedProfile"));
            GetGameIdFromXml(profile);
            return profile;
        }

        /// <summary>
        /// The default name takes the JSON path, and any other name is read as a recommended preset
        /// element by XmlSerializer. Neither path reads the game ids.
        /// </summary>
        public FeaturePropertyTuningMenu TuningMenuLoad(string elementName = "TuningMenuProfile")
		{
            if(elementName == "TuningMenuProfile")
            {
                return FeaturePropertyUtilJsonParser.TuningMenuProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, elementName));
            }
			return RecommendedTuningMenuLoad(elementName);
		}

		public FeaturePropertyTuningMenu RecommendedTuningMenuLoad(string elementName)
		{
			return FeaturePropertyUtilJsonParser.RecommendedTuningProfileFromJson(PCBehaviorXMLUtility.GetXmlElement(_XRoot, elementName));
		}

		/// <summary>
		/// Uses the fixed name FlagLed, the fallback that FlagLedsLoad checks. Failures return
		/// false without logging.
		/// </summary>
		public bool FlagLedsSave(FlagLedsProfile FlagLedsProps)
        {
            FlagLedsProfile PropToWrite = FlagLedsProps;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.FlagLedsToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("FlagLed", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool ButtonLedProfileSave(FPButtonLedProfile Profile)
        {
            FPButtonLedProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.ButtonLedProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("ButtonLedProfile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the same TuningMenuProfile name that TuningMenuLoad reads by default.
        /// </summary>
        public bool TuningMenuSave(FeaturePropertyTuningMenu TuningMenuProfile)
		{
			FeaturePropertyTuningMenu PropToWrite = TuningMenuProfile;
			try
			{
				string jsonString = FeaturePropertyUtilJsonParser.TuningMenuProfileToJson(PropToWrite);
				XElement key = PCBehaviorXMLUtility.GetXElement("TuningMenuProfile", jsonString);
				_XRoot.Add(key);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

        public DisplayLedProfile DisplayLedProfileLoad()
        {

            DisplayLedProfile DlpProfile = FeaturePropertyUtilJsonParser.DisplayLedProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, "DisplayLedProfile"));
            
            GetGameIdFromXml(DlpProfile);
            return DlpProfile;
        }

        public VibrationProfile VibrationProfileLoad()
        {
            VibrationProfile VProfile = FeaturePropertyUtilJsonParser.VibrationProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, "VibrationProfile"));
            GetGameIdFromXml(VProfile);
            return VProfile;
        }

        public FeaturePropertyDynamicFFB FFBProfileLoad()
        {
            FeaturePropertyDynamicFFB FfbProfile = FeaturePropertyUtilJsonParser.FFBProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, "FFBProfile"));
            GetGameIdFromXml(FfbProfile);
            return FfbProfile;
        }

        public bool DisplayLedProfileSave(DisplayLedProfile Profile)
        {
            DisplayLedProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.DisplayLedProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("DisplayLedProfile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool VibrationProfileSave(VibrationProfile Profile)
        {
            VibrationProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.VibrationProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("VibrationProfile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool FFBProfileSave(FeaturePropertyDynamicFFB Profile)
        {
            FeaturePropertyDynamicFFB PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.FFBProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("FFBProfile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// ITMPRofile must be spelled exactly as the two ITM save methods write it. Game ids are
        /// not read here.
        /// </summary>
        public ITMProfile ITMProfileLoad()
        {
            return FeaturePropertyUtilJsonParser.ITMProfileFromJSON(PCBehaviorXMLUtility.GetJsonElement(_XRoot, "ITMPRofile"));
        }

        /// <summary>
        /// Changes the caller's profile in place before saving, since ITM_ProfileToWrite is the
        /// same reference: the ITM and all five sub-profiles are disabled and their page and
        /// favourite indices are set to -1. A null sub-profile throws before the try block, so the
        /// exception reaches the caller instead of becoming false.
        /// </summary>
        public bool ITMProfileSaveCustomGame(ITMProfile Profile)
        {
            ITMProfile ITM_ProfileToWrite = Profile;

			ITM_ProfileToWrite.IsEnabled = false;
			ITM_ProfileToWrite.BaseProfile.IsEnabled = false;
			ITM_ProfileToWrite.BmeProfile.IsEnabled = false;
			ITM_ProfileToWrite.BentleyProfile.IsEnabled = false;
			ITM_ProfileToWrite.GtswxProfile.IsEnabled = false;
			ITM_ProfileToWrite.FormV3Profile.IsEnabled = false;


			// Only the base profile keeps its analysis page. A negative index becomes 1 and any
			// other value, such as 3, stays, while the Bme analysis index is cleared to -1.
			if (ITM_ProfileToWrite.BaseProfile.PageAnalysisIDX < 0) ITM_ProfileToWrite.BaseProfile.PageAnalysisIDX = 1;
			ITM_ProfileToWrite.BaseProfile.PageIDX = -1;
            ITM_ProfileToWrite.BaseProfile.PageFavIDX = -1;
            ITM_ProfileToWrite.BmeProfile.PageIDX = -1;
            ITM_ProfileToWrite.BmeProfile.PageFavIDX = -1;
            ITM_ProfileToWrite.BmeProfile.PageAnalysisIDX = -1;
            ITM_ProfileToWrite.BentleyProfile.PageIDX = -1;
            ITM_ProfileToWrite.BentleyProfile.PageFavIDX = -1;
            ITM_ProfileToWrite.GtswxProfile.PageIDX = -1;
            ITM_ProfileToWrite.GtswxProfile.PageFavIDX = -1;
            ITM_ProfileToWrite.FormV3Profile.PageIDX = -1;
            ITM_ProfileToWrite.FormV3Profile.PageFavIDX = -1;


            try
            {

                string jsonString = FeaturePropertyUtilJsonParser.ITMProfileToJson(ITM_ProfileToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("ITMPRofile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadLedFlags | Failed! " + e1.Message.ToString());
                return false;
            }

            return true;
        }
        public bool ITMProfileSave(ITMProfile Profile)
        {
            ITMProfile PropToWrite = Profile;

            try
            {

                string jsonString = FeaturePropertyUtilJsonParser.ITMProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("ITMPRofile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Produces the same element as the one-argument ButtonLedProfileSave, but failures are
        /// logged before returning false.
        /// </summary>
        public bool ButtonLedProfileSave(FPButtonLedProfile Profile, string ButtonLedType)
        {
            FPButtonLedProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.ButtonLedProfileToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement("ButtonLedProfile", jsonString);
                _XRoot.Add(key);
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadLedFlags | Failed! " + e1.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Name keeps the base and wheel rev LED profiles apart, since they share this type;
        /// RevLedProfileLoad must be given the same name.
        /// </summary>
        public bool RevLedSave(RevLedProfile Profile, string Name)
        {
            RevLedProfile PropToWrite = Profile;
            try
            {
                string jsonString = FeaturePropertyUtilJsonParser.RevLedsToJson(PropToWrite);
                XElement key = PCBehaviorXMLUtility.GetXElement(Name, jsonString);
                _XRoot.Add(key);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public RevLedProfile RevLedProfileLoad(string name)
        {
            RevLedProfile profile = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(_XRoot, name));

            // NormalizeToLedCount runs only on a profile that deserialized to non-null, and before
            // the game ids are attached.
            profile?.NormalizeToLedCount();
            GetGameIdFromXml(profile);
            return profile;
        }
    }

    public class PCBehaviorXMLUtility
    {
        
        /// <summary>
        /// For example, FlagLed with text {"A":1} gives
        /// &lt;FlagLed&gt;&lt;JSON&gt;{"A":1}&lt;/JSON&gt;&lt;/FlagLed&gt;. XElement escapes
        /// characters such as &lt; and &amp; in the JSON text when it is written out.
        /// </summary>
        public static XElement GetXElement(string XElementName, string JsonString)
        {
            var xElement = new XElement(XElementName);
            xElement.Add(new XElement("JSON", JsonString));
            return xElement;
        }

        /// <summary>
        /// A missing element gives an empty string. When the element has more than one child
        /// element, its whole XML, tags included, is returned. Otherwise Value joins all descendant
        /// text, which for the saved layout is just the JSON child's text.
        /// </summary>
        public static string GetJsonElement(XElement xElement, string ElementName)
        {
            var e = xElement.Element(ElementName);
            if (e == null) return "";

            if (e.HasElements && (e.Elements().Count() > 1))
            {
                return e.ToString();
            }
            else
            {
                return e.Value;
            }
        }

		/// <summary>
		/// Returns the first direct child with that name, whatever its content, or null when it is
		/// absent. RecommendedTuningMenuLoad hands the result straight to XmlSerializer.
		/// </summary>
		public static XElement GetXmlElement(XElement xElement, string ElementName)
		{
			var e = xElement.Element(ElementName);
			if (e == null) return null;

			if (e.HasElements && (e.Elements().Count() > 1))
			{
				return e;
			}
			else
			{
				return e;
			}
		}
	}
}
