/*
 * The game configuration: the games the service knows, read from Configuration.xml (shipped
 * games) and CustomGameConfig.xml (games the user added) in the user XML folder, one Game element
 * per game under a Config root:
 *   <Game majorId="5" minorId="0" isSupported="true">
 *     <title/> <img/> <exe/>... <steamlaunch id="..">steam://rungameid/..</steamlaunch>
 *     <exelaunch/> <ini/> <recommended/> <telemetry/>...
 *   </Game>
 * Initialize fills one parallel list per field (index = game). When the user copy of
 * Configuration.xml is missing it is written from the copy built into the assembly. What the user
 * changes per game (default profile, favourite, hidden, launch by exe, exe path) is kept in
 * GameUserSettings.xml beside it, one Game element per id pair whose attributes hold the values.
 * Car lists are the CarsList_* / ProfileCarsList_* files of the user XML folder (a root element
 * holding one element per car id with CarName, and for profile lists Profile, attributes).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Keeps every game twice: as one GameAttribute in AttributeList, and as one entry in each
    /// parallel list below. All of them are filled in the same order, so an index from GameIndexGet
    /// addresses the same game in each. The save methods write only GameUserSettings.xml, so the
    /// lists show a saved value only after the next Initialize.
    /// </summary>
    public class PCXmlFileGameConfig
    {
        /// <summary>One game of the configuration, as read by Initialize.</summary>
        public class GameAttribute
        {
            public int MajorId { get; set; }
            public int MinorId { get; set; }
            public string Title { get; set; } = "";
            public string ImageLogo { get; set; } = "";
            public List<string> ExeNameList { get; set; } = new List<string>();
            public string ExeLaunch { get; set; } = "";
            /// <summary>
            /// Comes from the user's IsExeLaunch value. Without one, it is true exactly when the
            /// game has a non-empty exelaunch element.
            /// </summary>
            public bool IsLaunchViaExe { get; set; }
            public string SteamId { get; set; } = "";
            public string SteamLaunch { get; set; } = "";
            /// <summary>
            /// Always false after Initialize. Only SearchSteamGames sets it, and nothing here sets
            /// it back to false.
            /// </summary>
            public bool IsSteamInstalled { get; set; }
            public string IniPath { get; set; } = "";
            public string RecommendedSettingsLink { get; set; } = "";
            public List<string> TelemetryList { get; set; } = new List<string>();
            public bool IsSupported { get; set; }
            public bool IsCustomGame { get; set; }
            public bool IsFavorite { get; set; }
            public bool IsHidden { get; set; }
            public string GameProfile { get; set; } = "";
        }

        /// <summary>
        /// Both paths are computed once, when the instance is created, from the folder value at
        /// that time.
        /// </summary>
        public string ConfigurationFile { get; } = LogHelper.DIR.APPDATAXMLFOLDER + "\\Configuration.xml";
        public string CustomGameConfigurationFile { get; } = LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";
        /// <summary>
        /// Unlike the two paths above, this one is evaluated again on every access.
        /// </summary>
        private static string UserSettingsFile => LogHelper.DIR.APPDATAXMLFOLDER + "\\GameUserSettings.xml";
        /// <summary>
        /// Static, so one lock serialises every load-change-save of the user settings file across
        /// all instances in the process. Each method that touches that file holds it for the whole
        /// sequence.
        /// </summary>
        private static readonly object UserSettingsLock = new object();

        /// <summary>
        /// Holds the GameAttribute objects that PrivateReadGames built. SearchSteamGames updates
        /// both an object here and IsSteamInstalledList so the two views agree.
        /// </summary>
        public List<GameAttribute> AttributeList { get; } = new List<GameAttribute>();
        public List<int> MajorIdList { get; } = new List<int>();
        public List<int> MinorIdList { get; } = new List<int>();
        public List<string> TitleList { get; } = new List<string>();
        public List<string> ImageLogoList { get; } = new List<string>();
        /// <summary>
        /// Each inner list is the same list object as the matching GameAttribute.ExeNameList, so a
        /// change to one shows in the other. TelemetryListList shares its inner lists the same way.
        /// </summary>
        public List<List<string>> ExeNameListList { get; } = new List<List<string>>();
        public List<string> ExeLaunchList { get; } = new List<string>();
        public List<bool> IsLaunchViaExeList { get; } = new List<bool>();
        public List<string> SteamIdList { get; } = new List<string>();
        public List<string> SteamLaunchList { get; } = new List<string>();
        public List<bool> IsSteamInstalledList { get; } = new List<bool>();
        public List<string> IniPathList { get; } = new List<string>();
        public List<string> RecommendedSettingsLink { get; } = new List<string>();
        public List<List<string>> TelemetryListList { get; } = new List<List<string>>();
        public List<bool> IsSupportedList { get; } = new List<bool>();
        public List<bool> IsCustomGameList { get; } = new List<bool>();
        public List<bool> IsFavoriteList { get; } = new List<bool>();
        public List<bool> IsHiddenList { get; } = new List<bool>();
        public List<string> GameProfileList { get; } = new List<string>();

        /// <summary>
        /// Each list gets exactly one entry per game, so this count is also the length of every
        /// parallel list.
        /// </summary>
        public int Count => AttributeList.Count;

        /// <summary>
        /// Reads both game files and the user's per-game values into the lists (earlier contents
        /// are dropped). False when Configuration.xml can neither be read nor written.
        /// </summary>
        public bool Initialize()
        {
            // The generic lists all implement the non-generic IList, which lets one loop clear
            // them. Without clearing, a second call would append every game again.
            foreach (System.Collections.IList List in new System.Collections.IList[] { AttributeList, MajorIdList, MinorIdList, TitleList, ImageLogoList,
                ExeNameListList, ExeLaunchList, IsLaunchViaExeList, SteamIdList, SteamLaunchList, IsSteamInstalledList, IniPathList,
                RecommendedSettingsLink, TelemetryListList, IsSupportedList, IsCustomGameList, IsFavoriteList, IsHiddenList, GameProfileList })
            {
                List.Clear();
            }

            // The user's per-game values are loaded once, after Configuration.xml, and used for
            // both game files.
            XDocument User;
            try
            {
                // The built-in copy is written only when no user copy exists, so an existing
                // Configuration.xml is never overwritten and edits to it persist.
                if (!File.Exists(ConfigurationFile))
                {
                    PrivateWriteShippedConfiguration();
                }
                // XDocument.Load throws on a missing or malformed file, and the catch below turns
                // that into a false result.
                XDocument Configuration = XDocument.Load(ConfigurationFile);
                // The lock is held only while the file is read; the loaded document is afterwards
                // used in memory only.
                lock (UserSettingsLock)
                {
                    User = PrivateUserSettingsLoad();
                }
                // Shipped games are added first, so they take the lowest indexes. When a custom
                // game repeats a shipped id pair, both are kept and GameIndexGet(int, int) returns
                // the shipped one. If a Game element fails to parse, the games read before it stay
                // in the lists and false is returned.
                PrivateReadGames(Configuration, User, false);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::Initialize | " + ConfigurationFile + " Failed! " + ex.Message);
                return false;
            }

            // A separate try, so a broken custom file only logs and Initialize still returns true
            // with the shipped games loaded. User is always assigned here, because the first catch
            // returns. A parse error part way through leaves the custom games read before it in
            // the lists.
            try
            {
                if (File.Exists(CustomGameConfigurationFile))
                {
                    PrivateReadGames(XDocument.Load(CustomGameConfigurationFile), User, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::Initialize | " + CustomGameConfigurationFile + " Failed! " + ex.Message);
            }
            return true;
        }

        /// <summary>Index of the game with these ids, or -1.</summary>
        public int GameIndexGet(int MajorId, int MinorId)
        {
            // Linear search in list order, where the first match wins. For example, with ids 5/0
            // at index 2 and again at index 9, the result is 2.
            for (int i = 0; i < Count; i++)
            {
                if (MajorIdList[i] == MajorId && MinorIdList[i] == MinorId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Index of the game that lists Value under the given element ("exe": a detection exe name), or -1.</summary>
        public int GameIndexGet(string Element, string Value)
        {
            // Only the element name "exe" can match; any other name gives -1 for every game.
            for (int i = 0; i < Count; i++)
            {
                // Exact, case-sensitive match against the game's exe names: "Game.exe" does not
                // find a game that lists "game.exe".
                if (Element == "exe" && ExeNameListList[i].Contains(Value))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Marks each game whose Steam id has an appmanifest_&lt;id&gt;.acf among the given (folder, file) pairs as installed.</summary>
        public void SearchSteamGames(List<KeyValuePair<string, string>> AppManifestFileNameList)
        {
            HashSet<string> InstalledIds = new HashSet<string>();
            foreach (KeyValuePair<string, string> Manifest in AppManifestFileNameList)
            {
                // Only the file part of each pair's Value is used; the key is never read. For
                // example, "appmanifest_1234.acf" gives the name "appmanifest_1234" and then the
                // id "1234".
                string Name = Path.GetFileNameWithoutExtension(PCUtilDirectoriesAndFiles.LeafName(Manifest.Value));
                if (Name.StartsWith("appmanifest_"))
                {
                    // The HashSet drops duplicates, so the same manifest found in two folders
                    // counts once.
                    InstalledIds.Add(Name.Substring("appmanifest_".Length));
                }
            }
            for (int i = 0; i < Count; i++)
            {
                // Games with an empty Steam id are skipped, so a file named "appmanifest_.acf",
                // whose id is empty, cannot mark games that have no Steam id.
                if (!string.IsNullOrEmpty(SteamIdList[i]) && InstalledIds.Contains(SteamIdList[i]))
                {
                    IsSteamInstalledList[i] = true;
                    AttributeList[i].IsSteamInstalled = true;
                }
            }
        }

        /// <summary>Removes the custom game with these ids from CustomGameConfig.xml and its user values.</summary>
        public bool CustomGameDelete(int MajorId, int MinorId)
        {
            try
            {
                // Throws, and so returns false, when CustomGameConfig.xml does not exist.
                XDocument Doc = XDocument.Load(CustomGameConfigurationFile);
                // Removes every Game element with this id pair, not only the first.
                // Configuration.xml is untouched, and the in-memory lists keep the game until
                // Initialize runs again.
                Doc.Root.Elements("Game").Where(Game => PrivateIs(Game, MajorId, MinorId)).Remove();
                Doc.Save(CustomGameConfigurationFile);
                // The custom file is already saved at this point. A failure from here on returns
                // false with the game gone from CustomGameConfig.xml but its user values still
                // stored.
                lock (UserSettingsLock)
                {
                    XDocument User = PrivateUserSettingsLoad();
                    User.Root.Elements("Game").Where(Game => PrivateIs(Game, MajorId, MinorId)).Remove();
                    User.Save(UserSettingsFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::CustomGameDelete Failed! " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the same DefaultProfile attribute as GameProfileSaveFavouriteCar;
        /// PrivateReadGames reads it into GameProfile.
        /// </summary>
        public bool GameProfileSaveChanges(int MajorId, int MinorId, string Profile) => PrivateUserValueSet(MajorId, MinorId, "DefaultProfile", Profile);

        /// <summary>Stores the game's favourite (default) profile file name.</summary>
        public bool GameProfileSaveFavouriteCar(int MajorId, int MinorId, string Profile) => PrivateUserValueSet(MajorId, MinorId, "DefaultProfile", Profile);

        /// <summary>
        /// A stored ExeLaunch replaces the game file's exelaunch element when games are read. Null
        /// is stored as "", which then also overrides a shipped path.
        /// </summary>
        public bool ExeLaunchSaveChanges(int MajorId, int MinorId, string ExeLaunch) => PrivateUserValueSet(MajorId, MinorId, "ExeLaunch", ExeLaunch);

        /// <summary>
        /// bool.ToString gives "True" or "False", the form that bool.Parse in PrivateReadGames
        /// reads back.
        /// </summary>
        public bool IsExeLaunchSaveChanges(int MajorId, int MinorId, bool IsExeLaunch) => PrivateUserValueSet(MajorId, MinorId, "IsExeLaunch", IsExeLaunch.ToString());

        public bool IsFavoriteSaveChanges(int MajorId, int MinorId, bool IsFavorite) => PrivateUserValueSet(MajorId, MinorId, "IsFavorite", IsFavorite.ToString());

        public bool IsHiddenSaveChanges(int MajorId, int MinorId, bool IsHidden) => PrivateUserValueSet(MajorId, MinorId, "IsHidden", IsHidden.ToString());

        /// <summary>A per-game value the user stored (e.g. "DefaultProfile"), or "" when there is none.</summary>
        public string PrivateStringRegValueGet(int MajorId, int MinorId, string Name)
        {
            try
            {
                // Reads the file anew on every call, so the result reflects saves made since
                // Initialize, unlike the lists.
                lock (UserSettingsLock)
                {
                    XElement Game = PrivateUserSettingsLoad().Root.Elements("Game").FirstOrDefault(Element => PrivateIs(Element, MajorId, MinorId));
                    // Converting a null attribute to string gives null, so a missing game element
                    // and a missing attribute both fall back to "".
                    return (string)Game?.Attribute(Name) ?? "";
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::PrivateStringRegValueGet Failed! " + ex.Message);
                return "";
            }
        }

        #region car lists
        /// <summary>
        /// Each call reads its file again, with no caching. A missing or unreadable file gives an
        /// empty dictionary.
        /// </summary>
        public Dictionary<string, string> AssettoCorsaCarListGet() => PrivateCarListGet("CarsList_AC.xml", "CarName");
        public Dictionary<string, string> AssettoCorsaCustomCarListGet() => PrivateCarListGet("CarsList_AC_Custom.xml", "CarName");
        /// <summary>
        /// Adds the custom cars into the caller's dictionary and returns that same object; a custom
        /// entry replaces a car with the same id.
        /// </summary>
        public SortedDictionary<string, string> AssettoCorsaCustomCarListGet(SortedDictionary<string, string> Data) => PrivateMerge(Data, AssettoCorsaCustomCarListGet());
        public Dictionary<string, string> AssettoCorsaProfileCarListGet() => PrivateCarListGet("ProfileCarsList_AC.xml", "Profile");
        public Dictionary<string, string> AssettoCorsaCompetizioneCarListGet() => PrivateCarListGet("CarsList_ACC.xml", "CarName");
        public Dictionary<string, string> AssettoCorsaCompetizioneProfileCarListGet() => PrivateCarListGet("ProfileCarsList_ACC.xml", "Profile");
        public Dictionary<string, string> AMS2CarListGet() => PrivateCarListGet("CarsList_AMS2.xml", "CarName");
        public Dictionary<string, string> AMS2CustomCarListGet() => PrivateCarListGet("CarsList_AMS2_Custom.xml", "CarName");
        public SortedDictionary<string, string> AMS2CustomCarListGet(SortedDictionary<string, string> Data) => PrivateMerge(Data, AMS2CustomCarListGet());
        public Dictionary<string, string> AMS2ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_AMS2.xml", "Profile");
        public Dictionary<string, string> F1_2021CarListGet() => PrivateCarListGet("CarsList_F1_2021.xml", "CarName");
        public Dictionary<string, string> F1_2021ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_F1_2021.xml", "Profile");
        public Dictionary<string, string> F1_22CarListGet() => PrivateCarListGet("CarsList_F1_22.xml", "CarName");
        public Dictionary<string, string> F1_22ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_F1_22.xml", "Profile");
        public Dictionary<string, string> F1_23CarListGet() => PrivateCarListGet("CarsList_F1_23.xml", "CarName");
        public Dictionary<string, string> F1_23ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_F1_23.xml", "Profile");
        public Dictionary<string, string> F1_24CarListGet() => PrivateCarListGet("CarsList_F1_24.xml", "CarName");
        public Dictionary<string, string> F1_24ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_F1_24.xml", "Profile");
        public Dictionary<string, string> F1_25CarListGet() => PrivateCarListGet("CarsList_F1_25.xml", "CarName");
        public Dictionary<string, string> F1_25ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_F1_25.xml", "Profile");
        public Dictionary<string, string> FMCarListGet() => PrivateCarListGet("CarsList_FM.xml", "CarName");
        public Dictionary<string, string> FMProfileCarListGet() => PrivateCarListGet("ProfileCarsList_FM.xml", "Profile");
        public Dictionary<string, string> iRacingCarListGet() => PrivateCarListGet("CarsList_iRacing.xml", "CarName");
        public Dictionary<string, string> iRacingProfileCarListGet() => PrivateCarListGet("ProfileCarsList_iRacing.xml", "Profile");
        public Dictionary<string, string> LMUCarListGet() => PrivateCarListGet("CarsList_LMU.xml", "CarName");
        public Dictionary<string, string> LMUProfileCarListGet() => PrivateCarListGet("ProfileCarsList_LMU.xml", "Profile");
        public Dictionary<string, string> R3ECarListGet() => PrivateCarListGet("CarsList_R3E.xml", "CarName");
        public Dictionary<string, string> R3EProfileCarListGet() => PrivateCarListGet("ProfileCarsList_R3E.xml", "Profile");
        public Dictionary<string, string> rF2CarListGet() => PrivateCarListGet("CarsList_rF2.xml", "CarName");
        public Dictionary<string, string> rF2CustomCarListGet() => PrivateCarListGet("CarsList_rF2_Custom.xml", "CarName");
        public SortedDictionary<string, string> rF2CustomCarListGet(SortedDictionary<string, string> Data) => PrivateMerge(Data, rF2CustomCarListGet());
        public Dictionary<string, string> rF2ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_rF2.xml", "Profile");
        public Dictionary<string, string> WRC23CarListGet() => PrivateCarListGet("CarsList_WRC_23.xml", "CarName");
        public Dictionary<string, string> WRC23ProfileCarListGet() => PrivateCarListGet("ProfileCarsList_WRC_23.xml", "Profile");
        #endregion

        /// <summary>
        /// Appends one game per Game element of Doc to the object list and to every parallel list.
        /// User supplies the per-game overrides, and IsCustomGame is copied onto each game read.
        /// </summary>
        private void PrivateReadGames(XDocument Doc, XDocument User, bool IsCustomGame)
        {
            foreach (XElement Game in Doc.Root.Elements("Game"))
            {
                // The int conversion throws when majorId or minorId is missing or not a whole
                // number, which stops reading at this game.
                int MajorId = (int)Game.Attribute("majorId");
                int MinorId = (int)Game.Attribute("minorId");
                // Matched by the string form of both ids. It is null when nothing was ever saved
                // for the game, which leaves the values from the game file in force.
                XElement UserGame = User.Root.Elements("Game").FirstOrDefault(Element => PrivateIs(Element, MajorId, MinorId));
                XElement SteamLaunch = Game.Element("steamlaunch");
                // Kept in a variable because it is both the fallback for the user's ExeLaunch and
                // the test for the IsLaunchViaExe default.
                string ExeLaunch = (string)Game.Element("exelaunch") ?? "";

                // Every missing text element becomes "", so no string field is null. With no user
                // value and exelaunch "x.exe", the IsLaunchViaExe fallback string is "True". A
                // stored user value that is not "True" or "False" in some letter case makes
                // bool.Parse throw. isSupported is read by XML boolean rules, so "true" or "1"
                // count as true and a missing attribute gives false.
                GameAttribute Item = new GameAttribute
                {
                    MajorId = MajorId,
                    MinorId = MinorId,
                    Title = (string)Game.Element("title") ?? "",
                    ImageLogo = (string)Game.Element("img") ?? "",
                    ExeNameList = Game.Elements("exe").Select(Exe => Exe.Value).ToList(),
                    ExeLaunch = (string)UserGame?.Attribute("ExeLaunch") ?? ExeLaunch,
                    IsLaunchViaExe = bool.Parse((string)UserGame?.Attribute("IsExeLaunch") ?? (ExeLaunch != "" ? "True" : "False")),
                    SteamId = (string)SteamLaunch?.Attribute("id") ?? "",
                    SteamLaunch = SteamLaunch?.Value ?? "",
                    IniPath = (string)Game.Element("ini") ?? "",
                    RecommendedSettingsLink = (string)Game.Element("recommended") ?? "",
                    TelemetryList = Game.Elements("telemetry").Select(Telemetry => Telemetry.Value).ToList(),
                    IsSupported = (bool?)Game.Attribute("isSupported") ?? false,
                    IsCustomGame = IsCustomGame,
                    IsFavorite = bool.Parse((string)UserGame?.Attribute("IsFavorite") ?? "False"),
                    IsHidden = bool.Parse((string)UserGame?.Attribute("IsHidden") ?? "False"),
                    GameProfile = (string)UserGame?.Attribute("DefaultProfile") ?? ""
                };

                // The adds run only after the item is fully built, so an element that throws adds
                // to none of the lists and they all stay the same length.
                AttributeList.Add(Item);
                MajorIdList.Add(Item.MajorId);
                MinorIdList.Add(Item.MinorId);
                TitleList.Add(Item.Title);
                ImageLogoList.Add(Item.ImageLogo);
                ExeNameListList.Add(Item.ExeNameList);
                ExeLaunchList.Add(Item.ExeLaunch);
                IsLaunchViaExeList.Add(Item.IsLaunchViaExe);
                SteamIdList.Add(Item.SteamId);
                SteamLaunchList.Add(Item.SteamLaunch);
                IsSteamInstalledList.Add(Item.IsSteamInstalled);
                IniPathList.Add(Item.IniPath);
                RecommendedSettingsLink.Add(Item.RecommendedSettingsLink);
                TelemetryListList.Add(Item.TelemetryList);
                IsSupportedList.Add(Item.IsSupported);
                IsCustomGameList.Add(Item.IsCustomGame);
                IsFavoriteList.Add(Item.IsFavorite);
                IsHiddenList.Add(Item.IsHidden);
                GameProfileList.Add(Item.GameProfile);
            }
        }

        /// <summary>
        /// The resource is looked up under the exact name "Configuration.xml" in the executing
        /// assembly.
        /// </summary>
        private void PrivateWriteShippedConfiguration()
        {
            // Needed because File.Create fails when the folder does not exist yet.
            Directory.CreateDirectory(LogHelper.DIR.APPDATAXMLFOLDER);
            using Stream Shipped = Assembly.GetExecutingAssembly().GetManifestResourceStream("Configuration.xml");
            using FileStream Target = File.Create(ConfigurationFile);
            Shipped.CopyTo(Target);
        }

        /// <summary>
        /// Compares the attribute text with the decimal form of each id. An attribute written as
        /// "05" does not match 5, and a missing attribute never matches.
        /// </summary>
        private static bool PrivateIs(XElement Game, int MajorId, int MinorId)
        {
            return (string)Game.Attribute("majorId") == MajorId.ToString() && (string)Game.Attribute("minorId") == MinorId.ToString();
        }

        /// <summary>
        /// A missing file yields an empty Games root that exists in memory only until a value is
        /// saved. All callers hold UserSettingsLock while using it.
        /// </summary>
        private static XDocument PrivateUserSettingsLoad()
        {
            return File.Exists(UserSettingsFile) ? XDocument.Load(UserSettingsFile) : new XDocument(new XElement("Games"));
        }

        private static bool PrivateUserValueSet(int MajorId, int MinorId, string Name, string Value)
        {
            try
            {
                // Load, change and save stay under one lock, so two saves from this process cannot
                // each rewrite the file without the other's value.
                lock (UserSettingsLock)
                {
                    XDocument User = PrivateUserSettingsLoad();
                    XElement Game = User.Root.Elements("Game").FirstOrDefault(Element => PrivateIs(Element, MajorId, MinorId));
                    // The first value saved for a game creates its element, carrying the id pair
                    // that PrivateIs and PrivateReadGames look up.
                    if (Game == null)
                    {
                        Game = new XElement("Game", new XAttribute("majorId", MajorId), new XAttribute("minorId", MinorId));
                        User.Root.Add(Game);
                    }
                    // Null becomes "", and an empty value still keeps the attribute, so readers
                    // find "" rather than falling back to the game file.
                    Game.SetAttributeValue(Name, Value ?? "");
                    // Needed when this save is the first file written to the folder.
                    Directory.CreateDirectory(LogHelper.DIR.APPDATAXMLFOLDER);
                    User.Save(UserSettingsFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::" + Name + " save Failed! " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Maps car id to name, or to profile, for one file. Each child element of the root is one
        /// car, and its element name is the id.
        /// </summary>
        private static Dictionary<string, string> PrivateCarListGet(string FileName, string ValueAttribute)
        {
            Dictionary<string, string> Cars = new Dictionary<string, string>();
            try
            {
                string FilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\" + FileName;
                if (File.Exists(FilePath))
                {
                    foreach (XElement Car in XDocument.Load(FilePath).Root.Elements())
                    {
                        // A repeated car element overwrites the earlier entry, and a missing
                        // attribute stores "".
                        Cars[Car.Name.LocalName] = (string)Car.Attribute(ValueAttribute) ?? "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the load can throw, and it does so before any entry is added, so a failure
                // returns an empty dictionary.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCXmlFileGameConfig::CarListGet " + FileName + " Failed! " + ex.Message);
            }
            return Cars;
        }

        /// <summary>
        /// Changes Data in place and returns it. For example, Data {a: X} merged with {a: Y, b: Z}
        /// becomes {a: Y, b: Z}.
        /// </summary>
        private static SortedDictionary<string, string> PrivateMerge(SortedDictionary<string, string> Data, Dictionary<string, string> Custom)
        {
            foreach (KeyValuePair<string, string> Car in Custom)
            {
                Data[Car.Key] = Car.Value;
            }
            return Data;
        }
    }
}
