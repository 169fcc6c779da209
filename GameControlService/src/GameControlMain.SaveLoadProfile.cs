/*
 * Carries out profile and game-setting requests against the shared save/load singleton and the
 * wheel device's save/load object. Each public entry point first looks up the game title in the
 * singleton's game list to get its major and minor ids, stores them on the singleton, and then
 * drives the device object to save, load, export or import. Most entry points finish by publishing
 * the refreshed profile list and active profile. The exe-path update instead rewrites the matching
 * game element in the XML game configuration file, updates the in-memory game entry, starts
 * telemetry and republishes the game list. Every entry point catches all exceptions and only logs
 * the message, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net.NetworkInformation;
using System.Security.Principal;
using LogHelper;

using Autofac;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Diagnostics;

using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;


namespace GameControlService
{
    public partial class GameControlMain
    {

        #region Method(s)

        #region Profile Settings

        /// <summary>
        /// Handles SAVE, NEW and LOAD for one profile of one game, in a fixed order. The ids and
        /// profile list are rebuilt for the target game before the selection lookups run. The
        /// checkbox flags are set before the device save or load reads them. The list for
        /// publishing is fetched only after that work. An Action matching none of the three skips
        /// straight to the baseline refresh and publishing.
        /// </summary>
        public void SaveLoadProfile(SaveLoadProfileModel saveLoadProfileModel)
        {
            try
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"SaveLoadProfile {saveLoadProfileModel.Action} | game: {saveLoadProfileModel.GameName} | profile: {saveLoadProfileModel.ProfileName}");
                UpdatedSelectedGame(new SelectedGameModel()
                {
                    GameName = saveLoadProfileModel.GameName
                });

                // The game lookup is an exact, case-sensitive comparison on the list title, so
                // "GameX" and "gamex" are different games.
                var selectedGame = PCUiUserControlTabSaveLoad.Instance.GameList
                    .FirstOrDefault(x => x.GameListItemTitle == saveLoadProfileModel.GameName);

                // Returning here skips every later step, so no profile list or active profile
                // event is published for an unknown game.
                if (selectedGame == null)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"SaveLoadProfile aborted: game \"{saveLoadProfileModel.GameName}\" not in GameList ({PCUiUserControlTabSaveLoad.Instance.GameList.Count} entries)");
                    return;
                }

                var major = selectedGame.GameListItemMajorId;
                var minor = selectedGame.GameListItemMinorId;

                // Stored on the shared singleton so its state names the game being acted on; the
                // same ids are also passed explicitly to the rebuild below.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = major;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = minor;

                // Use ReloadProfileListBuild to explicitly populate SettingsList for the target game, unconditionally.
                PCUiUserControlTabSaveLoad.Instance.ReloadProfileListBuild(major, minor, saveLoadProfileModel.ProfileName);

                // Restore selected game (ReloadProfileListBuild doesn't reset this, but ensures it is correct).
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList
                      .FirstOrDefault(x => x.GameListItemTitle == saveLoadProfileModel.GameName);

                // Populate Cars and select Car and Skin list
                PCUiUserControlTabSaveLoad.Instance.CarListBuild();

                // Runs after the rebuild, so it matches against the target game's profiles. The
                // multi-selection keeps every entry with that file name, while the single
                // selection below takes only the first; both are empty or null when the name is
                // not listed yet.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList
                    .Where(x => saveLoadProfileModel.ProfileName == x.SettingListItemFileName).ToList();

                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad.Instance.SettingsList
                    .FirstOrDefault(x => saveLoadProfileModel.ProfileName == x.SettingListItemFileName);

                // ------------------------------------------------------------- //

                if (saveLoadProfileModel.Action.ToUpper() == "SAVE"
                    || saveLoadProfileModel.Action.ToUpper() == "NEW")
                {
                    // SAVE and NEW both land here because the checks upper-case Action, so "save"
                    // or "New" match as well; a null Action throws at that check and goes to the
                    // catch.
                    PCUiUserControlTabSaveLoad.Instance.TextboxFileName = saveLoadProfileModel.ProfileName;

                    if (saveLoadProfileModel.Action.ToUpper() == "NEW")
                    {
                        // A NEW profile ignores the incoming flags and turns all five categories
                        // on, so the published game entry below also shows all five as true.
                        saveLoadProfileModel.Vibration = saveLoadProfileModel.TuningMenu = saveLoadProfileModel.LED = saveLoadProfileModel.ITM = saveLoadProfileModel.DynamicFFB = true;
                    }

                    // The save-side and load-side checkbox sets receive the same five values, so
                    // both sides match the request before the device save reads them.
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmSaveChecked = saveLoadProfileModel.ITM;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedSaveChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationSaveChecked = saveLoadProfileModel.Vibration;

                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmLoadChecked = saveLoadProfileModel.ITM;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedLoadChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationLoadChecked = saveLoadProfileModel.Vibration;

                    // Runs only after the file name and every checkbox are set, because those are
                    // the inputs it works from.
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTrySave();
                }

                if (saveLoadProfileModel.Action.ToUpper() == "LOAD")
                {
                    // LOAD mirrors the same five flags on both checkbox sets, so a later save of
                    // this profile keeps the categories chosen here.
                    PCUiUserControlTabSaveLoad.Instance.TextboxFileName = saveLoadProfileModel.ProfileName;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmSaveChecked = saveLoadProfileModel.ITM;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedSaveChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationSaveChecked = saveLoadProfileModel.Vibration;

                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmLoadChecked = saveLoadProfileModel.ITM;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedLoadChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationLoadChecked = saveLoadProfileModel.Vibration;

                    var selectedSetting = PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem;
                    if (selectedSetting == null)
                    {
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"SaveLoadProfile LOAD aborted: profile \"{saveLoadProfileModel.ProfileName}\" not in SettingsList ({PCUiUserControlTabSaveLoad.Instance.SettingsList.Count} entries) for game {saveLoadProfileModel.GameName}");
                        return;
                    }
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryLoad(selectedSetting);
                }

                // Be careful with CarProfile in PCViewModelSaveLoad ....
                PCViewModelSaveLoad.CarProfilePath = String.Empty;

                // Only LOAD pins the manual profile; SAVE, NEW and any other Action value take the
                // refresh path.
                if (m_ThreadDeviceWheelMain != null && m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad != null)
                {
                    if (saveLoadProfileModel.Action.ToUpper() == "LOAD")
                    {
                        // An explicit LOAD is the user's intent, so honour it as the durable CDALP baseline.
                        m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.CdalpKeepManualProfile();
                    }
                    else
                    {
                        // NEW / SAVE changed the saved profiles on disk, so the baselines the
                        // in-game switch restores to must be re-read to match.
                        m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.RefreshCurrentLoadedProfiles();
                    }
                }



                // Fetched only now, after the save or load above, so the published list comes
                // after those changes.
                var profileList = PCUiUserControlTabSaveLoad.Instance.GetProfilesList();

                // The match needs both the game name and a profile of that name inside the game's
                // list, so a game without that profile leaves the list untouched.
                var selectedProfileGameItem = profileList.GameProfileList
                    .FirstOrDefault(x => x.ProfileList.Any(y=> y.Name == saveLoadProfileModel.ProfileName) && x.Name == saveLoadProfileModel.GameName);

                if (selectedProfileGameItem != null)
                {
                    // The five flags are written onto the game-level entry, not a profile entry.
                    // For example, a SAVE with ITM false publishes ITM false for that whole game.
                    selectedProfileGameItem.TuningMenu = saveLoadProfileModel.TuningMenu;
                    selectedProfileGameItem.ITM = saveLoadProfileModel.ITM;
                    selectedProfileGameItem.LED = saveLoadProfileModel.LED;
                    selectedProfileGameItem.DynamicFFB = saveLoadProfileModel.DynamicFFB;
                    selectedProfileGameItem.Vibration = saveLoadProfileModel.Vibration;
                }

                PublishProfileListEvent(profileList);

                // Read after the device work so the event reports the profile that is active once
                // the action has finished.
                var profileActiveItem = PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel();
                PublishActiveProfileEvent(profileActiveItem);

                // The null-conditional and fallback text keep this log line from throwing when no
                // active profile exists.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"SaveLoadProfile {saveLoadProfileModel.Action} done | active profile: \"{profileActiveItem?.ProfileName ?? "<null>"}\" | game: \"{profileActiveItem?.GameName ?? "<null>"}\"");
            }
            catch (Exception ex)
            {
                // Any failure above ends here with only the message logged, so the events after
                // the failing step are never published.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "SaveLoadProfile Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Selects the listed profiles of the named game and hands them to the device export
        /// together with the target path.
        /// </summary>
        public void ExportProfile(ExportProfileModel exportProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel()
                {
                    GameName = exportProfileModel.GameName
                });

                // When no game matches the title, FirstOrDefault returns null and the member
                // access throws; the catch logs it before anything is exported.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                 .FirstOrDefault(x => x.GameListItemTitle == exportProfileModel.GameName).GameListItemMajorId;

                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                     .FirstOrDefault(x => x.GameListItemTitle == exportProfileModel.GameName).GameListItemMinorId;

                // Keeps each list entry whose file name appears in Profiles. Names that are not
                // listed are dropped without notice, and an empty result still reaches the export
                // call.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList
                   .Where(x => exportProfileModel.Profiles.Contains(x.SettingListItemFileName)).ToList();

                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateExport(exportProfileModel.ProfilePath);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ExportProfile Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Imports every file from a per-game settings folder under the local application data
        /// folder. This happens only when Override is set; otherwise nothing runs beyond the game
        /// update.
        /// </summary>
        public void ImportFanalabProfiles(ImportAllProfilesModel importFanalabProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel()
                {
                    GameName = importFanalabProfileModel.GameName
                });

                if (importFanalabProfileModel.Override)
                {
                    PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                     .FirstOrDefault(x => x.GameListItemTitle == importFanalabProfileModel.GameName).GameListItemMajorId;

                    PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                         .FirstOrDefault(x => x.GameListItemTitle == importFanalabProfileModel.GameName).GameListItemMinorId;

                    // The folder name is the major id, an underscore and the minor id, so ids "12"
                    // and "3" give a folder ending in "12_3".
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                            @"\Fanatec\FanaLab\settings\"
                            + PCUiUserControlTabSaveLoad.Instance.GameMajorId + "_" +
                            PCUiUserControlTabSaveLoad.Instance.GameMinorId;

                    // A missing or empty folder skips both the import and the publishing, so no
                    // events go out.
                    if (Directory.Exists(path) && Directory.GetFiles(path).Length > 0)
                    {
                        // GetFiles lists only the folder's top level, so files in subfolders are
                        // not imported.
                        List<string> profileFullPaths = new List<string>(Directory.GetFiles(path));

                        m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryImport(profileFullPaths, true);

                        // Published only after an import has run, so the events include the
                        // imported profiles.
                        PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                        PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ImportFanalabProfiles Error " + ex.Message.ToString());
            }
        }

        #endregion

        #region Plugin Settings

        /// <summary>
        /// Records a chosen executable for a game and then updates the running state. The
        /// configuration file is written first, so if that edit throws, the in-memory entry,
        /// telemetry and game list are left untouched.
        /// </summary>
        public void UpdateInstallGamesExePath(InstalledGameModel installedGameModel)
        {
            try
            {
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                     .FirstOrDefault(x => x.GameListItemTitle == installedGameModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                     .FirstOrDefault(x => x.GameListItemTitle == installedGameModel.GameName).GameListItemMinorId;

                PrivateEditGameFile(PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId, installedGameModel);

                // Each line repeats the title lookup. ExePath is replaced, while ExePathList gains
                // another entry on every call, so sending the same path twice adds it twice.
                PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == installedGameModel.GameName).ExePath
                        = installedGameModel.ExeDetection;

                PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == installedGameModel.GameName).ExePathList
                    .Add(installedGameModel.ExePathDetectVia);

                // Restart thread
                m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);

                // Published last, so listeners receive the list only after the new exe path is
                // stored and telemetry has been started.
                PublishGameList();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "UpdateInstallGamesExePath Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Finds the first direct child of the Config root whose majorId and minorId attributes
        /// equal the given ids. It adds the detected exe after that child's existing exe element,
        /// sets its exelaunch text and then saves the whole file.
        /// </summary>
        private void PrivateEditGameFile(string MajorId, string MinorId, InstalledGameModel installedGameModel)
        {
            string configFile = m_XmlGameConfig.ConfigurationFile;
            XDocument xmlConfigDoc = null;

            xmlConfigDoc = XDocument.Load(configFile);

            foreach (XElement element in xmlConfigDoc.Element("Config").Elements())
            {
                // Every child checked must carry both attributes; a child missing either makes the
                // access throw, which reaches the caller's catch before the file is saved.
                if (element.Attribute("majorId").Value.ToString() == MajorId.ToString() && element.Attribute("minorId").Value.ToString() == MinorId.ToString())
                {
                    XElement xeCustomExePath = new XElement("exe", installedGameModel.ExeDetection);

                    XElement exe = element.Elements().FirstOrDefault(x => x.Name.LocalName == "exe");
                    XElement exelaunch = element.Elements().FirstOrDefault(x => x.Name.LocalName == "exelaunch");

                    // Without an existing exe element the new element is never attached, so no exe
                    // is added for that game.
                    if (exe != null)
                    {
                        // The earlier exe element stays in place, so the game ends up with both
                        // the old and the new exe entries, in that order.
                        exe.AddAfterSelf(xeCustomExePath);
                    }

                    // The exe insertion above has already been made, so leaving the loop here
                    // still saves it.
                    if (exelaunch == null) break;

                    exelaunch.Value = installedGameModel.ExePathDetectVia;

                    break;
                }
            }

            // Saved even when no element matched, in which case the file is written back with no
            // edits.
            xmlConfigDoc.Save(configFile);
        }


        /// <summary>
        /// Imports the given profile files for the named game and publishes the refreshed lists.
        /// Unlike the folder import, it also sets the singleton's selected game item.
        /// </summary>
        public void ImportProfile(ImportProfileModel importProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel()
                {
                    GameName = importProfileModel.GameName
                });

                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                 .FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName).GameListItemMajorId;

                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                     .FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName).GameListItemMinorId;

                // Uses the same title lookup as the ids above, so a missing game has already
                // thrown before this line.
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList
                       .FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName);

                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryImport(importProfileModel.Profiles, true);

                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ImportProfile Error " + ex.Message.ToString());
            }

        }
        #endregion

        #endregion
    }

}
