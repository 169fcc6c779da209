/*
 * Renames and deletes a game's stored profiles by driving the shared PCUiUserControlTabSaveLoad
 * singleton. Both methods first select the game by name, copy its major and minor ids from the
 * game list into the singleton, rebuild the profile list and select the settings entries whose
 * file name matches the request. Rename then moves the .pws file in the game's folder, updates the
 * profile-to-cars file and republishes the active profile and the list. Delete rewrites car
 * bindings, deletes through the wheel save/load object and publishes the refreshed state. Each
 * method catches and logs any exception, so callers never see one.
 */
using Autofac;
using DalviDex;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;
using System.Collections.ObjectModel;
using System.Diagnostics;
using static GameControlService.Features.GameTelemetry.PCUiUserControlTabSaveLoad;

namespace GameControlService
{
    public partial class GameControlMain
    {

        /// <summary>
        /// DeleteProfile reads car names and deletes through this object, so it must be assigned
        /// first; while it is null, DeleteProfile throws and the outer catch only logs.
        /// </summary>
        public PCThreadDeviceWheelMain m_ThreadDeviceWheelMain;


        #region Public _WHC_SAVE_LOAD

        /// <summary>
        /// Renames the profile file ProfileName to NewProfileName for GameName. The file is renamed
        /// only when a .pws file with the old name exists in the game's folder.
        /// </summary>
        public void RenameProfile(RenameProfileModel renameProfileModel)
        {
            try
            {
                SelectedGameModel selectedGameModel = new SelectedGameModel();
                selectedGameModel.GameName = renameProfileModel.GameName;

                // The game is selected before its ids are copied, and this happens even when
                // validation below rejects the new name.
                this.UpdatedSelectedGame(selectedGameModel);


                // Only the new name is checked. A null, blank or invalid name such as "a/b" logs
                // and returns before any list or file is touched.
                if (!IsValidFileName(renameProfileModel.NewProfileName))
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "RenameProfile:  Profile name contains invalid characters.");
                    return;
                }

                // If no game title matches, FirstOrDefault returns null and reading the id throws,
                // which ends in the outer catch.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;

                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");

                // Unlike DeleteProfile, this matches by file name only, not by the game ids.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList.Where(x => renameProfileModel.ProfileName == x.SettingListItemFileName).ToList();

                // The ids are assigned again from the same lookup, so the path below uses the
                // requested game whatever the calls above did to them.
                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;
                PCUiUserControlTabSaveLoad.Instance.TextboxFileName = renameProfileModel.ProfileName;

                // The folder is the settings folder plus "<major>_<minor>"; ids "3" and "1" give a
                // folder ending in "\3_1".
                string? pathToProfileFolder = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + PCUiUserControlTabSaveLoad.Instance.GameMajorId + "_" + PCUiUserControlTabSaveLoad.Instance.GameMinorId;

                string[] arrPWSProfiles = new string[0];

                PCUtilDirectoriesAndFiles.GetFiles(pathToProfileFolder, "*.pws", ref arrPWSProfiles);

                // Holds the existing file whose name without extension equals the old ProfileName,
                // or null, which skips the rename block below.
                string? newProfileFileName = arrPWSProfiles.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == renameProfileModel.ProfileName);

                PCXmlFileGameConfig pCXmlFileGameConfig = new PCXmlFileGameConfig();
                string? defaultProfileName = pCXmlFileGameConfig.PrivateStringRegValueGet(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId),
                                                                                            "DefaultProfile");
                // The stored default includes ".pws", so "Race.pws" is stripped to "Race" before
                // comparing it with the old name.
                if (renameProfileModel.ProfileName == defaultProfileName.Replace(".pws", ""))
                {
                    pCXmlFileGameConfig.GameProfileSaveFavouriteCar(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId), Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId),
                                                                        renameProfileModel.NewProfileName + ".pws");

                }

                // The list is rebuilt under the new name before the file on disk has been renamed.
                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(Path.GetFileNameWithoutExtension(renameProfileModel.NewProfileName));

                if (!string.IsNullOrWhiteSpace(newProfileFileName))
                {
                    FileInfo fi = new FileInfo(newProfileFileName);

                    PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMajorId;
                    PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName).GameListItemMinorId;

                    if (fi.Exists)
                    {
                        // The file is copied under a GUID name and the original deleted, then the
                        // copy is moved to the new name. If that move fails, the copy is moved
                        // back to the original path and the exception is rethrown to the outer
                        // catch.
                        string randomTempFileNameForCopy = Path.Combine(pathToProfileFolder, Guid.NewGuid().ToString() + ".pws");
                        string originalProfileFileName = fi.FullName;
                        fi.CopyTo(randomTempFileNameForCopy, true);
                        fi.Delete();
                        string newTempFileName = Path.Combine(pathToProfileFolder, renameProfileModel.NewProfileName + ".pws");
                        try
                        {
                            // File.Move throws when the destination exists, so renaming onto an
                            // existing profile name restores the original file.
                            File.Move(randomTempFileNameForCopy, newTempFileName);
                        }
                        catch
                        {
                            File.Move(randomTempFileNameForCopy, originalProfileFileName);
                            throw;
                        }

                        string extendedProfilePathFile = PCXmlFileWheelSettings.GetPathtoProfileCarsList(PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId);
                        if (File.Exists(extendedProfilePathFile))
                        {
                            string fileContents = File.ReadAllText(extendedProfilePathFile);

                            // Only the quoted full file name is replaced, so "Old.pws" in quotes
                            // becomes "New.pws" in quotes, while a longer name such as "Old2.pws"
                            // stays unchanged.
                            fileContents = fileContents.Replace("\"" + renameProfileModel.ProfileName + ".pws\"", "\"" + renameProfileModel.NewProfileName + ".pws\"");

                            File.WriteAllText(extendedProfilePathFile, fileContents);
                        }

                        // The active profile is set to the new file name before the event is
                        // published, so listeners see the renamed profile.
                        PCUiUserControlTabSaveLoad.Instance.ActiveProfileUpdate(Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId),
                                                                        Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId),
                                                                        renameProfileModel.NewProfileName + ".pws");
                        this.PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());

                        ProfileGameModel? currentGameProfile = PCUiUserControlTabSaveLoad.Instance.LoadGameProfileModel(PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == renameProfileModel.GameName), 0);
                        // The matching entry is replaced at the same index, so the list keeps its
                        // order. With no match, no list event is published.
                        if (PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel != null && PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList != null && 
                            PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.FirstOrDefault(x => x.Name == currentGameProfile.Name) != null )
                        {
                            int intIndex = PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.IndexOf(PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.FirstOrDefault(x => x.Name == currentGameProfile.Name));
                            PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.RemoveAt(intIndex);
                            PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel.GameProfileList.Insert(intIndex, currentGameProfile);

                            this.PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.CurrentGameProfileListModel);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "RenameProfile Error " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns false for null, empty or whitespace names and for any name containing a
        /// character from Path.GetInvalidFileNameChars.
        /// </summary>
        private bool IsValidFileName(string fileName)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            return !string.IsNullOrWhiteSpace(fileName) && !fileName.Any(c => invalidChars.Contains(c));
        }






        /// <summary>
        /// Deletes ProfileName for GameName, first removing its car bindings and then deleting the
        /// file through the wheel save/load object.
        /// </summary>
        public void DeleteProfile(DeleteProfileModel deleteProfileModel)
        {
            try
            {

                SelectedGameModel selectedGameModel = new SelectedGameModel();
                selectedGameModel.GameName = deleteProfileModel.GameName;

                UpdatedSelectedGame(selectedGameModel);


                PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName).GameListItemMajorId;
                PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName).GameListItemMinorId;


                PCUiUserControlTabSaveLoad.Instance.ProfileListBuild("");

                // Entries must match the file name and both game ids, so a same-named profile of
                // another game is not selected.
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad.Instance.SettingsList
                    .Where(x => deleteProfileModel.ProfileName == x.SettingListItemFileName
                        && x.SettingListItemMajorId == PCUiUserControlTabSaveLoad.Instance.GameMajorId
                        && x.SettingListItemMinorId == PCUiUserControlTabSaveLoad.Instance.GameMinorId).ToList();

                // The selected game is set before the profile-to-car and car lists are rebuilt
                // below.
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == deleteProfileModel.GameName);

                PCUiUserControlTabSaveLoad.Instance.ProfileToCarListBuild();

                PCUiUserControlTabSaveLoad.Instance.CarListBuild();

                // With no matching settings entry, the car bindings are left as they are, but the
                // delete and publish steps below still run.
                if (PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Any())
                {
                    ObservableCollection<ProfileCarListItem> profileCarsCollection = new ObservableCollection<ProfileCarListItem>();

                    foreach (var item in PCUiUserControlTabSaveLoad.Instance.ProfileCarList)
                    {
                        // Keeps only the cars not bound to any selected entry. If cars 10, 11 and
                        // 12 are listed and the profile is bound to 11, the collection passed on
                        // holds 10 and 12.
                        if (!PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Exists(x => x.SettingListItemBoundCarsId.Contains(item.ProfileListItemId)))
                        {
                            ProfileCarListItem profileCarListItem =
                                        new ProfileCarListItem(item.ProfileListItemId, item.ProfileListItemProfileName,
                                                                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.GetFriendlyCarName(item.ProfileListItemId), false);
                            profileCarsCollection.Add(profileCarListItem);
                        }
                    }

                    string strProfilewasapplied = "";
                    PCXmlFileWheelSettings.SaveProfileCarsListRemove(profileCarsCollection, PCUiUserControlTabSaveLoad.Instance.GameMajorId, PCUiUserControlTabSaveLoad.Instance.GameMinorId, ref strProfilewasapplied);
                }

  

                // Takes no arguments, so what it removes depends on state set earlier and not on
                // deleteProfileModel directly.
                m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateTryDelete();

                // Both events are published only after the delete call returns without throwing.
                this.PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                this.PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
 
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DeleteProfile Error " + ex.Message.ToString());
            }
        }
        #endregion
    }
}
