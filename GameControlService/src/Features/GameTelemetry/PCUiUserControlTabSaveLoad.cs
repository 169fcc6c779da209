/*
 * Holds the state of the per-game profile tab as one bindable singleton. It scans a per-game
 * settings folder for profile files, puts the recommended profile first, and derives the default,
 * loaded and car-bound flags for each row. Car lists and profile-to-car bindings are rebuilt from
 * PCXmlFileGameConfig through a chain of major/minor id branches. Button and checkbox enable flags
 * are recomputed from the current selection, the file name box and device presence. Most methods
 * read and write shared properties such as GameListSelectedItem, SettingsListSelectedItem,
 * TextboxFileName and GameMajorId, so the working order is: select a game, build the profile list,
 * build the car lists, then call SaveLoadButtonEnabledSet. Saving bindings and custom cars is
 * handed to ICommand properties with public setters, run with a null parameter, and active profile
 * changes go out through static events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;
using LogHelper;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using static LogHelper.LogHelper;
using System.Diagnostics;
using System.Text.RegularExpressions;
using GameControlService.Model;
using System.Collections;

namespace GameControlService.Features.GameTelemetry
{
   /// <summary>
   /// Most property setters raise OnPropertyChanged so a bound view refreshes. The auto-properties,
   /// such as IsDeviceWheelPresent, IsDevicePedalPresent, GameMajorId and RecommendedProfileName,
   /// raise nothing and trigger no recomputation. After changing one of them, a caller has to run
   /// SaveLoadButtonEnabledSet or a list builder itself for the buttons and lists to follow.
   /// </summary>
   public class PCUiUserControlTabSaveLoad : PCUiModelBase
    {
        /// <summary>
        /// Created when the type is first used, which runs the constructor and its registry read.
        /// PrivateCarDetectedNotOnList, the set-default path and the add and remove paths fetch
        /// their commands from Instance rather than from this. Only commands assigned on Instance
        /// are ever executed by those paths, whichever object calls them.
        /// </summary>
        public static PCUiUserControlTabSaveLoad Instance = new();

        // Enum Update
        public struct PROFILE_VERSION_STATE
        {
            /// <summary>
            /// Result codes of the profile version check. ProfileSelectionChanged stores the
            /// updater's int result on the selected row, and SaveLoadButtonEnabledSet enables Load
            /// only when that value equals OK (0); both other values keep Load disabled. The codes
            /// are plain static int fields inside a struct, so they compare with the int result
            /// without a cast.
            /// </summary>
            public static int PROFILE_OUTDATED = -1;
            public static int OK = 0;
            public static int FANALAB_OUTDATED = 1;
        }

        //List element object Setting Profiles
        public class SettingListItem : PCUiModelBase
        {
            /// <summary>
            /// One row of the profile list, filled from a FileWheelSetting by the three list
            /// builders. SettingListItemFileName has the extension removed, while
            /// SettingListItemFileNameWithExtension keeps it. Comparisons with
            /// RecommendedProfileName and TextboxFileName use the short form. Comparisons with the
            /// default setting and with ActiveProfileName use the full file name.
            /// </summary>
            public string SettingListItemFileName { get; set; }
            public string SettingListItemFileNameWithExtension { get; set; }
            public string SettingListItemDate { get; set; }
            public string SettingListItemMajorId { get; set; }
            public string SettingListItemMinorId { get; set; }
            public bool SettingListItemIsDefault { get; set; }
            public string SettingListItemVersion { get; set; }
            /// <summary>
            /// Stays 0, which equals PROFILE_VERSION_STATE.OK, until ProfileSelectionChanged writes
            /// the updater result. A row that was never previewed therefore does not block the Load
            /// button on version grounds.
            /// </summary>
            public int SettingListItemVersionState { get; set; }
            public bool SettingListItemIsRecommended { get; set; }
            public bool SettingListItemIsLoaded { get; set; }
            public bool SettingListItemIsProfileBoundToCar { get; set; }
            /// <summary>
            /// Bound car ids and names arrive from the file as two parallel lists.
            /// LoadGameProfileModel pairs them by index, so name j belongs to id j, and
            /// CarsListUpdate matches cars by the names alone.
            /// </summary>
            public List<string> SettingListItemBoundCarsId { get; set; }
            public List<string> SettingListItemBoundCarsName { get; set; }
        }

        //Class CarGUI List element Object
        public class CarListItem
        {
            public CarListItem() { }
            /// <summary>
            /// ShowIcon marks a car bound to the profile named in the file name box and is set by
            /// CarsListUpdate. IsLoaded marks the car whose id equals m_CurrentCarId and is set by
            /// PrivateCarListSort. The car builders call this constructor with the defaults, so
            /// every rebuild starts with both flags false.
            /// </summary>
            public CarListItem(string id, string carName, bool showIcon = false, bool carListItemIsLoaded = false)
            {
                CarListItemId = id;
                CarListItemCarName = carName;
                CarListItemShowIcon = showIcon;
                CarListItemIsLoaded = carListItemIsLoaded;
            }
            public string CarListItemId { get; set; }
            public string CarListItemCarName { get; set; }
            public bool CarListItemShowIcon { get; set; }
            public bool CarListItemIsLoaded {get; set; }
        }

        /// <summary>
        /// One profile-to-car binding. ProfileToCarListBuild fills it from a config dictionary
        /// entry, putting the key into the id and the value into the profile name. The add and
        /// remove paths fill the id from the selected car and the name from the selected profile's
        /// file name with extension.
        /// </summary>
        public class ProfileListItem
        {
            public ProfileListItem() { }
            public ProfileListItem(string Id, string ProfileName, bool ShowIcon = false)
            {
                ProfileListItemId = Id;
                ProfileListItemProfileName = ProfileName;
                ProfileListItemShowIcon = ShowIcon;
            }

            public string ProfileListItemId { get; set; }
            public string ProfileListItemProfileName { get; set; }
            public bool ProfileListItemShowIcon { get; set; }
        }

        /// <summary>
        /// A binding row that also carries the car's display name. The constructor copies its
        /// arguments, and the icon flag defaults to false.
        /// </summary>
        public class ProfileCarListItem
        {
            public ProfileCarListItem() { }
            public ProfileCarListItem(string Id, string ProfileName, string CarName, bool ShowIcon = false)
            {
                ProfileCarListItemId = Id;
                ProfileCarListItemProfileName = ProfileName;
                ProfileCarListItemCarName = CarName;
                ProfileCarListItemShowIcon = ShowIcon;
            }
            public string ProfileCarListItemId { get; set; }
            public string ProfileCarListItemProfileName { get; set; }
            public string ProfileCarListItemCarName { get; set; }
            public bool ProfileCarListItemShowIcon { get; set; }
        }

        // Property Variables
        private string m_FanalabVersion;
        private bool m_IconTelemetryWarningVisibility;
        private bool m_TelemetryWarningVisibility;

        private ObservableCollection<CarListItem> carListItem = new();
        private ObservableCollection<ProfileCarListItem> profileCarListItem = new();
        /// <summary>
        /// Public field behind CarAvailable. Writing the field directly skips the PropertyChanged
        /// notification that the property setter raises.
        /// </summary>
        public bool m_CarAvailable;

        /// <summary>
        /// Replaced with a fresh model on every GetProfilesList call. A caller that kept the
        /// earlier reference keeps the earlier snapshot, which later calls do not update.
        /// </summary>
        public GameProfileListModel CurrentGameProfileListModel = new();

        private ICommand m_CommandGameSelectionChanged;

        /// <summary>
        /// Guards rebuilds of ProfileCarList and the add, remove and set-default binding paths. The
        /// add and remove paths call ProfileToCarListBuild while already holding this lock. A C#
        /// lock is re-entrant on the same thread, so that nested acquire does not block.
        /// </summary>
        public readonly object ProfileCarListLock = new();

        /// <summary>
        /// Public fields behind CarId, CarIdLong, CarName and CarNameLong.
        /// PrivateCommandDetectCarInRace reads CarId for an exact id match, and for the (11,1) game
        /// it also reads CarIdLong after filterContent. Assigning these fields instead of the
        /// properties changes those matches without notifying the view.
        /// </summary>
        public string m_CarId = "";
        public string m_CarIdLong = "";
        public string m_CarName = "";
        public string m_CarNameLong = "";

        /// <summary>
        /// Replaced in PrivateGameListBuild by the collection that
        /// PCUiUserControlListboxGames.Instance.GameList returns. The GameID numbers that
        /// GetProfilesList hands out follow the order of this collection.
        /// </summary>
        private ObservableCollection<PCUiUserControlListboxGames.GameListItem> m_GameList = new();
        private double m_ProfileListWidth; // Width of each profile element in the profile list

        private double m_ListboxGamesHeight; // Height of all the lists

        private bool m_IsProfileRecommended = false;
        private int m_ProfileStatus = PROFILE_VERSION_STATE.OK;
        private string m_GameTitleSelected; // Label Header referencing what game is selected

        /// <summary>
        /// Starts as an empty GameListItem with null ids. PrivateProfileListBuild returns early on
        /// null ids. Convert.ToInt32 turns a null string into 0, however, so the car and binding
        /// builders treat such a row as game (0,0).
        /// </summary>
        private PCUiUserControlListboxGames.GameListItem m_GameListSelectedItem = new();
        private ObservableCollection<SettingListItem> m_SettingsList = new();

        /// <summary>
        /// Null means no profile row is selected. SaveLoadButtonEnabledSet then disables Load and
        /// Set Default, and ProfileSelectionChanged takes its clearing branch.
        /// </summary>
        private SettingListItem m_SettingsListSelectedItem;
        private List<SettingListItem> m_SettingsListSelectedItems = new();
        private bool m_ActiveProfileMismatchWarning = false;

        private ObservableCollection<CarListItem> m_CarList = new();

        private ICommand m_CommandCarsSelectionChanged;
        private ICommand m_CommandProfileSelectionChanged;
        
        private ObservableCollection<CarListItem> m_CarListCustom = new();

        /// <summary>
        /// Copy of the car list's multi-selection, refilled by PrivateCarsListSelectionChanged.
        /// CarsListSelectionChanged still decides the buttons from the single CarListSelectedItem,
        /// not from this list.
        /// </summary>
        private List<CarListItem> m_CarsListSelectedItems = new();

        private ObservableCollection<ProfileListItem> m_ProfileCarList = new();
        /// <summary>
        /// Id of the car that PrivateCarListSort marks as loaded. Null, as set by CarListSort,
        /// matches no car, because every built item takes its id from a dictionary key and keys
        /// cannot be null.
        /// </summary>
        private string m_CurrentCarId = null;

        private CarListItem m_CarListSelectedItem = new();

        private ProfileListItem m_ProfileListSelectedItem = new();

        /// <summary>
        /// Active profile state, written by ActiveProfileUpdate and reset by ActiveProfileClear to
        /// these same starting values. ActiveProfileName holds the file name with extension: the
        /// list builders compare it with File.Name, and GetActiveProfileModel strips the extension.
        /// A value of -1 in the id fields means no profile is active.
        /// </summary>
        private string m_ActiveProfileName = "";
        private string m_ActiveProfileGameName = "";
        private string m_ActiveProfileGameImageDir = "image\\no_game.png";
        private int m_ActiveProfileGameMajorId = -1;
        private int m_ActiveProfileGameMinorId = -1;

        /// <summary>
        /// Starts as the placeholder name that ProfileSelectionChanged also restores for the
        /// recommended profile or an empty selection. The Save and Delete rules in
        /// SaveLoadButtonEnabledSet compare it with RecommendedProfileName.
        /// </summary>
        private string m_TextboxFileName = "New Profile"; // Label that contains the name that will be used for saving profiles
        private string m_TextblockWarning = "";

        private ICommand m_CommandSave;
        private ICommand m_CommandSaveProfileCarsList;
        private ICommand m_CommandSaveProfileCarsListAdd;
        private ICommand m_CommandSaveProfileCarsListRemove;
        private ICommand m_CommandSaveCustomCarsList;
        private ICommand m_CommandGameSelectionChangedTelemetry;
        private ICommand m_CommandLoad;
        private ICommand m_CommandDelete;
        private ICommand m_CommandImport;
        private ICommand m_CommandExport;
        private ICommand m_CommandSetAsDefault;
        private ICommand m_CommandOpenCarList;
        private ICommand m_CommandCloseCarList;
        private ICommand m_CommandDetectCarInRace;
        private ICommand m_CommandSetAsCarDefault;
        private ICommand m_CommandAddCarToProfile;
        private ICommand m_CommandRemoveCarFromProfile;

        private bool m_ListBoxCarVisible;
        private bool m_ButtonCarListVisible;
        private bool m_ButtonLoadEnabled;
        private bool m_ButtonSaveEnabled;
        private bool m_ButtonDeleteEnabled;
        private bool m_ButtonGameSettingsEnabled;
        private bool m_ButtonRecommendedSettingsEnabled;
        private bool m_ButtonSetDefaultEnabled;
        private bool m_ButtonDetectCarEnabled;
        private bool m_ButtonRemoveCarEnabled;
        private bool m_ButtonAddCarEnabled;

        private bool m_CheckboxIsTuningMenuSaveChecked;
        private bool m_CheckboxIsDynamicFfbSaveChecked;
        private bool m_CheckboxIsVibrationSaveChecked;
        private bool m_CheckboxIsLedSaveChecked;
        private bool m_CheckboxIsItmSaveChecked;
        private bool m_CheckboxIsTuningMenuSaveEnabled = true;
        private bool m_CheckboxIsDynamicFfbSaveEnabled = true;
        /// <summary>
        /// Unlike the other save enable flags, this one starts false, and no method in this class
        /// sets it. The vibration save checkbox therefore stays disabled until something outside
        /// the class enables it.
        /// </summary>
        private bool m_CheckboxIsVibrationSaveEnabled;
        private bool m_CheckboxIsLedSaveEnabled = true;
        private bool m_CheckboxIsItmSaveEnabled = true;

        private bool m_CheckboxIsTuningMenuLoadChecked;
        private bool m_CheckboxIsDynamicFfbLoadChecked;
        private bool m_CheckboxIsVibrationLoadChecked;
        private bool m_CheckboxIsLedLoadChecked;
        private bool m_CheckboxIsItmLoadChecked;
        private bool m_CheckboxIsTuningMenuLoadEnabled = true;
        private bool m_CheckboxIsDynamicFfbLoadEnabled = true;
        private bool m_CheckboxIsVibrationLoadEnabled = true;
        private bool m_CheckboxIsLedLoadEnabled = true;
        private bool m_CheckboxIsItmLoadEnabled = true;

        private bool m_IsAutoSetupAvailable;
        private bool m_DialogProfileAlreadyExistsDoForAll;
        private bool m_DialogCarProfileRelationAssignNew;
        private bool m_DialogProfileInUse;
        private bool m_DialogCustomCarNew;

        private string m_CurrentCar = "Detect custom car";
        private string m_CurrentCarName;
        private bool m_ShowBoundIcon;

        /// <summary>
        /// Starts with no wheel or pedal properties and a default list width of 350, then
        /// reconciles that width with the value stored for the current user.
        /// </summary>
        public PCUiUserControlTabSaveLoad()
        {
            // Load up settings
            WheelDeviceProperties = null; // Setup with no device
            PedalDeviceProperties = null;
            ProfileListWidth = 350;
            double d = 0;
            // A false return means the value is absent. In that case the default is written back,
            // so later runs read it from the registry; otherwise the stored width replaces the
            // default.
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "ProfileListWidth", ref d))
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "ProfileListWidth", ProfileListWidth);
            else ProfileListWidth = d;
            m_IconTelemetryWarningVisibility = false;

            // Runs last so the enable flags start consistent. With no selection, no devices and
            // RecommendedProfileName still null, Load, Save and Set Default come out disabled.
            // Delete stays enabled because "New Profile" does not equal a null name.
            SaveLoadButtonEnabledSet();
        }

        /// <summary>
        /// Public entry for rebuilding SettingsList for the selected game. It holds
        /// PCUiUserControlListboxGames.ListsLock, the lock shared with the game list class. Pass a
        /// profile name without extension to select that row, or pass nothing to select the first
        /// row, which is the recommended profile when one exists.
        /// </summary>
        public void ProfileListBuild(string SettingFileName = "")
        {
            lock (PCUiUserControlListboxGames.ListsLock)
            {
                this.PrivateProfileListBuild(SettingFileName);
            }
        }

        private void PrivateProfileListBuild(string SettingFileName)
        {
            // Build the Profile List For the current game
            try
            {
                // Cleared first. On the early return below, or on an exception partway through,
                // the list stays empty or partial while SettingsListSelectedItem keeps whatever it
                // held before.
                SettingsList.Clear();

                // A game row without ids, such as the empty initial selection, leaves the profile
                // list empty.
                if (GameListSelectedItem.GameListItemMajorId == null || GameListSelectedItem.GameListItemMinorId == null)
                    return;

                // Copied into GameMajorId and GameMinorId because GameSettingsDir is derived from
                // them. Without this step the file search below would look in the previous game's
                // folder.
                GameMajorId = GameListSelectedItem.GameListItemMajorId;
                GameMinorId = GameListSelectedItem.GameListItemMinorId;
                IsCustomGame = GameListSelectedItem.IsCustomGame;

                // Sets the load checkbox enable state from IsCustomGame before the rows are built.
                // A later ProfileSelectionChanged sets all load enable flags again for the chosen
                // row.
                SaveCheckboxEnabledWheelUpdate();
                PrivateLoadCheckboxUpdateForCustomGame();


                // Do a profile search
                string CurrentDefaultSetting = DefaultSettingGet(GameMajorId, GameMinorId);

                // Reads the profile files in the folder derived from GameMajorId and GameMinorId,
                // for example APPDATASETTINGSFOLDER\4_9 for ids "4" and "9".
                List<PCXmlFileWheelSettings.FileWheelSetting> Files = PCXmlFileWheelSettings.PwsFilesGet(GameSettingsDir, GameMajorId, GameMinorId);

                int i = 0;
                // Reset before the scan, so a game without a recommended file leaves the name
                // empty. With several recommended files, the last one scanned takes both this name
                // and the first list position.
                RecommendedProfileName = "";

                foreach (PCXmlFileWheelSettings.FileWheelSetting File in Files)
                {
                    SettingListItem temp = new SettingListItem();
                    temp.SettingListItemFileName = System.IO.Path.GetFileNameWithoutExtension(File.Name);
                    temp.SettingListItemFileNameWithExtension = File.Name;
                    temp.SettingListItemDate = File.Date;
                    temp.SettingListItemMajorId = File.MajorId;
                    temp.SettingListItemMinorId = File.MinorId;
                    temp.SettingListItemIsDefault = (File.Name == CurrentDefaultSetting) ? true : false;
                    temp.SettingListItemVersion = File.Version;
                    temp.SettingListItemIsRecommended = File.IsRecommendedProfile;
                    // ActiveProfileName holds a full file name, so the loaded flag compares it
                    // with File.Name rather than with the name without extension.
                    temp.SettingListItemIsLoaded = ActiveProfileName == File.Name;
                    temp.SettingListItemIsProfileBoundToCar = File.IsProfileBoundToCar;
                    temp.SettingListItemBoundCarsId = File.BoundCarsId;
                    temp.SettingListItemBoundCarsName = File.BoundCarsName;
                    
                    if (File.IsRecommendedProfile)
                    {
                        RecommendedProfileName = temp.SettingListItemFileName;
                    }

                    // The match uses the name without extension. If a non-empty name matches no
                    // file, nothing below changes the selection, so it keeps its earlier value.
                    if (SettingFileName == temp.SettingListItemFileName)
                    {
                        SettingsListSelectedItem = temp; // Select this item and table it for adding or move below, when we load the game profiles
                    }

                    // Recommended rows are inserted at the front and the others appended in scan
                    // order. For files A, Rec (recommended) and B, the list becomes Rec, A, B.
                    if (File.IsRecommendedProfile)
                    {
                        SettingsList.Insert(0, temp);
                    }
                    else
                    {
                        SettingsList.Add(temp); 
                    }
                    
                    i++;
                }
                // An empty list clears the selection. With rows and no requested name, the first
                // row is selected. With a requested name, the selection made in the loop stands.
                if (SettingsList.Count == 0)
                {
                    SettingsListSelectedItem = null;
                }
                else if (SettingsList.Count > 0 && "" == SettingFileName)
                {
                    SettingsListSelectedItem = SettingsList[0];
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlTabSaveLoad ProfileListBuild Filed..." + e.ToString());
            }
        }

        /// <summary>
        /// Same rebuild as ProfileListBuild, under the same lock, but for explicit game ids instead
        /// of the selected game row. IsCustomGame is still copied from GameListSelectedItem.
        /// </summary>
        public void ReloadProfileListBuild(string gameMajorId, string gameMinorID, string SettingFileName = "")
        {
            lock (PCUiUserControlListboxGames.ListsLock)
            {
                this.PrivateReloadProfileListBuild(gameMajorId, gameMinorID, SettingFileName);
            }
        }

        private void PrivateReloadProfileListBuild(string gameMajorId, string gameMinorID, string SettingFileName)
        {
            // Build the Profile List For the current game
            try
            {
                SettingsList.Clear();

                // The argument ids drive both the folder, through GameSettingsDir, and the default
                // lookup below. They also stay in GameMajorId and GameMinorId for later reads by
                // other methods.
                GameMajorId = gameMajorId;
                GameMinorId = gameMinorID;
                IsCustomGame = GameListSelectedItem.IsCustomGame;

                SaveCheckboxEnabledWheelUpdate();
                PrivateLoadCheckboxUpdateForCustomGame();


                // Do a profile search
                string CurrentDefaultSetting = DefaultSettingGet(gameMajorId, gameMinorID);

                List<PCXmlFileWheelSettings.FileWheelSetting> Files = PCXmlFileWheelSettings.PwsFilesGet(GameSettingsDir, GameMajorId, GameMinorId);

                int i = 0;
                RecommendedProfileName = "";

                // The loop, ordering and selection rules are identical to those in
                // PrivateProfileListBuild, and LoadGameProfileModel repeats the row mapping. A
                // change to one builder usually has to be made in the others too.
                foreach (PCXmlFileWheelSettings.FileWheelSetting File in Files)
                {
                    SettingListItem temp = new SettingListItem();
                    temp.SettingListItemFileName = System.IO.Path.GetFileNameWithoutExtension(File.Name);
                    temp.SettingListItemFileNameWithExtension = File.Name;
                    temp.SettingListItemDate = File.Date;
                    temp.SettingListItemMajorId = File.MajorId;
                    temp.SettingListItemMinorId = File.MinorId;
                    temp.SettingListItemIsDefault = (File.Name == CurrentDefaultSetting) ? true : false;
                    temp.SettingListItemVersion = File.Version;
                    temp.SettingListItemIsRecommended = File.IsRecommendedProfile;
                    temp.SettingListItemIsLoaded = ActiveProfileName == File.Name;
                    temp.SettingListItemIsProfileBoundToCar = File.IsProfileBoundToCar;
                    temp.SettingListItemBoundCarsId = File.BoundCarsId;
                    temp.SettingListItemBoundCarsName = File.BoundCarsName;
                    
                    if (File.IsRecommendedProfile)
                    {
                        RecommendedProfileName = temp.SettingListItemFileName;
                    }

                    if (SettingFileName == temp.SettingListItemFileName)
                    {
                        SettingsListSelectedItem = temp; // Select this item and table it for adding or move below, when we load the game profiles
                    }

                    if (File.IsRecommendedProfile)
                    {
                        SettingsList.Insert(0, temp);
                    }
                    else
                    {
                        SettingsList.Add(temp); 
                    }
                    
                    i++;
                }
                if (SettingsList.Count == 0)
                {
                    SettingsListSelectedItem = null;
                }
                else if (SettingsList.Count > 0 && "" == SettingFileName)
                {
                    SettingsListSelectedItem = SettingsList[0];
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlTabSaveLoad ProfileListBuild Filed..." + e.ToString());
            }
        }

        /// <summary>
        /// Builds a snapshot model of every game with its cars and profiles, under ListsLock.
        /// LoadGameProfileModel selects each game in turn, so the call leaves GameListSelectedItem,
        /// GameMajorId, GameMinorId, the car lists and RecommendedProfileName set for the last game
        /// with a title, not for the game selected before.
        /// </summary>
        public GameProfileListModel GetProfilesList()
        {
            lock (PCUiUserControlListboxGames.ListsLock)
            {
                return this.PrivateGetProfilesList();
            }
        }

        private GameProfileListModel PrivateGetProfilesList()
        {
            // SettingsList is cleared once here, and LoadGameProfileModel only adds to it. After
            // the call it holds the rows of all games together, with each game's recommended row
            // inserted at the front as that game is reached.
            this.SettingsList.Clear();
            this.CurrentGameProfileListModel = new GameProfileListModel();

            // index counts every game row, including rows skipped for a null title, so a model's
            // GameID is its position in GameList. For rows X, untitled and Y, the models get
            // GameID 0 and 2.
            int index = 0;
            GameList.ToList().ForEach(x => {
                var data = LoadGameProfileModel(x, index);
                if (data != null)
                {
                    this.CurrentGameProfileListModel.GameProfileList.Add(data);
                }
                index++;
            });

            return CurrentGameProfileListModel;
        }

        /// <summary>
        /// Turns one game row into a ProfileGameModel: its cars, its profiles with their bound
        /// cars, and which profile is recommended. It returns null for a row without a title.
        /// Otherwise it selects the row and rebuilds the car and binding lists as a side effect,
        /// which is how CarList comes to hold this game's cars when they are copied below.
        /// </summary>
        public ProfileGameModel LoadGameProfileModel(PCUiUserControlListboxGames.GameListItem x, int index)
        {
            if (x.GameListItemTitle == null)
                return null;

            // Assigning through the property runs the setter, which recomputes the header title
            // and the game settings and recommended settings button flags for this row.
            GameListSelectedItem = x;

            // CarListBuild must run before the loop over CarList below. SaveLoadButtonEnabledSet
            // works from the current profile selection and file name box, which this method does
            // not change.
            CarListBuild();
            ProfileToCarListBuild();
            SaveLoadButtonEnabledSet();
            GameTelemetryStatusRefresh();

            ProfileGameModel profileModel = new ProfileGameModel();

            string majorValue = x.GameListItemMajorId;
            string minorValue = x.GameListItemMinorId;

            GameMajorId = x.GameListItemMajorId;
            GameMinorId = x.GameListItemMinorId;
            IsCustomGame = x.IsCustomGame;

            profileModel.Name = x.GameListItemTitle;
            profileModel.GameID = index;

            //Check if game has a default profile
            if (majorValue == "11" && minorValue == "1")
            {
                // Only the game whose id strings are exactly "11" and "1" gets a default
                // controller profile here. Every other game keeps whatever
                // DefaultControllerProfile the new model starts with.
                profileModel.DefaultControllerProfile = PCGameFeatureNativeLed.PrivateRFactor2DefaultProfileGet();
            }
            index++;

            // Do a profile search
            string SearchDir = LogHelper.DIR.APPDATASETTINGSFOLDER;
            // The same path GameSettingsDir would compute, but built from the row's own ids. For
            // "11" and "1" it is APPDATASETTINGSFOLDER\11_1.
            string ResultDir = SearchDir + "\\" + majorValue + "_" + minorValue;

            string CurrentDefaultSetting = DefaultSettingGet(majorValue, minorValue);

            List<PCXmlFileWheelSettings.FileWheelSetting> Files = PCXmlFileWheelSettings.PwsFilesGet(ResultDir, majorValue, minorValue);

            int i = 0;
            RecommendedProfileName = "";

            // Copies the freshly built CarList, already in display-name order, as the game's
            // selectable cars. CarListCustom is not included.
            foreach(CarListItem data in CarList)
            {
                profileModel.CarList.Add(new ProfileCarModel
                {
                    Name = data.CarListItemCarName,
                    CarID = data.CarListItemId,
                });
            }


            foreach (PCXmlFileWheelSettings.FileWheelSetting File in Files)
            {
                SettingListItem temp = new SettingListItem();
                GameProfile gameProfile = new GameProfile();
                
                temp.SettingListItemFileName = System.IO.Path.GetFileNameWithoutExtension(File.Name);
                temp.SettingListItemFileNameWithExtension = File.Name;
                temp.SettingListItemDate = File.Date;
                temp.SettingListItemMajorId = File.MajorId;
                temp.SettingListItemMinorId = File.MinorId;
                temp.SettingListItemIsDefault = (File.Name == CurrentDefaultSetting) ? true : false;
                temp.SettingListItemVersion = File.Version;
                temp.SettingListItemIsRecommended = File.IsRecommendedProfile;
                temp.SettingListItemIsLoaded = ActiveProfileName == File.Name;
                temp.SettingListItemIsProfileBoundToCar = File.IsProfileBoundToCar;
                temp.SettingListItemBoundCarsName = File.BoundCarsName;
                temp.SettingListItemBoundCarsId = File.BoundCarsId;

                if (File.IsRecommendedProfile)
                {
                    RecommendedProfileName = temp.SettingListItemFileName;
                }

                // A recommended profile marks the game as having a recommended selection, keeps
                // its real default and recommended flags, and goes to the front of both
                // SettingsList and ProfileList. Other profiles are appended with the recommended
                // flag forced to false.
                if (File.IsRecommendedProfile)
                {
                    profileModel.IsRecommendedSelected = true;
                    gameProfile.Name = Path.GetFileNameWithoutExtension(File.Name);
                    gameProfile.IsFavourite = temp.SettingListItemIsDefault;
                    gameProfile.IsRecommendedProfile = temp.SettingListItemIsRecommended;
                    gameProfile.GameID = profileModel.GameID;
                    gameProfile.GameName = profileModel.Name;
                    SettingsList.Insert(0, temp);
                }
                else 
                {
                    SettingsList.Add(temp);
                    gameProfile.Name = Path.GetFileNameWithoutExtension(File.Name);
                    gameProfile.IsFavourite = temp.SettingListItemIsDefault;
                    gameProfile.IsRecommendedProfile = false;
                    gameProfile.GameID = profileModel.GameID;
                    gameProfile.GameName = profileModel.Name;
                }


                // Pairs BoundCarsName[j] with BoundCarsId[j]. The loop length comes from the
                // names, so the ids list needs at least as many entries. Otherwise an
                // ArgumentOutOfRangeException escapes through GetProfilesList, since neither
                // method catches it.
                for (int j = 0; j < File.BoundCarsName.Count; j++)
                {
                    gameProfile.SelectedCarList.Add(new ProfileCarModel
                    {
                        Name = File.BoundCarsName[j],
                        CarID = File.BoundCarsId[j],
                    });
                }

                if (!File.IsRecommendedProfile)
                {
                    profileModel.ProfileList.Add(gameProfile);
                }
                else
                {
                    profileModel.ProfileList.Insert(0, gameProfile);
                }
                i++;
            }

            return profileModel;
        }
        /// <summary>
        /// Refreshes the game list from PCUiUserControlListboxGames and reselects a row, under
        /// ListsLock.
        /// </summary>
        public void GameListBuild(PCUiUserControlListboxGames.GameListItem Selected)
        {
            lock (PCUiUserControlListboxGames.ListsLock)
            {
                this.PrivateGameListBuild(Selected);
            }
        }

        private void PrivateGameListBuild(PCUiUserControlListboxGames.GameListItem Selected)
        {
            bool IsDefault = true; // Set the Selected Row to the default navigate selection type
            // Save off the current game title
            string gametitleSave = GameListSelectedItem.GameListItemTitle;

            // Take over the game list
            m_GameList = PCUiUserControlListboxGames.Instance.GameList;
            // The field is written directly, bypassing the GameList setter, so the change
            // notification is raised here by hand.
            OnPropertyChanged("GameList");

            // If the selected game is the current one, clear the default flag
            if (Selected != null && gametitleSave == Selected.GameListItemTitle)
            {
                // Passing the row that is already selected switches from keeping the current title
                // to picking the first row that is enabled, is not hidden and is
                // not a separator. Passing null or a different row keeps the current title.
                IsDefault = false;
            }

            // The first matching row is selected and the method returns. If no row matches,
            // GameListSelectedItem is left unchanged, even if that row is not in the refreshed
            // list.
            foreach (PCUiUserControlListboxGames.GameListItem d in m_GameList)
            {
                // If default, search for the previous row, otherwise
                // search for the first enabled row
                if ((IsDefault && (d.GameListItemTitle == gametitleSave)) ||
                    (!IsDefault && d.GameListItemIsEnabled && !d.GameListItemIsHidden && (d.IsSeparator == false)))
                {
                    GameListSelectedItem = d;
                    OnPropertyChanged("GameListSelectedItem");
                    return;
                }
            }
        }


        // Bound Car Update for Carsname.pws file
        public void CarListBuild()
        {
            // Rebuilds CarList and CarListCustom for the selected game from PCXmlFileGameConfig.
            // Each branch matches one major/minor id pair, and a game that matches none gets two
            // empty lists. New collections are filled and assigned only at the end. An exception
            // while reading therefore leaves the old lists in place and is only logged.
            try
            {
                lock (CarList)
                {
                    ObservableCollection<CarListItem> m_CarListNew = new();
                    ObservableCollection<CarListItem> m_CarListNewCustom = new();
                    PCXmlFileGameConfig cfg = new PCXmlFileGameConfig();
                    // Ids are parsed with Convert.ToInt32, which returns 0 for null and throws
                    // FormatException for non-numeric text. That exception lands in the catch
                    // below.
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 0 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AssettoCorsaCarListGet());
                        SortedDictionary<string, string> Data2 = new SortedDictionary<string, string>(cfg.AssettoCorsaCustomCarListGet());
                        // The overload that takes Data returns the dictionary that feeds the main
                        // list. Data2 keeps the custom cars alone for CarListCustom. Only the
                        // (0,0), (1,1) and (11,1) branches produce a custom list.
                        Data = cfg.AssettoCorsaCustomCarListGet(Data);

                        // Ordering on Value sorts by display name, not by id. Ids k2 named "A" and
                        // k1 named "B" come out as A, B even though the dictionary holds them in
                        // key order k1, k2.
                        var items = from entry in Data orderby entry.Value select entry;
                        var items2 = from entry2 in Data2 orderby entry2.Value select entry2;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                        foreach (var d in items2)
                        {
                            m_CarListNewCustom.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 0 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AssettoCorsaCompetizioneCarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 1 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AMS2CarListGet());
                        SortedDictionary<string, string> Data2 = new SortedDictionary<string, string>(cfg.AMS2CustomCarListGet());
                        Data = cfg.AMS2CustomCarListGet(Data);

                        var items = from entry in Data orderby entry.Value select entry;
                        var items2 = from entry2 in Data2 orderby entry2.Value select entry2;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                        foreach (var d in items2)
                        {
                            m_CarListNewCustom.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 7)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_2021CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 8)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_22CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 9)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_23CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 10)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_24CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 11)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_25CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 5 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.iRacingCarListGet());
                        var items = from entry in Data orderby entry.Value select entry;
                        // Names containing "[Legacy]" are moved after all the others, and each
                        // group stays in name order. For names Alpha, Beta [Legacy] and Gamma, the
                        // list becomes Alpha, Gamma, Beta [Legacy].
                        foreach (var d in items.Where(k => !k.Value.Contains("[Legacy]")))
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                        
                        foreach (var d in items.Where(k => k.Value.Contains("[Legacy]")))
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 10 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.R3ECarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 11 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.rF2CarListGet());
                        SortedDictionary<string, string> Data2 = new SortedDictionary<string, string>(cfg.rF2CustomCarListGet());
                        Data = cfg.rF2CustomCarListGet(Data);

                        var items = from entry in Data orderby entry.Value select entry;
                        var items2 = from entry2 in Data2 orderby entry2.Value select entry2;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                        foreach (var d in items2)
                        {
                            m_CarListNewCustom.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 11 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 2)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.LMUCarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 16 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.WRC23CarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 17 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                    {
                        SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.FMCarListGet());
                        var items = from entry in Data orderby entry.Value select entry;

                        foreach (var d in items)
                        {
                            m_CarListNew.Add(new CarListItem(d.Key.ToString(), d.Value.ToString()));
                        }
                    }
                    // Assigning through the setters raises the CarList and CarListCustom
                    // notifications once each. Any ShowIcon or IsLoaded flags on the old items are
                    // dropped along with those items.
                    CarList = m_CarListNew;
                    CarListCustom = m_CarListNewCustom;
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CarListBuild Failed! " + e.Message.ToString());
            }
        }

        // Profile to Car Update for ProfileToCar.pws
        public void ProfileToCarListBuild()
        {
            // Held so a rebuild cannot interleave with the add, remove and set-default paths.
            // Those paths call this method again while already holding the same lock.
            lock (ProfileCarListLock)
            {
                this.PrivateProfileToCarListBuild();
            }
        }
        // Profile to Car Update for ProfileToCar.pws
        private void PrivateProfileToCarListBuild()
        {
            try
            {
                ObservableCollection<ProfileListItem> m_ProfileCarListNew = new();

                PCXmlFileGameConfig cfg = new PCXmlFileGameConfig();
                // Hidden first, and shown only if one of the id branches below matches, so the car
                // list button appears only for games with a binding source. After an exception it
                // can stay hidden while ProfileCarList keeps its previous contents.
                ButtonCarListVisible = false;

                //Match for Assetto Corsa
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 0 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AssettoCorsaProfileCarListGet());

                    foreach (var d in Data)
                    {
                        // Each config entry becomes one binding, with the key as ProfileListItemId
                        // and the value as ProfileListItemProfileName. Entries come in key order
                        // because the SortedDictionary is enumerated directly, without a reorder.
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 0 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AssettoCorsaCompetizioneProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 1 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.AMS2ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 7)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_2021ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 8)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_22ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 9)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_23ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 10)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_24ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 4 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 11)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.F1_25ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 5 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.iRacingProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 10 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.R3EProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 11 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 1)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.rF2ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 11 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 2)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.LMUProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 16 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.WRC23ProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                if (Convert.ToInt32(GameListSelectedItem.GameListItemMajorId) == 17 && Convert.ToInt32(GameListSelectedItem.GameListItemMinorId) == 0)
                {
                    SortedDictionary<string, string> Data = new SortedDictionary<string, string>(cfg.FMProfileCarListGet());

                    foreach (var d in Data)
                    {
                        m_ProfileCarListNew.Add(new ProfileListItem(d.Key.ToString(), d.Value.ToString()));
                    }
                    ButtonCarListVisible = true;
                }
                // Assigned once at the end, so the view receives a single ProfileCarList
                // replacement.
                ProfileCarList = m_ProfileCarListNew;
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ProfileCarList Build Error " + e.Message);
            }
        }

        /// <summary>
        /// Selects the first game row whose id strings equal both arguments exactly; no match
        /// leaves the selection as it was. The setter updates the header and button flags but
        /// rebuilds no list. A caller that needs matching lists must call ProfileListBuild or
        /// GameSelectionChanged afterwards.
        /// </summary>
        public void GameListSelectedSet(string MajorId, string MinorId)
        {
            foreach (PCUiUserControlListboxGames.GameListItem temp in GameList)
            {
                if (temp.GameListItemMajorId == MajorId && temp.GameListItemMinorId == MinorId)
                {
                    GameListSelectedItem = temp;
                    return;
                }
            }
        }

        /// <summary>
        /// Recomputes the Set Default, Save, Delete and Load flags from the selected row, the file
        /// name box, the recommended name and device presence. Set Default starts disabled and the
        /// others start enabled, then the rules clear them. Calling it again after any of those
        /// inputs change brings the buttons up to date, and the TextboxFileName setter does this on
        /// every change.
        /// </summary>
        public void SaveLoadButtonEnabledSet()
        {
            ButtonSetDefaultEnabled = false;
            if (SettingsListSelectedItem != null) // If the Default button has the correct enable rules implemented
            {
                ButtonSetDefaultEnabled = true;
            }
            
            ButtonSaveEnabled = true;
            // Save is blocked for the recommended profile's name, when neither a wheel nor a pedal
            // is present, or for an empty name. For example, box "Rec" with RecommendedProfileName
            // "Rec" disables Save even with devices present, while box "My" with only pedals
            // present enables it. The Length check expects a non-null name.
            if ((TextboxFileName == RecommendedProfileName) || (!IsDeviceWheelPresent && !IsDevicePedalPresent) || TextboxFileName.Length == 0)          // If you cannot save to the profile name then disable the Save button
            {
                ButtonSaveEnabled = false;
            }

            ButtonDeleteEnabled = true;
            // Only the recommended name blocks Delete; device presence plays no part in this rule.
            if (TextboxFileName == RecommendedProfileName) // If you cannot delete the profile then disable the Delete button
            {
                ButtonDeleteEnabled = false;
            }

            ButtonLoadEnabled = true;
            // Load needs a selected row, at least one device, and a row whose VersionState equals
            // OK. A row for which ProfileSelectionChanged got any other updater result keeps Load
            // disabled.
            if (SettingsListSelectedItem == null) // If there is not a valid profile selected then disable the load button
            {
                ButtonLoadEnabled = false;
            }
            else if ((!IsDeviceWheelPresent && !IsDevicePedalPresent) ||
                (SettingsListSelectedItem.SettingListItemVersionState != PROFILE_VERSION_STATE.OK)) // If there is not a device present or state wrong
            {
                ButtonLoadEnabled = false;
            }

        }

        public void SaveCheckboxEnabledWheelUpdate()
        {
        }


        /// <summary>
        /// Disables the vibration, LED, dynamic FFB and ITM load checkboxes for a custom game and
        /// enables them otherwise; the tuning menu checkbox is left alone. It reads IsCustomGame,
        /// which is why the list builders set that flag before calling it.
        /// </summary>
        public void PrivateLoadCheckboxUpdateForCustomGame()
        {
            CheckboxIsVibrationLoadEnabled = !IsCustomGame;
            CheckboxIsLedLoadEnabled = !IsCustomGame;
            CheckboxIsDynamicFfbLoadEnabled = !IsCustomGame;
            CheckboxIsItmLoadEnabled = !IsCustomGame;
        }

        /// <summary>
        /// Builds and initializes a new game config object on every call and looks up the game's
        /// default profile file name. A game missing from the config gives an empty string, so no
        /// row gets marked as default. Ids are parsed with Convert.ToInt32, so a null id reads as 0
        /// and non-numeric text throws.
        /// </summary>
        public string DefaultSettingGet(string gameMajorID, string gameMinorID)
        {
            PCXmlFileGameConfig gameConfigFile = new();
            gameConfigFile.Initialize();
            int indexOfGame = gameConfigFile.GameIndexGet(Convert.ToInt32(gameMajorID), Convert.ToInt32(gameMinorID));
            return indexOfGame != -1 ? gameConfigFile.GameProfileList[indexOfGame] : string.Empty;
        }

        // Update the active profile details
        public void ActiveProfileUpdate(int ProfileMajorId, int ProfileMinorId, string FileName = "")
        {
            // The work runs on a thread-pool task and the method returns at once. The active
            // profile properties change, and ActiveProfileUpdateEvent fires, on a background
            // thread some time after the call, so handlers that touch UI objects must marshal back
            // themselves. An id pair missing from the game config makes the task end with nothing
            // changed and no event.
            Task.Run(() =>
            {
                // Load the Game Config file
                PCXmlFileGameConfig cfg = new PCXmlFileGameConfig();
                cfg.Initialize();
                int Index = cfg.GameIndexGet(ProfileMajorId, ProfileMinorId);
                if (Index == -1)
                    return;

                string ImageLogo = cfg.ImageLogoList[Index];
                string Title = cfg.TitleList[Index];

                ActiveProfileGameImageDir = ImageLogo;
                // The title is wrapped in brackets for display, for example [X].
                // GetActiveProfileModel trims the brackets off again.
                ActiveProfileGameName = "[" + Title + "]";
                // FileName should carry the extension, since the profile list builders compare
                // ActiveProfileName with full file names when they set the loaded flag.
                ActiveProfileName = FileName;
                ActiveProfileGameMajorId = ProfileMajorId;
                ActiveProfileGameMinorId = ProfileMinorId;
                // Notify anyone else that should be listening
                EventHandler<object> handler = ActiveProfileUpdateEvent;
                if (handler != null) {
                    handler(this, true);
                }
            });
        }

        /// <summary>
        /// Builds a plain snapshot of the active profile. Replace removes every ".pws" occurrence
        /// from the name and Trim strips brackets from both ends, so "A.pws" and "[X]" become "A"
        /// and "X". The custom-game flag is true for a custom game slot (major id 1000 or more), so a
        /// cleared profile with major id -1 reports false.
        /// </summary>
        public ActiveProfileModel GetActiveProfileModel()
        {
            ActiveProfileModel activeProfileModel = new ActiveProfileModel();
            activeProfileModel.ProfileName = this.ActiveProfileName.Replace(".pws", "");
            activeProfileModel.GameName = (this.ActiveProfileGameName != null ? this.ActiveProfileGameName : string.Empty).Trim(new char[] { '[', ']' });

            activeProfileModel.IsCustomGame = ActiveProfileGameMajorId >= 1000;

            return activeProfileModel;
        }

        /// <summary>
        /// Resets the active profile fields to their starting values and clears the mismatch
        /// warning, without raising ActiveProfileUpdateEvent. ActiveProfileUnload is the variant
        /// that also notifies listeners.
        /// </summary>
        public void ActiveProfileClear()
        {
            ActiveProfileGameImageDir = "image\\no_game.png";
            ActiveProfileGameName = "";
            ActiveProfileName = "";
            ActiveProfileGameMajorId = -1;
            ActiveProfileGameMinorId = -1;
            ActiveProfileMismatchWarning = false;
        }

        public void ActiveProfileUnload()
        {
            ActiveProfileClear();

            EventHandler<object> handler = ActiveProfileUpdateEvent;
            if (handler != null) {
                handler(this, true);
            }
        }

        /// <summary>
        /// Static events, so subscribers hear raises from every instance and stay referenced by the
        /// type until they unsubscribe. Every raise in this class passes true as the argument.
        /// </summary>
        public static event System.EventHandler<Object> ActiveProfileUpdateEvent;
        public static event System.EventHandler<Object> ProfileListUpdateEvent;

        public void ProfileListUpdateNotify()
        {
            EventHandler<object> handler = ProfileListUpdateEvent;
            if (handler != null)
            {
                handler(this, true);
            }
        }

        /// <summary>
        /// Sets the warning when the game shown in the main menu banner differs from the game of
        /// the active profile. A major id of -1 on either side means that side is not known yet,
        /// and the warning is cleared. For example, banner (4,9) with active (4,9) clears it, and
        /// banner (4,8) with active (4,9) sets it. The banner ids are read at call time, so the
        /// warning is only as current as the last call.
        /// </summary>
        public void ActiveProfileGameMismatchUpdate()
        {
            int BannerGameMajorId = PCUiUserControlTabMainMenu.Instance.GameBannerMajorId;
            int BannerGameMinorId = PCUiUserControlTabMainMenu.Instance.GameBannerMinorId;

            ActiveProfileMismatchWarning = true;

            if (BannerGameMajorId == -1 || ActiveProfileGameMajorId == -1) // If the tracking has not been loaded yet
            {
                ActiveProfileMismatchWarning = false;
                return;
            }

            if (BannerGameMajorId == ActiveProfileGameMajorId && BannerGameMinorId == ActiveProfileGameMinorId)
            {
                ActiveProfileMismatchWarning = false;
            }
        }

        /// <summary>
        /// Writes the current width under the same registry key and value name that the constructor
        /// reads, so the next start picks it up.
        /// </summary>
        public void ProfileListWidthSaveToRegistry()
        {
            double d = ProfileListWidth;
            PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "ProfileListWidth", d);
        }

        public void SetCarDefaultShowDialog()
        {
        }

        /// <summary>
        /// Passes the selected row's ids, parsed as integers, to the preview singleton. A null id
        /// is passed as 0, and non-numeric text throws here uncaught.
        /// </summary>
        public void GameTelemetryStatusRefresh()
        {
            int MajorId = Convert.ToInt32(GameListSelectedItem.GameListItemMajorId);
            int MinorId = Convert.ToInt32(GameListSelectedItem.GameListItemMinorId);
            PCUiUserControlTabSaveLoadPreview.Instance.PreviewGameTelemetryStatus(MajorId, MinorId);
        }

        public string FanalabVersion
        {
            get
            {
                return m_FanalabVersion;
            }
            set
            {
                m_FanalabVersion = value;
                OnPropertyChanged("FanalabVersion");
            }
        }

        public bool IconTelemetryWarningVisibility
        {
            get
            {
                return m_IconTelemetryWarningVisibility;
            }
            set
            {
                m_IconTelemetryWarningVisibility = value;
                OnPropertyChanged("IconTelemetryWarningVisibility");
            }
        }

        public bool TelemetryWarningVisibility
        {
            get
            {
                return m_TelemetryWarningVisibility;
            }
            set
            {
                m_TelemetryWarningVisibility = value;
                OnPropertyChanged("TelemetryWarningVisibility");
            }
        }


        public string CarId
        {
            get
            {
                return m_CarId;
            }
            set
            {
                m_CarId = value;
                OnPropertyChanged("CarId");
            }
        }

        public string CarIdLong
        {
            get
            {
                return m_CarIdLong;
            }
            set
            {
                m_CarIdLong = value;
                OnPropertyChanged("CarIdLong");
            }
        }
        public string CarName
        {
            get
            {
                return m_CarName;
            }
            set
            {
                m_CarName = value;
                OnPropertyChanged("CarName");
            }
        }

        public string CarNameLong
        {
            get
            {
                return m_CarNameLong;
            }
            set
            {
                m_CarNameLong = value;
                OnPropertyChanged("CarNameLong");
            }
        }

        public bool CarAvailable
        {
            get
            {
                return m_CarAvailable;
            }
            set
            {
                m_CarAvailable = value;
                OnPropertyChanged("CarAvailable");
            }
        }
        public ObservableCollection<PCUiUserControlListboxGames.GameListItem> GameList
        {
            get
            {
                return m_GameList;
            }
            set
            {
                m_GameList = value;
                OnPropertyChanged("GameList");
            }
        }

        public ZalmevanDeviceWheelProperties WheelDeviceProperties
        {
            get;
            set;
        }

        public ZalmevanDevicePedalProperties PedalDeviceProperties
        {
            get;
            set;
        }

        public PCUiUserControlListboxGames.GameListItem GameListSelectedItem
        {
            get
            {
                return m_GameListSelectedItem;
            }
            set
            {
                // The setter assumes a non-null row. It derives the header text and appends a
                // work-in-progress suffix for unsupported games. It enables game settings only for
                // an enabled, supported, non-custom game and mirrors the recommended-link flag. It
                // rebuilds no profile or car list.
                m_GameListSelectedItem = value;
                GameTitleSelected = "   Currently Modifying Game Profile: " + GameListSelectedItem.GameListItemTitle;
                GameTitleSelected = GameTitleSelected + (GameListSelectedItem.GameListItemSupported ? "" : " (Work in Progress)");
                ButtonGameSettingsEnabled = (GameListSelectedItem.GameListItemIsEnabled && GameListSelectedItem.GameListItemSupported && !GameListSelectedItem.IsCustomGame);
                ButtonRecommendedSettingsEnabled = GameListSelectedItem.GameListItemRecommendedLinkAvailable;

                OnPropertyChanged("GameListSelectedItem");
            }
        }

        public System.Windows.Input.ICommand CommandGameSelectionChanged
        {
            get
            {
                return m_CommandGameSelectionChanged;
            }
        }

        /// <summary>
        /// Brings every list in line with the newly selected game. ProfileListBuild runs first
        /// because it copies the ids into GameMajorId and GameMinorId and sets
        /// SettingsListSelectedItem and RecommendedProfileName. SaveLoadButtonEnabledSet reads
        /// those values, so running it earlier would work on the previous game's state. The car
        /// list panel is closed last through its command, when one is set.
        /// </summary>
        public void GameSelectionChanged()
        {
            ProfileListBuild("");
            CarListBuild();
            ProfileToCarListBuild();
            SaveLoadButtonEnabledSet();
            GameTelemetryStatusRefresh();

            if (CommandCloseCarList != null) CommandCloseCarList.Execute(null);

        }
        
        public double ProfileListWidth
        {
            get
            {
                return m_ProfileListWidth;
            }
            set
            {
                m_ProfileListWidth = value;
                OnPropertyChanged("ProfileListWidth");
            }
        }

        public double ListboxGamesHeight
        {
            get
            {
                return m_ListboxGamesHeight;
            }
            set
            {
                m_ListboxGamesHeight = value;
                OnPropertyChanged("ListboxGamesHeight");
            }
        }

        public bool IsProfileRecommended
        {
            get
            {
                return m_IsProfileRecommended;
            }
            set
            {
                m_IsProfileRecommended = value;
                OnPropertyChanged("IsProfileRecommended");
            }
        }
        /// <summary>
        /// Null until the first list build, then the recommended file's name without extension, or
        /// empty when the game has none. The Save and Delete rules and ProfileSelectionChanged
        /// compare against this value.
        /// </summary>
        public string RecommendedProfileName
       {
            get;
            set;
        }
        public string RecommendedProfileNameWithExtension 
        { 
            // Appends the extension to the stored name, so "Rec" gives "Rec.pws".
            get { return RecommendedProfileName + ".pws"; }
        }
        /// <summary>
        /// Holds the last updater result from ProfileSelectionChanged, one of the
        /// PROFILE_VERSION_STATE values, for the view to show.
        /// </summary>
        public int ProfileStatus
        {
            get
            {
                return m_ProfileStatus;
            }
            set
            {
                m_ProfileStatus = value;
                OnPropertyChanged("ProfileStatus");
            }
        }

        public string GameTitleSelected
        {
            get
            {
                return m_GameTitleSelected;
            }
            set
            {
                m_GameTitleSelected = value;
                OnPropertyChanged("GameTitleSelected");
            }
        }

        public ObservableCollection<SettingListItem> SettingsList
        {
            get
            {
                return m_SettingsList;
            }
            set
            {
                m_SettingsList = value;
                OnPropertyChanged("SettingsList");
            }
        }

        public SettingListItem SettingsListSelectedItem
        {
            get
            {
                return m_SettingsListSelectedItem;
            }
            set
            {
                m_SettingsListSelectedItem = value;
                OnPropertyChanged("SettingsListSelectedItem");
            }
        }

        public List<SettingListItem> SettingsListSelectedItems
        {
            get
            {
                return m_SettingsListSelectedItems;
            }
            set
            {
                m_SettingsListSelectedItems = value;
                OnPropertyChanged("SettingsListSelectedItems");
            }
        }

        public ObservableCollection<CarListItem> CarList
        {
            get
            {
                return m_CarList;
            }
            set
            {
                m_CarList = value;
                OnPropertyChanged("CarList");
            }
        }

        public ObservableCollection<CarListItem> CarListCustom
        {
            get
            {
                return m_CarListCustom;
            }
            set
            {
                m_CarListCustom = value;
                OnPropertyChanged("CarListCustom");
            }
        }

        public List<CarListItem> CarsListSelectedItems
        {
            get
            {
                return m_CarsListSelectedItems;
            }
            set
            {
                m_CarsListSelectedItems = value;
                OnPropertyChanged("CarsListSelectedItems");
            }
        }

        public ObservableCollection<ProfileListItem> ProfileCarList
        {
            get
            {
                return m_ProfileCarList;
            }
            set
            {
                m_ProfileCarList = value;
                OnPropertyChanged("ProfileCarList");
            }
        }

        public CarListItem CarListSelectedItem
        {
            get
            {
                return m_CarListSelectedItem;
            }
            set
            {
                m_CarListSelectedItem = value;
                OnPropertyChanged("CarListSelectedItem");
            }
        }

        public ProfileListItem ProfileListSelectedItem
        {
            get
            {
                return m_ProfileListSelectedItem;
            }
            set
            {
                m_ProfileListSelectedItem = value;
                OnPropertyChanged("ProfileListSelectedItem");
            }
        }

        /// <summary>
        /// Set by the list builders and LoadGameProfileModel, and read by GameSettingsDir and
        /// PrivateCommandDetectCarInRace. It can lag behind GameListSelectedItem until one of the
        /// builders runs.
        /// </summary>
        public string GameMajorId
        {
            get;
            set;
        }

        public string GameMinorId
        {
            get;
            set;
        }

        public bool IsCustomGame
        {
            get;
            set;
        }

        /// <summary>
        /// Computed on every read, for example APPDATASETTINGSFOLDER\4_9 for ids "4" and "9". It
        /// therefore follows GameMajorId and GameMinorId immediately.
        /// </summary>
        public string GameSettingsDir
        {
            get
            {
                return LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + GameMajorId + "_" + GameMinorId;
            }
        }

        /// <summary>
        /// Read only by SaveLoadButtonEnabledSet. Setting it changes no button until that method
        /// runs again.
        /// </summary>
        public bool IsDeviceWheelPresent
        {
            get;
            set;
        }

        public bool IsDevicePedalPresent
        {
            get;
            set;
        }
        public string ActiveProfileName
        {
            get
            {
                return m_ActiveProfileName;
            }
            set
            {
                m_ActiveProfileName = value;
                OnPropertyChanged("ActiveProfileName");
            }
        }

        public string ActiveProfileGameName
        {
            get
            {
                return m_ActiveProfileGameName;
            }
            set
            {
                m_ActiveProfileGameName = value;
                OnPropertyChanged("ActiveProfileGameName");
            }
        }

        public string ActiveProfileGameImageDir
        {
            get
            {
                return m_ActiveProfileGameImageDir;
            }
            set
            {
                m_ActiveProfileGameImageDir = value;
                OnPropertyChanged("ActiveProfileGameImageDir");
            }
        }

        public int ActiveProfileGameMajorId
        {
            get
            {
                return m_ActiveProfileGameMajorId;
            }
            set
            {
                m_ActiveProfileGameMajorId = value;
                OnPropertyChanged("ActiveProfileGameMajorId");
            }
        }

        public int ActiveProfileGameMinorId
        {
            get
            {
                return m_ActiveProfileGameMinorId;
            }
            set
            {
                m_ActiveProfileGameMinorId = value;
                OnPropertyChanged("ActiveProfileGameMinorId");
            }
        }

        public bool ActiveProfileMismatchWarning
        {
            get
            {
                return m_ActiveProfileMismatchWarning;
            }
            set
            {
                m_ActiveProfileMismatchWarning = value;
                OnPropertyChanged("ActiveProfileMismatchWarning");
            }
        }

        public string TextboxFileName
        {
            get
            {
                return m_TextboxFileName;
            }
            set
            {
                m_TextboxFileName = value;
                // The flags are recomputed before the notification, so a view that refreshes on
                // TextboxFileName already sees the new Save and Delete states.
                SaveLoadButtonEnabledSet();
                OnPropertyChanged("TextboxFileName");
            }
        }

        /// <summary>
        /// CarsListUpdate uses this to check that the file name box names the selected profile
        /// before it marks that profile's bound cars.
        /// </summary>
        public string TextboxFileNameWithExtension
        {
            get
            {
                return m_TextboxFileName + ".pws";
            }
        }

        public string TextblockWarning
        {
            get
            {
                return m_TextblockWarning;
            }
            set
            {
                m_TextblockWarning = value;
                OnPropertyChanged("TextblockWarning");
            }
        }

        public ICommand CommandCarsSelectionChanged
        {
            get
            {
                return m_CommandCarsSelectionChanged;
            }
        }

        public ICommand CommandProfileSelectionChanged
        {
            get
            {
                return m_CommandProfileSelectionChanged;
            }
        }

        /// <summary>
        /// Copies the view's multi-selection into CarsListSelectedItems. The argument must be an
        /// IList of CarListItem, or the casts throw. The button states then come from
        /// CarsListSelectionChanged.
        /// </summary>
        private void PrivateCarsListSelectionChanged(object SelectedItems)
        {
            CarsListSelectedItems.Clear();
            foreach (CarListItem item in (IList)SelectedItems)
            {
                CarsListSelectedItems.Add(item);
            }
            CarsListSelectionChanged();
        }

        /// <summary>
        /// Copies the multi-selection and runs ProfileSelectionChanged for the single selected row.
        /// It then turns Add Car off until a later car selection change turns it back on.
        /// </summary>
        private void PrivateProfileSelectionChanged(object SelectedItems)
        {
            SettingsListSelectedItems.Clear();
            foreach (SettingListItem item in (IList)SelectedItems)
            {
                SettingsListSelectedItems.Add(item);
            }
            ProfileSelectionChanged();
            ButtonAddCarEnabled = false;
        }

        /// <summary>
        /// Decides Add and Remove from the single selected car, and with no car both are off.
        /// Otherwise CarListItemShowIcon is either true or false, so one of the last two blocks
        /// always runs and sets both flags. A car already marked as bound enables only Remove, and
        /// an unmarked car enables only Add.
        /// </summary>
        public void CarsListSelectionChanged()
        {
            if (CarListSelectedItem == null)
            {
                this.ButtonAddCarEnabled = false;
                this.ButtonRemoveCarEnabled = false;
                return;
            }

            if (CarListSelectedItem.CarListItemId != null)
            {
                this.ButtonAddCarEnabled = true;
            }
            else
            {
                this.ButtonAddCarEnabled = false;
                this.ButtonRemoveCarEnabled = false;
            }

            if (CarListSelectedItem.CarListItemShowIcon == true)
            {
                this.ButtonAddCarEnabled = false;
                this.ButtonRemoveCarEnabled = true;
            }
            if (CarListSelectedItem.CarListItemShowIcon == false)
            {
                this.ButtonAddCarEnabled = true;
                this.ButtonRemoveCarEnabled = false;
            }
            return;
        }

        /// <summary>
        /// Reacts to a new SettingsListSelectedItem. It sets up the load checkboxes and the file
        /// name box, brings the profile file to the target version, fills the preview and marks
        /// bound cars. It ends with SaveLoadButtonEnabledSet, which needs the VersionState written
        /// here.
        /// </summary>
        public void ProfileSelectionChanged()
        {
            if (SettingsListSelectedItem != null)
            {
                // If we are selecting the recommended profile, then it should be remembered and selected all the time
                if (SettingsListSelectedItem.SettingListItemFileName == RecommendedProfileName)
                {
                    // The recommended profile may only load its tuning menu part: that box is
                    // checked, the rest are unchecked, and all load boxes are locked. The file
                    // name box goes back to the placeholder, so the recommended name is not
                    // offered for Save or Delete.
                    IsProfileRecommended = true;
                    TextboxFileName = "New Profile";
                    CheckboxIsTuningMenuLoadChecked = true;
                    CheckboxIsDynamicFfbLoadChecked = false;
                    CheckboxIsVibrationLoadChecked = false;
                    CheckboxIsLedLoadChecked = false;
                    CheckboxIsItmLoadChecked = false;

                    CheckboxIsTuningMenuLoadEnabled = false;
                    CheckboxIsDynamicFfbLoadEnabled = false;
                    CheckboxIsVibrationLoadEnabled = false;
                    CheckboxIsLedLoadEnabled = false;
                    CheckboxIsItmLoadEnabled = false; ;

                }
                else // Not a recommended profile so enable the controls for you
                {
                    IsProfileRecommended = false;

                    CheckboxIsTuningMenuLoadEnabled = true;
                    CheckboxIsDynamicFfbLoadEnabled = true;
                    CheckboxIsVibrationLoadEnabled = true;
                    CheckboxIsLedLoadEnabled = true;
                    CheckboxIsItmLoadEnabled = true;
                    
                    // Putting the profile's own name in the box enables Delete for it and lets
                    // CarsListUpdate mark its bound cars, since that check requires the box to
                    // name the selected file.
                    TextboxFileName = SettingsListSelectedItem.SettingListItemFileName;
                }

                // Path of the selected profile
                string PathForProfiles = GameSettingsDir + "\\" + SettingsListSelectedItem.SettingListItemFileNameWithExtension;
                // The profile path joins GameSettingsDir and the file name, for example
                // APPDATASETTINGSFOLDER\4_9\A.pws. That path and the stored version go to the
                // updater together with the target "5.0".
                string Version = SettingsListSelectedItem.SettingListItemVersion;

                // Update the profile before displaying the preview
                int PwsVersionUpdate = ProfileUpdater.PWSProfile.Update(PathForProfiles, Version, "5.0");
                // Only an OK result rewrites the row's version to the target. The result is stored
                // on the row and in ProfileStatus either way, and SaveLoadButtonEnabledSet
                // disables Load for anything other than OK.
                if (PwsVersionUpdate == PROFILE_VERSION_STATE.OK) // We were able to sucessfuly update the profile to latest version
                {
                    SettingsListSelectedItem.SettingListItemVersion = "5.0";
                }

                SettingsListSelectedItem.SettingListItemVersionState = PwsVersionUpdate;

                ProfileStatus = PwsVersionUpdate;

                // Fill the new preview data with the profile preview data.
                PCUiUserControlTabSaveLoadPreview.Instance.PreviewSet(PathForProfiles, PwsVersionUpdate);

                // Runs after the row's data and the file name box are final, so the bound car
                // icons reflect this profile.
                CarsListUpdate();
            }
            else
            {
                // With no row selected, the box returns to the placeholder, the preview is cleared
                // and all load boxes are disabled. The tuning menu checked state is left as it
                // was.
                TextboxFileName = "New Profile";
                // Fill the preview page with nothing of value
                PCUiUserControlTabSaveLoadPreview.Instance.PreviewClear();
                CheckboxIsDynamicFfbLoadChecked = false;
                CheckboxIsVibrationLoadChecked = false;
                CheckboxIsLedLoadChecked = false;
                CheckboxIsItmLoadChecked = false;

                CheckboxIsTuningMenuLoadEnabled = false;
                CheckboxIsDynamicFfbLoadEnabled = false;
                CheckboxIsVibrationLoadEnabled = false;
                CheckboxIsLedLoadEnabled = false;
                CheckboxIsItmLoadEnabled = false;
            }
            SaveLoadButtonEnabledSet();
        }

        /// <summary>
        /// Rebuilds CarList, which resets every ShowIcon to false, then sets ShowIcon on cars whose
        /// display name appears in the selected profile's bound names. This happens only when the
        /// file name box names that same profile. For example, selected A.pws bound to Car1 with
        /// box "A" gives Car1 an icon, while box "New Profile" gives no icons. The sort then moves
        /// the marked cars to the top.
        /// </summary>
        private void CarsListUpdate()
        {
            CarListBuild();
            foreach (var k in CarList)
            {
                if (SettingsListSelectedItem != null)
                {
                    foreach (var n in SettingsListSelectedItem.SettingListItemBoundCarsName)
                    {
                        if (k.CarListItemCarName.ToString() == n.ToString() && SettingsListSelectedItem.SettingListItemFileNameWithExtension.ToString() == TextboxFileNameWithExtension)
                            k.CarListItemShowIcon = true;
                    }
                }
                
            }
            PrivateCarListSort();
        }

        /// <summary>
        /// The setter raises no PropertyChanged and does not re-sort. A new id shows as loaded only
        /// after PrivateCarListSort next runs.
        /// </summary>
        public string CurrentCarId
        {
            get
            {
                return m_CurrentCarId;
            }
            set
            {
                m_CurrentCarId = value;
            }
        }

        /// <summary>
        /// Clears the loaded car id before sorting, so no item gets newly marked as loaded.
        /// IsLoaded flags set by earlier sorts on the same items remain.
        /// </summary>
        public void CarListSort()
        {
            m_CurrentCarId = null;
            PrivateCarListSort();
        }

        /// <summary>
        /// A stable partition of CarList: bound cars first, then the rest, each group in its
        /// current order. For A (bound), B and C (bound), it produces A, C, B. On the way, the car
        /// whose id equals m_CurrentCarId is flagged as loaded. The list is replaced through the
        /// setter, so the view gets one notification.
        /// </summary>
        private void PrivateCarListSort()
        {
            lock (CarList)
            {
                ObservableCollection<CarListItem> carListItemTrue = new();
                ObservableCollection<CarListItem> carListItemFalse = new();
                ObservableCollection<CarListItem> carListItemCombined = new();

                //
                // Build a temp list with the 2 same elements
                //
                foreach (var k in CarList)
                {
                    if (k.CarListItemId == m_CurrentCarId)
                    {
                        k.CarListItemIsLoaded = true;
                    }

                    if (k.CarListItemShowIcon == true)
                    {
                        carListItemTrue.Add(k);
                        continue;
                    }

                    carListItemFalse.Add(k);
                }

                //
                // Sort the list to have the "ShowIcons" be the first on the list
                //
                foreach (var k in carListItemTrue)
                {
                    carListItemCombined.Add(k);
                }
                foreach (var k in carListItemFalse)
                {
                    carListItemCombined.Add(k);
                }

                // Resinitialize
                CarList = carListItemCombined;
            }
        }

        public ICommand CommandSave
        {
            get
            {
                return m_CommandSave;
            }
            set
            {
                m_CommandSave = value;
            }
        }

        public ICommand CommandSaveProfileCarsList
        {
            get
            {
                return m_CommandSaveProfileCarsList;
            }
            set
            {
                m_CommandSaveProfileCarsList = value;
            }
        }

        public ICommand CommandSaveProfileCarsListAdd
        {
            get
            {
                return m_CommandSaveProfileCarsListAdd;
            }
            set
            {
                m_CommandSaveProfileCarsListAdd = value;
            }
        }

        public ICommand CommandSaveProfileCarsListRemove
        {
            get
            {
                return m_CommandSaveProfileCarsListRemove;
            }
            set
            {
                m_CommandSaveProfileCarsListRemove = value;
            }
        }

        public ICommand CommandSaveCustomCarsList
        {
            get
            {
                return m_CommandSaveCustomCarsList;
            }
            set
            {
                m_CommandSaveCustomCarsList = value;
            }
        }

        public ICommand CommandGameSelectionChangedTelemetry
        {
            get
            {
                return m_CommandGameSelectionChangedTelemetry;
            }
            set
            {
                m_CommandGameSelectionChangedTelemetry = value;
            }
        }

        public ICommand CommandLoad
        {
            get
            {
                return m_CommandLoad;
            }
            set
            {
                m_CommandLoad = value;
            }
        }

        public ICommand CommandDelete
        {
            get
            {
                return m_CommandDelete;
            }
            set
            {
                m_CommandDelete = value;
            }
        }

        public ICommand CommandImport
        {
            get
            {
                return m_CommandImport;
            }
            set
            {
                m_CommandImport = value;
            }
        }
        public ICommand CommandExport
        {
            get
            {
                return m_CommandExport;
            }
            set
            {
                m_CommandExport = value;
            }
        }
        public ICommand CommandSetAsDefault
        {
            get
            {
                return m_CommandSetAsDefault;
            }
            set
            {
                m_CommandSetAsDefault = value;
            }
        }
        public ICommand CommandGameTelemetrySetup
        {
            get; set;
        }

        public ICommand CommandGameNativeLedFeatureDisable
        {
            get; set;
        }
        public ICommand CommandGameNativeLedFeatureEnable
        {
            get; set;
        }
        public ICommand CommandGameRecommendedSettings
        {
            get; set;
        }

        public ICommand CommandOpenCarList
        {
            get
            {
                return m_CommandOpenCarList;
            }
        }
        /// <summary>
        /// Toggles the panel rather than only opening it, and refreshes the bound icons in both
        /// cases.
        /// </summary>
        private void PrivateOpenCarList() 
        {
            ListBoxCarVisible = !ListBoxCarVisible;
            CarsListUpdate();
        }

        public ICommand CommandCloseCarList
        {
            get
            {
                return m_CommandCloseCarList;
            }
        }
        private void PrivateCloseCarList()
        {
            ListBoxCarVisible = false;
        }

        public ICommand CommandDetectCarInRace
        {
            get
            {
                return m_CommandDetectCarInRace;
            }
        }
        /// <summary>
        /// Binds the car currently reported in race to the selected profile. An exact match of
        /// CarId, for any game, is selected and added at once. Without one, the (0,0) and (1,1)
        /// games go straight to the custom car path. The (11,1) game first retries with CarIdLong
        /// passed through filterContent, and any other game does nothing.
        /// </summary>
        private void PrivateCommandDetectCarInRace()
        {
            // Convert.ToInt16 throws OverflowException for ids outside the short range and
            // FormatException for non-numeric text, and neither is caught here.
            int MajorID = Convert.ToInt16(GameMajorId);
            int MinorID = Convert.ToInt16(GameMinorId);
            // Iterate Carlist for matching car, otherwise add the custom car to profile
            foreach (var k in CarList)
            {
                // An empty CarId is skipped, so it cannot match a car whose id is empty.
                if (CarId != "" && k.CarListItemId == CarId)
                {

                    CarListSelectedItem = k;
                    PrivateAddCarToProfile();

                    return;
                }
            }
            //Match for Assetto Corsa
            if (MajorID == 0 && MinorID == 0)
            {
                PrivateCarDetectedNotOnList();
            }
            //Match for AMS2
            if (MajorID == 1 && MinorID == 1)
            {
                PrivateCarDetectedNotOnList();
            }
            //Match for rF2
            if (MajorID == 11 && MinorID == 1)
            {
                var filteredCar = filterContent(CarIdLong);
                foreach (var k in CarList)
                {
                    if (filteredCar != "" && k.CarListItemId == filteredCar)
                    {

                        CarListSelectedItem = k;
                        PrivateAddCarToProfile();

                        return;
                    }
                }
                PrivateCarDetectedNotOnList();
            }
        }

        /// <summary>
        /// Replaces each character from the set ~ # % &amp; * { } ( ) / : &lt; &gt; ? | " - with a
        /// space, then deletes all whitespace, so the remaining characters run together. For
        /// example, "Car (A) - b" becomes "CarAb". A null input makes Regex.Replace throw
        /// ArgumentNullException.
        /// </summary>
        private static string filterContent(string content)
        {
            string pattern = @"[\~#%&*{}()/:<>?|""-]";
            {
                string replacement = " ";
                Regex rgx = new Regex(pattern);
                content = rgx.Replace(content, replacement);
                content = Regex.Replace(content, @"\s+", "");
            }
            return content;
        }
        /// <summary>
        /// Executes the custom car save command held by Instance, with no parameter, when one is
        /// set. It then rebuilds the car list and its bound icons, so the view reflects the current
        /// config.
        /// </summary>
        private void PrivateCarDetectedNotOnList()
        {
            ICommand CommandSaveCustomCarsList = Instance.CommandSaveCustomCarsList;

            if (CommandSaveCustomCarsList != null)
            {
                CommandSaveCustomCarsList.Execute(null);
            }
            CarsListUpdate();
        }

        public ICommand CommandSetAsCarDefault
        {
            get
            {
                return m_CommandSetAsCarDefault;
            }
        }

        public ICommand CommandAddCarToProfile
        {
            get
            {
                return m_CommandAddCarToProfile;
            }
        }

        public ICommand CommandRemoveCarFromProfile
        {
            get
            {
                return m_CommandRemoveCarFromProfile;
            }
        }

        private void PrivateSetCarDefault()
        {
            lock (ProfileCarListLock)
            {
                PrivateSetCarDefaultUnlocked();
            }
        }

        /// <summary>
        /// Adds the currently selected binding to ProfileCarList and flags it. The local refers to
        /// the same object, so setting the flag also changes the entry just added. The save command
        /// from Instance then runs with no parameter.
        /// </summary>
        private void PrivateSetCarDefaultUnlocked()
        {
            var ProfileCarListName = ProfileListSelectedItem;
            ProfileCarList.Add(ProfileListSelectedItem);
            ProfileCarListName.ProfileListItemShowIcon = true;
            ICommand CommandSaveProfileCarsList = Instance.CommandSaveProfileCarsList;

            if (CommandSaveProfileCarsList != null)
            {
                CommandSaveProfileCarsList.Execute(null);
            }
        }

        /// <summary>
        /// Binds CarListSelectedItem to a profile under ProfileCarListLock. A non-blank
        /// selectedprofileName first selects that profile by its name without extension. With no
        /// such profile, or no profile selected at all, nothing is bound.
        /// </summary>
        public void PrivateAddCarToProfile(string selectedprofileName = "")
        {
            lock (ProfileCarListLock)
            {
                PrivateAddCarToProfileUnlocked(selectedprofileName);
            }
        }
        private void PrivateAddCarToProfileUnlocked(string selectedprofileName = "")
        {
            // Reloads the bindings from the config first, so the new one is added to the current
            // set rather than to an earlier list.
            this.ProfileToCarListBuild();

            if (!String.IsNullOrWhiteSpace(selectedprofileName))
            {
                // FirstOrDefault yields null when the name is absent, and the check below turns
                // that into an early return.
                SettingsListSelectedItem = SettingsList.FirstOrDefault(x => x.SettingListItemFileName == selectedprofileName);
            }
            if (SettingsListSelectedItem == null)
            {
                return;
            }

            TextboxFileName = SettingsListSelectedItem.SettingListItemFileName;
            
            if (CarListSelectedItem != null && SettingsListSelectedItem != null)
            {
                // The new binding uses the car id and the profile's file name with extension. If
                // no car is selected, the previous ProfileListSelectedItem is used instead.
                ProfileListSelectedItem = new ProfileListItem()
                {
                    ProfileListItemId = CarListSelectedItem.CarListItemId,
                    ProfileListItemProfileName = SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                    ProfileListItemShowIcon = false
                };
            }

            var ProfileCarListName = ProfileListSelectedItem;
            if (ProfileCarListName != null)
            {
                ProfileCarList.Add(ProfileCarListName);
            }

            ProfileCarListName.ProfileListItemShowIcon = true;

            // The Add variant of the save command runs last, after the binding is in
            // ProfileCarList and in ProfileListSelectedItem.
            ICommand CommandSaveProfileCarsList = Instance.CommandSaveProfileCarsListAdd;

            if (CommandSaveProfileCarsList != null)
            {
                CommandSaveProfileCarsList.Execute(null);
            }
        }
        /// <summary>
        /// Mirror of the add path, under the same lock. It reloads the bindings, optionally selects
        /// a profile by name and describes the binding from the selected car and profile. It then
        /// takes the binding out of ProfileCarList and runs the Remove variant of the save command
        /// from Instance.
        /// </summary>
        public void PrivateRemoveCarToProfile(string selectedprofileName = "")
        {
            lock (ProfileCarListLock)
            {
                PrivateRemoveCarToProfileUnlocked(selectedprofileName);
            }
        }
        private void PrivateRemoveCarToProfileUnlocked(string selectedprofileName = "")
        {
            try
            {
                this.ProfileToCarListBuild();

                if (!String.IsNullOrWhiteSpace(selectedprofileName))
                {
                    SettingsListSelectedItem = SettingsList.FirstOrDefault(x => x.SettingListItemFileName == selectedprofileName);
                }
                // The file name box is updated only when a profile is selected and at least one
                // binding exists after the reload.
                if (SettingsListSelectedItem != null && ProfileCarList.Any())
                {
                    TextboxFileName = SettingsListSelectedItem.SettingListItemFileName;
                }

                if (CarListSelectedItem != null && SettingsListSelectedItem != null)
                {
                    ProfileListSelectedItem = new ProfileListItem()
                    {
                        ProfileListItemId = CarListSelectedItem.CarListItemId,
                        ProfileListItemProfileName = SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                        ProfileListItemShowIcon = false
                    };
                }

                var ProfileCarListName = ProfileListSelectedItem;
               
                var existingBinding = ProfileCarList.FirstOrDefault(p => p.ProfileListItemId == ProfileCarListName.ProfileListItemId && p.ProfileListItemProfileName == ProfileCarListName.ProfileListItemProfileName);
                ProfileCarList.Remove(existingBinding ?? ProfileCarListName);

                var selectedFileName = SettingsListSelectedItem.SettingListItemFileName;

                ProfileCarListName.ProfileListItemShowIcon = false;

                ICommand CommandSaveProfileCarsList = Instance.CommandSaveProfileCarsListRemove;

                if (CommandSaveProfileCarsList != null)
                {
                    CommandSaveProfileCarsList.Execute(null);
                }
            }
            catch(Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PrivateRemoveCarToProfile Failed! " + e.Message);
            }
        }

        /// <summary>
        /// Toggled by PrivateOpenCarList and cleared by PrivateCloseCarList.
        /// </summary>
        public bool ListBoxCarVisible
        {
            get
            {
                return m_ListBoxCarVisible;
            }
            set
            {
                m_ListBoxCarVisible = value;
                OnPropertyChanged("ListBoxCarVisible");
            }
        }

        /// <summary>
        /// Set only by the binding rebuild: true exactly when the selected game matched one of its
        /// id branches.
        /// </summary>
        public bool ButtonCarListVisible
        {
            get
            {
                return m_ButtonCarListVisible;
            }
            set
            {
                m_ButtonCarListVisible = value;
                OnPropertyChanged("ButtonCarListVisible");
            }
        }

        /// <summary>
        /// The Load, Save, Delete and Set Default flags are computed together by
        /// SaveLoadButtonEnabledSet. Setting one directly holds only until that method runs again.
        /// </summary>
        public bool ButtonLoadEnabled
        {
            get
            {
                return m_ButtonLoadEnabled;
            }
            set
            {
                m_ButtonLoadEnabled = value;
                OnPropertyChanged("ButtonLoadEnabled");
            }
        }

        public bool ButtonSaveEnabled
        {
            get
            {
                return m_ButtonSaveEnabled;
            }
            set
            {
                m_ButtonSaveEnabled = value;
                OnPropertyChanged("ButtonSaveEnabled");
            }
        }

        public bool ButtonDeleteEnabled
        {
            get
            {
                return m_ButtonDeleteEnabled;
            }
            set
            {
                m_ButtonDeleteEnabled = value;
                OnPropertyChanged("ButtonDeleteEnabled");
            }
        }

        /// <summary>
        /// Written by the GameListSelectedItem setter, which enables it only for an enabled,
        /// supported, non-custom game.
        /// </summary>
        public bool ButtonGameSettingsEnabled
        {
            get
            {
                return m_ButtonGameSettingsEnabled;
            }
            set
            {
                m_ButtonGameSettingsEnabled = value;
                OnPropertyChanged("ButtonGameSettingsEnabled");
            }
        }

        public bool ButtonRecommendedSettingsEnabled
        {
            get
            {
                return m_ButtonRecommendedSettingsEnabled;
            }
            set
            {
                m_ButtonRecommendedSettingsEnabled = value;
                OnPropertyChanged("ButtonRecommendedSettingsEnabled");
            }
        }

        public bool ButtonSetDefaultEnabled
        {
            get
            {
                return m_ButtonSetDefaultEnabled;
            }
            set
            {
                m_ButtonSetDefaultEnabled = value;
                OnPropertyChanged("ButtonSetDefaultEnabled");
            }
        }

        public bool ButtonDetectCarEnabled
        {
            get
            {
                return m_ButtonDetectCarEnabled;
            }
            set
            {
                m_ButtonDetectCarEnabled = value;
                OnPropertyChanged("ButtonDetectCarEnabled");
            }
        }

        /// <summary>
        /// Remove and Add are written by CarsListSelectionChanged, and
        /// PrivateProfileSelectionChanged also turns Add off after a profile change.
        /// </summary>
        public bool ButtonRemoveCarEnabled
        {
            get
            {
                return m_ButtonRemoveCarEnabled;
            }
            set
            {
                m_ButtonRemoveCarEnabled = value;
                OnPropertyChanged("ButtonRemoveCarEnabled");
            }
        }

        public bool ButtonAddCarEnabled
        {
            get
            {
                return m_ButtonAddCarEnabled;
            }
            set
            {
                m_ButtonAddCarEnabled = value;
                OnPropertyChanged("ButtonAddCarEnabled");
            }
        }




        public bool CheckboxIsTuningMenuSaveChecked
        {
            get
            {
                return m_CheckboxIsTuningMenuSaveChecked;
            }
            set
            {
                m_CheckboxIsTuningMenuSaveChecked = value;
                OnPropertyChanged("CheckboxIsTuningMenuSaveChecked");
            }
        }

        public bool CheckboxIsDynamicFfbSaveChecked
        {
            get
            {
                return m_CheckboxIsDynamicFfbSaveChecked;
            }
            set
            {
                m_CheckboxIsDynamicFfbSaveChecked = value;
                OnPropertyChanged("CheckboxIsDynamicFfbSaveChecked");
            }
        }

        public bool CheckboxIsVibrationSaveChecked
        {
            get
            {
                return m_CheckboxIsVibrationSaveChecked;
            }
            set
            {
                m_CheckboxIsVibrationSaveChecked = value;
                OnPropertyChanged("CheckboxIsVibrationSaveChecked");
            }
        }

        public bool CheckboxIsLedSaveChecked
        {
            get
            {
                return m_CheckboxIsLedSaveChecked;
            }
            set
            {
                m_CheckboxIsLedSaveChecked = value;
                OnPropertyChanged("CheckboxIsLedSaveChecked");
            }
        }

        public bool CheckboxIsItmSaveChecked
        {
            get
            {
                return m_CheckboxIsItmSaveChecked;
            }
            set
            {
                m_CheckboxIsItmSaveChecked = value;
                OnPropertyChanged("CheckboxIsItmSaveChecked");
            }
        }

        public bool CheckboxIsTuningMenuSaveEnabled
        {
            get
            {
                return m_CheckboxIsTuningMenuSaveEnabled;
            }
            set
            {
                m_CheckboxIsTuningMenuSaveEnabled = value;
                OnPropertyChanged("CheckboxIsTuningMenuSaveEnabled");
            }
        }

        public bool CheckboxIsDynamicFfbSaveEnabled
        {
            get
            {
                return m_CheckboxIsDynamicFfbSaveEnabled;
            }
            set
            {
                m_CheckboxIsDynamicFfbSaveEnabled = value;
                OnPropertyChanged("CheckboxIsDynamicFfbSaveEnabled");
            }
        }

        public bool CheckboxIsVibrationSaveEnabled
        {
            get
            {
                return m_CheckboxIsVibrationSaveEnabled;
            }
            set
            {
                m_CheckboxIsVibrationSaveEnabled = value;
                OnPropertyChanged("CheckboxIsVibrationSaveEnabled");
            }
        }

        public bool CheckboxIsLedSaveEnabled
        {
            get
            {
                return m_CheckboxIsLedSaveEnabled;
            }
            set
            {
                m_CheckboxIsLedSaveEnabled = value;
                OnPropertyChanged("CheckboxIsLedSaveEnabled");
            }
        }

        public bool CheckboxIsItmSaveEnabled
        {
            get
            {
                return m_CheckboxIsItmSaveEnabled;
            }
            set
            {
                m_CheckboxIsItmSaveEnabled = value;
                OnPropertyChanged("CheckboxIsItmSaveEnabled");
            }
        }


        /// <summary>
        /// The load checked flags are set by ProfileSelectionChanged. It checks only the tuning
        /// menu for the recommended profile, and it clears the other four when a recommended row or
        /// no row is selected.
        /// </summary>
        public bool CheckboxIsTuningMenuLoadChecked
        {
            get
            {
                return m_CheckboxIsTuningMenuLoadChecked;
            }
            set
            {
                m_CheckboxIsTuningMenuLoadChecked = value;
                OnPropertyChanged("CheckboxIsTuningMenuLoadChecked");
            }
        }

        public bool CheckboxIsDynamicFfbLoadChecked
        {
            get
            {
                return m_CheckboxIsDynamicFfbLoadChecked;
            }
            set
            {
                m_CheckboxIsDynamicFfbLoadChecked = value;
                OnPropertyChanged("CheckboxIsDynamicFfbLoadChecked");
            }
        }

        public bool CheckboxIsVibrationLoadChecked
        {
            get
            {
                return m_CheckboxIsVibrationLoadChecked;
            }
            set
            {
                m_CheckboxIsVibrationLoadChecked = value;
                OnPropertyChanged("CheckboxIsVibrationLoadChecked");
            }
        }

        public bool CheckboxIsLedLoadChecked
        {
            get
            {
                return m_CheckboxIsLedLoadChecked;
            }
            set
            {
                m_CheckboxIsLedLoadChecked = value;
                OnPropertyChanged("CheckboxIsLedLoadChecked");
            }
        }

        public bool CheckboxIsItmLoadChecked
        {
            get
            {
                return m_CheckboxIsItmLoadChecked;
            }
            set
            {
                m_CheckboxIsItmLoadChecked = value;
                OnPropertyChanged("CheckboxIsItmLoadChecked");
            }
        }

        /// <summary>
        /// For the load enable flags, PrivateLoadCheckboxUpdateForCustomGame sets four of them from
        /// IsCustomGame, and ProfileSelectionChanged then sets all five for the chosen row.
        /// Whichever of the two runs last decides the state.
        /// </summary>
        public bool CheckboxIsTuningMenuLoadEnabled
        {
            get
            {
                return m_CheckboxIsTuningMenuLoadEnabled;
            }
            set
            {
                m_CheckboxIsTuningMenuLoadEnabled = value;
                OnPropertyChanged("CheckboxIsTuningMenuLoadEnabled");
            }
        }

        public bool CheckboxIsDynamicFfbLoadEnabled
        {
            get
            {
                return m_CheckboxIsDynamicFfbLoadEnabled;
            }
            set
            {
                m_CheckboxIsDynamicFfbLoadEnabled = value;
                OnPropertyChanged("CheckboxIsDynamicFfbLoadEnabled");
            }
        }

        public bool CheckboxIsVibrationLoadEnabled
        {
            get
            {
                return m_CheckboxIsVibrationLoadEnabled;
            }
            set
            {
                m_CheckboxIsVibrationLoadEnabled = value;
                OnPropertyChanged("CheckboxIsVibrationLoadEnabled");
            }
        }

        public bool CheckboxIsLedLoadEnabled
        {
            get
            {
                return m_CheckboxIsLedLoadEnabled;
            }
            set
            {
                m_CheckboxIsLedLoadEnabled = value;
                OnPropertyChanged("CheckboxIsLedLoadEnabled");
            }
        }

        public bool CheckboxIsItmLoadEnabled
        {
            get
            {
                return m_CheckboxIsItmLoadEnabled;
            }
            set
            {
                m_CheckboxIsItmLoadEnabled = value;
                OnPropertyChanged("CheckboxIsItmLoadEnabled");
            }
        }

        public bool IsAutoSetupAvailable
        {
            get
            {
                return m_IsAutoSetupAvailable;
            }
            set
            {
                m_IsAutoSetupAvailable = value;
                OnPropertyChanged("IsAutoSetupAvailable");
            }
        }

        public bool DialogProfileAlreadyExistsDoForAll
        {
            get
            {
                return m_DialogProfileAlreadyExistsDoForAll;
            }
            set
            {
                m_DialogProfileAlreadyExistsDoForAll = value;
                OnPropertyChanged("DialogProfileAlreadyExistsDoForAll");
            }
        }

        public bool DialogCarProfileRelationAssignNew
        {
            get
            {
                return m_DialogCarProfileRelationAssignNew;
            }
            set
            {
                m_DialogCarProfileRelationAssignNew = value;
                OnPropertyChanged("DialogCarProfileRelationAssignNew");
            }
        }

        public bool DialogProfileInUse
        {
            get
            {
                return m_DialogProfileInUse;
            }
            set
            {
                m_DialogProfileInUse = value;
                OnPropertyChanged("DialogProfileInUse");
            }
        }

        public bool DialogCustomCarNew
        {
            get
            {
                return m_DialogCustomCarNew;
            }
            set
            {
                m_DialogCustomCarNew = value;
                OnPropertyChanged("DialogCustomCarNew");
            }
        }




        public string CurrentCar
        {
            get
            {
                return m_CurrentCar;
            }
            set
            {
                m_CurrentCar = value;
                OnPropertyChanged("CurrentCar");
            }
        }
        public string CurrentCarName
        {
            get
            {
                return m_CurrentCarName;
            }
            set
            {
                m_CurrentCarName = value;
                OnPropertyChanged("CurrentCarName");
            }
        }

        public bool ShowBoundIcon
        {
            get
            {
                return m_ShowBoundIcon;
            }
            set
            {
                m_ShowBoundIcon = value;
                OnPropertyChanged("ShowBoundIcon");
            }
        }
    }
}
