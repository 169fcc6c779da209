/*
 * The parts of GameControlMain that the handlers and the other partial files call but no file
 * held: the save of CurrentSettings.xml behind every Set* action (CreateSettingPath, with the FFB,
 * button-LED and tuning-menu sections the loaders read), the six Publish*Event raisers, and the
 * Reset, Profile, GameFunctionCommands, HardwareSupport and SteamEnvPath jobs.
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
        /// <summary>
        /// Writes every section the aggregation holds into DIR.APPDATAXMLFOLDER\CurrentSettings.xml
        /// under a Settings root, keeping the config Version of the file it replaces (or of the
        /// installed copy), so GameDashboard's version check does not overwrite the saved values.
        /// </summary>
        public void CreateSettingPath(FeaturePropertyAggregation data)
        {
            if (data == null)
            {
                return;
            }

            string path = LogHelper.DIR.APPDATAXMLFOLDER + "\\" + CURRENTSETTINGS;
            string version;
            if (!global::LogHelper.PCUtilDirectoriesAndFiles.ConfigVersionGet(path, out version))
            {
                global::LogHelper.PCUtilDirectoriesAndFiles.ConfigVersionGet(LogHelper.DIR.INSTALLATIONXMLFOLDER + "\\" + CURRENTSETTINGS, out version);
            }

            XElement root = new XElement("Settings", new XAttribute("Version", version ?? "0"));

            if (data.HasItmProfile) CurrentConfigSaveITMProfile(root, data);
            if (data.HasDynamicFFB) CurrentConfigSaveFFBProfile(root, data);
            if (data.HasVibration) CurrentConfigSaveVibrationProfile(root, data);
            if (data.HasDisplayLed) CurrentConfigSaveDsiplayLedProfile(root, data);
            if (data.HasFlagLed) CurrentConfigSaveFlagLeds(root, data);
            if (data.HasRevLedBase) CurrentConfigSaveRevLedsBase(root, data);
            if (data.HasRevLedWheel) CurrentConfigSaveRevLedsWheel(root, data);
            if (data.HasButtonLed) CurrentConfigSaveButtonLedProfile(root, data);
            if (data.HasTuningMenu) CurrentConfigSaveTuningProfile(root, data);

            lock (_settingsFileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XDocument(root).Save(path);
            }
        }

        private static readonly object _settingsFileLock = new object();

        private void CurrentConfigSaveFFBProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                xElement.Add(PCBehaviorXMLUtility.GetXElement("FFBProfile", FeaturePropertyUtilJsonParser.FFBProfileToJson(Property.DynamicFFBCopyGet)));
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveFFBProfile Failed! " + ex.Message);
            }
        }

        private void CurrentConfigSaveButtonLedProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                xElement.Add(PCBehaviorXMLUtility.GetXElement("ButtonLedProfile", FeaturePropertyUtilJsonParser.ButtonLedProfileToJson(Property.ButtonLedProfileCopyGet)));
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveButtonLedProfile Failed! " + ex.Message);
            }
        }

        private void CurrentConfigSaveTuningProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                xElement.Add(PCBehaviorXMLUtility.GetXElement("TuningMenuProfile", FeaturePropertyUtilJsonParser.TuningMenuProfileToJson(Property.TuningMenuCopyGet)));
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveTuningProfile Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the FFBProfile element; a missing or unparsable element leaves Property as it is.
        /// </summary>
        private void CurrentConfigLoadFFBProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            FeaturePropertyDynamicFFB loaded = FeaturePropertyUtilJsonParser.FFBProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "FFBProfile"));
            if (loaded != null)
            {
                loaded.SetGameId(-1, -1);
                Property.DynamicFFBCopySet = loaded;
            }
        }

        public void PublishDynamicFFBEvent(DynamicFFBModel model)
        {
            EventHandler<DynamicFFBModel> handler = DynamicFFBEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        public void PublishDisplayLEDEvent(LEDModel model)
        {
            EventHandler<LEDModel> handler = DisplayLEDChangeEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        public void PublishButtonLEDEvent(ButtonLedModel model)
        {
            EventHandler<ButtonLedModel> handler = ButtonLedChangeEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        public void PublishRevLEDEvent(RevLedProfileModel model)
        {
            EventHandler<RevLedProfileModel> handler = RevLEDChangeEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        public void PublishRevLEDBaseEvent(RevLedProfileModel model)
        {
            EventHandler<RevLedProfileModel> handler = RevLEDBaseChangeEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        public void PublishFlagLEDEvent(FlagLedModel model)
        {
            EventHandler<FlagLedModel> handler = FlagLedChangeEvent;
            if (handler != null)
            {
                handler(this, model);
            }
        }

        /// <summary>
        /// Resets one settings group to its defaults through its view model (ResetType names the
        /// group as its action does: DynamicFFB, Vibration, ITM, RevLEDWheel, RevLEDBase,
        /// ButtonLED), then publishes the group's values again and saves the current settings.
        /// </summary>
        public void ResetFunction(ResetModel resetModel)
        {
            try
            {
                PCThreadDeviceWheelMain device = PCThreadDeviceWheelMain.Instance;
                if (device == null)
                {
                    return;
                }

                switch (resetModel.ResetType)
                {
                    case "DynamicFFB":
                        device._ViewModelFFB.Reset();
                        PopulateFFBValues();
                        break;
                    case "Vibration":
                        device._ViewModelVibration.ResetWheelSettings();
                        device._ViewModelVibration.ResetBrakeSettings();
                        device._ViewModelVibration.ResetThrottleSettings();
                        PopulateVibrationValues();
                        break;
                    case "ITM":
                        device._ViewModelITM.ITMReset();
                        device._ViewModelITM.ITMBaseReset();
                        PopulateITMValues(null, true);
                        break;
                    case "RevLEDWheel":
                        device._ViewModelRevLedWheel.Reset();
                        PopulateRevLEDValues();
                        break;
                    case "RevLEDBase":
                        device._ViewModelRevLedBase.Reset();
                        PopulateRevLEDBaseValues();
                        break;
                    case "ButtonLED":
                        device.m_DeviceWheelLedBacklightButtons.Reset();
                        PopulateButtonLEDValues();
                        break;
                    default:
                        LOGGER.Trace(LOG_LEVEL.ERROR, "ResetFunction : unknown reset type " + resetModel.ResetType);
                        return;
                }

                CreateSettingPath(PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet());
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ResetFunction Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Selects the named game and publishes its profile list and active profile.
        /// </summary>
        public void ProfileFunction(ProfileModel profileModel)
        {
            try
            {
                UpdatedSelectedGame(new SelectedGameModel { GameName = profileModel.GameName });
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ProfileFunction Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Game function commands: "ResetGameDetection" re-reads the game list and re-arms the
        /// launch/stop detection; "PublishGames" sends the available games again.
        /// </summary>
        public void GameFunctionCommands(CommandModel commandModel)
        {
            switch (commandModel.Command)
            {
                case "ResetGameDetection":
                    m_ThreadGameTelemetry?.PrivateResetGameDetection();
                    PublishAvailableGamesEvent(GetGameModel());
                    break;
                case "PublishGames":
                    PublishGameList();
                    break;
                default:
                    LOGGER.Trace(LOG_LEVEL.ERROR, "GameFunctionCommands : unknown command " + commandModel.Command);
                    break;
            }
        }

        /// <summary>
        /// Turns the app's LED and display output for the named game on or off, and the game's own
        /// LED output the other way, for the active profile; the answer goes out through
        /// PCViewModelSaveLoad.GameSupportSettingsEvent.
        /// </summary>
        public void HardwareSupportFunction(EnableHardwareSupportModel model)
        {
            try
            {
                var saveLoad = PCUiUserControlTabSaveLoad.Instance;
                var game = saveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == model.GameName);
                if (game == null)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "HardwareSupportFunction : unknown game " + model.GameName);
                    return;
                }

                string controllerFileName = saveLoad.SettingsListSelectedItem?.SettingListItemFileName ?? string.Empty;
                ActiveGameHardWareSupportEnabled = model.IsEnabled;
                // The game's launch takes the flag from these cached values.
                PCUiUserControlListboxGames.Instance.GameHardwareSupportList[model.GameName] = model.IsEnabled;
                PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.Name == model.GameName).ToList().ForEach(x => x.EnableTelemetry = model.IsEnabled);
                if (model.IsEnabled)
                {
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateGameNativeLedFeatureDisable(game.GameListItemMajorId, game.GameListItemMinorId, controllerFileName);
                }
                else
                {
                    m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.PrivateNativeLedFeatureEnable(game.GameListItemMajorId, game.GameListItemMinorId, controllerFileName);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "HardwareSupportFunction Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the Steam and environment paths that the app reports; the Steam searcher and the
        /// native LED feature read them when the registry and MyDocuments give nothing.
        /// </summary>
        public void PopulateSteamPath(SteamEnvPathModel steamEnvPathModel)
        {
            PCUiUserControlListboxGames.SteamEnvParameter = steamEnvPathModel;
        }

        /// <summary>
        /// One dynamic FFB preview entry as text: a Boolean as Enabled/Disabled, a Double rounded
        /// to two places, anything else as its integer value.
        /// </summary>
        private string FormatFFBDisplayItem(KeyValuePair<string, ControlBindingValue> item)
        {
            ControlBindingValue value = item.Value;
            switch (value.Type.Name)
            {
                case "Boolean":
                    return value.BoolValue ? "Enabled" : "Disabled";
                case "Double":
                    return Math.Round(value.DoubleValue, 2).ToString();
                default:
                    return value.IntValue.ToString();
            }
        }
    }
}
