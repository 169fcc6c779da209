/*
 * Handles remote requests about games: it marks a profile as favourite, selects a game, binds or
 * unbinds a car to a profile, turns on telemetry for a game, and adds, edits or deletes custom
 * games. Most requests work through the shared PCUiUserControlTabSaveLoad and
 * PCUiUserControlListboxGames singletons. They set the selected game, profile or car there, then
 * rebuild the dependent lists. PublishGameList then pushes the resulting state out through the
 * class events. The request methods catch and log their own exceptions, but the plain
 * Publish*Event helpers do not, so a throwing subscriber reaches their caller.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;
using Newtonsoft.Json;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Selects the game first, then locates the named profile and sets its default flag. It
        /// next updates the favourite entry in the game config XML, marks the default on the wheel,
        /// and reloads hardware settings from the profile file. UpdatedSelectedGame runs before the
        /// lookups and also calls GameSelectionChanged on the tab. Any exception, including a
        /// missing game or profile, is only logged, and steps already done stay applied.
        /// </summary>
        public void SetFavouriteProfile(FavoriteProfileModel favoriteProfileModel)
        {
            try
            {
                // Set Selected Game  
                UpdatedSelectedGame(new SelectedGameModel() { GameName = favoriteProfileModel.GameName });

                //Get Profile SettingListItemIndex
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem =
                    PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(
                        x => x.GameListItemTitle == favoriteProfileModel.GameName);

                // The profile is matched by SettingListItemFileName against ProfileName. If
                // nothing matches, the dereference on the next line throws; the catch logs it and
                // the game selection made above remains.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem =
                    PCUiUserControlTabSaveLoad.Instance.SettingsList.FirstOrDefault(x =>
                        x.SettingListItemFileName == favoriteProfileModel.ProfileName);

                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem.SettingListItemIsDefault = favoriteProfileModel.IsFav;
                // The file name with its extension is stored in the XML and used to build the
                // hardware settings path below. ProfileListBuild instead receives the name without
                // its extension.
                var SelectedProfileFileName = Convert.ToString(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem.SettingListItemFileNameWithExtension);

                PCXmlFileGameConfig pCXmlFileGameConfig = new PCXmlFileGameConfig();
                // A fresh config object is loaded on every call. Index is the row for the tab's
                // GameMajorId/GameMinorId, while the wheel call below takes its ids from
                // GameListSelectedItem.
                pCXmlFileGameConfig.Initialize();
                var Index = pCXmlFileGameConfig.GameIndexGet(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId),
                                                                Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId));
                // Favouriting overwrites the game's entry with this file. Unfavouriting clears the
                // entry only if the stored favourite is this same file. For example, with "A.xml"
                // stored, unfavouriting "B.xml" leaves "A.xml" in place, and that value is what
                // gets saved below.
                if (favoriteProfileModel.IsFav)
                {
                    pCXmlFileGameConfig.GameProfileList[Index] = SelectedProfileFileName;
                }
                else if (string.Equals(pCXmlFileGameConfig.AttributeList[Index].GameProfile, SelectedProfileFileName))
                {
                    pCXmlFileGameConfig.GameProfileList[Index] = string.Empty;
                }
                // This is a static on PCViewModelSaveLoad, so the chosen file name is visible to
                // every user of that class.
                PCViewModelSaveLoad.SelectedProfileFileName = SelectedProfileFileName;

                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateSetAsDefault(
                    Convert.ToInt32(
                        PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem.GameListItemMajorId),
                    Convert.ToInt32(
                        PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem.GameListItemMinorId));

                // Saves whatever GameProfileList[Index] now holds: the new file, an empty string,
                // or the unchanged entry. The profile list is rebuilt with this profile selected
                // only when the save reports success.
                if (pCXmlFileGameConfig.GameProfileSaveFavouriteCar(pCXmlFileGameConfig.MajorIdList[Index],
                        pCXmlFileGameConfig.MinorIdList[Index],
                        pCXmlFileGameConfig.GameProfileList[Index]))
                {
                    PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(SelectedProfileFileName));
                }

                // Update Hardware Settings
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.UpdateProfileBasedonCurrentSettings($"{LogHelper.DIR.APPDATASETTINGSFOLDER}\\{PCUiUserControlTabSaveLoad.Instance.GameMajorId}_{PCUiUserControlTabSaveLoad.Instance.GameMinorId}\\{SelectedProfileFileName}",
                                                                                            Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId),
                                                                                            Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId),
                                                                                            false,
                                                                                            false);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetFavouriteProfile Error " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Starts the telemetry thread with the shared JSON buffer, then selects the game by exact,
        /// case-sensitive title match. It notifies the tab even when no title matches, in which
        /// case GameListSelectedItem becomes null.
        /// </summary>
        public void UpdatedSelectedGame(SelectedGameModel selectedGameModel)
        {
            try
            {
                // The telemetry thread is null until InitializeGameData or a device connection
                // creates it.
                if (m_ThreadGameTelemetry != null)
                {
                    m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
                }
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedGameModel.GameName);
                PCUiUserControlTabSaveLoad.Instance.GameSelectionChanged();
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "UpdatedSelectedGame Error " + e.Message.ToString());
            }

        }

        /// <summary>
        /// Any Action other than exactly "Add", including null or a different case, takes the
        /// removal branch. A game name missing from GameList makes the id lookup below dereference
        /// null; the exception is logged and nothing is changed.
        /// </summary>
        public void AddRemoveCar(GameProfileCarModel gameProfileCarModel)
        {
            try
            {
                // Selecting through UpdatedSelectedGame also starts telemetry and raises the tab's
                // selection change before the ids are read.
                UpdatedSelectedGame(new SelectedGameModel { GameName = gameProfileCarModel.GameName });
                // The game's ids are written to the tab before any XML call, since both branches
                // pass them as the key of the binding.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x=>x.GameListItemTitle == gameProfileCarModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == gameProfileCarModel.GameName).GameListItemMinorId;
                // This repeats the selection already made by UpdatedSelectedGame, with the same
                // title match.
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == gameProfileCarModel.GameName);
                // If no profile matches, the selected profile becomes null. The XML calls below
                // use ProfileName directly, not this item.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad.Instance.SettingsList.FirstOrDefault(x => x.SettingListItemFileName == gameProfileCarModel.ProfileName);

                if (gameProfileCarModel.Action != "Add")
                {
                    // The flag is assigned inside the lock and read after it, so logging and
                    // rebuilding happen outside the lock.
                    bool removed;
                    // Removal runs under ProfileCarListLock so it cannot interleave with other
                    // holders of that lock.
                    lock (PCUiUserControlTabSaveLoad.Instance.ProfileCarListLock)
                    {
                        // A binding is keyed by car id, profile name and the game's major and
                        // minor id, all four together.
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
                    // The profile name passed here is the one the rebuilt profile list selects.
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

                    // The car is unknown for this game. The error is logged and the call returns
                    // before any XML lookup or list rebuild.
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

        /// <summary>
        /// Refreshes the active-game state from the telemetry thread and seeds FavoriteList once.
        /// It then returns a model whose GameDashboard is AvailableGameList.
        /// </summary>
        private GameModel GetGameModel()
        {
            // Game Model
            try
            {
                // Active-game detection runs only when the telemetry thread exists and reports a
                // non-blank running exe name.
                if (m_ThreadGameTelemetry != null && !string.IsNullOrWhiteSpace(m_ThreadGameTelemetry.m_GameRunningExeName))
                {
                    //find acticve Game, update remote
                    GameDashboardModel activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Contains(m_ThreadGameTelemetry.m_GameRunningExeName));
                    if (activeGame != null)
                    {
                        // IsActive takes m_IsGameRunning, so this line can also clear the flag on
                        // the matched game.
                        PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Contains(m_ThreadGameTelemetry.m_GameRunningExeName)).IsActive = m_ThreadGameTelemetry.m_IsGameRunning;
                        var SelectedGame = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == activeGame.Name);
                        if (SelectedGame != null)
                        {
                            PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = SelectedGame;
                        }

                        // The hardware support flag changes only for games listed in
                        // GameHardwareSupportList; otherwise it keeps its previous value.
                        if (PCUiUserControlListboxGames.Instance.GameHardwareSupportList.ContainsKey(activeGame.Name))
                        {
                            ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.GameHardwareSupportList[activeGame.Name];
                        }

                    }
                }

                //remote behaviour
                if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any()
                    && PCUiUserControlListboxGames.FavoriteList.Count == 0)
                {
                    // FavoriteList is seeded only while it is empty. The ContainsKey guard keeps
                    // the first IsFavourite value for a repeated name. For example, games A
                    // (favourite) and B give {A: true, B: false}, and later calls skip this block.
                    PCUiUserControlListboxGames.Instance.AvailableGameList.ForEach(x =>
                    {
                        if (!PCUiUserControlListboxGames.FavoriteList.ContainsKey(x.Name))
                        {
                            PCUiUserControlListboxGames.FavoriteList.Add(x.Name, x.IsFavourite);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Get Game Model Error " + e.Message.ToString());

            }
            // Reached even after a caught exception, so callers always receive a model built from
            // the current list.
            return new GameModel()
            {
                GameDashboard = PCUiUserControlListboxGames.Instance.AvailableGameList
            };
        }

        /// <summary>
        /// Telemetry setup is handed to the dashboard before anything else. For a game known to the
        /// tab, the method then selects it and rebuilds the car and profile lists.
        /// </summary>
        public void EnableGameTelemetry(EnableTelemetryModel enableTelemetryModel)
        {
            try
            {
                gameDashboard.EnableGameTelemetrySetup(enableTelemetryModel);
                var SelectedGame = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == enableTelemetryModel.GameName);
                // An unknown game name returns here with the dashboard setup already done and the
                // selection unchanged.
                if (SelectedGame == null)
                {
                    return;
                }
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = SelectedGame;
                PCUiUserControlTabSaveLoad.Instance.CarListBuild();
                // An empty name gives ProfileListBuild no profile to select.
                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(string.Empty);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Enable Telemetry Error " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Saves the currently active game around the dashboard change and restores its IsActive
        /// flag afterwards, then republishes everything.
        /// </summary>
        public void AddCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive == true);
                var isActive = false;
                if (activeGame != null)
                {
                    // activeGame was found by IsActive == true, so isActive is true exactly when
                    // an active game exists.
                    isActive = activeGame.IsActive;
                }

                gameDashboard.AddCustomGame(customGameModel);


                if (isActive)
                {
                    // The restored entry is found by Name, not by reference. If that name no
                    // longer exists, the dereference throws and the catch skips PublishGameList.
                    PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == activeGame.Name).IsActive = isActive;
                }

                PublishGameList();
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "AddCustomGame" + e.Message.ToString());
            }

        }

        /// <summary>
        /// Follows the same save-active, change, restore-active, publish sequence as AddCustomGame,
        /// using EditCustomGame on the dashboard.
        /// </summary>
        public void EditCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive == true);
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
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "EditCustomGame" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Deletes by GameID and, unlike add and edit, guards the restore lookup.
        /// </summary>
        public void DeleteCustomGame(CustomGameModel customGameModel)
        {
            try
            {
                var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.IsActive == true);
                var isActive = false;
                if (activeGame != null)
                {
                    isActive = activeGame.IsActive;
                }

                gameDashboard.DeleteCustomGame(customGameModel.GameID);
                if (isActive)
                {
                    // When the deleted game was itself the active one, no entry remains and
                    // nothing is restored.
                    var remainingGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.Name == activeGame.Name);
                    if (remainingGame != null)
                    {
                        remainingGame.IsActive = isActive;
                    }
                }
                PublishGameList();
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DeleteCustomGame" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Starts telemetry, then publishes in order: the game list (GetGameModel also refreshes
        /// the active game), the profile list, the active profile, LED status index 0, and the LED
        /// state read from the registry.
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
                PublishLEDStatusEvent(0);
                PublishLEDStateEvent();
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PublishGameList" + e.Message.ToString());
            }
        }
        /// <summary>
        /// Only forwards to the dashboard; no event is published here.
        /// </summary>
        public void FavouriteChanged(GameFavouriteModel gameFavouriteModel)
        {
            try
            {
                gameDashboard.SetGameFavorite(gameFavouriteModel);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "FavouriteChanged" + e.Message.ToString());
            }
        }

        // Game Model Event
        public void PublishAvailableGamesEvent(GameModel args)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null invoke.
            EventHandler<GameModel> handler = AvailableGamesEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Uses the same local-copy pattern, for ProfileSummaryEvent.
        /// </summary>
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
        /// Normalises each of the eleven threshold fields before publishing. A value with no '.' is
        /// parsed as a double and written back with one decimal in invariant culture, so "5"
        /// becomes "5.0". Values already containing '.', such as "5.25", are kept as they are. A
        /// null or unparseable field throws, which leaves earlier fields rewritten, logs the error
        /// and skips the event.
        /// </summary>
        public void PublishVibrationEvent(VibrationModel model)
        {
            try
            {
                if (!model.SWRevLimiterThreshold.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.SWRevLimiterThreshold);
                    model.SWRevLimiterThreshold = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.SWSuspensionTravelThreshold);
                    model.SWSuspensionTravelThreshold = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.SWUnderSteerFrictionLimit);
                    model.SWUnderSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.SWOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.SWOverSteerFrictionLimit);
                    model.SWOverSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }

                // The brake group has three thresholds: suspension travel, understeer and
                // oversteer. It has no rev value.
                if (!model.BrakeSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.BrakeSuspensionTravelThreshold);
                    model.BrakeSuspensionTravelThreshold = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.BrakeUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.BrakeUnderSteerFrictionLimit);
                    model.BrakeUnderSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.BrakeOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.BrakeOverSteerFrictionLimit);
                    model.BrakeOverSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }

                // The throttle group repeats the four-field pattern of the steering-wheel group.
                if (!model.ThrottleRevThreshold.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.ThrottleRevThreshold);
                    model.ThrottleRevThreshold = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleSuspensionTravelThreshold.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.ThrottleSuspensionTravelThreshold);
                    model.ThrottleSuspensionTravelThreshold = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleUnderSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.ThrottleUnderSteerFrictionLimit);
                    model.ThrottleUnderSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }
                if (!model.ThrottleOverSteerFrictionLimit.ToString().Contains("."))
                {
                    var number = Convert.ToDouble(model.ThrottleOverSteerFrictionLimit);
                    model.ThrottleOverSteerFrictionLimit = number.ToString("F1", CultureInfo.InvariantCulture);
                }


                // The model is raised as object; subscribers receive the same instance that was
                // normalised above.
                EventHandler<object> handler = VibrationEvent;
                if (handler != null) // there are subscribers
                {
                    handler(this, model);
                }
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PublishVibrationEvent" + e.Message.ToString());
            }
        }

    }
}
