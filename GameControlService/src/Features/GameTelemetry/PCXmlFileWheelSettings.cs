/*
 * Reads and writes wheel profile files (.pws), which are XML documents with a Settings root
 * carrying a Version attribute, a Device element describing the connected hardware, a Game element
 * holding the MajorId/MinorId pair, and one section per feature. Save builds such a document from
 * the live feature properties. Load parses it back and pushes the chosen sections into the device
 * thread and the UI settings. The PreLoad methods read single sections into detached binding
 * containers for previews. Bundled recommended profiles are copied from embedded resources into
 * per-game folders named MajorId_MinorId, and per-game XML lists keyed by the same pair bind car
 * ids to profile file names.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using LogHelper;
using System.Windows;
using System.Xml.Linq;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.Feature_RevLed;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_TuningMenu;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Static holder with no instance state. The only mutable shared state is the car-profile cache
    /// further down, guarded by s_CarProfileCacheLock; every other method reopens its file on each
    /// call.
    /// </summary>
    public static class PCXmlFileWheelSettings
    {
        // -------------------------------
        // Helper class to store file data
        // -------------------------------
        public class FileWheelSetting
        {
            /// <summary>
            /// Row model for profile lists, filled by the listing methods from a file's name, its
            /// write time, its Settings Version and the game pair.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Text produced by PCUtilDirectoriesAndFiles.GetLastWriteTime, so its format is
            /// whatever that helper yields.
            /// </summary>
            public string Date { get; set; }
            /// <summary>
            /// Kept as text. It is "-1" when the parameterless listing cannot read a Game element;
            /// otherwise it is copied from the file or from the caller.
            /// </summary>
            public string MajorId { get; set; }
            public string MinorId { get; set; }
            public string Version { get; set; }
            /// <summary>
            /// Comes from the optional IsRecommended attribute on Settings; the parameterless
            /// listing always leaves it false.
            /// </summary>
            public bool IsRecommendedProfile { get; set; }
            public bool IsProfileBoundToCar { get; set; }
            /// <summary>
            /// Filled only by the three-argument PwsFilesGet from the game's profile-cars list,
            /// where BoundCarsId[i] and BoundCarsName[i] describe the same entry. Both stay null in
            /// the parameterless listing.
            /// </summary>
            public List<string> BoundCarsId { get; set; }
            public List<string> BoundCarsName { get; set; }
        }

        /// <summary>
        /// Returns a list of all profile settings from the app data settings folder.
        /// </summary>
        /// <returns>List of device's settings that are local</returns>
        public static List<FileWheelSetting> PwsFilesGet()
        {
            // Starts empty, so if GetFiles does not assign it the loop below simply runs zero
            // times.
            string[] FilePaths = new string[] { };

            PCUtilDirectoriesAndFiles.GetFiles(LogHelper.DIR.APPDATASETTINGSFOLDER, "*.pws", ref FilePaths);
            List<FileWheelSetting> ListFileData = new List<FileWheelSetting>() { };

            for (int i = 0; i < FilePaths.Length; i++)
            {
                string FileDate = "";

                PCUtilDirectoriesAndFiles.GetLastWriteTime(FilePaths[i], ref FileDate);
                
                // "-1" marks a profile whose Game element could not be read. PrivateGetGameFromXml
                // logs the failure and keeps these defaults, or replaces only MajorId when the
                // MinorId attribute alone is missing.
                string MajorId = "-1";
                string MinorId = "-1";

                PrivateGetGameFromXml(FilePaths[i], ref MajorId, ref MinorId);

                string FileName = "";
                PCUtilDirectoriesAndFiles.GetFileName(FilePaths[i], ref FileName);

                string Version = "";
                // PreLoadVersion doubles as the validity test. A missing file, malformed XML or a
                // root other than Settings makes it return false, and the file is left out of the
                // list. A Settings root without a Version attribute still passes and is reported
                // as "0.0".
                if (PreLoadVersion(FilePaths[i], ref Version))
                {
                    FileWheelSetting FileData = new FileWheelSetting();

                    FileData.Name = FileName;
                    FileData.Date = FileDate;
                    FileData.MajorId = MajorId;
                    FileData.MinorId = MinorId;
                    FileData.Version = Version;
                    // This listing reads neither the IsRecommended attribute nor the cars list, so
                    // both flags are fixed at false and the bound-car lists stay null.
                    FileData.IsRecommendedProfile = false;
                    FileData.IsProfileBoundToCar = false;

                    ListFileData.Add(FileData);
                }
            }

            return ListFileData;
        }

        /// <summary>
        /// Lists the profiles for one game folder, including files in nested folders, and adds each
        /// file's recommended flag and the cars bound to it. MajorId and MinorId are stamped from
        /// the arguments rather than read from each file, so a file saved for another game still
        /// appears under this pair. Unreadable or non-Settings files are dropped by the same
        /// PreLoadVersion test as the parameterless overload.
        /// </summary>
        public static List<FileWheelSetting> PwsFilesGet(string Dir, string MajorId, string MinorId)
        {
            string[] FilePaths = new string[] { };

            // To allow for RIM and WB sub-folders
            PCUtilDirectoriesAndFiles.GetFiles(Dir, "*.pws", SearchOption.AllDirectories, ref FilePaths);

            // Sort file paths in a case-insensitive manner
            Array.Sort(FilePaths, StringComparer.OrdinalIgnoreCase);

            List<FileWheelSetting> ListFileData = new List<FileWheelSetting>() { };

            for (int i = 0; i < FilePaths.Length; i++)
            {
                string FileDate = "";

                PCUtilDirectoriesAndFiles.GetLastWriteTime(FilePaths[i], ref FileDate);

                string FileName = "";
                PCUtilDirectoriesAndFiles.GetFileName(FilePaths[i], ref FileName);

                string Version = "";
                if (PreLoadVersion(FilePaths[i], ref Version))
                {
                    FileWheelSetting FileData = new FileWheelSetting();

                    FileData.Name = FileName;
                    FileData.Date = FileDate;
                    FileData.MajorId = MajorId;
                    FileData.MinorId = MinorId;
                    FileData.Version = Version;

                    // Stays false when PreLoadIsRecommended fails on a missing or unparsable file,
                    // because its bool result is ignored here.
                    bool IsRecommended = false;

                    PreLoadIsRecommended(FilePaths[i], ref IsRecommended);

                    FileData.IsRecommendedProfile = IsRecommended;

                    bool bIsBoundToCar = false;
                    // Fresh lists are made per file because PreLoadIsBoundToCar appends without
                    // clearing; sharing one list would pile up cars from earlier files.
                    List<string> ID = new List<string>();
                    List<string> CarName = new List<string>();

                    // Bindings are found by comparing FileName exactly with each entry's Profile
                    // attribute, and the cars-list file is reloaded for every profile. For a game
                    // pair with no cars-list path the call returns false, leaving the flag false
                    // and the lists empty.
                    PreLoadIsBoundToCar(FileName, MajorId, MinorId, ref bIsBoundToCar, ref ID, ref CarName);

                    FileData.IsProfileBoundToCar = bIsBoundToCar;
                    FileData.BoundCarsId = ID;
                    FileData.BoundCarsName = CarName;

                    ListFileData.Add(FileData);
                }
            }

            return ListFileData;
        }

        /// <summary>
        /// Gets the recommended profile based on game index ID and particular base type
        /// </summary>
        /// <param name="MajorId"></param>
        /// <param name="MinorId"></param>
        /// <param name="BaseType"></param>
        /// <returns></returns>
        public static string GetRecommendedProfileBasedonGameSelection(string MajorId, string MinorId, string BaseType)
        {
            // An empty result means no match was found, the folder is missing or empty, or
            // enumeration threw and was logged.
            string ProfilePath = string.Empty;
            // This is the per-game folder that PwsRecommendedProfileDuplicateLocally fills from
            // embedded resources; for example, MajorId "4" and MinorId "9" give the settings
            // folder plus \4_9.
            string ProfilePathfromSelection = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + MajorId + "_" + MinorId;

            try
            {
                if (Directory.Exists(ProfilePathfromSelection) && Directory.GetFiles(ProfilePathfromSelection).Count() > 0)
                {
                    var files = Directory.GetFiles(ProfilePathfromSelection);
                    
                    foreach (var file in files)
                    {
                        using (StreamReader re = new StreamReader(file))
                        {
                            // The whole file is read as text and handed to PreLoadDeviceInfo in
                            // string mode, which parses it as XML. Only BaseType is kept, and the
                            // shared dummy s absorbs the other outputs.
                            string json = re.ReadToEnd();
                            string baseType = "";
                            string s = "";
                            // If the text is not a valid profile, PreLoadDeviceInfo returns false
                            // and baseType stays "", which can match only an empty BaseType
                            // argument.
                            PreLoadDeviceInfo(json, ref baseType, ref s, ref s, ref s, ref s, ref s, true);

                            // The first hit wins. The file name must start with "Recommended"
                            // (case-sensitive), and the Device BaseType text must equal the
                            // argument exactly, so "1" and "01" differ. Directory.GetFiles gives
                            // no guaranteed order, so with several matching files any one of them
                            // may be returned.
                            if (Path.GetFileName(file).StartsWith("Recommended") && BaseType == baseType)
                            {                                

                                ProfilePath = file;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::GetRecommandProfileBasedonGameSelection | Failed! " + ex.Message.ToString());
            }

            return ProfilePath;
        }

        /// <summary>
        /// Gets the profile name based on matching the CarID in the xml files
        /// </summary>
        /// <param name="profileCarName"></param>
        /// <param name="carId"></param>
        /// <returns></returns>
        public static string GetProfileNameBasedOnCar(string profileCarName, string carId)
        {
            // Returns the Profile attribute of the element named carId inside the first embedded
            // resource whose name contains profileCarName. It returns empty when the id is blank,
            // no resource matches, the element is absent or parsing fails.
            if (string.IsNullOrWhiteSpace(carId))
            {
                return string.Empty;
            }

            var ResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            // This is a substring match on full manifest resource names, and FirstOrDefault takes
            // the first one in manifest order.
            var CarProfileFile = ResourceNames.FirstOrDefault(x => x.Contains(profileCarName));

            if(string.IsNullOrWhiteSpace(CarProfileFile))
            {
                return string.Empty;
            }

            string ProfileName = "";

            using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(CarProfileFile))
            using (var sr = new StreamReader(s))
            {
                string xml = sr.ReadToEnd();
                XmlDocument doc = new XmlDocument();
                
                try
                {
                    doc.LoadXml(xml);
                    // carId is spliced into the XPath as an element name after "//", so the first
                    // element with that name at any depth is used. An id that is not valid XPath
                    // name syntax throws into the catch and yields an empty result.
                    XmlNode root = doc.SelectSingleNode("//" + carId);

                    if (root != null)
                    {
                        // A matching element without a Profile attribute throws here and is also
                        // caught, leaving ProfileName empty.
                        ProfileName = root.Attributes["Profile"].Value.ToString();
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "GetProfileNameBasedOnCar Failed! " + ex.Message.ToString());
                }
            }
            return ProfileName;
        }

        /// <summary>
        /// Gets the profile car list for passed gameIndex value
        /// </summary>
        /// <param name="gameIndex"></param>
        /// <returns></returns>
        private static string GetProfileCarListNameOnIndex(string gameIndex)
        {
            // Maps a "MajorId_MinorId" key to an embedded cars-list resource name by filling the
            // {0} slot; for example, "4_9" yields xml.LEDMapping.ProfileCarsList_ followed by that
            // case's suffix and .xml. An unlisted key returns the template with {0} still in it.
            // The key set is the same as the pairs in GetPathtoProfileCarsList, so a new game
            // needs an entry in both places.
            string carsListFormat = "xml.LEDMapping.ProfileCarsList_{0}.xml";

            switch(gameIndex)
            {
                case "4_9":
                    carsListFormat = string.Format(carsListFormat, "F1_23");
                    break;
                case "0_0":
                    carsListFormat = string.Format(carsListFormat, "AC");
                    break;
                case "0_1":
                    carsListFormat = string.Format(carsListFormat, "ACC");
                    break;
                case "1_1":
                    carsListFormat = string.Format(carsListFormat, "AMS2");
                    break;
                case "4_7":
                    carsListFormat = string.Format(carsListFormat, "F1_2021");
                    break;
                case "4_8":
                    carsListFormat = string.Format(carsListFormat, "F1_22");
                    break;
                case "4_10":
                    carsListFormat = string.Format(carsListFormat, "F1_24");
                    break;
                case "4_11":
                    carsListFormat = string.Format(carsListFormat, "F1_25");
                    break;
                case "17_0":
                    carsListFormat = string.Format(carsListFormat, "FM");
                    break;
                case "5_0":
                    carsListFormat = string.Format(carsListFormat, "iRacing");
                    break;
                case "11_2":
                    carsListFormat = string.Format(carsListFormat, "LMU");
                    break;
                case "8_1":
                    carsListFormat = string.Format(carsListFormat, "pCars2");
                    break;
                case "10_0":
                    carsListFormat = string.Format(carsListFormat, "R3E");
                    break;
                case "11_1":
                    carsListFormat = string.Format(carsListFormat, "rF2");
                    break;
                case "16_0":
                    carsListFormat = string.Format(carsListFormat, "WRC_23");
                    break;
            }

            return carsListFormat;
        }

        /// <summary>
        /// Duplicated recommended profiles from the binary resounrce to appdata for each corresponding game
        /// </summary>
        /// <returns></returns>
        public static void PwsRecommendedProfileDuplicateLocally(short BaseType, short WheelType)
        {
            // Refreshes every configured game's folder of recommended profiles for the selected
            // wheel base. For each MajorId/MinorId pair from the game config, it scans the
            // embedded resources under recommendedProfiles._<Major>_<Minor>. It copies the first
            // one whose Device BaseType equals BaseType into the settings folder under
            // <Major>_<Minor>, and deletes local copies of non-matching resources met before that
            // one.
            PCXmlFileGameConfig ConfigFile = new PCXmlFileGameConfig();

            // Called before Count and the id lists are read, since the loop indexes them directly.
            ConfigFile.Initialize();

            for (int i = 0; i < ConfigFile.Count; i++)
            {
                // MajorIdList and MinorIdList are indexed in step, so entry i of each forms one
                // game pair.
                Int32 MajorId = ConfigFile.MajorIdList[i];
                Int32 MinorId = ConfigFile.MinorIdList[i];

                var ResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();

                foreach (string filePath in ResourceNames)
                {
                    // Resource names carry their folder path joined with dots, and the prefix
                    // recommendedProfiles._<Major>_<Minor> selects this game's bundled profiles.
                    if (filePath.Contains("recommendedProfiles._" + MajorId.ToString() + "_" + MinorId.ToString()))
                    {
                        //Here is where we get the BaseType from binary resource to match user selected Base Type
                        Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath);

                        using (StreamReader sr = new StreamReader(s))
                        {
                            // Reading the resource consumes the stream; its text is parsed as XML
                            // in string mode only to get Device BaseType.
                            string json = sr.ReadToEnd();
                            string baseType = "";
                            string unusedString = "";
                            PreLoadDeviceInfo(json, ref baseType, ref unusedString, ref unusedString, ref unusedString, ref unusedString, ref unusedString, true);

                            // Compared numerically, so "01" and "1" in the resource both match a
                            // BaseType of 1.
                            if (BaseType == Convert.ToInt16(baseType))
                            {
                                // Here we create the pws file locally from embedded resource
                                string findMajorMinorFolderId = "recommendedProfiles._" + MajorId.ToString() + "_" + MinorId.ToString();
                                int startLocFrmInputPath = filePath.IndexOf(findMajorMinorFolderId);
                                // Skips the folder id and the dot after it, so a resource named
                                // ...recommendedProfiles._4_9.Default.pws yields Default.pws as
                                // the local file name.
                                string startStringForFileName = filePath.Substring(startLocFrmInputPath + findMajorMinorFolderId.Length + 1);
                                string profileExtractOutputFolder = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + MajorId.ToString() + "_" + MinorId.ToString();

                                try
                                {
                                    Directory.CreateDirectory(profileExtractOutputFolder);
                                    // File.Create overwrites an existing copy, so each call
                                    // refreshes the local profile from the bundled version.
                                    FileStream file = File.Create(profileExtractOutputFolder + "\\" + startStringForFileName);
                                    // Rewinds because the StreamReader above already read the
                                    // resource to its end; without this, CopyTo would write an
                                    // empty file.
                                    s.Position = 0;
                                    s.CopyTo(file);

                                    s.Close();
                                    file.Close();

                                    // Leaves the resource scan for this game, so at most one
                                    // matching profile is copied per game and later resources of
                                    // that game are not visited.
                                    break; //Once we find the file we break from the loop
                                }
                                catch (Exception ex)
                                {
                                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PwsRecommendedProfileDuplicateLocally | Failed! " + ex.Message.ToString());
                                }
                            }
                            else // Not correct Base Type. Make sure the file does not exist locally. If so, delete.
                            {
                                // A bundled profile for a different base has its local copy
                                // removed, keeping the per-game folder limited to profiles for the
                                // selected base.
                                string findMajorMinorFolderId = "recommendedProfiles._" + MajorId.ToString() + "_" + MinorId.ToString();
                                int startLocFrmInputPath = filePath.IndexOf(findMajorMinorFolderId);
                                string startStringForFileName = filePath.Substring(startLocFrmInputPath + findMajorMinorFolderId.Length + 1);
                                string profileExtractOutputFolder = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + MajorId.ToString() + "_" + MinorId.ToString();

                                try
                                {
                                    if (File.Exists(profileExtractOutputFolder + "\\" + startStringForFileName))
                                        File.Delete(profileExtractOutputFolder + "\\" + startStringForFileName);
                                }
                                catch (Exception ex)
                                {
                                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PwsRecommendedProfileDuplicateLocally | Failed! " + ex.Message.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-entry cache for PwsRecommendedCarProfileLocally. The lock guards the three fields
        /// together, so a reader never sees a key paired with another lookup's result.
        /// </summary>
        private static readonly object s_CarProfileCacheLock = new object();
        /// <summary>
        /// Null until the first lookup, so the first call always misses. A key looks like "4_9|"
        /// followed by the car id.
        /// </summary>
        private static string s_CarProfileCacheKey = null;        // "MajorId_MinorId|carID"
        /// <summary>
        /// Holds the returned profile XML text despite its name, and is empty when the last lookup
        /// found nothing; empty results are cached too.
        /// </summary>
        private static string s_CarProfileCachePath = string.Empty;
        private static string s_CarProfileCacheFileName = string.Empty;

        /// <summary>
        /// Returns the bundled car-specific profile XML for a game pair and car id, remembering
        /// only the most recent key. Repeated calls with the same pair and car skip the resource
        /// scans, and a different key replaces the cache. autoCarFileName is written only on a
        /// non-empty result, so on a miss the caller's previous value is kept.
        /// </summary>
        public static string PwsRecommendedCarProfileLocally(int MajorId, int MinorId, string carID, ref string autoCarFileName)
        {
            if (string.IsNullOrWhiteSpace(carID))
            {
                return string.Empty;
            }

            string cacheKey = MajorId.ToString() + "_" + MinorId.ToString() + "|" + carID;
            // The lock covers only the read and the write, and the resource scan runs outside it.
            // If two threads miss at once, both scan and the later writer's result stays cached.
            lock (s_CarProfileCacheLock)
            {
                if (cacheKey == s_CarProfileCacheKey)
                {
                    if (!string.IsNullOrEmpty(s_CarProfileCachePath))
                        autoCarFileName = s_CarProfileCacheFileName;
                    return s_CarProfileCachePath;
                }
            }

            string outFileName = string.Empty;
            // outFileName is a local so that a miss cannot clear the caller's value.
            string result = PrivatePwsRecommendedCarProfileGet(MajorId, MinorId, carID, ref outFileName);
            if (!string.IsNullOrEmpty(result))
                autoCarFileName = outFileName;

            lock (s_CarProfileCacheLock)
            {
                s_CarProfileCacheKey = cacheKey;
                s_CarProfileCachePath = result;
                s_CarProfileCacheFileName = outFileName;
            }

            return result;
        }

        /// <summary>
        /// Resolves a car to its bundled profile in two steps. First, the game pair picks the
        /// embedded cars list, whose element named carID gives a Profile file name. Then every
        /// resource under CarProfiles._&lt;Major&gt;_&lt;Minor&gt; whose name contains that file
        /// name is read, and each match overwrites the result, so the last matching resource in
        /// manifest order wins. It returns the XML text, not a path, and puts the part of the
        /// resource name after the folder id in autoCarFileName.
        /// </summary>
        private static string PrivatePwsRecommendedCarProfileGet(int MajorId, int MinorId, string carID, ref string autoCarFileName)
        {
            string ProfileCarsListFileName = GetProfileNameBasedOnCar(GetProfileCarListNameOnIndex(MajorId.ToString() + "_" + MinorId.ToString()), carID);

            if (string.IsNullOrWhiteSpace(ProfileCarsListFileName))
            {
                return string.Empty;
            }
            
            var ResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            string CarProfileData = string.Empty;

            foreach (string filePath in ResourceNames)
            {
                if (filePath.Contains("CarProfiles._" + MajorId.ToString() + "_" + MinorId.ToString() ) && filePath.Contains(ProfileCarsListFileName))
                {
                    Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath);

                    using (StreamReader sr = new StreamReader(s))
                    {
                        string xml = sr.ReadToEnd();
                        string findMajorMinorFolderId = "CarProfiles._" + MajorId.ToString() + "_" + MinorId.ToString() ;
                        int startLocFrmInputPath = filePath.IndexOf(findMajorMinorFolderId);
                        // Example: ...CarProfiles._4_9.Car.pws gives Car.pws once the folder id
                        // and the following dot are skipped.
                        string startStringForFileName = filePath.Substring(startLocFrmInputPath + findMajorMinorFolderId.Length + 1);

                        try
                        {
                            autoCarFileName = startStringForFileName;
                            CarProfileData = xml;

                            continue;
                        }
                        catch (Exception ex)
                        {
                            LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PwsRecommendedProfileDuplicateLocally | Failed! " + ex.Message.ToString());
                        }
                    }
                }
            }

            return CarProfileData;
        }

        /// <summary>
        /// Writes a version 5.0 profile to Dir\FileName. Device and Game attributes come from the
        /// arguments, and each feature section is taken from the live properties only when its flag
        /// is set. On any exception it returns false with Message filled; if the exception comes
        /// before doc.Save, nothing is written.
        /// </summary>
        public static bool Save(
            string Dir,
            string FileName,
            string BaseType,
            string WheelType,
            string SWType,
            string PedalType,
            string ButtonModuleType,
            string ButtonLedType,
            string IsAPMConnected,
            bool TuningMenuSave,
            bool DynamicFfbSave,
            bool VibrationSave,
            bool LedSave,
            bool ItmSave,
            string MajorId,
            string MinorId,
            bool IsAutoSetupAvailable,
            bool IsCustomGame,
            ref string Message)
        {
            try
            {
                // Source for every section except the tuning menu; each block below serialises a
                // value read from one of this aggregation's getters.
                FeaturePropertyAggregation Props = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();


                // Version 5.0 matches the target version that Load passes to
                // ProfileUpdater.PWSProfile.Update.
                XElement SettingsTag = new XElement("Settings",
                    new XAttribute("Version", "5.0"));

                // LINQ to XML ignores the null content item, so the document holds just the
                // declaration and Settings.
                XDocument doc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    null,
                    SettingsTag);


                XElement DeviceTag = new XElement("Device",
                    new XAttribute("BaseType", BaseType),
                    new XAttribute("WheelType", WheelType),
                    new XAttribute("SWType", SWType),
                    new XAttribute("PedalType", PedalType),
                    new XAttribute("ButtonModuleType", ButtonModuleType),
                    new XAttribute("APM", IsAPMConnected)
                );

                XElement GameTag = new XElement("Game",
                    new XAttribute("MajorId", MajorId),
                    new XAttribute("MinorId", MinorId));


                // Device and Game are added before any feature section, so they are the first
                // children of Settings.
                SettingsTag.Add(DeviceTag);
                SettingsTag.Add(GameTag);


                FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
                // util is pointed at SettingsTag, the element that doc.Save writes out.
                util.SetXMLRoot(SettingsTag);

                if (TuningMenuSave)
                {
                    // Tuning menu data is read from the device thread rather than from the
                    // aggregation used for the other sections.
                    FeaturePropertyTuningMenu tmData = PCThreadDeviceWheelMain.Instance.TuningMenuDataGet();

                    if (!IsAutoSetupAvailable)
                    {
                        //for 000.000.000 or 000.000.001 FW
                        //from legacy FW values for MPS and FFS to new FW values
                        PrivateTryConvertOldToNewFWValues(ref tmData);
                    }
                    util.TuningMenuSave(tmData);

                    // If changed, update binding
                    PCUiUserControlTabTuningMenu.ItemSettings.XmlBuildFromSettings();
                }
                if (DynamicFfbSave)
                {
                    util.FFBProfileSave(Props.DynamicFFBCopyGet);
                }
                if (VibrationSave)
                {
                    util.VibrationProfileSave(Props.VibrationCopyGet);
                }
                if (LedSave)
                {
                    util.DisplayLedProfileSave(Props.DisplayLedCopyGet);
                    util.FlagLedsSave(Props.FlagLedCopyGet);
                    util.RevLedSave(Props.RevLedWheelCopyGet, "RevLedProfileWheel");
                    util.RevLedSave(Props.RevLedBaseCopyGet, "RevLedProfileBase");

                    util.ButtonLedProfileSave(Props.ButtonLedProfileCopyGet, ButtonLedType);
                }

                // Custom games use a separate ITM writer. The two branches are exclusive, and both
                // are skipped when ItmSave is false.
                if (ItmSave && !IsCustomGame)
                {
                    util.ITMProfileSave(Props.ITMProfileCopyGet);
                }
                else if(ItmSave && IsCustomGame)
                {
                    util.ITMProfileSaveCustomGame(Props.ITMProfileCopyGet);
                }

                //Save
                if (!PCUtilDirectoriesAndFiles.PathExists(Dir))
                    PCUtilDirectoriesAndFiles.CreateDirectory(Dir);

                // CreateFile is reached only for a new file; doc.Save then overwrites the file
                // either way.
                if (!PCUtilDirectoriesAndFiles.FileExists(Dir + "\\" + FileName))
                    PCUtilDirectoriesAndFiles.CreateFile(Dir + "\\" + FileName);

                doc.Save(Dir + "\\" + FileName);
            }
            catch (Exception ex)
            {
                Message = "Save failed! (" + ex.Message.ToString() + ")";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the whole custom cars list of a game with the given collection. The file must
        /// already exist and parse, because a failed Load returns false before anything is written.
        /// Only pairs known to GetPathtoCarsListCustom have such a file, and fileName receives the
        /// path even when the save later fails.
        /// </summary>
        public static bool SaveCarsListCustomAdd(ObservableCollection<PCUiUserControlTabSaveLoad.CarListItem> CarListCustom, string MajorId, string MinorId, ref string fileName)
        {
            string FilePath = null;
            FilePath = GetPathtoCarsListCustom(MajorId, MinorId);

            if(FilePath == null)
            {
                return false;
            }

            fileName = FilePath;

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveCarsListCustomAdd | XDocument.Load Failed! " + ex.Message.ToString());
                return false;
            }

            // Clears the loaded content so the file is rebuilt from scratch, keeping no entries
            // that are absent from the collection.
            doc.RemoveAll();
            XmlNode declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(declaration);

            XmlElement root = doc.CreateElement("CarName");

            XmlNode rootNode = doc.AppendChild(root);

            // Re-selects the root that was just appended, which gives the same element.
            root = doc.SelectSingleNode("CarName") as XmlElement;

            foreach (var item in CarListCustom)
            {
                string CarListItemId = item.CarListItemId;
                string CarListItemCarName = item.CarListItemCarName;

                // Car ids become element names, so the listed punctuation and all whitespace are
                // stripped first; for example, "GT-3 (A)" becomes "GT3A". The car name itself is
                // stored unfiltered in the CarName attribute, where XML escaping applies instead.
                string filteredString = filterContent(CarListItemId);

                XmlElement element = doc.CreateElement(filteredString);
                XmlAttribute CarNameAttrib = null;

                CarNameAttrib = doc.CreateAttribute("CarName");
                CarNameAttrib.Value = CarListItemCarName;

                element.Attributes.Append(CarNameAttrib);

                root.AppendChild(element);
            }

            // Save
            try
            {
                // Written in place, unlike the profile-cars list, which goes through
                // PrivateSaveProfileCarsListAtomic.
                doc.Save(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveCarsListCustomAdd | XDocument.Save Failed! " + ex.Message.ToString());
                return false;
            }

            return true;
        }

        public static string RemoveInvalidXmlChars(string content)
        {
            // Drops every character that XmlConvert.IsXmlChar rejects, such as control characters
            // below 0x20 other than tab, newline and carriage return. Null content throws from
            // Where.
            return new string(content.Where(ch => System.Xml.XmlConvert.IsXmlChar(ch)).ToArray());
        }

        private static string filterContent(string content)
        {
            // The class covers ~ # % & * { } ( ) / : < > ? | double quote and hyphen, and each
            // match becomes a space before whitespace is removed.
            string patternToBeFilteredOut = @"[\~#%&*{}()/:<>?|\""-]";
            string replacementString = " ";
            System.Text.RegularExpressions.Regex checkForIncorrectContentRegex = new System.Text.RegularExpressions.Regex(patternToBeFilteredOut);
            string RemovedSpecialCharFromContent = checkForIncorrectContentRegex.Replace(content, replacementString);
            // Removes both the spaces just inserted and any original whitespace, so the result has
            // no separators at all; an id made only of these characters becomes empty.
            return System.Text.RegularExpressions.Regex.Replace(RemovedSpecialCharFromContent, @"\s+", "");
        }

        /// <summary>
        /// Saves the document next to the target as &lt;path&gt;.tmp, then moves it over the target
        /// with overwrite, so the target is replaced only after the full document is on disk. An
        /// IOException on the move, for instance while the target is open elsewhere, is retried
        /// every 50 ms. A failure on the twentieth attempt, or any other exception, deletes the
        /// temp file and rethrows, after about 950 ms of waiting in the worst case.
        /// </summary>
        private static void PrivateSaveProfileCarsListAtomic(XmlDocument XmlFile, string Path)
        {
            string tempPath = Path + ".tmp";
            XmlFile.Save(tempPath);
            int attempt = 1;
            while (true)
            {
                try
                {
                    File.Move(tempPath, Path, true);
                }
                catch (IOException) when (attempt < 20)
                {
                    // Reached on attempts 1 to 19 only; on the twentieth IOException the filter is
                    // false and the general catch below takes over.
                    System.Threading.Thread.Sleep(50);
                    attempt++;
                    continue;
                }
                catch
                {
                    try { File.Delete(tempPath); } catch { }
                    throw;
                }
                // Reached only after a successful move.
                break;
            }
        }

        /// <summary>
        /// Rewrites the game's profile-cars list from the collection. The existing file must load;
        /// its content is then discarded, and one element per item is written with the item id as
        /// the element name and Profile and CarName attributes. Profile values are stored exactly
        /// as given, whereas SaveProfileCarsListAdd appends .pws itself and
        /// ProfileCarsListEntryExists compares against the name with .pws appended.
        /// </summary>
        public static bool SaveProfileCarsListChange(ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem> ProfileCarList, string MajorId, string MinorId, ref string fileName)
        {
            string FilePath = null;
            FilePath = GetPathtoProfileCarsList(MajorId, MinorId);

            if (FilePath == null)
            {
                return false;
            }

            fileName = FilePath;

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListChange | XDocument.Load Failed! " + ex.Message.ToString());
                return false;
            }

            doc.RemoveAll();
            XmlNode declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(declaration);

            XmlElement root = doc.CreateElement("ProfileName");

            XmlNode treeRoot = doc.AppendChild(root);

            root = doc.SelectSingleNode("ProfileName") as XmlElement;
                        
            foreach (var item in ProfileCarList)
            {
                string ProfileCarListItemId = item.ProfileCarListItemId;
                string ProfileCarListItemProfileName = item.ProfileCarListItemProfileName;
                string ProfileCarListItemCarName = item.ProfileCarListItemCarName;

                // Ids are used unfiltered here, unlike in the custom cars list, so they must
                // already be valid XML names for CreateElement.
                XmlElement element = doc.CreateElement(ProfileCarListItemId);
                XmlAttribute ProfileAttrib = null;
                XmlAttribute CarNameAttrib = null;

                ProfileAttrib = doc.CreateAttribute("Profile");
                ProfileAttrib.Value = ProfileCarListItemProfileName;

                CarNameAttrib = doc.CreateAttribute("CarName");
                CarNameAttrib.Value = ProfileCarListItemCarName;

                element.Attributes.Append(ProfileAttrib);
                element.Attributes.Append(CarNameAttrib);
                root.AppendChild(element);
            }
            // Save
            try
            {
                PrivateSaveProfileCarsListAtomic(doc, FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListChange | XDocument.Save Failed! " + ex.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one CarId binding with Profile + ".pws" to the existing list and saves it
        /// through the temp-file move. There is no duplicate check, so repeated calls add repeated
        /// elements; ProfileCarsListEntryExists can test first, and ProfileCarsListEntryRemove
        /// drops every copy. Example: CarId "car1" and Profile "Race" add &lt;car1
        /// Profile="Race.pws" CarName=...&gt;.
        /// </summary>
        public static bool SaveProfileCarsListAdd(string CarId, string Profile, string CarName, string MajorId, string MinorId, ref string fileName)
        {
            string FilePath = null;
            FilePath = GetPathtoProfileCarsList(MajorId, MinorId);

            if (FilePath == null)
            {
                return false;
            }

            fileName = FilePath;

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListAdd | XDocument.Load Failed! " + ex.Message.ToString());
                return false;
            }           

            // Expects the ProfileName root written by the rebuild methods.
            var root = doc.SelectSingleNode("ProfileName");           
            XmlElement element = doc.CreateElement(CarId);

            XmlAttribute ProfileAttrib = null;
            XmlAttribute CarNameAttrib = null;

            ProfileAttrib = doc.CreateAttribute("Profile");
            ProfileAttrib.Value = Profile + ".pws";

            CarNameAttrib = doc.CreateAttribute("CarName");
            CarNameAttrib.Value = CarName;

            element.Attributes.Append(ProfileAttrib);
            element.Attributes.Append(CarNameAttrib);

            root.AppendChild(element);            

            // Save
            try
            {
                PrivateSaveProfileCarsListAtomic(doc, FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListAdd | XDocument.Save Failed! " + ex.Message.ToString());
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Read-only check: true only when an element named CarId has a Profile equal to Profile +
        /// ".pws". A null path, empty CarId, missing file, missing root or any load error all give
        /// false, so false does not distinguish an absent entry from an unreadable file.
        /// </summary>
        public static bool ProfileCarsListEntryExists(string CarId, string Profile, string MajorId, string MinorId)
        {
            string FilePath = GetPathtoProfileCarsList(MajorId, MinorId);
            
            if (FilePath == null || string.IsNullOrEmpty(CarId))
                return false;

            if (!System.IO.File.Exists(FilePath))
                return false;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FilePath);

                var root = doc.SelectSingleNode("ProfileName");

                if (root == null)
                    return false;

                string ProfileFile = Profile + ".pws";

                foreach (XmlNode child in root.ChildNodes)
                {
                    // Null-conditional access makes entries without a Profile attribute compare as
                    // non-matching instead of throwing.
                    if (child.Name == CarId &&
                        child.Attributes?["Profile"]?.Value == ProfileFile)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR,
                    "PCXmlFileWheelSettings::ProfileCarsListEntryExists | Load Failed! " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes every element that binds CarId to Profile + ".pws", so duplicates left by
        /// repeated adds disappear together. Returns false without rewriting the file when nothing
        /// matches or the file cannot be loaded.
        /// </summary>
        public static bool ProfileCarsListEntryRemove(string CarId, string Profile, string MajorId, string MinorId)
        {
            string FilePath = GetPathtoProfileCarsList(MajorId, MinorId);

            if (FilePath == null || string.IsNullOrEmpty(CarId))
                return false;

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR,
                    "PCXmlFileWheelSettings::ProfileCarsListEntryRemove | Load Failed! " + ex.Message);
                return false;
            }

            var root = doc.SelectSingleNode("ProfileName");

            if (root == null)
                return false;

            string ProfileFile = Profile + ".pws";

            // Matches are copied into a list first because ChildNodes is live, and removing nodes
            // while enumerating it could disturb the enumeration.
            List<XmlNode> MatchingNodes = root.ChildNodes.Cast<XmlNode>()
                .Where(x =>
                    x.Name == CarId &&
                    x.Attributes?["Profile"]?.Value == ProfileFile)
                .ToList();

            if (MatchingNodes.Count == 0)
                return false;

            foreach (XmlNode node in MatchingNodes)
            {
                root.RemoveChild(node);
            }

            try
            {
                PrivateSaveProfileCarsListAtomic(doc, FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR,
                    "PCXmlFileWheelSettings::ProfileCarsListEntryRemove | Save Failed! " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rebuild as SaveProfileCarsListChange: the file is reloaded, cleared and rewritten
        /// from the collection, so a removal is expressed by passing the list without the removed
        /// item.
        /// </summary>
        public static bool SaveProfileCarsListRemove(ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem> ProfileCarList, string MajorId, string MinorId, ref string fileName)
        {
            string FilePath = null;
            FilePath = GetPathtoProfileCarsList(MajorId, MinorId);

            if (FilePath == null)
            {
                return false;
            }

            fileName = FilePath;

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListRemove | XDocument.Load Failed! " + ex.Message.ToString());
                return false;
            }

            doc.RemoveAll();
            XmlNode declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(declaration);

            XmlElement root = doc.CreateElement("ProfileName");

            XmlNode treeRoot = doc.AppendChild(root);

            root = doc.SelectSingleNode("ProfileName") as XmlElement;

            foreach (var item in ProfileCarList)
            {
                string ProfileCarListItemId = item.ProfileCarListItemId;
                string ProfileCarListItemProfileName = item.ProfileCarListItemProfileName;
                string ProfileCarListItemCarName = item.ProfileCarListItemCarName;

                XmlElement element = doc.CreateElement(ProfileCarListItemId);
                XmlAttribute ProfileAttrib = null;
                XmlAttribute CarNameAttrib = null;

                ProfileAttrib = doc.CreateAttribute("Profile");
                ProfileAttrib.Value = ProfileCarListItemProfileName;

                CarNameAttrib = doc.CreateAttribute("CarName");
                CarNameAttrib.Value = ProfileCarListItemCarName;

                element.Attributes.Append(ProfileAttrib);
                element.Attributes.Append(CarNameAttrib);
                root.AppendChild(element);
            }
            // Save
            try
            {
                PrivateSaveProfileCarsListAtomic(doc, FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsListRemove | XDocument.Save Failed! " + ex.Message.ToString());
                return false;
            }

            return true;
        }

        public static bool SaveProfileCarsListRemove(
            string CarId,
            string Profile,
            string CarName,
            string MajorId,
            string MinorId)
        {
            string FilePath = null;
            FilePath = GetPathtoProfileCarsList(MajorId, MinorId);

            if (FilePath == null)
            {
                return false;
            }

            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(FilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::SaveProfileCarsList | XDocument.Load Failed! " + ex.Message.ToString());
                return false;
            }

            XDocument xdoc = XDocument.Load(FilePath);

            xdoc.Descendants()
               .Select(node => new { node, attr = node.Attribute("Profile") })
               .Where(a => a.node.Name.LocalName == CarId && a.attr != null && (a.attr.Value == Profile || a.attr.Value == Profile + ".pws"))
               .Select(a => a.node)
               .ToList().ForEach(x => { x.Remove(); });


            xdoc.Save(FilePath);

            return true;
        }

        /// <summary>
        /// Applies the chosen sections of a profile file to the running app, returning false only
        /// when the file fails the PreLoadVersion check. Each section loads inside its own try
        /// block, so a broken section is logged and skipped while the rest still apply, and the
        /// method still returns true.
        /// </summary>
        public static bool Load(
            string FileName,
            bool IsLoadTuningMenu,
            bool IsLoadDynamicFfb,
            bool IsLoadVibration,
            bool IsLoadLed,
            bool IsLoadItm,
            bool IsAutoSetupAvailable,
            Int16 ButtonLedType)
        {
            // Every slot starts null. A slot is filled only when its flag is set and its section
            // parsed to non-null data, flag LEDs excepted, and the whole aggregation is handed to
            // FeaturePropertySet once at the end.
            FeaturePropertyAggregation PropsCopy = new FeaturePropertyAggregation(null, null, null, null, null, null, null);

            string Version = "";
            // If FileName is not a PWS XML, then return false.
            if (!PreLoadVersion(FileName, ref Version))
            {
                return false;
            }

            // Runs with the file's current version and target "5.0" before the file is parsed, so
            // the XDocument below reads the file as it stands after this call.
            ProfileUpdater.PWSProfile.Update(FileName, Version, "5.0");

            XDocument doc = null;

            try
            {
                doc = XDocument.Load(FileName);
            }
            catch (Exception ex)
            {
                // If loading fails, doc stays null, and every requested section then fails at or
                // before doc.Root inside its own catch.
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | XDocument.Load Failed! " + ex.Message.ToString());
            }

            if (IsLoadTuningMenu)
            {
                try
                {
                    FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();

                    util.SetXMLRoot(doc.Root);
                    FeaturePropertyTuningMenu TMData = util.TuningMenuLoad("TuningMenuProfile");

                    if (!IsAutoSetupAvailable)
                    {
                        //for 000.000.000 or 000.000.001 FW
                        //from new FW values for MPS and FFS to legacy fw values
                        PrivateTryConvertNewToOldFWValues(ref TMData);
                    }
                    // Tuning menu data goes straight to the device thread here, as well as into
                    // the copy placed in PropsCopy.
                    PCThreadDeviceWheelMain.Instance.TuningMenuDataSet(TMData);
                    PropsCopy.TuningMenuCopySet = TMData;

                    // Also update the current settings menu item:
                    bool bStandardMode = TMData.IsInStandardMode;
                    bool bSettingsStandardMode = PCUiUserControlTabTuningMenu.ItemSettings["InStandardMode"].BoolValue;

                    // The command runs only when the mode differs, so loading a profile in the
                    // current mode does not trigger it again.
                    if (bStandardMode != bSettingsStandardMode)
                    {
                        PCUiUserControlTabTuningMenu.ItemSettings["InStandardMode"].Command.Execute(bStandardMode);
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | Tuning Menu Load Failed! " + ex.Message.ToString());
                }
            }

            if (IsLoadDynamicFfb)
            {
                try
                {
                    FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();

                    util.SetXMLRoot(doc.Root);                    
                    FeaturePropertyDynamicFFB FFBData = util.FFBProfileLoad();

                    if (FFBData != null)
                    {
                        PropsCopy.DynamicFFBCopySet = FFBData;
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | Dynamic FFB Load Failed! " + ex.Message.ToString());
                }
            }

            if (IsLoadVibration)
            {
                try
                {
                    FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();

                    util.SetXMLRoot(doc.Root);
                    VibrationProfile Data = util.VibrationProfileLoad();

                    if (Data != null)
                    {
                        PropsCopy.VibrationCopySet = Data;
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | ITM Load Failed! " + ex.Message.ToString());
                }
            }

            if (IsLoadLed)
            {
                try
                {
                    PCUiUserControlTabLed.ItemSettingsDisplayLed.XmlTransformToSettings(doc, "ThreeDigitLed");

                    FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();

                    util.SetXMLRoot(doc.Root);

                    FPButtonLedProfile Data = util.ButtonLedProfileLoad();
                    if (Data != null)
                    {
                        // LastUsed is set from the connected button-LED type; for any other type
                        // the value read from the file is kept.
                        if (GameControlDll.BUTTONLED_TYPE.PBMW == Convert.ToInt32(ButtonLedType))
                        {
                            Data.LastUsed = "BMW";
                        }
                        else if (GameControlDll.BUTTONLED_TYPE.PBMR == Convert.ToInt32(ButtonLedType))
                        {
                            Data.LastUsed = "BMR";
                        }
                        else if (GameControlDll.BUTTONLED_TYPE.GTSWX == Convert.ToInt32(ButtonLedType))
                        {
                            Data.LastUsed = "GTSWX";
                        }

                        PropsCopy.ButtonLedProfileCopySet = Data;
                    }

                    DisplayLedProfile DisplayLedData = util.DisplayLedProfileLoad();
                    if (DisplayLedData != null)
                    {
                        PropsCopy.DisplayLedCopySet = DisplayLedData;
                    }

                    RevLedProfile RevLedData = util.RevLedProfileLoad("RevLedProfileWheel");
                    if (RevLedData != null)
                    {
                        PropsCopy.RevLedWheelCopySet = RevLedData;
                    }

                    RevLedProfile RevLedRawData = util.RevLedProfileLoad("RevLedProfileBase");
                    if (RevLedRawData != null)
                    {
                        PropsCopy.RevLedBaseCopySet = RevLedRawData;
                    }

                    FlagLedsProfile FlagLedData = util.FlagLedsLoad();
                    // Assigned even when FlagLedsLoad returns null, unlike the other sections.
                    PropsCopy.FlagLedCopySet = FlagLedData;
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | LED Load Failed! " + ex.Message.ToString());
                }
            }

            if (IsLoadItm)
            {
                try
                {
                    FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();

                    util.SetXMLRoot(doc.Root);

                    //This updates the BaseSettings
                    //Here we call this function to update BaseSettings - If not, nothing is update that is in the PWS - because it will update through binding
                    PCUiUserControlTabITM.BaseSettings.XmlTransformToSettings(doc, "ITM");

                    ITMProfile ITMData = util.ITMProfileLoad();
                    if (ITMData != null)
                    {
                        PropsCopy.ITMProfileCopySet = ITMData;
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::Load | ITM Load Failed! " + ex.Message.ToString());
                }
            }

            ///////////////////////////////
            //   apply to all
            ///////////////////////////////
            PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(PropsCopy);

            // After the aggregation is applied, a profile with button-LED data re-runs the
            // backlight enable command and the button colour command. Both run only when the
            // enable command exists.
            if(PropsCopy.HasButtonLed)
            {
                if (PCUiUserControlTabLed.ItemSettingsBacklightButtons["LED_BACKLIGHT_BUTTONS_ENABLED"].Command != null)
                {                    
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons["LED_BACKLIGHT_BUTTONS_ENABLED"].Command.Execute(null);
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button"].ColorChanged.Execute(null);
                }
            }

            return true;
        }

        /// <summary>
        ///     M273: This function will convert back from the new firmware values for MPS and FFS to legacy FW values. This is
        ///           used when user is setting up a wheel with firmware being at 000.000.000 or 000.000.001.
        /// </summary>
        /// <param name="TMData">The Tuning Menu profile being converted</param>
        private static void PrivateTryConvertNewToOldFWValues(ref FeaturePropertyTuningMenu TMData)
        {
            // MPS mapping: 0 becomes 1, 1 becomes 3, 3 becomes 0, and any other value is
            // unchanged, which undoes PrivateTryConvertOldToNewFWValues for those three values.
            // Example: a profile saved with MPS 3 loads as 0 when auto setup is unavailable.
            if(TMData.MPS == 0)
            {
                TMData.MPS = 1;
            }
            else if(TMData.MPS == 1)
            {
                TMData.MPS = 3;
            }
            else if(TMData.MPS == 3)
            {
                TMData.MPS = 0;
            }

            // FFS is a two-way flip: 0 becomes 1 and every other value becomes 0, so only 0 and 1
            // survive a save-and-load round trip unchanged.
            if(TMData.FFS == 0)
            {
                TMData.FFS = 1;
            }
            else
            {
                TMData.FFS = 0;
            }
        }

        /// <summary>
        ///     Converts the legacy firmware (000.000.000 or 000.000.001) values for Max pedal
        ///     force and Force feedback strength in the tuning menu profile to the new firmware values.
        /// </summary>
        /// <param name="TMData">The tuning menu data being converted</param>
        private static void PrivateTryConvertOldToNewFWValues(ref FeaturePropertyTuningMenu TMData)
        {
            // MPS mapping: 0 becomes 3, 1 becomes 0, 3 becomes 1, and others are unchanged; this
            // is the inverse of the mapping applied in Load.
            if(TMData.MPS == 0)
            {
                TMData.MPS = 3;
            }
            else if(TMData.MPS == 1)
            {
                TMData.MPS = 0;
            }
            else if(TMData.MPS == 3)
            {
                TMData.MPS = 1;
            }

            // Same FFS flip as the reverse conversion, so applying it twice restores 0 and 1.
            if(TMData.FFS == 0)
            {
                TMData.FFS = 1;
            }
            else
            {
                TMData.FFS = 0;
            }
        }

        /// <summary>
        /// Reads the optional IsRecommended attribute of Settings. Returns false for a missing
        /// file, a parse failure, a non-Settings root or text that Convert.ToBoolean rejects;
        /// "true" or "False" in any letter case is accepted. IsRecommended is reset to false only
        /// after the file loads, so on a missing file the caller's value is untouched.
        /// </summary>
        public static bool PreLoadIsRecommended(string Path, ref bool IsRecommended)
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                if (!File.Exists(Path))
                    return false;

                doc.Load(Path);

                IsRecommended = false;

                XmlNode Settings = doc.SelectSingleNode("Settings");

                if(Settings.Attributes["IsRecommended"] != null)
                {
                    IsRecommended = Convert.ToBoolean(Settings.Attributes["IsRecommended"].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadIsRecommended | Failed! " + ex.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects every car bound to the profile name in the game's profile-cars list, appending
        /// to the caller's lists without clearing them. A child lacking Profile or CarName throws
        /// into the catch, which returns false with the entries appended so far still in the lists.
        /// An unknown game pair returns false before anything is touched.
        /// </summary>
        public static bool PreLoadIsBoundToCar(string name, string major, string minor, ref bool isBoundToCar, ref List<string> boundCarsId, ref List<string> boundCarsName)
        {
            XmlDocument doc = new XmlDocument();
            string FilePath = null;
            FilePath = GetPathtoProfileCarsList(major, minor);

            if (FilePath == null)
            {
                return false;
            }

            try
            {
                doc.Load(FilePath);

                isBoundToCar = false;

                XmlNode Root = doc.SelectSingleNode("ProfileName");

                foreach (XmlNode setting in Root.ChildNodes)
                {
                    if (setting.Attributes["Profile"].Value.ToString() == name)
                    {
                        isBoundToCar = true;
                        boundCarsId.Add(setting.Name.ToString());
                        boundCarsName.Add(setting.Attributes["CarName"].Value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadIsRecommended | Failed! " + ex.Message.ToString());
                return false;
            }

            return true;
        }

        public static string[] PreLoadBoundCars(string name, string major, string minor, ref List<string> BoundCars)
        {
            XmlDocument doc = new XmlDocument();
            
            string FilePath = GetPathtoProfileCarsList(major, minor);

            return null;
        }

        /// <summary>
        /// Maps a numeric game pair to its profile-cars list file in the XML app-data folder, or to
        /// null for any pair not listed. The strings go through Convert.ToInt16, so "04" equals
        /// "4", null counts as 0, and non-numeric or out-of-range text throws to the caller.
        /// </summary>
        public static string GetPathtoProfileCarsList(string major, string minor)
        {
            Int16 ConvertedMajor = Convert.ToInt16(major);
            Int16 ConvertedMinor = Convert.ToInt16(minor);
            string TestFilePath = null;

            if ((ConvertedMajor == 0) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_AC.xml";
            }
            else if ((ConvertedMajor == 0) && (ConvertedMinor == 1))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_ACC.xml";
            }
            else if ((ConvertedMajor == 1) && (ConvertedMinor == 1))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_AMS2.xml";
            }
            else if ((ConvertedMajor == 4) && (ConvertedMinor == 7))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_2021.xml";
            }
            else if ((ConvertedMajor == 4) && (ConvertedMinor == 8))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_22.xml";
            }
            else if ((ConvertedMajor == 4) && (ConvertedMinor == 9))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_23.xml";
            }
            else if ((ConvertedMajor == 4) && (ConvertedMinor == 10))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_24.xml";
            }
            else if ((ConvertedMajor == 4) && (ConvertedMinor == 11))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_25.xml";
            }
            else if ((ConvertedMajor == 5) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_iRacing.xml";
            }
            else if ((ConvertedMajor == 8) && (ConvertedMinor == 1))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_pCars2.xml";
            }
            else if ((ConvertedMajor == 10) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_R3E.xml";
            }
            else if ((ConvertedMajor == 11) && (ConvertedMinor == 1)) {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_rF2.xml";
            }
            else if ((ConvertedMajor == 11) && (ConvertedMinor == 2)) {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_LMU.xml";
            }
            else if ((ConvertedMajor == 16) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_WRC_23.xml";
            }
            else if ((ConvertedMajor == 17) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_FM.xml";
            }
            else
            {
                TestFilePath = null;
            }

            return TestFilePath;
        }

        /// <summary>
        /// Only four game pairs have a custom cars list; every other pair returns null, which
        /// SaveCarsListCustomAdd treats as failure. Conversion of the id strings follows the same
        /// rules as GetPathtoProfileCarsList.
        /// </summary>
        public static string GetPathtoCarsListCustom(string major, string minor)
        {
            Int16 ConvertedMajor = Convert.ToInt16(major);
            Int16 ConvertedMinor = Convert.ToInt16(minor);
            string TestFilePath = null;

            if ((ConvertedMajor == 0) && (ConvertedMinor == 0))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AC_Custom.xml";
            }
            else if ((ConvertedMajor == 1) && (ConvertedMinor == 1))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AMS2_Custom.xml";
            }
            else if ((ConvertedMajor == 8) && (ConvertedMinor == 1))
            {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_pCars2_Custom.xml";
            }
            else if ((ConvertedMajor == 11) && (ConvertedMinor == 1)) {
                TestFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_rF2_Custom.xml";
            }
            else
            {
                TestFilePath = null;
            }

            return TestFilePath;
        }




        /// <summary>
        /// Reads the Device attributes of a profile, where Path is a file path or, when IsString is
        /// true, the XML text itself. Every attribute is required: a missing one throws into the
        /// catch and returns false, and outputs assigned before it keep their new values. An APM
        /// value of "0" is reported as "True", and any other value passes through.
        /// </summary>
        public static bool PreLoadDeviceInfo(string Path, ref string BaseType, ref string WheelType, ref string SWType, ref string PedalType, ref string sButtonModuleType, ref string APM, bool IsString = false)
        {
            bool rc = true;
            XmlDocument doc = new XmlDocument();

            try
            {
                if (IsString)
                {
                    doc.LoadXml(Path);
                }
                else
                {
                    if (!File.Exists(Path))
                        return false;

                    doc.Load(Path);
                }

                XmlNode device = doc.SelectSingleNode("Settings").SelectSingleNode("Device");

                BaseType = device.Attributes["BaseType"].Value.ToString();
                WheelType = device.Attributes["WheelType"].Value.ToString();
                SWType = device.Attributes["SWType"].Value.ToString();
                PedalType = device.Attributes["PedalType"].Value.ToString();
                sButtonModuleType = device.Attributes["ButtonModuleType"].Value.ToString();
                APM = device.Attributes["APM"].Value.ToString();

                if (APM == "0")
                    APM = "True";
            }
            catch (Exception)
            {
                return false;
            }
            return rc;
        }

        /// <summary>
        /// Serves as the profile test for both listings and Load. Returns false for a missing file,
        /// malformed XML or a root other than Settings, and reports "0.0" when Settings has no
        /// Version attribute.
        /// </summary>
        public static bool PreLoadVersion(string Path, ref string Version)
        {
            bool rc = true;
            XmlDocument doc = new XmlDocument();

            try
            {
                if (!File.Exists(Path))
                    return false;

                doc.Load(Path);

                XmlNode version = doc.SelectSingleNode("Settings");

                if (version.Attributes["Version"] != null)
                {
                    Version = version.Attributes["Version"].Value.ToString();
                }
                else
                {
                    Version = "0.0";
                }
            }
            catch (Exception)
            {
                return false;
            }

            return rc;
        }

        /// <summary>
        /// Like the other PreLoad methods, parses one section of a file into a detached binding
        /// container for previewing, without touching the device thread or the live settings.
        /// Returns null when the file cannot be loaded or the section yields no data.
        /// </summary>
        public static PCControlBindingValueContainer PreLoadTuningMenu(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            FeaturePropertyTuningMenu TMData = util.TuningMenuLoad("TuningMenuProfile");

            if (TMData == null)
                return null;

            // Starts from a clone of the current tuning-menu settings, so items the converter does
            // not set keep their live values.
            PCControlBindingValueContainer Fbc = (PCControlBindingValueContainer)PCUiUserControlTabTuningMenu.ItemSettings.Clone();
            PCViewModelTuningMenuModelConverter.TuningMenuViewModelGet(TMData, ref Fbc, 15, false, false);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadVibration(string FileName)
        {
            // The new container is replaced at once by a clone of the live vibration settings,
            // which the converter then updates from the file.
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("Vibration");
            Fbc = (PCControlBindingValueContainer)PCUiUserControlTabVibration.ItemSettings.Clone();

            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            VibrationProfile Data = util.VibrationProfileLoad();

            if (Data == null)
                return null;

            PCViewModelVibrationConverter.VibrationViewModelGet(Data, ref Fbc);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadLedDisplay(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            DisplayLedProfile Data = util.DisplayLedProfileLoad();

            if (Data == null)
                return null;

            // Unlike the tuning and vibration previews, the display LED preview starts from an
            // empty container.
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ThreeDigitLed");

            PCViewModelDisplayLEDModelConverter.GetControBindingContainer2(Fbc, Data, 0, "ThreeDigitLed");

            return Fbc;
        }

        public static PCLedControlBindingValueContainer PreLoadRevLed(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            RevLedProfile Data = util.RevLedProfileLoad("RevLedProfileWheel");

            if (Data == null)
                return null;

            // The profile's per-gear flag decides which converter builds the preview.
            if (Data.IsPerGearMode)
                return PCViewModelRevLEDModelConverter.RevLedPerGearViewModelGet(Data, "RevLed");
            else
                return PCViewModelRevLEDModelConverter.RevLedViewModelGet(Data, "RevLed");
        }

        public static PCLedControlBindingValueContainer PreLoadRevLedRaw(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            // Reads the wheel section like PreLoadRevLed but builds the raw view of it.
            RevLedProfile Data = util.RevLedProfileLoad("RevLedProfileWheel");

            if (Data == null)
                return null;

            if (Data.IsPerGearMode)
                return PCViewModelRevLEDModelConverter.RevLedRawPerGearViewModelGet(Data, "RevLedRaw");
            else
                return PCViewModelRevLEDModelConverter.RevLedRawViewModelGet(Data, "RevLedRaw");
        }

        public static PCLedControlBindingValueContainer PreLoadRevLedBase(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            // The base variants read RevLedProfileBase instead of the wheel section.
            RevLedProfile Data = util.RevLedProfileLoad("RevLedProfileBase");

            if(Data == null)
                return null;

            if (Data.IsPerGearMode)
                return PCViewModelRevLEDModelConverter.RevLedPerGearViewModelGet(Data, "RevLedRaw");
            else
                return PCViewModelRevLEDModelConverter.RevLedViewModelGet(Data, "RevLedBase");
        }
        public static PCLedControlBindingValueContainer PreLoadRevLedRawBase(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            RevLedProfile Data = util.RevLedProfileLoad("RevLedProfileBase");

            if (Data == null)
                return null;

            if (Data.IsPerGearMode)
                return PCViewModelRevLEDModelConverter.RevLedRawPerGearViewModelGet(Data, "RevLedRaw");
            else
                return PCViewModelRevLEDModelConverter.RevLedRawViewModelGet(Data, "RevLedRawBase");
        }

        public static PCLedControlBindingValueContainer PreLoadLedFlags(string FileName)
        {
            // Flag LEDs fill a new container rather than a clone of the live settings.
            PCLedControlBindingValueContainer Fbc = new PCLedControlBindingValueContainer("LedFlags");

            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            FlagLedsProfile Data = util.FlagLedsLoad();

            if (Data == null)
                return null;

            BehaviorPropertyFlagLedLEDMVMConverter.GetControlBindingContainer(Fbc, Data, "LedFlags");

            return Fbc;
        }
        public static PCControlBindingValueContainer PreLoadDynamicFfb(string FileName)
        {
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("FFBProfile");
            // A clone of the live FFB settings replaces the new container, as in PreLoadVibration.
            Fbc = (PCControlBindingValueContainer)PCUiUserControlTabDynamicFfbMenu.ItemSettings.Clone();

            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }

            FeaturePropertyDynamicFFB Data = util.FFBProfileLoad();

            if (Data == null)
                return null;

            PCViewModelFFBConverter.FFBViewModelGet(Data, ref Fbc);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadWheelBaseITM(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            ITMProfile Data = util.ITMProfileLoad();

            if (Data == null)
                return null;

            // One converter call fills five containers from the same ITM data. Each ITM preview
            // method builds all five and returns one of them; this method returns the first.
            PCControlBindingValueContainer ItmPcContainer = new PCControlBindingValueContainer("ITM");
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ITM_BME");
            PCControlBindingValueContainer Bentley = new PCControlBindingValueContainer("ITM_BENTLEY");
            PCControlBindingValueContainer Gtswx = new PCControlBindingValueContainer("ITM_GTSWX");
            PCControlBindingValueContainer FormV3 = new PCControlBindingValueContainer("ITM_FORMV3");

            PCViewModelITMModelConverter.GetControlBindingContainer(ItmPcContainer, Fbc, Bentley, Gtswx, FormV3, Data);            

            return ItmPcContainer;
        }

        public static PCControlBindingValueContainer PreLoadWheelRimITM(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            ITMProfile Data = util.ITMProfileLoad();

            if (Data == null)
                return null;

            // Same five containers as PreLoadWheelBaseITM; this method returns the second.
            PCControlBindingValueContainer ItmPcContainer = new PCControlBindingValueContainer("ITM");
            PCControlBindingValueContainer BmePcContainer = new PCControlBindingValueContainer("ITM_BME");
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ITM_BENTLEY");
            PCControlBindingValueContainer Gtswx = new PCControlBindingValueContainer("ITM_GTSWX");
            PCControlBindingValueContainer FormV3 = new PCControlBindingValueContainer("ITM_FORMV3");

            PCViewModelITMModelConverter.GetControlBindingContainer(ItmPcContainer, BmePcContainer, Fbc, Gtswx, FormV3, Data);

            return BmePcContainer;
        }

        public static PCControlBindingValueContainer PreLoadBentleyITM(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            ITMProfile Data = util.ITMProfileLoad();

            if (Data == null)
                return null;

            // Same five containers; this method returns the third.
            PCControlBindingValueContainer ItmPcContainer = new PCControlBindingValueContainer("ITM");
            PCControlBindingValueContainer BmePcContainer = new PCControlBindingValueContainer("ITM_BME");
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ITM_BENTLEY");
            PCControlBindingValueContainer Gtswx = new PCControlBindingValueContainer("ITM_GTSWX");
            PCControlBindingValueContainer FormV3 = new PCControlBindingValueContainer("ITM_FORMV3");

            PCViewModelITMModelConverter.GetControlBindingContainer(ItmPcContainer, BmePcContainer, Fbc, Gtswx, FormV3, Data);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadGtswxITM(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            ITMProfile Data = util.ITMProfileLoad();

            if (Data == null)
                return null;

            // Same five containers; this method returns the fourth.
            PCControlBindingValueContainer ItmPcContainer = new PCControlBindingValueContainer("ITM");
            PCControlBindingValueContainer BmePcContainer = new PCControlBindingValueContainer("ITM_BME");
            PCControlBindingValueContainer Bentley = new PCControlBindingValueContainer("ITM_BENTLEY");
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ITM_GTSWX");
            PCControlBindingValueContainer FormV3 = new PCControlBindingValueContainer("ITM_FORMV3");

            PCViewModelITMModelConverter.GetControlBindingContainer(ItmPcContainer, BmePcContainer, Bentley, Fbc, FormV3, Data);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadFormV3ITM(string FileName)
        {
            FeaturePropertyUtilXML util = new FeaturePropertyUtilXML();
            if (!util.LoadXMLFile(FileName))
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Failed to Load XML File in PreLoadFlags!");
                return null;
            }
            ITMProfile Data = util.ITMProfileLoad();

            if (Data == null)
                return null;

            // Same five containers; this method returns the fifth.
            PCControlBindingValueContainer ItmPcContainer = new PCControlBindingValueContainer("ITM");
            PCControlBindingValueContainer BmePcContainer = new PCControlBindingValueContainer("ITM_BME");
            PCControlBindingValueContainer Bentley = new PCControlBindingValueContainer("ITM_BENTLEY");
            PCControlBindingValueContainer Gtswx = new PCControlBindingValueContainer("ITM_GTSWX");
            PCControlBindingValueContainer Fbc = new PCControlBindingValueContainer("ITM_FORMV3");

            PCViewModelITMModelConverter.GetControlBindingContainer(ItmPcContainer, BmePcContainer, Bentley, Gtswx, Fbc, Data);

            return Fbc;
        }

        public static PCControlBindingValueContainer PreLoadBacklightButtons(string FileName)
        {
            // Starts from a clone of the live backlight-button settings and applies the file's
            // LedBacklightButtons section through XmlTransformToSettings. Returns null when that
            // reports failure or the file cannot be loaded.
            PCLedControlBindingValueContainer Fbc = new PCLedControlBindingValueContainer("LedBacklightButtons");
            Fbc = (PCLedControlBindingValueContainer)PCUiUserControlTabLed.ItemSettingsBacklightButtons.Clone();

            try
            {
                XDocument doc = XDocument.Load(FileName);

                if(!Fbc.XmlTransformToSettings(doc, "LedBacklightButtons"))
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileWheelSettings::PreLoadWheelRimITM | Failed! " + ex.Message.ToString());
                return null;
            }

            return Fbc;
        }




        /// <summary>
        /// Reads MajorId and MinorId from /Settings/Game. Any failure, including a missing Game
        /// element or attribute, is logged and leaves the refs as they were, except that MajorId
        /// stays updated when only MinorId is missing.
        /// </summary>
        private static void PrivateGetGameFromXml(string XmlFile, ref string MajorId, ref string MinorId)
        {
            XmlDocument SettingsXmlDoc = new XmlDocument();
            XmlNode Game = null;

            //Load XML file        
            try
            {
                SettingsXmlDoc.Load(XmlFile);
                // The path is absolute, so it resolves from the document root even though it is
                // called on DocumentElement.
                Game = SettingsXmlDoc.DocumentElement.SelectSingleNode("/Settings/Game");


                MajorId = Game.Attributes["MajorId"].Value;
                MinorId = Game.Attributes["MinorId"].Value;
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileGameConfig::PrivateGetGameFromXml | SettingsXmlDoc.Load() " + XmlFile + "(" + ex.Message.ToString() + ")");
            }
        }
    }
}
