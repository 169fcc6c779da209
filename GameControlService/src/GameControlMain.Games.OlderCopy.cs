/*
 * Handles listener requests to switch games, toggle a favourite profile, bind or unbind cars,
 * enable telemetry and add, edit or delete custom games, then republishes the resulting state as
 * events. Most handlers first select the game and settings item on the shared
 * PCUiUserControlTabSaveLoad.Instance singleton, because the later list rebuilds and XML writes
 * read those selections. Each public entry point catches and logs every exception instead of
 * rethrowing, so a failure partway leaves the earlier steps applied and skips the rest.
 * PublishGameList restarts telemetry when present and then raises the game, profile-list,
 * active-profile and LED events in a fixed order.
 */
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;

using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// When set, this thread is restarted with the shared telemetry object on every game
        /// selection and publish, and GetGameModel reads the running executable name and running
        /// flag from it.
        /// </summary>
        public PCThreadGameTelemetry m_ThreadGameTelemetry = null;
        /// <summary>
        /// Passed unchanged to every telemetry Start call; it stays null until something assigns
        /// it.
        /// </summary>
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared = null;

        /// <summary>
        /// Static, so every GameControlMain shares one dashboard; it receives telemetry setup,
        /// custom-game changes and favourite changes, and callers throw (and log) while it is null.
        /// </summary>
        public static GameDashboard gameDashboard = null;

        /// <summary>
        /// Its m_DeviceWheelSaveLoad sets the default profile, rewrites profile files from current
        /// settings and holds a UI copy of the selected car.
        /// </summary>
        public PCThreadDeviceWheelMain m_ThreadDeviceWheelMain = null;


        #region profile set from the preset list or car list
        /// <summary>
        /// Sets the game's stored favourite profile from IsFav: true stores this profile's file
        /// name; false clears the entry when it holds this profile. Example: stored "A.xml" with
        /// IsFav false for A clears it; IsFav true for B stores "B.xml". An unknown game
        /// or profile name leaves a selection null, the following dereference throws, and nothing
        /// after it runs.
        /// </summary>
        public void SetFavouriteProfile(FavoriteProfileModel favoriteProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel { GameName = favoriteProfileModel.GameName });
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == favoriteProfileModel.GameName);
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad.Instance.SettingsList.FirstOrDefault(x => x.SettingListItemFileName == favoriteProfileModel.ProfileName);
                // The item's default flag takes the caller's IsFav as given.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem.SettingListItemIsDefault = favoriteProfileModel.IsFav;
                string sProfileNameWithExtension = Convert.ToString(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem.SettingListItemFileNameWithExtension);
                //add or remove favorite
                PCXmlFileGameConfig pCXmlFileGameConfig = new PCXmlFileGameConfig();

                // Initialize must run before GameIndexGet; the returned index is then used across
                // the parallel AttributeList, GameProfileList, MajorIdList and MinorIdList
                // collections.
                pCXmlFileGameConfig.Initialize();

                // The ids come from the tab's current GameMajorId and GameMinorId strings,
                // converted to int, which depend on the game selection made above.
                int iGameIndex = pCXmlFileGameConfig.GameIndexGet(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId));

                // The comparison reads the loaded attribute value, while the change writes only
                // GameProfileList, which is what the save below persists.
                if (favoriteProfileModel.IsFav)
                {
                    pCXmlFileGameConfig.GameProfileList[iGameIndex] = sProfileNameWithExtension;
                }
                else if (string.Equals(pCXmlFileGameConfig.AttributeList[iGameIndex].GameProfile, sProfileNameWithExtension))
                {
                    pCXmlFileGameConfig.GameProfileList[iGameIndex] = string.Empty;
                }
                // The selected file name is recorded before PrivateSetAsDefault runs.
                PCViewModelSaveLoad.SelectedProfileFileName = sProfileNameWithExtension;
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateSetAsDefault(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem.GameListItemMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem.GameListItemMinorId));

                // The profile list is rebuilt, selecting the profile by its name without
                // extension, only when the save reports success.
                if (pCXmlFileGameConfig.GameProfileSaveFavouriteCar(pCXmlFileGameConfig.MajorIdList[iGameIndex],
                                                                    pCXmlFileGameConfig.MinorIdList[iGameIndex],
                                                                    pCXmlFileGameConfig.GameProfileList[iGameIndex]))
                {
                    PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(Path.GetFileNameWithoutExtension(sProfileNameWithExtension));
                }

                // Runs whatever the save returned; the path is the settings folder, then
                // "<major>_<minor>", then the file, e.g. ids 3 and 1 with "Rally.xml" give
                // ...\3_1\Rally.xml.
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.UpdateProfileBasedonCurrentSettings(Path.Combine(LogHelper.DIR.APPDATASETTINGSFOLDER, PCUiUserControlTabSaveLoad.Instance.GameMajorId + "_" + PCUiUserControlTabSaveLoad.Instance.GameMinorId, sProfileNameWithExtension), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId), false, false);
            }
            catch (Exception ex)
            {
                // Only the message is logged; the stack trace is dropped.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "SetFavouriteProfile Error " + ex.Message.ToString());
            }
        }
        #endregion
        #region Update Selected Game
        /// <summary>
        /// Restarts telemetry when the thread exists, then selects the game whose title matches
        /// (null if none) and lets GameSelectionChanged refresh the tab's dependent state; other
        /// handlers call this first so their lookups see the new game.
        /// </summary>
        public void UpdatedSelectedGame(SelectedGameModel selectedGameModel)
        {
            try
            {
                if (m_ThreadGameTelemetry != null)
                {
                    m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
                }

                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedGameModel.GameName);
                PCUiUserControlTabSaveLoad.Instance.GameSelectionChanged();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "UpdatedSelectedGame Error " + ex.Message.ToString());
            }
        }
        #endregion
        #region add or remove car
        /// <summary>
        /// Any Action other than exactly "Add", including null or a different case, takes the
        /// removal branch. A game name missing from GameList makes the id lookup below dereference
        /// null; the exception is logged and nothing is changed.
        /// </summary>
        public void AddRemoveCar(GameProfileCarModel gameProfileCarModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel { GameName = gameProfileCarModel.GameName });
                // The game's ids are written to the tab before any XML call, since both branches
                // pass them as the key of the binding.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x=>x.GameListItemTitle == gameProfileCarModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == gameProfileCarModel.GameName).GameListItemMinorId;
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == gameProfileCarModel.GameName);
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad.Instance.SettingsList.FirstOrDefault(x => x.SettingListItemFileName == gameProfileCarModel.ProfileName);

                if (gameProfileCarModel.Action != "Add")
                {
                    bool removed;
                    // Removal runs under ProfileCarListLock so it cannot interleave with other
                    // holders of that lock.
                    lock (PCUiUserControlTabSaveLoad.Instance.ProfileCarListLock)
                    {
                        removed = PCXmlFileWheelSettings.ProfileCarsListEntryRemove(
                            gameProfileCarModel.CarID,
                            gameProfileCarModel.ProfileName,
                            PCUiUserControlTabSaveLoad.Instance.GameMajorId,
                            PCUiUserControlTabSaveLoad.Instance.GameMinorId);
                    }
                    // A missing binding is only logged; the lists are still rebuilt below.
                    if (!removed)
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                            $"AddRemoveCar: no binding of car \"{gameProfileCarModel.CarID}\" to profile \"{gameProfileCarModel.ProfileName}\" in {gameProfileCarModel.GameName}");

                    // Rebuild order is car list, then profile list selecting the named profile,
                    // then the profile-to-car mapping.
                    PCUiUserControlTabSaveLoad.Instance.CarListBuild();
                    PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(gameProfileCarModel.ProfileName);
                    PCUiUserControlTabSaveLoad.Instance.ProfileToCarListBuild();
                }
                else
                {
                    // The car list is rebuilt before the lookup so CarID is matched against the
                    // newly selected game's cars.
                    PCUiUserControlTabSaveLoad.Instance.CarListBuild();

                    // The chained assignment gives the tab singleton and the device wheel's UI
                    // copy the same car item, or null for both when the id is unknown.
                    PCUiUserControlTabSaveLoad.Instance.CarListSelectedItem = m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.m_UiSaveLoad.CarListSelectedItem =
                        PCUiUserControlTabSaveLoad.Instance.CarList.FirstOrDefault(x => x.CarListItemId == gameProfileCarModel.CarID);

                    if (PCUiUserControlTabSaveLoad.Instance.CarListSelectedItem == null)
                    {
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                            $"AddRemoveCar: car \"{gameProfileCarModel.CarID}\" not in car list of {gameProfileCarModel.GameName}");
                        return;
                    }

                    // An existing car-profile binding ends the call without adding a duplicate or
                    // rebuilding lists.
                    if (PCXmlFileWheelSettings.ProfileCarsListEntryExists(
                        gameProfileCarModel.CarID,
                        gameProfileCarModel.ProfileName,
                        PCUiUserControlTabSaveLoad.Instance.GameMajorId,
                        PCUiUserControlTabSaveLoad.Instance.GameMinorId))
                        return;

                    // Reached only when the car was found and no binding exists for this profile.
                    PCUiUserControlTabSaveLoad.Instance.PrivateAddCarToProfile(gameProfileCarModel.ProfileName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "AddRemoveCar Error " + ex.Message.ToString());
            }
        }
        #endregion
        #region version
        /// <summary>
        /// Marks the game whose ExePathList contains the running executable as active or not from
        /// the telemetry running flag, selects the matching save/load item and copies its
        /// hardware-support flag, then seeds FavoriteList. The available game list is returned even
        /// after a caught exception.
        /// </summary>
        private GameModel GetGameModel()
        {
            try
            {
                //Get Game that is running and update the list
                if (m_ThreadGameTelemetry != null && !string.IsNullOrWhiteSpace(m_ThreadGameTelemetry.m_GameRunningExeName))
                {
                    var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Contains(m_ThreadGameTelemetry.m_GameRunningExeName));
                    if (activeGame != null)
                    {
                        {
                            // Repeats the lookup above, so it finds the same element as activeGame
                            // while the list is unchanged.
                            PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Contains(m_ThreadGameTelemetry.m_GameRunningExeName)).IsActive = m_ThreadGameTelemetry.m_IsGameRunning;

                            var activeGamefromSaveLoad = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == activeGame.Name);
                            if (activeGamefromSaveLoad != null)
                            {
                                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = activeGamefromSaveLoad;
                            }
                            // Without an entry for the game, ActiveGameHardWareSupportEnabled
                            // keeps its previous value.
                            if (PCUiUserControlListboxGames.Instance.GameHardwareSupportList.ContainsKey(activeGame.Name))
                            {
                                ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.GameHardwareSupportList[activeGame.Name];
                            }

                        }
                    }
                }

                //Update favorite game list
                if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any() && PCUiUserControlListboxGames.FavoriteList.Count == 0)
                {
                    PCUiUserControlListboxGames.Instance.AvailableGameList.ForEach(x =>
                    {
                        if (!PCUiUserControlListboxGames.FavoriteList.ContainsKey(x.Name))
                        {
                            PCUiUserControlListboxGames.FavoriteList.Add(x.Name, x.IsFavourite);
                        }
                    });
                }

            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Get Game Model Error " + ex.Message.ToString());
            }
            // The model wraps the available game list as it stands after the updates above.
            return new GameModel
            {
                GameDashboard = PCUiUserControlListboxGames.Instance.AvailableGameList
            };
        }
        #endregion
        #region enable game telemetry
        /// <summary>
        /// Runs dashboard setup first; only when the game title is in GameList is it selected and
        /// its car and profile lists rebuilt with an empty profile selection. No events are
        /// published here.
        /// </summary>
        public void EnableGameTelemetry(EnableTelemetryModel enableTelemetryModel)
        {
            try
            {
                gameDashboard.EnableGameTelemetrySetup(enableTelemetryModel);
                PCUiUserControlListboxGames.GameListItem gameListListBox = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == enableTelemetryModel.GameName);
                if (gameListListBox != null)
                {
                    PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = gameListListBox;
                    PCUiUserControlTabSaveLoad.Instance.CarListBuild();
                    PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"Enable Telemetry Error {ex.Message.ToString()}");
            }
        }
        #endregion
        #region add,edit and remove customgame
        /// <summary>
        /// Records the active game, lets the dashboard add the game, then marks the game with the
        /// same name active again so the flag carries into the published list.
        /// </summary>
        public void AddCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive);
                // Stays false when no game is active, so the restore step is skipped.
                var isActive = false;
                if (activeGame != null)
                {
                    isActive = activeGame.IsActive;
                }
                gameDashboard.AddCustomGame(customGameModel);

                if (isActive)
                {
                    // If no game with that name remains, FirstOrDefault returns null, the throw is
                    // logged and PublishGameList is skipped.
                    PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == activeGame.Name).IsActive = isActive;
                }

                PublishGameList();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "AddCustomGame" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same capture-and-restore of the active flag as AddCustomGame, around the dashboard edit.
        /// </summary>
        public void EditCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive);
                var isActive = false;
                if (activeGame != null)
                {
                    isActive = activeGame.IsActive;
                }
                gameDashboard.EditCustomGame(customGameModel);

                if (isActive)
                {
                    PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == activeGame.Name).IsActive = isActive;
                }

                PublishGameList();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EditCustomGame" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same pattern, keyed by GameID; deleting the active game itself makes the restore lookup
        /// return null, so the restore is skipped and the list is still published.
        /// </summary>
        public void DeleteCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive);
                var isActive = false;
                if (activeGame != null)
                {
                    isActive = activeGame.IsActive;
                }

                gameDashboard.DeleteCustomGame(customGameModel.GameID);
                if (isActive)
                {
                    var remainingActiveGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == activeGame.Name);
                    if (remainingActiveGame != null)
                    {
                        remainingActiveGame.IsActive = isActive;
                    }
                }

                PublishGameList();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "DeleteCustomGame" + ex.Message.ToString());
            }
        }
        #endregion

        #region publish game list

        /// <summary>
        /// Raises available games, profile list, active profile, then LED status and LED state; an
        /// exception in any step is logged and skips the events after it.
        /// </summary>
        public void PublishGameList()
        {
            try
            {
                if (m_ThreadGameTelemetry != null)
                {
                    m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
                }
                PublishAvailableGamesEvent(GetGameModel());
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
                // The status is always sent with the fixed argument 0.
                PublishLEDStatusEvent(0);
                PublishLEDStateEvent();

            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PublishGameList" + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Forwards the change to the dashboard only; no list is republished here.
        /// </summary>
        public void FavouriteChanged(GameFavouriteModel gameFavouriteModel)
        {
            try
            {
                gameDashboard.SetGameFavorite(gameFavouriteModel);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "FavouriteChanged" + ex.Message.ToString());
            }
        }
        #endregion



        #region events
        /// <summary>
        /// Copying the delegate into a local before the null check means an unsubscribe on another
        /// thread between the check and the call cannot leave a null to invoke; the same pattern is
        /// used by each publisher below.
        /// </summary>
        public void PublishAvailableGamesEvent(GameModel args)
        {
            EventHandler<GameModel> handler = this.AvailableGamesEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void PublishProfileSummaryEvent(ProfileSummaryModel args)
        {
            EventHandler<ProfileSummaryModel> handler = ProfileSummaryEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void PublishProfileListEvent(GameProfileListModel args)
        {
            EventHandler<GameProfileListModel> handler = GameProfilesListEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void PublishActiveProfileEvent(ActiveProfileModel args)
        {
            EventHandler<ActiveProfileModel> handler = ActiveProfileEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        /// <summary>
        /// Normalizes each threshold field before raising the event: a value whose text has no "."
        /// is parsed as a double and rewritten with one decimal in invariant format, e.g. "5"
        /// becomes "5.0" and "1200" becomes "1200.0"; "0.25" is left as is. A non-numeric value
        /// throws, the event is not raised, and fields already rewritten stay changed.
        /// </summary>
        public void PublishVibrationEvent(VibrationModel model)
        {
            try
            {
                if (!model.SWRevLimiterThreshold.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.SWRevLimiterThreshold);
                    model.SWRevLimiterThreshold = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.SWSuspensionTravelThreshold);
                    model.SWSuspensionTravelThreshold = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.SWUnderSteerFrictionLimit);
                    model.SWUnderSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.SWOverSteerFrictionLimit);
                    model.SWOverSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.BrakeSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.BrakeSuspensionTravelThreshold);
                    model.BrakeSuspensionTravelThreshold = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.BrakeUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.BrakeUnderSteerFrictionLimit);
                    model.BrakeUnderSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.BrakeOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.BrakeOverSteerFrictionLimit);
                    model.BrakeOverSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleRevThreshold.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.ThrottleRevThreshold);
                    model.ThrottleRevThreshold = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.ThrottleSuspensionTravelThreshold);
                    model.ThrottleSuspensionTravelThreshold = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.ThrottleUnderSteerFrictionLimit);
                    model.ThrottleUnderSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var numberupdate = Convert.ToDouble(model.ThrottleOverSteerFrictionLimit);
                    model.ThrottleOverSteerFrictionLimit = numberupdate.ToString("F1", CultureInfo.InvariantCulture);
                }

                // The handler is typed on object, so subscribers receive the VibrationModel as an
                // untyped argument.
                EventHandler<object> handler = VibrationEvent;
                if (handler != null)
                {
                    handler(this, model);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PublishVibrationEvent" + ex.Message.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Written by GetGameModel and read across threads; volatile makes each read see the latest
        /// write, and the value stays false until a running game with a hardware-support entry is
        /// seen.
        /// </summary>
        public static volatile bool ActiveGameHardWareSupportEnabled = false;

    }
}
