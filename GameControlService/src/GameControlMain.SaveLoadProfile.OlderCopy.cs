/*
 * Carries out profile and game-setting requests by first resolving a game title to its major and
 * minor ids through the shared save/load singleton, then driving the wheel device's save/load
 * object. Save, load, export and import all start with that title lookup, and most finish by
 * publishing the refreshed profile list and active profile. The exe-path update instead edits the
 * matching game element in the XML game configuration file, patches the in-memory game entry,
 * starts telemetry and republishes the game list. Every public entry point catches all exceptions
 * and only logs the message, so callers never see a failure.
 */
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameControlService
{
    public partial class GameControlMain
    {
        #region OVERLAY

        /// <summary>
        /// Handles SAVE, NEW and LOAD for one profile of one game; any other Action value skips
        /// both branches but still refreshes and publishes.
        /// </summary>
        public void SaveLoadProfile(SaveLoadProfileModel saveLoadProfileModel)
        {
            try
            {
                LOGGER.Trace(LOG_LEVEL.INFO, $"SaveLoadProfile {saveLoadProfileModel.Action} | game: {saveLoadProfileModel.GameName} | profile: {saveLoadProfileModel.ProfileName}");

                UpdatedSelectedGame(new SelectedGameModel() { GameName = saveLoadProfileModel.GameName });
                // Exact, case-sensitive match on the list title, so "GameX" and "gamex" count as
                // different games.
                var gameItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == saveLoadProfileModel.GameName);
                if (gameItem == null)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, $"SaveLoadProfile aborted: game \"{saveLoadProfileModel.GameName}\" not in GameList ({PCUiUserControlTabSaveLoad.Instance.GameList.Count} entries)");
                    // Leaving here skips the device work and both publish events for an unknown
                    // game.
                    return;
                }
                var majorId = gameItem.GameListItemMajorId;
                var minorId = gameItem.GameListItemMinorId;
                // Stored on the singleton so its state names the game being acted on; the same ids
                // also go explicitly to the rebuild below.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = majorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = minorId;
                // Must run before the selection lookups below, which search SettingsList and so
                // need it filled for this game.
                PCUiUserControlTabSaveLoad.Instance.ReloadProfileListBuild(majorId, minorId, saveLoadProfileModel.ProfileName);
                // Repeats the title lookup from above and yields the same item.
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == saveLoadProfileModel.GameName);
                PCUiUserControlTabSaveLoad.Instance.CarListBuild();
                // The multi-selection keeps every entry with this file name, while the single
                // selection below keeps only the first; both come out empty or null when the name
                // is not listed.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList.Where(x => saveLoadProfileModel.ProfileName == x.SettingListItemFileName).ToList();
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad.Instance.SettingsList.FirstOrDefault(x => saveLoadProfileModel.ProfileName == x.SettingListItemFileName);

                // Upper-casing makes "save" or "New" match too; a null Action throws here and
                // lands in the catch.
                if (saveLoadProfileModel.Action.ToUpper() == "SAVE" || saveLoadProfileModel.Action.ToUpper() == "NEW")
                {
                    // The file name must be set before PrivateTrySave runs, since it is one of the
                    // inputs that call works from.
                    PCUiUserControlTabSaveLoad.Instance.TextboxFileName = saveLoadProfileModel.ProfileName;
                    if (saveLoadProfileModel.Action.ToUpper() == "NEW")
                    {
                        // New profiles are default created inside the application
                        saveLoadProfileModel.ITM = true;
                        saveLoadProfileModel.DynamicFFB = true;
                        saveLoadProfileModel.LED = true;
                        saveLoadProfileModel.TuningMenu = true;
                        saveLoadProfileModel.Vibration = true;
                    }
                    // Exact code for checkbox and save load as in PCUiUserControlComponentSaveLoad.xaml.cs events
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmSaveChecked = saveLoadProfileModel.ITM;
                    // The save-side and load-side checkbox sets receive identical values, so both
                    // sides agree with the request.
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedSaveChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationSaveChecked = saveLoadProfileModel.Vibration;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsItmLoadChecked = saveLoadProfileModel.ITM;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked = saveLoadProfileModel.DynamicFFB;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsLedLoadChecked = saveLoadProfileModel.LED;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked = saveLoadProfileModel.TuningMenu;
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CheckboxIsVibrationLoadChecked = saveLoadProfileModel.Vibration;
                    // Called only after the file name and all ten checkboxes are set.
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTrySave();
                }
                // A separate test rather than an else, but the values it accepts never overlap
                // with the SAVE/NEW branch, so at most one branch runs.
                if (saveLoadProfileModel.Action.ToUpper() == "LOAD")
                {
                    PCUiUserControlTabSaveLoad.Instance.TextboxFileName = saveLoadProfileModel.ProfileName;
                    // Exact code for checkbox and save load as in PCUiUserControlComponentSaveLoad.xaml.cs events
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
                    // Chosen by file name in the selection step above, so a profile missing from
                    // the rebuilt list arrives here as null.
                    var settingItem = PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem;
                    if (settingItem == null)
                    {
                        LOGGER.Trace(LOG_LEVEL.ERROR, $"SaveLoadProfile LOAD aborted: profile \"{saveLoadProfileModel.ProfileName}\" not in SettingsList ({PCUiUserControlTabSaveLoad.Instance.SettingsList.Count} entries) for game {saveLoadProfileModel.GameName}");
                        // This return also skips the cache clear, the refresh and both publish
                        // events.
                        return;
                    }
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryLoad(settingItem);
                }

                // Clear cached car profile path so the next message re-walks and re-loads
                PCViewModelSaveLoad.CarProfilePath = string.Empty;

                // Re-match against the car profile so the loaded profile state is refreshed immediately.
                if (m_ThreadDeviceWheelMain != null && m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad != null)
                {
                    // Runs for every Action that reaches this point, SAVE, NEW, LOAD or any other
                    // value alike.
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.RefreshCurrentLoadedProfiles();
                }

                // Fetched only after the device save or load, so the published list reflects those
                // changes.
                var tmp_dashboardGameProfilesList = PCUiUserControlTabSaveLoad.Instance.GetProfilesList();
                // Needs both the game name and a profile of that name inside that game's list;
                // otherwise the flags below are not applied.
                var tmp_GameInTheList = tmp_dashboardGameProfilesList.GameProfileList.FirstOrDefault(x => x.ProfileList.Any(y => y.Name == saveLoadProfileModel.ProfileName) && x.Name == saveLoadProfileModel.GameName);
                if (tmp_GameInTheList != null)
                {
                    // The flags go onto the game-level entry, not a profile entry, so a SAVE with
                    // ITM false publishes ITM false for that whole game.
                    tmp_GameInTheList.TuningMenu = saveLoadProfileModel.TuningMenu;
                    tmp_GameInTheList.ITM = saveLoadProfileModel.ITM;
                    tmp_GameInTheList.LED = saveLoadProfileModel.LED;
                    tmp_GameInTheList.DynamicFFB = saveLoadProfileModel.DynamicFFB;
                    tmp_GameInTheList.Vibration = saveLoadProfileModel.Vibration;
                }
                PublishProfileListEvent(tmp_dashboardGameProfilesList);
                // Read after the device work so the event names the profile active once the action
                // has finished.
                var activeProfileModel = PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel();
                PublishActiveProfileEvent(activeProfileModel);
                // The null-conditional operators and fallback text keep this log line from
                // throwing when no profile is active.
                LOGGER.Trace(LOG_LEVEL.INFO, $"SaveLoadProfile {saveLoadProfileModel.Action} done | active profile: \"{activeProfileModel?.ProfileName ?? "<null>"}\" | game: \"{activeProfileModel?.GameName ?? "<null>"}\"");
            }
            catch (Exception ex)
            {
                // Only the message is logged; any publish step after the failing line is skipped.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SaveLoadProfile Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Selects the listed profiles of the named game and hands them to the device export along
        /// with the target path.
        /// </summary>
        public void ExportProfile(ExportProfileModel exportProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel() { GameName = exportProfileModel.GameName });
                // A title with no match makes FirstOrDefault return null and this member access
                // throw, which reaches the catch before anything is exported.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == exportProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == exportProfileModel.GameName).GameListItemMinorId;
                // Entries whose file name is not in Profiles are dropped without notice, and an
                // empty selection still reaches the export call.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList.Where(x => exportProfileModel.Profiles.Contains(x.SettingListItemFileName)).ToList();
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateExport(exportProfileModel.ProfilePath);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ExportProfile Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Beyond the selected-game update, nothing runs unless Override is set.
        /// </summary>
        public void ImportFanalabProfiles(ImportFanalabProfileModel importFanalabProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel() { GameName = importFanalabProfileModel.GameName });
                if (importFanalabProfileModel.Override)
                {
                    PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == importFanalabProfileModel.GameName).GameListItemMajorId;
                    PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == importFanalabProfileModel.GameName).GameListItemMinorId;
                    // The folder name is the major id, an underscore and the minor id, so ids "12"
                    // and "3" give a folder ending in "12_3".
                    string tmp_FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Fanatec\\FanaLab\\settings\\" + PCUiUserControlTabSaveLoad.Instance.GameMajorId + "_" + PCUiUserControlTabSaveLoad.Instance.GameMinorId;
                    // A missing or empty folder skips both the import and the publishing, so no
                    // events go out.
                    if (Directory.Exists(tmp_FolderPath) && Directory.GetFiles(tmp_FolderPath).Count() != 0)
                    {
                        // GetFiles lists only the folder's top level, so files in subfolders are
                        // not imported.
                        var tmp_Files = new List<string>(Directory.GetFiles(tmp_FolderPath));
                        m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryImport(tmp_Files, true);
                        // Published only after the import has run, so the events include the
                        // imported profiles.
                        PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                        PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ImportFanalabProfiles Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The configuration file is edited first, so if that throws, the in-memory entry,
        /// telemetry and game list stay unchanged.
        /// </summary>
        public void UpdateInstallGamesExePath(InstalledGameModel installedGameModel)
        {
            try
            {
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == installedGameModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == installedGameModel.GameName).GameListItemMinorId;
                PrivateEditGameFile(PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId, installedGameModel);
                // Each of these two lines repeats the title lookup; ExePath is replaced, while
                // ExePathList gains an entry on every call, so the same path sent twice appears
                // twice.
                PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == installedGameModel.GameName).ExePath = installedGameModel.ExeDetection;
                PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == installedGameModel.GameName).ExePathList.Add(installedGameModel.ExePathDetectVia);
                // Started only after the new exe path is stored in memory.
                m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
                // Published last so listeners see the list with the new path.
                PublishGameList();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "UpdateInstallGamesExePath Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Finds the first direct child of the Config root whose majorId and minorId attributes
        /// equal the given ids, edits it in memory and writes the whole file back.
        /// </summary>
        private void PrivateEditGameFile(string MajorId, string MinorId, InstalledGameModel installedGameModel)
        {
            string tmp_file = m_XmlGameConfig.ConfigurationFile;
            XDocument xdoc = null;
            xdoc = XDocument.Load(tmp_file);
            // A document without a Config root makes this line throw; the exception is not caught
            // here and reaches the caller's catch.
            var _parents = xdoc.Element("Config").Elements();
            foreach (var _file in _parents)
            {
                // Each child checked before a match must carry both attributes; a missing one
                // throws before the file is saved.
                if (_file.Attribute("majorId").Value.ToString() == MajorId.ToString() && _file.Attribute("minorId").Value.ToString() == MinorId.ToString())
                {
                    // The new element is created for every matching child, but it is only attached
                    // when an exe element already exists.
                    XElement added = new XElement("exe", installedGameModel.ExeDetection); //<exe></exe> 
                    XElement x1 = _file.Elements().FirstOrDefault(x => x.Name.LocalName == "exe");
                    XElement x2 = _file.Elements().FirstOrDefault(x => x.Name.LocalName == "exelaunch");
                    // The earlier exe element stays, so the game ends up with the old and new exe
                    // entries in that order.
                    if (x1 != null)
                        x1.AddAfterSelf(added);

                    // Handled independently of the exe insertion, so a game with exelaunch but no
                    // exe still gets its launch path updated.
                    if (x2 != null)
                        x2.Value = installedGameModel.ExePathDetectVia;
                    // Only the first matching child is edited.
                    break;
                }
            }
            // Saved even when nothing matched, in which case the file is written back without
            // edits.
            xdoc.Save(tmp_file);
        }

        /// <summary>
        /// Imports the given profile files for the named game and publishes the refreshed lists.
        /// </summary>
        public void ImportProfile(ImportProfileModel importProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel() { GameName = importProfileModel.GameName });
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName).GameListItemMinorId;
                // Uses the same title lookup as the ids above, so a missing game has already
                // thrown before this line; unlike the folder import, this path also sets the
                // selected game item.
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == importProfileModel.GameName);
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryImport(importProfileModel.Profiles, true);
                // Both events are published only after the import call has returned.
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ImportProfile Error " + ex.Message.ToString());
            }
        }

        #endregion
    }
}
