/*
 * Renames and deletes per-game settings profiles stored as .pws files by driving the shared
 * PCUiUserControlTabSaveLoad singleton. Both public methods first select the game, copy its major
 * and minor ids from the game list onto the singleton and rebuild the profile list, because later
 * calls read those ids and lists from the singleton rather than from arguments. Renaming moves the
 * file, points the default profile and the car-link file at the new name, then publishes the
 * active profile and the refreshed list entry. Deleting unlinks cars and deletes, then publishes
 * the full list and the active profile. Any exception is logged, never rethrown.
 */
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using System.Collections.ObjectModel;
using System.IO;

namespace GameControlService
{
    public partial class GameControlMain
    {
        public void RenameProfile(RenameProfileModel renameProfileModel)
        {
            try
            {
                // The game is selected before the name is checked, so an invalid new name still
                // leaves the selection changed.
                UpdatedSelectedGame(new SelectedGameModel { GameName = renameProfileModel.GameName });

                if (!IsValidFileName(renameProfileModel.NewProfileName))
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "RenameProfile:  Profile name contains invalid characters.");
                    return;
                }

                // A game name not in GameList makes FirstOrDefault return null, so the property
                // access throws and the catch at the end logs it.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;

                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");
                // Selects the profile by its old name from the SettingsList just rebuilt by
                // ProfileListBuild.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList.Where(x => renameProfileModel.ProfileName == x.SettingListItemFileName).ToList();

                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;

                PCUiUserControlTabSaveLoad.Instance.TextboxFileName = renameProfileModel.ProfileName;

                // For major id 3 and minor id 1 this gives the settings folder plus "\3_1", the
                // folder holding that game's .pws files.
                var path = $"{LogHelper.DIR.APPDATASETTINGSFOLDER}\\{PCUiUserControlTabSaveLoad.Instance.GameMajorId}_{PCUiUserControlTabSaveLoad.Instance.GameMinorId}";
                var outList = Array.Empty<string>();
                PCUtilDirectoriesAndFiles.GetFiles(path, @"*.pws", ref outList);
                // Takes the file whose base name equals the old name; null when it does not exist,
                // which skips the whole move below.
                var fileExists = outList.FirstOrDefault(x => Path.GetFileNameWithoutExtension(PCUtilDirectoriesAndFiles.LeafName(x)) == renameProfileModel.ProfileName);

                var gameConfig = new PCXmlFileGameConfig();
                var profileName = gameConfig.PrivateStringRegValueGet(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId), "DefaultProfile");

                // The stored default carries the extension, so "Race.pws" becomes "Race" before
                // comparing with the old name.
                if (renameProfileModel.ProfileName == profileName.Replace(".pws", ""))
                {
                    // Passes the new file name only when the renamed profile was the default, so
                    // the default follows the rename.
                    gameConfig.GameProfileSaveFavouriteCar(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId), $"{renameProfileModel.NewProfileName}.pws");
                }

                // GetFileNameWithoutExtension trims a dotted suffix from the new name, so
                // "My.Setup" is passed as "My".
                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(Path.GetFileNameWithoutExtension(renameProfileModel.NewProfileName));

                if (!string.IsNullOrWhiteSpace(fileExists))
                {
                    var fileInfo = new FileInfo(fileExists);
                    PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                    PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;

                    if (fileInfo.Exists)
                    {
                        // The file passes through a fresh GUID name, so the original is deleted
                        // before the target name is taken. File.Move throws if the target already
                        // exists; the copy then goes back under the original name.
                        var profileCarListPath = $"{path}\\{Guid.NewGuid()}.pws";
                        var originalFileName = fileInfo.FullName;
                        fileInfo.CopyTo(profileCarListPath, true);
                        fileInfo.Delete();

                        var newFileName = $"{path}\\{renameProfileModel.NewProfileName}.pws";
                        try
                        {
                            File.Move(profileCarListPath, newFileName);
                        }
                        catch
                        {
                            File.Move(profileCarListPath, originalFileName);
                            throw;
                        }

                        var profileCarListFile = PCXmlFileWheelSettings.GetPathtoProfileCarsList(PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId);

                        if (File.Exists(profileCarListFile))
                        {
                            // Quotes bound the match to a whole name, so "Race.pws" is replaced
                            // while "MyRace.pws" is left as it is.
                            PrivateReplaceInFileWithRetry(profileCarListFile, $"\"{renameProfileModel.ProfileName}.pws\"", $"\"{renameProfileModel.NewProfileName}.pws\"");
                        }

                        // Makes the renamed file the active profile before announcing it.
                        PCUiUserControlTabSaveLoad.Instance.ActiveProfileUpdate(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId), $"{renameProfileModel.NewProfileName}.pws");
                        PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());

                        var gameListItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName);
                        var game = PCUiUserControlTabSaveLoad.Instance.LoadGameProfileModel(gameListItem, 0);

                        // With no cached list, or no entry named like the reloaded game, nothing
                        // more is published.
                        if (PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel == null || PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList == null || PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.FirstOrDefault(x => x.Name == game.Name) == null)
                        {
                            return;
                        }

                        // Replacing at the same index keeps the entry's position, so clients see
                        // the list order unchanged.
                        var index = PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.IndexOf(PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.FirstOrDefault(x => x.Name == game.Name));
                        PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.RemoveAt(index);
                        PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.Insert(index, game);

                        PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel);
                    }
                }
            }
                        catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, ($"RenameProfile Error {e.Message.ToString()}"));
            }
        }

        /// <summary>
        /// Each attempt reads the whole file, replaces every occurrence and writes it back under
        /// ProfileCarListLock, so the read and the write are never split by another holder of that
        /// lock. The exception filter retries IOException with a 50 ms pause for attempts 1 to 9.
        /// On attempt 10 the filter is false, so the general catch logs and gives up, after about
        /// 450 ms of waiting in all.
        /// </summary>
        private static void PrivateReplaceInFileWithRetry(string FilePath, string OldValue, string NewValue)
        {
            int Attempt = 1;
            while (true)
            {
                try
                {
                    lock (PCUiUserControlTabSaveLoad.Instance.ProfileCarListLock)
                    {
                        var s = File.ReadAllText(FilePath);
                        File.WriteAllText(FilePath, s.Replace(OldValue, NewValue));
                    }

                    break;
                }
                catch (IOException) when (Attempt < 10)
                {
                    System.Threading.Thread.Sleep(50);
                }
                catch (System.Exception e)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"RenameProfile: {FilePath} not updated: {e.Message}");
                    break;
                }

                Attempt++;
            }
        }

        private bool IsValidFileName(string fileName)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Rejects null, empty and whitespace-only names as well as any name containing a
            // character from GetInvalidFileNameChars, for example "a/b".
            return !string.IsNullOrWhiteSpace(fileName) && !fileName.Any(c => invalidChars.Contains(c));
        }

        public void DeleteProfile(DeleteProfileModel deleteProfileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel { GameName = deleteProfileModel.GameName });
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName).GameListItemMinorId;

                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");
                // Unlike rename, the match also requires the current game's ids, so a same-named
                // profile of another game is not selected.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList.Where(x => deleteProfileModel.ProfileName == x.SettingListItemFileName && x.SettingListItemMajorId == PCUiUserControlTabSaveLoad.Instance.GameMajorId && x.SettingListItemMinorId == PCUiUserControlTabSaveLoad.Instance.GameMinorId).ToList();
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName);
                // Both builds fill the lists read below, including ProfileCarList, for the game
                // chosen above.
                PCUiUserControlTabSaveLoad.Instance.ProfileToCarListBuild();
                PCUiUserControlTabSaveLoad.Instance.CarListBuild();

                if (PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Any())
                {
                    var assocCarsToRemove = new ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem>();
                    var outFileName = string.Empty;

                    // Collects every car in ProfileCarList whose id appears in no selected
                    // profile's bound-car ids, and passes those to SaveProfileCarsListRemove.
                    foreach (var item in PCUiUserControlTabSaveLoad.Instance.ProfileCarList)
                    {
                        if (!PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Exists(x => x.SettingListItemBoundCarsId.Contains(item.ProfileListItemId)))
                        {
                            // Each entry is rebuilt with the car's friendly name and the flag set
                            // to false.
                            var linkedProfile = new PCUiUserControlTabSaveLoad.ProfileCarListItem(item.ProfileListItemId, item.ProfileListItemProfileName, m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.GetFriendlyCarName(item.ProfileListItemId), false);
                            assocCarsToRemove.Add(linkedProfile);
                        }
                    }

                    PCXmlFileWheelSettings.SaveProfileCarsListRemove(assocCarsToRemove, PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId, ref outFileName);
                }

                // Runs even when no profile matched, since it sits outside the preceding if.
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryDelete();

                // Publishes the full rebuilt list, then the active profile, which is the reverse
                // of the order used after a rename.
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
            }
            catch (Exception e)
            {
                // Only the exception message is logged, so the stack trace is lost.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, ($"DeleteProfile Error {e.Message.ToString()}"));
            }
        }
    }
}
