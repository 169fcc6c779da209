/*
 * Prepares the per-user XML folder at startup and manages custom games, favourites and the
 * telemetry link to the wheel. InitilizePrerequites is meant to run first: it creates or restores
 * the custom game file, moves cars lists from the update folder into the user folder and refreshes
 * cars lists and current settings from the installation folder. InitializeGameEvents then stores
 * the wheel and telemetry threads, rebuilds the UI lists and, through PopulateGameList, wires
 * telemetry events to the wheel thread and starts telemetry. Adding, editing and deleting custom
 * games writes CustomGameConfig.xml and the registry, then reloads the game config and rebuilds
 * both game lists, and SetFavouriteItem re-applies the shared FavoriteList flags after each
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Win32;
using GameControlService.Model;
using GameControlService;
using Newtonsoft.Json;
using System.IO;
using System.Collections.ObjectModel;
using System.Configuration;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Holds the wheel and telemetry threads that InitializeGameEvents hands in, so
    /// InitializeGameEvents must run before PopulateGameList, EditCustomGame, DeleteCustomGame or
    /// AddCustomGame can use them.
    /// </summary>
    public class GameDashboard
    {
        #region Private Fields
        /// <summary>
        /// Wheel thread set by InitializeGameEvents; it receives the telemetry events and is
        /// started with the shared telemetry data.
        /// </summary>
        private PCThreadDeviceWheelMain m_ThreadDeviceWheelMain;
        /// <summary>
        /// Shared telemetry data object that is passed to Start on both the wheel thread and the
        /// telemetry thread.
        /// </summary>
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        /// <summary>
        /// Telemetry thread; the custom game methods call LaunchViaExeClicked on it when it is set,
        /// and PopulateGameList starts it.
        /// </summary>
        private PCThreadGameTelemetry m_ThreadGameTelemetry;
        private uint baseType = default;
        private uint wheelType = default;
        public static int CustomGameCount;
        /// <summary>
        /// Telemetry thread whose events were last wired up, which lets PopulateGameList add
        /// handlers only when the thread pair changes.
        /// </summary>
        private PCThreadGameTelemetry m_SubscribedThreadGameTelemetry;
        /// <summary>
        /// Wheel thread that last received the handlers; it is compared with
        /// m_ThreadDeviceWheelMain for the same reason.
        /// </summary>
        private PCThreadDeviceWheelMain m_SubscribedThreadDeviceWheelMain;
        #endregion
        #region Public methods

        /// <summary>
        /// Marks a game as favourite or not by its title. A title missing from the save/load list
        /// does nothing, and any exception is logged instead of thrown.
        /// </summary>
        public void SetGameFavorite(GameFavouriteModel gameFavModel)
        {
            try
            {
                // Matches on the exact list item title, so a game renamed in the model but not in
                // the list is not found.
                PCUiUserControlListboxGames.GameListItem CardPra1 = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == gameFavModel.GameName);
                if (CardPra1 != null)
                {
                    // The item's config index is stored as text or an object and has to be
                    // converted before the list box can use it.
                    int GameListItemConfigIndex = Convert.ToInt32(CardPra1.GameListItemConfigIndex);
                    PCUiUserControlListboxGames.Instance.PrivateSetGameFavorite(GameListItemConfigIndex, gameFavModel);
                    // Copies the FavoriteList flags back onto the available game items so that
                    // they show the new state.
                    SetFavouriteItem();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"SetGameFavorite Failed! {ex.Message.ToString()}");
            }
        }

        /// <summary>
        /// Runs the startup file steps in a fixed order. The custom game file is checked first, and
        /// the update folder is created and then drained (copy before clear) so that update files
        /// reach the user folder before they are deleted. The cars list checks then run against the
        /// refreshed user folder.
        /// </summary>
        public void InitilizePrerequites()
        {
            PrivateFileCheck();
            PrivateCreateUpdateFolder();
            PrivateCopyCustomGameFile();
            PrivateCopyConfigurationFile();
            // Copies only XML files with CarsList in their names from the update folder.
            PrivateCopyUpdate();
            // Deletes everything left in the update folder, including files that PrivateCopyUpdate
            // skipped.
            PrivateClearUpdate();
            // Refreshes the shipped cars lists and seeds the custom and profile cars lists that
            // are missing.
            PrivateCheckAndCopyCDALPLists();
            // Copies CurrentSettings.xml on the first run or whenever its config version differs
            // from the installed copy.
            PrivateCheckAndCopyCurrentSettings();
        }

        /// <summary>
        /// Stores the threads, rebuilds the game, profile and car lists, connects and starts
        /// telemetry, removes stale virtual store configuration files and, for a named device,
        /// duplicates the recommended profile locally. Only TaskCanceledException is caught here,
        /// so other exceptions reach the caller.
        /// </summary>
        public void InitializeGameEvents(PCThreadDeviceWheelMain cThreadDeviceWheelMain, PCGameTelemetryDataJsonShared pCGameTelemetryDataJsonShared, PCThreadGameTelemetry pCThreadGameTelemetry, string deviceName)
        {
            try
            {
                m_ThreadDeviceWheelMain = cThreadDeviceWheelMain;
                m_TelemetryDataJsonShared = pCGameTelemetryDataJsonShared;
                m_ThreadGameTelemetry = pCThreadGameTelemetry;

                // The lists are rebuilt before the selection-changed calls, which work on the
                // freshly built profile and car lists.
                PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
                PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");
                PCUiUserControlTabSaveLoad.Instance.CarListBuild();
                PCUiUserControlTabSaveLoad.Instance.ProfileSelectionChanged();
                PCUiUserControlTabSaveLoad.Instance.CarsListSelectionChanged();

                // The wheel thread is started here only when no device name is given; with a
                // device name it is not started by this method.
                if (string.IsNullOrEmpty(deviceName))
                {
                    m_ThreadDeviceWheelMain.Start(m_TelemetryDataJsonShared);
                }

                // Needs m_ThreadGameTelemetry set above, because PopulateGameList calls Start on
                // it without a null check.
                PopulateGameList();
                // Runs after telemetry has started and deletes any Configuration.xml copies that
                // sit under the public VirtualStore folder.
                PrivateDeleteVirtualStoreConfiguration();

                // Needs the wheel thread, its device collection and a non-blank name. An empty
                // name has already started the wheel thread above and so skips this step.
                if ((m_ThreadDeviceWheelMain != null) && (m_ThreadDeviceWheelMain.m_DeviceCollection != null) && (!string.IsNullOrWhiteSpace(deviceName)))
                {
                    ZalmevanDeviceWheel zalmeVanDeviceData = m_ThreadDeviceWheelMain.m_DeviceCollection.DeviceGet(deviceName) as ZalmevanDeviceWheel;

                    if (zalmeVanDeviceData != null)
                    {
                        // Only an ZalmevanDeviceWheel gets here; the as-cast yields null for any other
                        // device type, and that case is skipped.
                        PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(zalmeVanDeviceData.Properties.BaseType, zalmeVanDeviceData.Properties.WheelType);
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException taskCanceledException)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"InitializeGameData Failed! {taskCanceledException.Message.ToString()}");
            }
        }

        private void PrivateLoadCurrentConfig()
        {
            String XmlFilePath = LogHelper.DIR.APPDATAXMLFOLDER + "\\CurrentSettings.xml";

            try
            {
                XDocument xDocument = XDocument.Load(XmlFilePath);
                FeaturePropertyAggregation featurePropertyAggregation = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCXmlFileWheelSettings::Load | XDocument.Load Failed! {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Overwrites the user Configuration.xml with the installed copy each time it runs.
        /// Failures are logged under the PrivateCopyUpdate text.
        /// </summary>
        private void PrivateCopyConfigurationFile()
        {
            try
            {
                String Src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\Configuration.xml";
                String Dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\Configuration.xml";
                PCUtilDirectoriesAndFiles.Copy(Src, Dst, true);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"WindowMain::PrivateCopyUpdate(): exception thrown: {e.Message.ToString()}");
            }
        }

        private void PrivateCopyCustomGameFile()
        {
            try
            {
                String Src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CustomGameConfig.xml";
                String Dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";

                if (!File.Exists(Src)) PCUtilDirectoriesAndFiles.Copy(Src, Dst, true);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"WindowMain::PrivateCopyUpdate(): exception thrown: {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Reads the JSON text of the FFBProfile child element into a dynamic FFB property. When
        /// parsing yields null, Property is left untouched.
        /// </summary>
        private void CurrentConfigLoadFFBProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            FeaturePropertyDynamicFFB featurePropertyDynamicFFBLoaded = FeaturePropertyUtilJsonParser.FFBProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "FFBProfile"));
            if (featurePropertyDynamicFFBLoaded != null)
            {
                // The game id pair is set to -1, -1 before the profile is stored into the
                // aggregation passed by ref.
                featurePropertyDynamicFFBLoaded.SetGameId(-1, -1);
                Property.DynamicFFBCopySet = featurePropertyDynamicFFBLoaded;
            }
        }

        /// <summary>
        /// Rewrites an existing custom game under its existing major and minor ids, so that data
        /// keyed by those ids stays attached. It returns false when the game config fails to
        /// load, a non-Steam launch path is missing or the rewrite fails. An exception is logged
        /// and the method returns false.
        /// </summary>
        public async Task<bool> EditCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                // GameID is used directly as a position in the config's parallel lists
                // (MajorIdList, TitleList and so on), so it has to be a valid index into them.
                int GameListItemConfigIndex = Convert.ToInt32(customGameModel.GameID);
                // The favourite flag is read from FavoriteList under the old title before the
                // delete removes that entry.
                bool IsFavourite = false;
                PCXmlFileGameConfig m_XMLConfig = new PCXmlFileGameConfig();
                if (!m_XMLConfig.Initialize())
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateEditCustomGame | XMLConfig.Initialize() Failed! ");
                    return false;
                }
                // The ids are captured now because DeleteCustomGame removes this entry before the
                // rewrite reuses them.
                int AddedMajorId = m_XMLConfig.MajorIdList[GameListItemConfigIndex];
                int AddedMinorId = m_XMLConfig.MinorIdList[GameListItemConfigIndex];
                // A title with no FavoriteList entry leaves IsFavourite false.
                if (PCUiUserControlListboxGames.FavoriteList.Any() && PCUiUserControlListboxGames.FavoriteList.ContainsKey(m_XMLConfig.TitleList[GameListItemConfigIndex]))
                {
                    IsFavourite = PCUiUserControlListboxGames.FavoriteList[m_XMLConfig.TitleList[GameListItemConfigIndex]];
                }
                string Title = m_XMLConfig.TitleList[GameListItemConfigIndex];
                string Image = m_XMLConfig.ImageLogoList[GameListItemConfigIndex];
                bool IsExeLaunch = m_XMLConfig.IsLaunchViaExeList[GameListItemConfigIndex];
                string LaunchId = m_XMLConfig.SteamIdList[GameListItemConfigIndex];
                string ExecutableName = m_XMLConfig.ExeLaunchList[GameListItemConfigIndex];
                List<string> AddedExeDetectionList = m_XMLConfig.ExeNameListList[GameListItemConfigIndex];
                // The dialog is first filled from the stored entry; the lines below then overwrite
                // title, Steam flag, launch target, exe list and image with the model's values.
                PCUserControlDialogAddCustomGame.Instance.GameTitle = Title;
                PCUserControlDialogAddCustomGame.Instance.GameImagePath = Image;
                PCUserControlDialogAddCustomGame.Instance.IsSteamGame = !IsExeLaunch;
                PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath = IsExeLaunch ? ExecutableName : LaunchId;

                PCUserControlDialogAddCustomGame.Instance.GameExePathList.Clear();
                foreach (string item in AddedExeDetectionList)
                {
                    PCUserControlDialogAddCustomGame.Instance.GameExePathList.Add(item);
                }
                PCUserControlDialogAddCustomGame.Instance.GameTitle = customGameModel.GameName;
                PCUserControlDialogAddCustomGame.Instance.IsSteamGame = customGameModel.SteamID != null;
                PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath = customGameModel.SteamID != null ? $"steam://rungameid/{customGameModel.SteamID}" : customGameModel.ExeDetection;
                // Replaces the detection list with a single entry, the model's ExePathDetectVia.
                PCUserControlDialogAddCustomGame.Instance.GameExePathList = new ObservableCollection<string> { customGameModel.ExePathDetectVia };
                PCUserControlDialogAddCustomGame.Instance.GameImagePath = customGameModel.ImagePath;

                // A non-Steam launch path that is not an existing file is refused before the old
                // entry is removed.
                if (!PCUserControlDialogAddCustomGame.Instance.IsSteamGame && !PCUtilDirectoriesAndFiles.FileExists(PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath))
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Custom game edit failed ,Please check game exe path");
                    return false;
                }
                // Removes the old entry and its FavoriteList key and rebuilds the lists, using the
                // config index from the model.
                DeleteCustomGame(customGameModel.GameID);
                // The dialog values are copied into a new list so that the later Reset cannot
                // change what is written.
                List<string> AddedExeDetectionListNew = new List<string>(PCUserControlDialogAddCustomGame.Instance.GameExePathList);
                // Writes the entry back with the old ids. A false result is logged and returned.
                if (!PrivateEditCustomGameXmlEntry(AddedMajorId, AddedMinorId,
                    PCUserControlDialogAddCustomGame.Instance.GameTitle,
                    PCUserControlDialogAddCustomGame.Instance.GameImagePath,
                    PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath,
                    PCUserControlDialogAddCustomGame.Instance.IsSteamGame,
                    IsFavourite,
                    AddedExeDetectionListNew))
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateEditCustomGame | PrivateEditCustomGameXmlEntry Failed! ");
                    return false;
                }
                // Reloads the config so that the rebuild below sees the rewritten entry.
                if (!m_XMLConfig.Initialize())
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateEditCustomGame | m_XMLConfig.Initialize() Failed! ");
                    return false;
                }

                // The list box is rebuilt before the save/load list, and the active profile is
                // then pointed at the same major and minor ids.
                PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
                PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
                PCUiUserControlTabSaveLoad.Instance.ActiveProfileUpdate(AddedMajorId, AddedMinorId, "");
                // The telemetry thread is told about the change only if InitializeGameEvents has
                // set it.
                if (m_ThreadGameTelemetry != null)
                {
                    m_ThreadGameTelemetry.LaunchViaExeClicked();
                }
                // Re-applies favourite flags after the rebuild, which creates fresh list items.
                SetFavouriteItem();
                // Clears the shared dialog singleton so that the next add or edit starts empty.
                PCUserControlDialogAddCustomGame.Instance.Reset();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"EditCustomGame | Message: {ex.Message.ToString()}");
                return false;
            }

            // Reached only on success.
            return true;
        }

        /// <summary>
        /// For every available game whose name is a FavoriteList key, copies the stored flag onto
        /// the item. Games without a key keep their current flag, and an empty list does nothing.
        /// </summary>
        private static void SetFavouriteItem()
        {
            if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any())
            {
                PCUiUserControlListboxGames.Instance.AvailableGameList.ForEach(x =>
                {
                    if (PCUiUserControlListboxGames.FavoriteList.ContainsKey(x.Name))
                        x.IsFavourite = PCUiUserControlListboxGames.FavoriteList[x.Name];
                });
            }
        }

        /// <summary>
        /// Deletes a custom game by its config index. Param may be any value Convert.ToInt32
        /// accepts.
        /// </summary>
        public void DeleteCustomGame(object Param)
        {
            int GameListItemConfigIndex = Convert.ToInt32(Param);

            // Returns early only when the available list is non-empty and no item has this GameID.
            // An empty list lets the delete go ahead.
            if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any() &&
                !PCUiUserControlListboxGames.Instance.AvailableGameList.Exists(x => x.GameID == GameListItemConfigIndex))
            {
                return;
            }

            // A fresh config object is loaded so that its lists match the file at the time of the
            // delete.
            PCXmlFileGameConfig m_XMLConfig = new PCXmlFileGameConfig();
            if (!m_XMLConfig.Initialize())
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateDeleteCustomGame | XMLConfig.Initialize() Failed! ");
                return;
            }
            // The ids and image are read by index before CustomGameDelete runs.
            int AddedMajorId = m_XMLConfig.MajorIdList[GameListItemConfigIndex];
            int AddedMinorId = m_XMLConfig.MinorIdList[GameListItemConfigIndex];
            string AddedImgUrl = m_XMLConfig.ImageLogoList[GameListItemConfigIndex];
            // Removes the entry identified by the major and minor id pair.
            m_XMLConfig.CustomGameDelete(AddedMajorId, AddedMinorId);
            // Drops the game's favourite entry by its title; a title that is not a key is left
            // alone.
            if (PCUiUserControlListboxGames.FavoriteList.Any() && PCUiUserControlListboxGames.FavoriteList.ContainsKey(m_XMLConfig.TitleList[GameListItemConfigIndex]))
            {
                PCUiUserControlListboxGames.FavoriteList.Remove(m_XMLConfig.TitleList[GameListItemConfigIndex]);
            }

            // Reloads the config before the lists are rebuilt from it.
            if (!m_XMLConfig.Initialize())
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateDeleteCustomGame | m_XMLConfig.Initialize() Failed! ");
                return;
            }
            // Rebuilds with false as the first argument, whereas add and edit pass true.
            PCUiUserControlListboxGames.Instance.GameListBuild(false, false);
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
            // The telemetry thread is told about the change only if it is set, then favourite
            // flags are re-applied to the rebuilt items.
            if (m_ThreadGameTelemetry != null)
            {
                m_ThreadGameTelemetry.LaunchViaExeClicked();
            }
            SetFavouriteItem();
        }

        /// <summary>
        /// Searches the public VirtualStore folder for Configuration.xml files under any control
        /// folder and its xml subfolders, and deletes each one it finds. A missing VirtualStore
        /// folder returns at once, and any exception is logged and stops the remaining deletes.
        /// </summary>
        private void PrivateDeleteVirtualStoreConfiguration()
        {
            try
            {
                // The root is the PUBLIC environment variable followed by \VirtualStore.
                string PathVirtualStore = Environment.GetEnvironmentVariable("PUBLIC") + "\\VirtualStore";
                String XmlDirName = "xml";
                String XmlFilename = "Configuration.xml";
                List<String> PotentialVirtualStoreConfigurationFilesToDelete;

                if (!Directory.Exists(PathVirtualStore))
                {
                    return;
                }
                // Matches folders named exactly control at any depth below the VirtualStore root.
                String[] VirtualStoreControlSubDirs = Directory.GetDirectories(PathVirtualStore, "control", SearchOption.AllDirectories);

                // Get the potential configuration file path: VirtualStore/control/**/xml/configuration.xml
                List<String> VirtualStoreXmlSubdirs = new List<String>();
                // The loop variable is named Directory, so the class is reached through
                // System.IO.Directory inside the loop.
                foreach (String Directory in VirtualStoreControlSubDirs)
                {
                    VirtualStoreXmlSubdirs.AddRange(System.IO.Directory.GetDirectories(Directory, XmlDirName, SearchOption.AllDirectories));
                }

                // For each xml folder, every Configuration.xml at any depth below it is collected.
                PotentialVirtualStoreConfigurationFilesToDelete = new List<String>();
                foreach (String SubDirectory in VirtualStoreXmlSubdirs)
                {
                    PotentialVirtualStoreConfigurationFilesToDelete.AddRange(System.IO.Directory.GetFiles(SubDirectory, XmlFilename, SearchOption.AllDirectories));
                }

                // Try deleting the found file paths
                foreach (String FilePath in PotentialVirtualStoreConfigurationFilesToDelete)
                {
                    // Each found path is deleted and logged; nothing is deleted outside the
                    // collected list.
                    PCUtilDirectoriesAndFiles.Delete(FilePath);
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"DELETED: {FilePath}");
                }

            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"WindowMain::PrivateDeleteVirtualStoreConfiguration | Message: {e.Message.ToString()}");
            }

        }

        /// <summary>
        /// After a cars list has been recopied, renames each element in the matching profile cars
        /// list to the name of the cars list element that has the same CarName. Nothing changes
        /// when the profile file is absent.
        /// </summary>
        private void CorrectProfileCarsListXml()
        {
            String CarsListXmlFile = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_WRC_23.xml";
            String ProfileCarsListXmlFile = LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_WRC_23.xml";

            // The cars list is loaded before the existence check, so a missing cars list throws;
            // the caller only runs this right after copying that list.
            XElement carsListroot = XDocument.Load(CarsListXmlFile).Root;

            if (File.Exists(ProfileCarsListXmlFile))
            {
                XDocument profileCarsListDoc = XDocument.Load(ProfileCarsListXmlFile);

                // Descendants covers elements at every depth, not only the root's children.
                List<XElement> elementsUpdate = profileCarsListDoc.Root.Descendants().ToList();
                List<XElement> elementsNew = carsListroot.Descendants().ToList();

                foreach (var updateElement in elementsUpdate)
                {
                    // ToString on an XAttribute yields the whole name="value" text, and both sides
                    // are formatted the same way, so the comparison is by CarName value. An
                    // element without CarName makes Attribute return null, and the call throws.
                    String carName = updateElement.Attribute("CarName").ToString();

                    foreach (var newElement in elementsNew)
                    {
                        if (newElement.Attribute("CarName").ToString() == carName)
                        {
                            // Only the element name is updated; attributes and children stay. When
                            // several cars list elements share a CarName, the last match sets the
                            // name.
                            updateElement.Name = newElement.Name;
                        }
                    }
                }
                // The profile file is saved even when no element was renamed.
                profileCarsListDoc.Save(ProfileCarsListXmlFile);
            }

        }
        /// <summary>
        /// Decides whether the installed CurrentSettings.xml overwrites the user copy. A local
        /// machine registry flag marks the first run: when it is unset the file is copied and the
        /// flag set to true; on later runs the file is copied only when the two config versions
        /// differ.
        /// </summary>
        private void PrivateCheckAndCopyCurrentSettings()
        {
            String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CurrentSettings.xml";
            String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CurrentSettings.xml";

            bool res = false;
            // res stays false when the value cannot be read, which is handled the same as a first
            // run.
            PCUtilRegistry.GetLocalSystemKey("SOFTWARE\\Welmenia\\FanatecService\\CurrentLedSettings", "IsCurrentSettingsLoaded", ref res);

            if (!res)
            {
                PrivateCopyCurrentSettings();
                res = true;
                PCUtilRegistry.SetLocalRegistryValue("SOFTWARE\\Welmenia\\FanatecService\\CurrentLedSettings", "IsCurrentSettingsLoaded", res);
            }
            else
            {
                // Versions are compared as strings, so any difference, not only a newer install,
                // triggers the copy.
                String fileVersionInstall = "";
                String fileVersionAppData = "";
                PCUtilDirectoriesAndFiles.ConfigVersionGet(src, out fileVersionInstall);
                PCUtilDirectoriesAndFiles.ConfigVersionGet(dst, out fileVersionAppData);
                if (fileVersionInstall != fileVersionAppData)
                {
                    PrivateCopyCurrentSettings();
                }
            }
        }

        /// <summary>
        /// Copies the installed CurrentSettings.xml over the user copy, overwriting it.
        /// </summary>
        private void PrivateCopyCurrentSettings()
        {
            String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CurrentSettings.xml";
            String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CurrentSettings.xml";
            PCUtilDirectoriesAndFiles.Copy(src, dst, true);
        }

        /// <summary>
        /// Creates the update folder when it does not exist, so that the copy and clear steps that
        /// follow find it.
        /// </summary>
        private void PrivateCreateUpdateFolder()
        {
            if (!PCUtilDirectoriesAndFiles.PathExists(LogHelper.DIR.UPDATEFOLDER))
            {
                PCUtilDirectoriesAndFiles.CreateDirectory(LogHelper.DIR.UPDATEFOLDER);
            }
        }

        /// <summary>
        /// Copies each file in the update folder whose path contains ".xml" and "CarsList" into the
        /// user XML folder under the same file name, overwriting, and write-protects the copy. Any
        /// exception is logged and skips the remaining files.
        /// </summary>
        private void PrivateCopyUpdate()
        {
            try
            {
                if (PCUtilDirectoriesAndFiles.PathExists(LogHelper.DIR.UPDATEFOLDER))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(LogHelper.DIR.UPDATEFOLDER);
                    string[] Files = Directory.GetFiles(LogHelper.DIR.UPDATEFOLDER);
                    foreach (string file in Files)
                    {
                        // This is a substring test on the full path, so a folder name containing
                        // these strings also matches.
                        if (file.Contains(".xml") &&
                            (file.Contains("CarsList")))
                        {
                            // Protection on an existing target is lifted first so that File.Copy
                            // can overwrite it.
                            if (PCUtilDirectoriesAndFiles.FileExists(Path.Combine(LogHelper.DIR.APPDATAXMLFOLDER, Path.GetFileName(file))))
                            {
                                PCUtilDirectoriesAndFiles.WriteProtection(false, Path.Combine(LogHelper.DIR.APPDATAXMLFOLDER, Path.GetFileName(file)));
                            }
                            File.Copy(file, Path.Combine(LogHelper.DIR.APPDATAXMLFOLDER, Path.GetFileName(file)), true);
                            // Protection is re-applied after the copy; the cars list check later
                            // treats a file that is not read-only as one to recopy.
                            PCUtilDirectoriesAndFiles.WriteProtection(true, Path.Combine(LogHelper.DIR.APPDATAXMLFOLDER, Path.GetFileName(file)));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"WindowMain::PrivateCopyUpdate(): exception thrown: {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Empties the update folder of all files and subfolders, recursively, while keeping the
        /// folder itself. Any exception is logged and stops the rest.
        /// </summary>
        private void PrivateClearUpdate()
        {
            try
            {
                if (PCUtilDirectoriesAndFiles.PathExists(LogHelper.DIR.UPDATEFOLDER))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(LogHelper.DIR.UPDATEFOLDER);
                    foreach (FileInfo file in directoryInfo.EnumerateFiles())
                    {
                        file.Delete();
                    }
                    foreach (DirectoryInfo subDirectory in directoryInfo.EnumerateDirectories())
                    {
                        subDirectory.Delete(true);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"WindowMain::PrivateClearUpdate(): exception thrown: {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Creates CustomGameConfig.xml in the user XML folder only when it is missing; any
        /// exception is logged.
        /// </summary>
        private void PrivateFileCheck()
        {
            try
            {
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml"))
                {
                    PrivateCreateCustomGameXml();
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"MainWindow::PrivateFileCheck(): exception thrown: {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Restores CustomGameConfig.xml from the temp folder when a copy is there; otherwise
        /// writes a new document holding only an empty Config root with a UTF-8 declaration.
        /// </summary>
        private void PrivateCreateCustomGameXml()
        {
            String TempFilename = Path.GetTempPath() + "\\CustomGameConfig.xml";
            String DestinationFilename = LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";

            if (PCUtilDirectoriesAndFiles.FileExists(TempFilename))
            {
                PCUtilDirectoriesAndFiles.CreateDirectory(LogHelper.DIR.APPDATAXMLFOLDER);
                // The temp copy is deleted only when the copy reports success, so a failed copy
                // leaves it in place for the next attempt.
                if (PCUtilDirectoriesAndFiles.Copy(TempFilename, DestinationFilename, true))
                {
                    PCUtilDirectoriesAndFiles.Delete(TempFilename);
                }
            }
            else
            {
                // The folder is created first because CreateFile and Save need it to exist.
                PCUtilDirectoriesAndFiles.CreateDirectory(LogHelper.DIR.APPDATAXMLFOLDER);
                PCUtilDirectoriesAndFiles.CreateFile(DestinationFilename);
                XElement xRootNode = new XElement("Config");
                XDocument xDoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    null,
                    xRootNode);
                xDoc.Save(DestinationFilename);
            }
        }

        /// <summary>
        /// Brings the user cars lists into line with the installation folder in three groups.
        /// Shipped lists are recopied and write-protected when missing, not read-only, or older
        /// than the installed file. Custom lists and profile cars lists are copied once, without
        /// protection, only when missing. All of this runs in one try, so an exception in any step
        /// skips every later step.
        /// </summary>
        private void PrivateCheckAndCopyCDALPLists()
        {
            try
            {
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_AC.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AC.xml";
                    // The checks run in order: a missing file is copied without checking the other
                    // conditions, and a file that exists but is not read-only is copied without
                    // comparing times.
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst)
                        )
                    {
                        PrivateCopyCarsListXml("CarsList_AC.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_ACC.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_ACC.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_ACC.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_AMS2.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AMS2.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_AMS2.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_F1_2021.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_F1_2021.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_F1_2021.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_F1_22.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_F1_22.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_F1_22.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_F1_23.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_F1_23.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_F1_23.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_F1_24.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_F1_24.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_F1_24.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_F1_25.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_F1_25.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_F1_25.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_iRacing.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_iRacing.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_iRacing.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_R3E.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_R3E.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_R3E.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_rF2.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_rF2.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_rF2.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_LMU.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_LMU.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_LMU.xml", true);
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_WRC_23.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_WRC_23.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        // Only this shipped list also corrects its profile cars list after the
                        // recopy.
                        PrivateCopyCarsListXml("CarsList_WRC_23.xml", true);
                        CorrectProfileCarsListXml();
                    }
                }
                {
                    String src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\CarsList_FM.xml";
                    String dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_FM.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(dst) ||
                        !CheckReadOnly(dst) ||
                        CarsListInstallFolderNew(src, dst))
                    {
                        PrivateCopyCarsListXml("CarsList_FM.xml", true);
                    }
                }
                {
                    // Custom lists are copied only when absent and are left writable.
                    String src = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AC_Custom.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(src))
                    {
                        PrivateCopyCarsListXml("CarsList_AC_Custom.xml", false);
                    }
                }
                {
                    String src = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_AMS2_Custom.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(src))
                    {
                        PrivateCopyCarsListXml("CarsList_AMS2_Custom.xml", false);
                    }
                }
                {
                    String src = LogHelper.DIR.APPDATAXMLFOLDER + "\\CarsList_rF2_Custom.xml";
                    if (!PCUtilDirectoriesAndFiles.FileExists(src))
                    {
                        PrivateCopyCarsListXml("CarsList_rF2_Custom.xml", false);
                    }
                }
                // Profile cars lists follow the same rule as the custom lists: copied only when
                // missing and left writable.
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_AC.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_AC.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_ACC.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_ACC.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_AMS2.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_AMS2.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_2021.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_F1_2021.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_22.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_F1_22.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_23.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_F1_23.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_24.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_F1_24.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_F1_25.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_F1_25.xml", false);
                }

                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_iRacing.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_iRacing.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_R3E.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_R3E.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_rF2.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_rF2.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_LMU.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_LMU.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_WRC_23.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_WRC_23.xml", false);
                }
                if (!PCUtilDirectoriesAndFiles.FileExists(LogHelper.DIR.APPDATAXMLFOLDER + "\\ProfileCarsList_FM.xml"))
                {
                    PrivateCopyCarsListXml("ProfileCarsList_FM.xml", false);
                }

            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"MainWindow::PrivateCheckAndCopyCDAPLLists(): exception thrown: {e.Message.ToString()}");
            }
        }

        /// <summary>
        /// Copies one file by name from the installation XML folder to the user XML folder,
        /// overwriting it. Protection on an existing target is lifted first, and it is set on the
        /// copy only when writeProtection is true.
        /// </summary>
        private void PrivateCopyCarsListXml(string carsList, bool writeProtection)
        {
            string src = LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\" + carsList;
            string dst = LogHelper.DIR.APPDATAXMLFOLDER + "\\" + carsList;
            if (PCUtilDirectoriesAndFiles.FileExists(dst))
            {
                PCUtilDirectoriesAndFiles.WriteProtection(false, dst);
            }
            PCUtilDirectoriesAndFiles.Copy(src, dst, true);

            if (writeProtection)
            {
                PCUtilDirectoriesAndFiles.WriteProtection(true, dst);
            }
        }

        /// <summary>
        /// Returns true only when the installed file's last update time is strictly later than the
        /// user copy's. For example, an install time of 10:05 against a user copy time of 10:00
        /// gives true, and equal times give false.
        /// </summary>
        private bool CarsListInstallFolderNew(string InstallXml, string AppDataXml)
        {
            DateTime creationTimeInstall = new DateTime();
            DateTime creationTimeAppdata = new DateTime();
            PCUtilDirectoriesAndFiles.GetCreationTime(InstallXml, ref creationTimeInstall);
            PCUtilDirectoriesAndFiles.GetCreationTime(AppDataXml, ref creationTimeAppdata);

            DateTime lastUpdateTimeInstall = new DateTime();
            DateTime lastUpdateTimeAppdata = new DateTime();
            PCUtilDirectoriesAndFiles.GetUpdateTime(InstallXml, ref lastUpdateTimeInstall);
            PCUtilDirectoriesAndFiles.GetUpdateTime(AppDataXml, ref lastUpdateTimeAppdata);
            if ((lastUpdateTimeInstall > lastUpdateTimeAppdata))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns the read-only flag of the given path; FileInfo does not require the file to
        /// exist.
        /// </summary>
        private bool CheckReadOnly(string carsList)
        {
            FileInfo fileInfo = new FileInfo(carsList);
            return fileInfo.IsReadOnly;
        }

        /// <summary>
        /// Wires the telemetry events to the wheel thread only when either stored thread differs
        /// from the pair wired last. Repeated calls therefore do not add duplicate handlers, but
        /// Start is called on every call.
        /// </summary>
        public void PopulateGameList()
        {
            if ((m_SubscribedThreadGameTelemetry != m_ThreadGameTelemetry)
                || (m_SubscribedThreadDeviceWheelMain != m_ThreadDeviceWheelMain))
            {
                m_SubscribedThreadGameTelemetry = m_ThreadGameTelemetry;
                m_SubscribedThreadDeviceWheelMain = m_ThreadDeviceWheelMain;
                PrivateSubscribeTelemetryEvents();
            }
            m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
        }

        /// <summary>
        /// Connects each telemetry thread event to the handler of the same name on the wheel
        /// thread. Both threads must be non-null.
        /// </summary>
        private void PrivateSubscribeTelemetryEvents()
        {
            m_ThreadGameTelemetry.GameDetected           += m_ThreadDeviceWheelMain.GameDetected;
            m_ThreadGameTelemetry.GameGeitDetected       += m_ThreadDeviceWheelMain.GameGeitDetected;
            m_ThreadGameTelemetry.GameRemoved            += m_ThreadDeviceWheelMain.GameRemoved;
            m_ThreadGameTelemetry.GameTelemetryReady     += m_ThreadDeviceWheelMain.GameTelemetryReady;
            m_ThreadGameTelemetry.GameTelemetry2Ready    += m_ThreadDeviceWheelMain.GameTelemetry2Ready;
            m_ThreadGameTelemetry.GameTelemetryStopped   += m_ThreadDeviceWheelMain.GameTelemetryStopped;
        }

        /// <summary>
        /// Enables telemetry output for the game whose list title matches GameName, using that
        /// game's Steam id and the model's UDP port and forward port, then refreshes the preview
        /// status. An unknown title does nothing.
        /// </summary>
        public void EnableGameTelemetrySetup(EnableTelemetryModel telemetryModel)
        {
            PCXmlFileGameConfig m_XMLConfig = new PCXmlFileGameConfig();
            // The result of Initialize is not checked here.
            m_XMLConfig.Initialize();

            PCUiUserControlListboxGames.GameListItem listItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == telemetryModel.GameName);
            if (listItem != null)
            {
                int majorId = Convert.ToInt32(listItem.GameListItemMajorId);
                int minorId = Convert.ToInt32(listItem.GameListItemMinorId);
                {
                    // The config position comes from the major and minor id pair, not from the
                    // list item's config index.
                    int gameIndex = m_XMLConfig.GameIndexGet(Convert.ToInt32(listItem.GameListItemMajorId), Convert.ToInt32(listItem.GameListItemMinorId));
                    String steamId = m_XMLConfig.SteamIdList[gameIndex];
                    // Passed by ref to Enable; the value it receives is not used afterwards.
                    String exe = "";
                    PCGameSteamFiles gameSteamFiles = new PCGameSteamFiles();
                    gameSteamFiles.Initialize();
                    // The steam files helper is initialized before it is handed to Enable.
                    PCGameFeatureTelemetry.Enable(majorId, minorId, steamId, gameSteamFiles, telemetryModel.UDPport, telemetryModel.UDPPortForward, ref exe);
                    PCUiUserControlTabSaveLoadPreview.Instance.PreviewGameTelemetryStatus(majorId, minorId);

                }
            }
        }

        /// <summary>
        /// Adds a custom game from the model. It returns false when an available game already has
        /// this name or when the config fails to reload. Otherwise it returns true, even when the
        /// XML entry could not be written and only an error is logged.
        /// </summary>
        public async Task<bool> AddCustomGame(CustomGameModel customGameModel)
        {
            // The name check only applies when the list has items; an empty list never blocks the
            // add.
            if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any() &&
                PCUiUserControlListboxGames.Instance.AvailableGameList.Exists(x => x.Name == customGameModel.GameName))
            {
                return false;
            }

            // The model is mapped onto the shared dialog the same way as in EditCustomGame.
            PCUserControlDialogAddCustomGame.Instance.GameTitle = customGameModel.GameName;
            PCUserControlDialogAddCustomGame.Instance.IsSteamGame = customGameModel.SteamID != null;
            PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath = customGameModel.SteamID != null ? $"steam://rungameid/{customGameModel.SteamID}" : customGameModel.ExeDetection;
            PCUserControlDialogAddCustomGame.Instance.GameExePathList = new ObservableCollection<string> { customGameModel.ExePathDetectVia };
            PCUserControlDialogAddCustomGame.Instance.GameImagePath = customGameModel.ImagePath;

            // The dialog values are copied to locals because Reset below clears the dialog before
            // the entry is written.
            bool IsSteamGame = PCUserControlDialogAddCustomGame.Instance.IsSteamGame;
            string AddedGameTitle = PCUserControlDialogAddCustomGame.Instance.GameTitle;
            string AddedGameImagePath = PCUserControlDialogAddCustomGame.Instance.GameImagePath;
            string AddedGameLaunchSteamIdOrExePath = PCUserControlDialogAddCustomGame.Instance.GameLaunchSteamIdOrExePath;
            List<string> AddedExeDetectionList = new List<string>(PCUserControlDialogAddCustomGame.Instance.GameExePathList);
            String TempImagePath = Path.GetTempPath() + Path.GetRandomFileName();
            PCUtilDirectoriesAndFiles.Copy(AddedGameImagePath, TempImagePath, true);
            if (PCUtilDirectoriesAndFiles.FileExists(TempImagePath))
            {
                PCUtilDirectoriesAndFiles.Delete(TempImagePath);
            }
            PCUserControlDialogAddCustomGame.Instance.Reset();
            // Fails without writing when a non-Steam game's launch path does not exist as a file.
            if (!PrivateCreateAndAddCustomGameXmlEntry(AddedGameTitle, AddedGameImagePath, AddedGameLaunchSteamIdOrExePath, IsSteamGame, AddedExeDetectionList))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Custom game add failed ,Please check game exe path");

            }
            else
            {
                PCXmlFileGameConfig m_XMLConfig = new PCXmlFileGameConfig();
                if (!m_XMLConfig.Initialize())
                {

                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlListboxGames::PrivateAddCustomGame | m_XMLConfig.Initialize() Failed! ");
                    return false;
                }

                // Starts the new game as not favourite in FavoriteList under its name.
                PCUiUserControlListboxGames.FavoriteList.Add(customGameModel.GameName, false);

                if (m_ThreadGameTelemetry != null)
                {
                    m_ThreadGameTelemetry.LaunchViaExeClicked();
                }

                // The list box is rebuilt before the save/load list, and the new custom item is
                // explicitly set not favourite before flags are re-applied.
                PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
                PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
                if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any(x => x.IsCustomGame && x.Name == customGameModel.GameName))
                {
                    PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsCustomGame && x.Name == customGameModel.GameName).IsFavourite = false;
                }
                SetFavouriteItem();
            }
           

            // Also reached when the XML entry failed, with only a log line written.
            return true;
        }

        /// <summary>
        /// Appends a new Game element to CustomGameConfig.xml with fresh ids and records its launch
        /// type in the registry. It returns false, writing nothing, when a non-Steam game's launch
        /// path is not an existing file.
        /// </summary>
        private bool PrivateCreateAndAddCustomGameXmlEntry(String AddedGameTitle, String AddedGameImagePath, String AddedGameLaunchSteamIdOrExePath, bool IsSteamGame, List<String> AddedExeDetectionList)
        {
            // Steam games skip the file check because their launch target is a URL, not a path.
            if (!IsSteamGame)
            {
                if (!PCUtilDirectoriesAndFiles.FileExists(AddedGameLaunchSteamIdOrExePath))
                {
                    return false;
                }
            }
            // Gives each custom game its own major id taken from a counter in the current user
            // registry.
            int m_CustomGameCount = 0;
            // The first add finds no counter, stores 0 and uses majorId 1000. Each later add
            // increments first, so the second and third adds get 1001 and 1002. minorId is always
            // 1000.
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", ref m_CustomGameCount))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", m_CustomGameCount);
            }
            else
            {
                m_CustomGameCount++;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games", "CustomGameCount", m_CustomGameCount);
            }
            XElement xElement = new XElement("Game",
                new XAttribute("majorId", 1000 + m_CustomGameCount),
                new XAttribute("minorId", 1000),
                new XAttribute("isSupported", true)
            );
            xElement.Add(new XElement("title", AddedGameTitle));
            xElement.Add(new XElement("img", AddedGameImagePath));

            // Only the file name of each detection path is stored; for example, C:\Games\run.exe
            // is stored as run.exe.
            foreach (String exeName in AddedExeDetectionList)
            {
                xElement.Add(new XElement("exe", Path.GetFileName(exeName)));
            }

            // Non-Steam games use the placeholder id "000000".
            String steamLaunchId = IsSteamGame ? AddedGameLaunchSteamIdOrExePath : "000000";
            xElement.Add(new XElement("steamlaunch", new XAttribute("id", steamLaunchId.Substring(steamLaunchId.LastIndexOf('/') + 1)), "steam://rungameid/" + steamLaunchId.Substring(steamLaunchId.LastIndexOf('/') + 1)));

            String exeLaunch = IsSteamGame ? "" : AddedGameLaunchSteamIdOrExePath;
            xElement.Add(new XElement("exelaunch", exeLaunch));

            // The launch type is stored under a registry subkey named after the id pair, for
            // example 1001_1000, with IsExeLaunch true for non-Steam games.
            PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Games\\" + (1000 + m_CustomGameCount).ToString() + "_1000", "IsExeLaunch", !IsSteamGame);

            String CustomGameDestinationFile = LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";
            // A missing file is created with a new Config root that already holds the entry;
            // otherwise the entry is appended under the existing Config root.
            if (!PCUtilDirectoriesAndFiles.FileExists(CustomGameDestinationFile))
            {
                PCUtilDirectoriesAndFiles.CreateFile(CustomGameDestinationFile);
                var root = new XElement("Config");
                XDocument xDoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    null,
                    root);

                root.Add(xElement);

                xDoc.Save(CustomGameDestinationFile);
            }
            else
            {
                // Loading needs the file to have a Config root; without one, Element returns null
                // and Add throws.
                XDocument xDoc = XDocument.Load(CustomGameDestinationFile);
                xDoc.Element("Config").Add(xElement);

                xDoc.Save(CustomGameDestinationFile);
            }
            return true;
        }

        /// <summary>
        /// Replaces the Game element that has the given major and minor ids with one built from the
        /// new values, and saves the launch settings through the game config. It returns false when
        /// a non-Steam launch path is missing, and also on any exception.
        /// </summary>
        private bool PrivateEditCustomGameXmlEntry(int MajorId,int MinorId, String AddedGameTitle, String AddedGameImagePath, String AddedGameLaunchSteamIdOrExePath, bool IsSteamGame, bool IsFavourite ,List<String> AddedExeDetectionList)
        {
            try
            {
                if (!IsSteamGame)
                {
                    if (!PCUtilDirectoriesAndFiles.FileExists(AddedGameLaunchSteamIdOrExePath))
                    {
                        return false;
                    }
                }

                // The file must exist and have a Config root; otherwise the load or the element
                // access throws, and the catch below returns false.
                String CustomGameDestinationFile = LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml";
                XDocument document = null;
                document = XDocument.Load(CustomGameDestinationFile);

                var configNode = document.Element("Config");
                // Removes the first element whose majorId and minorId attributes match as text.
                // When none matches, the new element is simply added.
                foreach (var gameNode in configNode.Elements())
                {
                    if ((gameNode.Attribute("majorId").Value.ToString() == MajorId.ToString()) &&
                    (gameNode.Attribute("minorId").Value.ToString() == MinorId.ToString()))
                    {
                        gameNode.Remove();
                        break;
                    }
                }

                // The element keeps the given ids, so the edited game keeps the identity it was
                // added with.
                XElement xElement = new XElement("Game",
                    new XAttribute("majorId", MajorId),
                    new XAttribute("minorId", MinorId),
                    new XAttribute("isSupported", true)
                );
                xElement.Add(new XElement("title", AddedGameTitle));
                xElement.Add(new XElement("img", AddedGameImagePath));

                // As in the add path, only the file name of each detection entry and the id part
                // of the Steam launch value are stored.
                foreach (String exeName in AddedExeDetectionList)
                {
                    xElement.Add(new XElement("exe", Path.GetFileName(exeName)));
                }

                String steamLaunchId = IsSteamGame ? AddedGameLaunchSteamIdOrExePath : "000000";
                steamLaunchId = steamLaunchId.Substring(steamLaunchId.LastIndexOf('/') + 1);
                xElement.Add(
                        new XElement("steamlaunch",
                            new XAttribute(
                                "id",
                                steamLaunchId),
                                "steam://rungameid/" + steamLaunchId));

                String exeLaunch = IsSteamGame ? "" : AddedGameLaunchSteamIdOrExePath;
                xElement.Add(new XElement("exelaunch", exeLaunch));
                // The config is loaded before the save, so it still reflects the file as it was on
                // disk.
                PCXmlFileGameConfig m_XMLConfig = new PCXmlFileGameConfig();
                m_XMLConfig.Initialize();

                if (!IsSteamGame)
                {
                    // A non-Steam game's launch path is saved through the game config, and
                    // IsExeLaunch and IsFavorite are saved for both launch types.
                    m_XMLConfig.ExeLaunchSaveChanges(MajorId, MinorId, AddedGameLaunchSteamIdOrExePath);
                }
                m_XMLConfig.IsExeLaunchSaveChanges(MajorId, MinorId, !IsSteamGame);
                m_XMLConfig.IsFavoriteSaveChanges(MajorId, MinorId, IsFavourite);

                // The new element is appended at the end of Config, so an edited game moves to the
                // end of the file.
                configNode.Add(xElement);
                document.Save(CustomGameDestinationFile);
                PCUiUserControlListboxGames.FavoriteList[AddedGameTitle] = IsFavourite;
                return true;
            }
            catch(Exception ex)
            {
                // Every exception in the rewrite is logged and ends up as false.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PrivateEditCustomGameXmlEntry | Message: {ex.Message.ToString()}");
                return false;
            }
        }
        #endregion
    }
}
