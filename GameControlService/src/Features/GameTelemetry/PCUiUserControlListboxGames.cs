/*
 * Builds the games list shown in the games list box and the dashboard entries, and handles the
 * per-game actions: launch, switch between exe and Steam launch, hide, favourite, and add, edit or
 * delete a custom game. Each action loads a fresh PCXmlFileGameConfig, saves its change through
 * that config, the registry or CustomGameConfig.xml, and then calls GameListBuild so the list here
 * is rebuilt from the saved state. Most actions then also rebuild
 * PCUiUserControlTabSaveLoad.Instance's list and fire a callback. GameListBuild holds the static
 * ListsLock while it rebuilds GameList and refills AvailableGameList. Per-game hardware support
 * flags are cached by title in GameHardwareSupportList. Games are identified across all these
 * steps by their position in the config lists (GameListItemConfigIndex) and by their major/minor
 * id pair.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// A single shared instance is created up front, so the constructor's Steam file setup runs
    /// once when the type is first used.
    /// </summary>
    public class PCUiUserControlListboxGames : PCUiModelBase
    {
        #region Variables
        /// <summary>
        /// Shared instance that the rest of the program reads lists and commands from.
        /// </summary>
        public static PCUiUserControlListboxGames Instance = new PCUiUserControlListboxGames();
        /// <summary>
        /// Static lock taken by GameListBuild; Monitor locks are re-entrant, so a command handler
        /// can call GameListBuild again on the same thread without deadlocking.
        /// </summary>
        public static readonly object ListsLock = new object();
        #endregion

        #region Callback delegates

        /// <summary>
        /// Signature shared by the parameterless notification callbacks below.
        /// </summary>
        public delegate void DelegateGameListboxActions();

        /// <summary>
        /// Invoked without a null check by the launch-mode, edit and delete handlers, so it must be
        /// assigned before any of those runs.
        /// </summary>
        public DelegateGameListboxActions LaunchViaExeClicked { get; set; }
        public DelegateGameListboxActions HideClicked { get; set; }
        public DelegateGameListboxActions FavoriteClicked { get; set; }
        #endregion

        #region Instance Variables

        /// <summary>
        /// Source of the Steam app manifest file names used when GameListBuild is asked to search
        /// Steam.
        /// </summary>
        private PCGameSteamFiles m_GameSteamFiles = new PCGameSteamFiles();

        /// <summary>
        /// Cleared and refilled on every rebuild, with one entry per config attribute entry.
        /// </summary>
        public List<GameDashboardModel> AvailableGameList = new List<GameDashboardModel>();

        /// <summary>
        /// Cache keyed by title: a title's support flag is looked up only the first time that title
        /// is seen, and later rebuilds reuse the stored value.
        /// </summary>
        public Dictionary<string, bool> GameHardwareSupportList = new Dictionary<string, bool>();

        #endregion

        #region Details List View

        /// <summary>
        /// Static map from game name to favourite state; PrivateSetGameFavorite adds or overwrites
        /// the key for the game it changes.
        /// </summary>
        public static Dictionary<string, bool> FavoriteList = new Dictionary<string, bool>();

        public static SteamEnvPathModel SteamEnvParameter = new SteamEnvPathModel();

        #endregion
        /// <summary>
        /// Backing list for GameList. PrivateGameListBuild swaps in a whole new collection rather
        /// than editing this one in place.
        /// </summary>
        private ObservableCollection<GameListItem> m_GameList = new ObservableCollection<GameListItem>();



        /// <summary>
        /// One row of the list box. A row is either a separator (IsSeparator and SeparatorText),
        /// the add-game button (IsAddGameButton) or a game built from one config entry.
        /// </summary>
        public class GameListItem
        {
            public bool IsFavorite { get; set; }
            public bool IsAddGameButton { get; set; }
            public bool IsSeparator { get; set; }
            public bool IsCustomGame { get; set; }

            public bool IsCustomGameExeRunning { get; set; }

            public string SeparatorText { get; set; }

            /// <summary>
            /// Position of the game in the PCXmlFileGameConfig lists. Command parameters carry this
            /// value back to index those lists.
            /// </summary>
            public int GameListItemConfigIndex { get; set; }
            public string GameListItemTitle { get; set; }
            public string GameListItemMajorId { get; set; }
            public string GameListItemMinorId { get; set; }
            public string GameListItemImage { get; set; }
            public bool GameListItemIsEnabled { get; set; }
            public bool GameListItemIsHidden { get; set; }
            public bool GameListItemIsExeLaunch { get; set; }
            public bool GameListItemIsSteamInstalled { get; set; }
            public bool GameListItemLaunch { get; set; }

            public bool GameListItemSupported { get; set; }

            public bool GameListItemRecommendedLinkAvailable { get; set; }
        }

        /// <summary>
        /// If Steam file setup fails or throws, the error is logged and construction still
        /// finishes. AppManifestFileNameList may then be unusable, which is why the build checks it
        /// for null before a Steam search.
        /// </summary>
        public PCUiUserControlListboxGames()
        {
            try
            {
                // Initialize reports failure by returning false; both that and an exception take
                // the same log-and-return path.
                if (!m_GameSteamFiles.Initialize())
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateGetAvailableSteamGames | m_GameSteamFiles.Initialize() Failed!");
                    return;
                }
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateGetAvailableSteamGames | m_GameSteamFiles.Initialize() Failed!");
                return;
            }
        }

        #region Public Properties

        public bool IsGameDetected
        {
            get { return m_IsGameDetected; }
            set
            {
                m_IsGameDetected = value;
                OnPropertyChanged("IsGameDetected");
            }
        }
        private bool m_IsGameDetected;

        /// <summary>
        /// Replacing the collection passes "GameList" to OnPropertyChanged; the build path sets the
        /// field directly and passes the same name itself.
        /// </summary>
        public ObservableCollection<GameListItem> GameList
        {
            get { return m_GameList; }
            set
            {
                m_GameList = value;
                OnPropertyChanged("GameList");
            }
        }

        public GameListItem GameListSelectedItem
        {
            get { return m_GameListSelectedItem; }
            set
            {
                m_GameListSelectedItem = value;
                OnPropertyChanged("GameListSelectedItem");
            }
        }
        private GameListItem m_GameListSelectedItem;

        public string GameTitleSelected
        {
            get { return m_GameTitleSelected; }
            set
            {
                m_GameTitleSelected = value;
                OnPropertyChanged("GameTitleSelected");
            }
        }
        private string m_GameTitleSelected;

        public double ListboxGamesHeight
        {
            get { return m_ListboxGamesHeight; }
            set
            {
                m_ListboxGamesHeight = value;
                OnPropertyChanged("ListboxGamesHeight");
            }
        }
        private double m_ListboxGamesHeight;

        #endregion

        public void TrayManagerContextMenuItemBuild()
        {
        }

        /// <summary>
        /// Public entry point: SearchSteam first lets the config pick up games from the Steam
        /// manifests, and ShowAll keeps hidden games marked visible.
        /// </summary>
        public void GameListBuild(bool SearchSteam, bool ShowAll)
        {
            lock (ListsLock)
            {
                PrivateGameListBuild(SearchSteam, ShowAll);
            }
        }

        /// <summary>
        /// Lays out five fixed rows and then inserts each config game into one of four sections.
        /// The order is: favourites, then the installed section with the add-game button, then
        /// custom games, then unavailable games.
        /// </summary>
        private void PrivateGameListBuild(bool SearchSteam, bool ShowAll)
        {
            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            XMLConfig.Initialize();

            List<string> ImgeLogoList;

            ImgeLogoList = XMLConfig.ImageLogoList;

            // The Steam search runs only on request and only when the manifest list exists, so a
            // failed Steam setup simply skips it.
            if (SearchSteam)
            {
                if (m_GameSteamFiles != null && m_GameSteamFiles.AppManifestFileNameList != null)
                {
                    XMLConfig.SearchSteamGames(m_GameSteamFiles.AppManifestFileNameList);
                }

            }
            // CountInConfig walks the config entries. CountInList is the index of the
            // installed-section separator plus one, so it moves as favourites are inserted.
            // CountInActive counts installed, non-custom games placed so far.
            int CountInConfig = 0;

            int CountInList = 0;

            int CountInActive = 0;

            // These flags end up on the separators' GameListItemIsHidden. Each is set once a game
            // of its kind is placed, or in the favourite and unavailable cases, once a game of its
            // kind that isn't hidden is placed.
            bool HasHiddenFavorite = false;
            bool HasHiddenInactive = false;
            bool HasHiddenCustomGames = false;

            string firstChars = "";

            // Starting layout: [0] Favorites, [1] installed separator, [2] add-game button, [3]
            // Custom Games, [4] Unavailable. CountInList is 2 after the first two rows, and is not
            // raised for the last three.
            ObservableCollection<GameListItem> TempGameList = new ObservableCollection<GameListItem>();

            // favorite separator
            GameListItem FavGameSeparator = new GameListItem();
            FavGameSeparator.IsAddGameButton = false;
            FavGameSeparator.IsSeparator = true;
            FavGameSeparator.SeparatorText = "Favorites";
            TempGameList.Insert(TempGameList.Count, FavGameSeparator);
            CountInList++;


            // inactive separator
            GameListItem InactiveGameSeparator = new GameListItem();
            InactiveGameSeparator.IsAddGameButton = false;
            InactiveGameSeparator.IsSeparator = true;
            InactiveGameSeparator.SeparatorText = "";
            TempGameList.Insert(TempGameList.Count, InactiveGameSeparator);
            CountInList++;

            // add game
            GameListItem AddGameButton = new GameListItem();
            AddGameButton.IsAddGameButton = true;
            AddGameButton.IsSeparator = false;
            TempGameList.Insert(TempGameList.Count, AddGameButton);


            // custom games separator
            GameListItem CustomGamesSeparator = new GameListItem();
            CustomGamesSeparator.IsAddGameButton = false;
            CustomGamesSeparator.IsSeparator = true;
            CustomGamesSeparator.SeparatorText = "Custom Games";
            TempGameList.Insert(TempGameList.Count, CustomGamesSeparator);

            // unavailable games separator
            GameListItem UnavailableGamesSeparator = new GameListItem();
            UnavailableGamesSeparator.IsAddGameButton = false;
            UnavailableGamesSeparator.IsSeparator = true;
            UnavailableGamesSeparator.SeparatorText = "Unavailable";
            TempGameList.Insert(TempGameList.Count, UnavailableGamesSeparator);

            // Loops over ImageLogoList's length, so every parallel config list read below must
            // have at least that many entries.
            while (CountInConfig < ImgeLogoList.Count)
            {
                string Title = XMLConfig.TitleList[CountInConfig];
                // Counts as available when the game either launches from an exe or is installed
                // through Steam.
                bool Steam = XMLConfig.IsLaunchViaExeList[CountInConfig] || XMLConfig.IsSteamInstalledList[CountInConfig] ? true : false;
                bool Fav = XMLConfig.IsFavoriteList[CountInConfig];
                // With ShowAll set, a game saved as hidden is still marked not hidden here; the
                // saved flag itself is unchanged.
                bool Hidden = XMLConfig.IsHiddenList[CountInConfig] && !ShowAll;
                bool IsCustomGame = XMLConfig.IsCustomGameList[CountInConfig];



                GameListItem GameItem = new GameListItem();
                GameItem.IsAddGameButton = false;
                GameItem.IsSeparator = false;
                GameItem.IsCustomGame = IsCustomGame;
                GameItem.IsFavorite = Fav;

                GameItem.GameListItemConfigIndex = CountInConfig;
                // A custom game whose logo file is missing gets the image value "unavailable".
                // Built-in games use their configured image path as it is.
                if (IsCustomGame)
                {
                    if (PCUtilDirectoriesAndFiles.FileExists(XMLConfig.ImageLogoList[CountInConfig]))
                    {
                        GameItem.GameListItemImage = XMLConfig.ImageLogoList[CountInConfig];
                    }
                    else
                    {
                        GameItem.GameListItemImage = "unavailable";
                    }

                }
                else
                {
                    GameItem.GameListItemImage = XMLConfig.ImageLogoList[CountInConfig];
                }
                GameItem.GameListItemTitle = XMLConfig.TitleList[CountInConfig];
                GameItem.GameListItemMajorId = XMLConfig.MajorIdList[CountInConfig].ToString();
                GameItem.GameListItemMinorId = XMLConfig.MinorIdList[CountInConfig].ToString();
                GameItem.GameListItemIsExeLaunch = XMLConfig.IsLaunchViaExeList[CountInConfig];
                GameItem.GameListItemIsSteamInstalled = XMLConfig.IsSteamInstalledList[CountInConfig];
                GameItem.GameListItemIsEnabled = Steam;
                GameItem.GameListItemSupported = XMLConfig.IsSupportedList[CountInConfig];

                GameItem.GameListItemIsHidden = Hidden;

                // The link flag is true for any non-empty recommended-settings value.
                GameItem.GameListItemRecommendedLinkAvailable = XMLConfig.RecommendedSettingsLink[CountInConfig].ToString() == "" ? false : true;
                // insert at appropriate place


                // if it is not a separator -> distance works only for the cases where Add Game Button is 0
                if (Fav)
                {
                    // Favourites are checked first, so a favourite custom or unavailable game
                    // still goes here. For example, with no favourites yet, CountInList is 2, the
                    // game is inserted at index 1 just before the installed separator, and
                    // CountInList becomes 3.
                    TempGameList.Insert(CountInList - 1, GameItem);
                    CountInList++;

                    if (!HasHiddenFavorite && !Hidden) HasHiddenFavorite = true;

                }
                else if (Steam && !IsCustomGame)
                {

                    // Installed games go after the installed separator in config order. For
                    // example, with one favourite (CountInList 3) and one installed game already
                    // placed, the next one goes to index 4, which is still before the add-game
                    // button.
                    int WhereToInsert = CountInList + CountInActive;
                    TempGameList.Insert(WhereToInsert, GameItem);
                    CountInActive++;
                    firstChars = Hidden ? firstChars : Title[0].ToString().ToUpper();
                }
                else if (IsCustomGame)
                {
                    HasHiddenCustomGames = true;
                    // The +2 skips the add-game button and the Custom Games separator, so the game
                    // lands just before Unavailable. Nothing is counted after the insert, so each
                    // later custom game goes to the same index, and custom games end up in reverse
                    // config order.
                    int WhereToInsert = CountInList + CountInActive + 2;
                    TempGameList.Insert(WhereToInsert, GameItem);
                    firstChars = Hidden ? firstChars : Title[0].ToString().ToUpper();

                }
                else
                {
                    // Everything else is appended after the Unavailable separator, in config
                    // order.
                    TempGameList.Insert(TempGameList.Count, GameItem);

                    if (!HasHiddenInactive && !Hidden) HasHiddenInactive = true;
                }

                CountInConfig++;

                // Builds a one-line summary of the item's flags for the list-box trace log.
                string status = "";
                if (GameItem.GameListItemIsEnabled)
                    status += " | Enabled";
                else
                    status += " | Disabled";
                if (GameItem.IsFavorite)
                    status += " | Favorite";

                if (GameItem.GameListItemIsHidden) status += " | Hidden";

                if (GameItem.GameListItemIsExeLaunch)
                    status += " | Launch via Exe";
                else
                    status += " | Launch via Steam";

                if (GameItem.GameListItemIsSteamInstalled)
                    status += " | Steam ok";
                else
                    status += " | Steam not ok";

                if (!GameItem.GameListItemSupported)
                    status += " | Not Supported";


                LOGGER.Trace(LOG_LEVEL.UI_LISTBOX_GAMES, "PCUiUserControlListboxGames::GameListBuild | " + GameItem.GameListItemTitle + status);
            }


            // Applies the section flags to the separators once all games are placed.
            FavGameSeparator.GameListItemIsHidden = HasHiddenFavorite;
            InactiveGameSeparator.GameListItemIsHidden = HasHiddenFavorite;
            CustomGamesSeparator.GameListItemIsHidden = HasHiddenCustomGames;
            UnavailableGamesSeparator.GameListItemIsHidden = HasHiddenInactive;

            // if we have a list for myGame then make is our list of monitored games


            if (TempGameList.Count > 0)
            {
                // The list always holds the fixed rows, so this branch always runs, and the
                // rebuilt list replaces the old one in one assignment.
                m_GameList = TempGameList;

                foreach (GameListItem GameItem in m_GameList)
                {
                    // Passes the first non-separator item that is enabled and not hidden to the
                    // other page as its selection.
                    if (GameItem.GameListItemIsEnabled && !GameItem.GameListItemIsHidden && !GameItem.IsSeparator)
                    {
                        PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = GameItem;
                        break;
                    }
                }
                OnPropertyChanged("GameList");
            }
            // Only titles in this fixed set get HasPortForwardSupport; the match is exact and
            // case-sensitive.
            HashSet<string> allowedGamePortForwardTitles = new HashSet<string>
            {
                "DiRT Rally",
                "DiRT Rally 2.0",
                "WRC Generations",
                "EA WRC",
                "F1 2017",
                "F1 2018",
                "F1 2019",
                "F1 2020",
                "F1 2021",
                "F1 22",
                "F1 23",
                "F1 24",
                "F1 25",
                "GRID 2019"
            };

            // The dashboard entries are rebuilt from XMLConfig.AttributeList on every build,
            // separately from the list-box rows above.
            AvailableGameList.Clear();
            XMLConfig.AttributeList.ForEach(x =>
            {
                // On a title's first appearance, the string from GetHardwareConfigurationValues is
                // turned into a bool with Convert.ToBoolean, which accepts "True" or "False" in
                // any letter case.
                if (!GameHardwareSupportList.ContainsKey(x.Title))
                {
                    GameHardwareSupportList.Add(x.Title, Convert.ToBoolean(GetHardwareConfigurationValues(x.Title, x.MajorId, x.MinorId)));
                }
                try
                {
                    // Starting port strings, passed by reference so UdpPortDefaultLoad can replace
                    // them with the game's own defaults.
                    string udpPort = "20888";
                    string udpPortForward = "20889";
                    PCGameFeatureTelemetry.UdpPortDefaultLoad(x.MajorId, x.MinorId, ref udpPort, ref udpPortForward);
                    // GameID is the entry's position in AttributeList found by IndexOf, and one
                    // title is always marked as Steam installed. Any exception while building an
                    // entry is swallowed by the catch below, and that game is left out of
                    // AvailableGameList.
                    GameDashboardModel game = new GameDashboardModel
                    {
                        Name = x.Title,
                        GameID = XMLConfig.AttributeList.IndexOf(x),
                        EnableTelemetry = GameHardwareSupportList[x.Title],
                        IsFavourite = x.IsFavorite,
                        IsSteamInstalled = x.Title == "iRacing" ? true : x.IsSteamInstalled,
                        ExePathList = x.ExeNameList,
                        ImagePath = x.ImageLogo,
                        IsActive = false,
                        IsCustomGame = x.IsCustomGame,
                        ExePath = x.ExeLaunch,
                        SteamID = x.SteamId,
                        SteamPath = x.SteamLaunch,
                        RecommendedSettingsLink = x.RecommendedSettingsLink,
                        UDPport = udpPort,
                        UDPPortForeward = udpPortForward,
                        HasPortForwardSupport = allowedGamePortForwardTitles.Contains(x.Title)
                    };
                    // Custom games launch through their first exe detection name, or an empty path
                    // if they have none, and always count as installed.
                    if (x.IsCustomGame)
                    {
                        game.ExePath = x.ExeNameList.Count != 0 ? x.ExeNameList.FirstOrDefault() : string.Empty;
                        game.IsSteamInstalled = true;
                    }

                    AvailableGameList.Add(game);
                }
                catch (Exception)
                {
                }
            });

            TrayManagerContextMenuItemBuild();
        }

        /// <summary>
        /// Returns the support flag as a string. When the user's copy of HardwareConfiguration.xml
        /// is missing, it copies the installed file over, then reads the flag from the first Game
        /// element with a matching title attribute. When the copy already exists, it reads the flag
        /// from the registry instead.
        /// </summary>
        public string GetHardwareConfigurationValues(string title, int MajorId, int MinorId)
        {
            string HardwareXMLpath = DIR.INSTALLATIONXMLFOLDER + "\\HardwareConfiguration.xml";

            //check folder if empty copy the file for the first time
            string APPDATAfolderPath = DIR.APPDATAXMLFOLDER + "\\HardwareConfiguration.xml";
            // The copy runs only on first use; a failed copy is ignored, and the following Load
            // then fails and returns "False".
            if (!File.Exists(APPDATAfolderPath))
            {
                try
                {
                    File.Copy(HardwareXMLpath, APPDATAfolderPath);
                }
                catch (Exception) { }

            }
            else
            {
                // Reads IsFanatecAppSupportEnabled under the game's "major_minor" key. If the
                // value can't be read, it is created as false and false is returned; for example,
                // ids 5 and 2 use the key ending "Games\5_2".
                bool isFanatecSupported = false;
                if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games\\" + MajorId.ToString() + "_" + MinorId.ToString(), "IsFanatecAppSupportEnabled", ref isFanatecSupported))
                {
                    PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games\\" + MajorId.ToString() + "_" + MinorId.ToString(), "IsFanatecAppSupportEnabled", false);
                }
                return isFanatecSupported.ToString();
            }

            XmlDocument HardwareconfigurationsXML = new XmlDocument();
            try
            {
                HardwareconfigurationsXML.Load(APPDATAfolderPath);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCXmlFileGameConfig::Initialize | m_XmlDocument.Load() " + APPDATAfolderPath + " (" + e.Message.ToString() + ")");
                return "False";
            }



            XmlNode GameNode = null;
            // Only the first Game node whose title attribute matches is used. A node without
            // attributes or without a title is skipped by the null-conditional checks.
            foreach (XmlNode TempNode in HardwareconfigurationsXML.SelectNodes("//Game"))
            {
                if (TempNode.Attributes?["title"]?.Value == title)
                {
                    GameNode = TempNode;
                    break;
                }
            }
            // A matching node without a Value attribute and a title not found in the file both
            // give "False".
            if (GameNode != null)
            {
                var Value = GameNode.Attributes["Value"]?.Value;
                if (Value != null)
                {
                    return Value;
                }
                return "False";
            }

            return "False";



        }

        /// <summary>
        /// StatusGet fills both flags, but only the telemetry flag is returned.
        /// </summary>
        private bool GetTelemetryStatus(int MajorId, int MinorId)
        {
            bool telemetry = false;
            bool isFanatecSupportEnabled = false;
            PCGameFeatureTelemetry.StatusGet(MajorId, MinorId, ref telemetry, ref isFanatecSupportEnabled);
            return telemetry;
        }

        #region Launch game

        public ICommand GameListLaunchGameCommand
        {
            get
            {
                return m_GameListLaunchGameCommand;
            }
        }
        private ICommand m_GameListLaunchGameCommand;

        /// <summary>
        /// Param is the config index of the game to start; the launch target is the exe path or the
        /// Steam launch string, chosen by the game's saved launch mode.
        /// </summary>
        private void PrivateLaunchGame(Object Param)
        {
            int GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            XMLConfig.Initialize();

            System.Diagnostics.Process GameProcess = new System.Diagnostics.Process();

            // Shell execute lets the Steam launch string, a URL, be opened by whatever the shell
            // maps to it, as well as starting a plain exe path.
            GameProcess.StartInfo.UseShellExecute = true;

            bool LaunchViaExe = XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex];

            if (LaunchViaExe)
            {
                GameProcess.StartInfo.FileName = XMLConfig.ExeLaunchList[GameListItemConfigIndex];

            }
            else
            {
                GameProcess.StartInfo.FileName = XMLConfig.SteamLaunchList[GameListItemConfigIndex];
            }

            // An empty exe path in exe mode ends the launch with nothing started.
            if (GameProcess.StartInfo.FileName == "")
            {
                if (LaunchViaExe)
                {
                    return;
                }
            }

            // Only Win32Exception is caught and logged; any other exception from Start reaches the
            // caller.
            try
            {
                GameProcess.Start();
            }
            catch (System.ComponentModel.Win32Exception winEx)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateShowLiveLog | GameProcess.Start() Failed! " + winEx.Message.ToString());
            }
        }
        #endregion


        #region Game Item Hovered

        public ICommand GameListItemHoveredCommand
        {
            get
            {
                return m_GameListItemHoveredCommand;
            }
        }
        private ICommand m_GameListItemHoveredCommand;

        /// <summary>
        /// Shows the hovered game's title through GameTitleSelected.
        /// </summary>
        private void PrivateSetGameNameDisplay(string GameTitle)
        {
            GameTitleSelected = GameTitle;
        }
        #endregion

        #region Exe path set

        /// <summary>
        /// Writes the path held in GamePlayerName as the game's exe launch path when it is not
        /// empty, saves it for the game's major/minor ids, and reloads the config. GameTitle and
        /// ExeDir are not read.
        /// </summary>
        private void PrivateCommandExePathSet
            (
            int GameListItemConfigIndex,
            string GameTitle,
            string ExeDir
            )
        {

            String GamePlayerName = "";

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateDefaultDeviceWheelSettingsSet | XMLConfig.Initialize() Failed! ");
                return;
            }

            // An empty path is not saved, so the game keeps its current exe launch path.
            if (GamePlayerName == "")
            {
                return;
            }

            // The in-memory list is updated alongside the saved value so both agree until the
            // reload.
            XMLConfig.ExeLaunchList[GameListItemConfigIndex] = GamePlayerName;

            XMLConfig.ExeLaunchSaveChanges(XMLConfig.MajorIdList[GameListItemConfigIndex], XMLConfig.MinorIdList[GameListItemConfigIndex], GamePlayerName);

            XMLConfig.Initialize();

        }


        #endregion


        #region Launch via Exe

        public ICommand CommandLaunchViaExe
        {
            get
            {
                return m_LaunchViaExe;
            }
        }
        private ICommand m_LaunchViaExe;

        /// <summary>
        /// Switches the game at config index Param to exe launch, saves that mode, rebuilds both
        /// game lists and fires LaunchViaExeClicked.
        /// </summary>
        private void PrivateCommandLaunchViaExe(Object Param)
        {
            int GameListItemConfigIndex;
            string ExeFileName;
            string GameTitle;
            string ExeDir;

            GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateCommandLaunchViaExe | XMLConfig.Initialize() Failed! ");
                return;
            }

            // When exe launch is already on, the exe path goes through PrivateCommandExePathSet;
            // otherwise only the in-memory flag is turned on.
            if (XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex])
            {
                GameTitle = XMLConfig.TitleList[GameListItemConfigIndex];
                ExeFileName = XMLConfig.ExeLaunchList[GameListItemConfigIndex];
                ExeDir = ExeFileName != "" ? System.IO.Path.GetDirectoryName(ExeFileName) : "";
                PrivateCommandExePathSet(GameListItemConfigIndex, GameTitle, ExeDir);
            }
            else
            {
                XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex] = true;
            }

            // The exe-launch flag is saved as true on both paths.
            XMLConfig.IsExeLaunchSaveChanges(XMLConfig.MajorIdList[GameListItemConfigIndex], XMLConfig.MinorIdList[GameListItemConfigIndex], true);

            GameListBuild(false, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);

            // Invoked after both lists are rebuilt, so the callback sees the new state.
            LaunchViaExeClicked();
        }
        #endregion

        #region Launch via Steam

        public ICommand CommandLaunchViaSteam
        {
            get
            {
                return m_LaunchViaSteam;
            }
        }
        private ICommand m_LaunchViaSteam;

        /// <summary>
        /// Turns exe launch off for the game at config index Param, which makes the Steam launch
        /// string its launch target, then rebuilds both lists and fires LaunchViaExeClicked.
        /// </summary>
        private void PrivateCommandLaunchViaSteam(Object Param)
        {
            int GameListItemConfigIndex;

            GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateCommandLaunchViaSteam | XMLConfig.Initialize() Failed! ");
                return;
            }

            // Same order as the exe-launch handler: in-memory flag first, then save, then rebuild.
            XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex] = false;

            XMLConfig.IsExeLaunchSaveChanges(XMLConfig.MajorIdList[GameListItemConfigIndex], XMLConfig.MinorIdList[GameListItemConfigIndex], false);

            GameListBuild(false, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);

            LaunchViaExeClicked();
        }
        #endregion


        #region Remove Game From List

        public ICommand CommandHideGameLogo
        {
            get
            {
                return m_HideGameLogo;
            }
        }
        private ICommand m_HideGameLogo;

        /// <summary>
        /// Hides the game at config index Param, then rebuilds both lists. The other page is handed
        /// the rebuilt item with the same config index.
        /// </summary>
        private void PrivateHideGameLogo(Object Param)
        {
            int GameListItemConfigIndex;

            GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateHideGameLogo | XMLConfig.Initialize() Failed! ");
                return;
            }

            // The count comes from a fresh config load, and hiding is refused unless more than one
            // game is visible, so the last visible game can't be hidden.
            if (PrivateVisibleGameCountGet() > 1)
            {

                XMLConfig.IsHiddenList[GameListItemConfigIndex] = true;

                XMLConfig.IsHiddenSaveChanges(XMLConfig.MajorIdList[GameListItemConfigIndex], XMLConfig.MinorIdList[GameListItemConfigIndex], true);
                GameListBuild(false, false);

                // Stays null if no rebuilt item has that config index, and null is then passed on
                // as the selection.
                GameListItem SelectedItem = null;
                foreach (GameListItem TempItem in GameList)
                {
                    if (GameListItemConfigIndex == TempItem.GameListItemConfigIndex)
                    {
                        SelectedItem = TempItem;
                        break;
                    }
                }
                PCUiUserControlTabSaveLoad.Instance.GameListBuild(SelectedItem);
            }
        }
        #endregion



        #region Favorite Game

        public ICommand CommandSetGameFavorite
        {
            get
            {
                return m_SetGameFavorite;
            }
        }
        private ICommand m_SetGameFavorite;

        /// <summary>
        /// Saves the favourite state from gameFavourite for the game at config index Param and
        /// records it under the game's name in the static FavoriteList. After rebuilding both
        /// lists, it also sets IsFavorite on the matching item in the other page's list.
        /// </summary>
        public void PrivateSetGameFavorite(int Param, GameFavouriteModel gameFavourite)
        {
            int GameListItemConfigIndex;

            GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateSetGameFavorite | XMLConfig.Initialize() Failed! ");
                return;
            }
            XMLConfig.IsFavoriteList[GameListItemConfigIndex] = gameFavourite.IsFavourite;
            // Keyed by GameName from the model, not by the config title, so these must match for
            // lookups elsewhere to find the entry.
            FavoriteList[gameFavourite.GameName] = gameFavourite.IsFavourite;
            XMLConfig.IsFavoriteSaveChanges(XMLConfig.MajorIdList[GameListItemConfigIndex], XMLConfig.MinorIdList[GameListItemConfigIndex], gameFavourite.IsFavourite);

            GameListBuild(false, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);

            //Get Selected Item in Current games list page
            //Update Favorite of selected item
            var item = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemConfigIndex == GameListItemConfigIndex);
            // Runs after the rebuild, so the change lands on the freshly built item rather than
            // one that was thrown away.
            if (item != null)
            {
                item.IsFavorite = gameFavourite.IsFavourite;
            }
        }
        #endregion

        #region Add custom game

        public ICommand CommandAddCustomGame
        {
            get
            {
                return m_AddCustomGame;
            }
        }
        private ICommand m_AddCustomGame;

        //Adding custom game

        private async Task<bool> PrivateAddCustomGame(Object param)
        {
            PCUserControlDialogAddCustomGame.Instance.Reset();
            return false;
        }

        // Function to create and add the custom entries to the xmls
        private bool PrivateCreateAndAddCustomGameXmlEntry(string AddedGameTitle, string AddedGameImagePath, string AddedGameLaunchSteamIdOrExePath, bool IsSteamGame, List<string> AddedExeDetectionList)
        {
            // Builds a Game element for a new custom game, adds it to CustomGameConfig.xml and
            // saves the launch mode in the registry. For a non-Steam game it returns false, with
            // nothing written, when the exe path doesn't exist.
            if (!IsSteamGame)
            {
                if (!PCUtilDirectoriesAndFiles.FileExists(AddedGameLaunchSteamIdOrExePath))
                {
                    return false;
                }
            }

            // The custom game counter is kept in the registry. If it can't be read it is created
            // as 0 and 0 is used; otherwise it is raised by one and stored. For example, the first
            // game uses 0 and gets majorId 1000, and the next one gets 1001.
            int CustomGameCount = 0;
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", ref CustomGameCount))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", CustomGameCount);
            }
            else
            {
                CustomGameCount++;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", CustomGameCount);
            }

            // Custom games always get minorId 1000, so majorId alone tells custom games apart.
            XElement gameConfig = new XElement("Game",
                        new XAttribute("majorId", 1000 + CustomGameCount),
                        new XAttribute("minorId", 1000),
                        new XAttribute("isSupported", true));
            gameConfig.Add(new XElement("title", AddedGameTitle));


            gameConfig.Add(new XElement("img", AddedGameImagePath));

            foreach (string TempExeName in AddedExeDetectionList)
            {
                gameConfig.Add(new XElement("exe", TempExeName));
            }
            String Temp;
            Temp = IsSteamGame ? AddedGameLaunchSteamIdOrExePath : "000000";
            gameConfig.Add(new XElement("steamlaunch", new XAttribute("id", Temp), "steam://rungameid/" + Temp));

            Temp = IsSteamGame ? "" : AddedGameLaunchSteamIdOrExePath;
            gameConfig.Add(new XElement("exelaunch", Temp));


            // The launch mode goes under the same "major_minor" registry key scheme that
            // GetHardwareConfigurationValues reads, for example "1000_1000".
            PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games\\" + (1000 + CustomGameCount).ToString() + "_" + 1000, "IsExeLaunch", !IsSteamGame);





            // Check if XMl exists
            string XMLfilePath = DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";

            // On first use the file is created and then overwritten with a new document whose
            // Config root holds the new entry.
            if (!PCUtilDirectoriesAndFiles.FileExists(XMLfilePath))
            {
                //make file because it doesn't exist
                PCUtilDirectoriesAndFiles.CreateFile(XMLfilePath);
                var emptytagaddition = new XElement("Config");

                // Create a new document
                XDocument configFile = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                null, emptytagaddition);
                emptytagaddition.Add(gameConfig);

                // Save document
                configFile.Save(XMLfilePath);
            }
            else
            {
                // Open the document
                XDocument configFile = XDocument.Load(XMLfilePath);

                // Later games are appended to the existing Config root, so the file keeps them in
                // the order they were added.
                configFile.Element("Config").Add(gameConfig);

                // Save the document
                configFile.Save(XMLfilePath);
            }
            return true;
        }


        //Editing custom game
        private bool PrivateEditCustomGameXmlEntry(int MajorId, int MinorId, string AddedGameTitle, string AddedGameImagePath, string AddedGameLaunchSteamIdOrExePath, bool IsSteamGame, List<string> AddedExeDetectionList)
        {
            // Replaces the CustomGameConfig.xml entry that has the given major/minor ids with one
            // built from the new values, and saves the launch settings through
            // PCXmlFileGameConfig. A non-Steam game whose exe path doesn't exist returns false
            // with nothing changed.
            if (!IsSteamGame)
            {
                if (!PCUtilDirectoriesAndFiles.FileExists(AddedGameLaunchSteamIdOrExePath))
                {
                    return false;
                }
            }

            // this should stay appdata
            string XMLfilePath = DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";
            XDocument configFile = null;
            configFile = XDocument.Load(XMLfilePath);
            // Get the root element
            XElement root = configFile.Element("Config");
            // Only the first element whose ids both match is removed; when none matches, the new
            // entry is still added.
            foreach (XElement TempItem in root.Elements())
            {
                if (TempItem.Attribute("majorId").Value.ToString() == MajorId.ToString() && TempItem.Attribute("minorId").Value.ToString() == MinorId.ToString())
                {
                    TempItem.Remove();
                    break;
                }
            }

            // we are re editing the values here
            XElement gameConfig = new XElement("Game",
                        new XAttribute("majorId", MajorId),
                        new XAttribute("minorId", MinorId),
                        new XAttribute("isSupported", true));
            gameConfig.Add(new XElement("title", AddedGameTitle));


            gameConfig.Add(new XElement("img", AddedGameImagePath));

            foreach (string TempExeName in AddedExeDetectionList)
            {
                gameConfig.Add(new XElement("exe", TempExeName));
            }
            String Temp = IsSteamGame ? AddedGameLaunchSteamIdOrExePath : "000000";
            gameConfig.Add(new XElement("steamlaunch", new XAttribute("id", Temp), "steam://rungameid/" + Temp));

            Temp = IsSteamGame ? "" : AddedGameLaunchSteamIdOrExePath;
            gameConfig.Add(new XElement("exelaunch", Temp));

            // For a non-Steam game the exe path is saved first, and the launch mode is saved in
            // both cases.
            var XMLConfig = new PCXmlFileGameConfig();
            XMLConfig.Initialize();
            if (!IsSteamGame)
            {
                XMLConfig.ExeLaunchSaveChanges(MajorId, MinorId, AddedGameLaunchSteamIdOrExePath);
            }

            XMLConfig.IsExeLaunchSaveChanges(MajorId, MinorId, !IsSteamGame);


            // The replacement is appended at the end of the root, so an edited game moves to the
            // last place in the file.
            root.Add(gameConfig);

            // Save the document
            configFile.Save(XMLfilePath);
            return true;
        }

        public ICommand CommandEditCustomGame
        {
            get
            {
                return m_EditCustomGame;
            }
        }
        private ICommand m_EditCustomGame;

        /// <summary>
        /// Copies the game's saved fields into the add-custom-game dialog's shared instance,
        /// deletes the game, writes it back under the same ids from the dialog's values, then
        /// rebuilds the lists, updates the active profile and resets the dialog.
        /// </summary>
        private async Task<bool> PrivateEditCustomGame(Object param)
        {
            int GameListItemConfigIndex;

            GameListItemConfigIndex = Convert.ToInt32(param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateEditCustomGame | XMLConfig.Initialize() Failed! ");
                return false;
            }

            // Assign the values from the edited game to the device config
            int MajorId = XMLConfig.MajorIdList[GameListItemConfigIndex];
            // All fields are read before the entry is deleted, because the delete removes the
            // entry these config lists come from.
            int MinorId = XMLConfig.MinorIdList[GameListItemConfigIndex];
            string GameTitle = XMLConfig.TitleList[GameListItemConfigIndex];
            string GameImagePath = XMLConfig.ImageLogoList[GameListItemConfigIndex];
            // Despite its name, this holds the launch-via-exe flag, so the dialog is given its
            // negation, and the launch field is filled from the matching source.
            bool IsSteamGame = XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex];
            string GameSteamId = XMLConfig.SteamIdList[GameListItemConfigIndex];
            string GameExeLaunchPath = XMLConfig.ExeLaunchList[GameListItemConfigIndex];
            List<string> GameExePathList = XMLConfig.ExeNameListList[GameListItemConfigIndex];

            // Set values in the AddCustomGame Dialog
            PCUserControlDialogAddCustomGame.Instance.GameTitle = GameTitle;
            PCUserControlDialogAddCustomGame.Instance.GameImagePath = GameImagePath;
            PCUserControlDialogAddCustomGame.Instance.IsSteamGame = !IsSteamGame;
            // With exe launch on, the dialog gets the exe path; otherwise it gets the Steam id.
            PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath = IsSteamGame ? GameExeLaunchPath : GameSteamId;
            PCUserControlDialogAddCustomGame.Instance.GameExePathList.Clear();

            foreach (string TempItem in GameExePathList)
            {
                PCUserControlDialogAddCustomGame.Instance.GameExePathList.Add(TempItem);
            }

            // A non-Steam launch path that is not an existing file is refused before the entry is
            // deleted.
            if (!PCUserControlDialogAddCustomGame.Instance.IsSteamGame && !PCUtilDirectoriesAndFiles.FileExists(PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath))
            {
                return false;
            }
            // Resave the changes to the device config file
            XMLConfig.CustomGameDelete(MajorId, MinorId);
            // A copy of the dialog's exe list is taken so the written entry doesn't share the
            // dialog's collection.
            List<string> ExeNameList = new List<string>(PCUserControlDialogAddCustomGame.Instance.GameExePathList);
            // The ids are kept, so the game keeps its registry keys and config identity through
            // the rewrite.
            PrivateEditCustomGameXmlEntry(MajorId, MinorId, PCUserControlDialogAddCustomGame.Instance.GameTitle, PCUserControlDialogAddCustomGame.Instance.GameImagePath, PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath, PCUserControlDialogAddCustomGame.Instance.IsSteamGame, ExeNameList);

            // Update Game lists
            if (!XMLConfig.Initialize())
            {
                // The config is reloaded after the rewrite, and a failure ends the edit before any
                // list is rebuilt.
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateEditCustomGame | m_XMLConfig.Initialize() Failed! ");
                return false;
            }

            // A Steam search is requested on this rebuild, unlike the other handlers.
            GameListBuild(true, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
            PCUiUserControlTabSaveLoad.Instance.ActiveProfileUpdate(MajorId, MinorId, "");

            LaunchViaExeClicked();

            PCUserControlDialogAddCustomGame.Instance.Reset();

            return true;
        }
        #endregion


        #region Remove Custom Game

        public ICommand CommandDeleteCustomGame
        {
            get
            {
                return m_DeleteCustomGame;
            }
        }
        private ICommand m_DeleteCustomGame;

        /// <summary>
        /// Deletes the custom game at config index Param: removes its logo file and its config
        /// entry, reloads the config, rebuilds both lists and fires LaunchViaExeClicked.
        /// </summary>
        private void PrivateDeleteCustomGame(Object Param)
        {

            int GameListItemConfigIndex;

            GameListItemConfigIndex = Convert.ToInt32(Param);

            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateDeleteCustomGame | XMLConfig.Initialize() Failed! ");
                return;
            }

            // The ids are read before CustomGameDelete, because the config index no longer points
            // at this game once the entry is removed.
            int ClickedMajorId = XMLConfig.MajorIdList[GameListItemConfigIndex];
            int ClickedMinorId = XMLConfig.MinorIdList[GameListItemConfigIndex];

            // Delete the image logo
            PCUtilDirectoriesAndFiles.Delete(XMLConfig.ImageLogoList[GameListItemConfigIndex]);

            // Delete the xml entry from the XMl file
            XMLConfig.CustomGameDelete(ClickedMajorId, ClickedMinorId);

            // Update Game lists
            if (!XMLConfig.Initialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateDeleteCustomGame | m_XMLConfig.Initialize() Failed! ");
                return;
            }

            // Rebuilding after the reload means the removed game no longer appears in either list.
            GameListBuild(false, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);

            LaunchViaExeClicked();
        }
        #endregion
        #region Generic Helper Functions

        /// <summary>
        /// Counts config entries whose saved hidden flag is false, using a freshly loaded config;
        /// returns 0 when the list is empty.
        /// </summary>
        private int PrivateVisibleGameCountGet()
        {
            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            XMLConfig.Initialize();
            int VisibleGameCount = 0;

            // Only IsHiddenList is read, so unavailable games and custom games that are not hidden
            // count as visible too.
            for (int i = 0; i < XMLConfig.IsHiddenList.Count; i++)
            {
                if (!XMLConfig.IsHiddenList[i])
                {
                    VisibleGameCount++;
                }
            }
            return VisibleGameCount;
        }

        #endregion

        #region RefreshGameList

        public ICommand CommandRefreshGameList
        {
            get
            {
                return m_RefreshGameList;
            }
        }
        private ICommand m_RefreshGameList;

        /// <summary>
        /// Clears the hidden flag on every game, saving each change, then rebuilds with a Steam
        /// search and ShowAll set, and finally rebuilds the other page's list.
        /// </summary>
        private void PrivateRefreshGameList()
        {
            // set all hidden to uncollapsed and refresh the Gamelist
            PCXmlFileGameConfig XMLConfig = new PCXmlFileGameConfig();
            XMLConfig.Initialize();

            // set all hidden to uncollapsed
            for (int i = 0; i < XMLConfig.IsHiddenList.Count; i++)
            {
                // Each entry is saved on its own, so a failure part-way leaves the earlier games
                // already unhidden.
                XMLConfig.IsHiddenList[i] = false;
                XMLConfig.IsHiddenSaveChanges(XMLConfig.MajorIdList[i], XMLConfig.MinorIdList[i], false);
            }

            // ShowAll also shows games whose hidden flag could not be cleared.
            GameListBuild(true, true);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
        }

        #endregion
    }
}
