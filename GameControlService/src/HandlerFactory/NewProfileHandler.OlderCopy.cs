/*
 * Turns a new-profile request into a save/load request. It deserializes a NewProfileModel, copies
 * its game, profile and settings fields into a SaveLoadProfileModel with Action "NEW", and sends
 * that through GameControlMain.SaveLoadProfile, the same entry point SaveLoadProfileHandler uses.
 * Any exception is logged and swallowed.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles new profile requests received from mqtt message.
    /// </summary>
    internal class NewProfileHandler : IMessageHandler
    {
        private NewProfileModel newProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Creates a new profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                newProfileModel = JSONHelper.DeSerializeDtoToJSON<NewProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                if (null != newProfileModel)
                {
                    // Only the listed properties are copied; any other SaveLoadProfileModel
                    // property keeps the value it has after construction.
                    SaveLoadProfileModel saveLoadProfileModel = new()
                    {
                        Action = "NEW",
                        GameName = newProfileModel.GameName,
                        ProfileName = newProfileModel.ProfileName,
                        DynamicFFB = newProfileModel.DynamicFFB,
                        ITM = newProfileModel.ITM,
                        LED = newProfileModel.LED,
                        TuningMenu = newProfileModel.TuningMenu,
                        Vibration = newProfileModel.Vibration,
                    };
                    // A null newProfileModel never reaches this point, so SaveLoadProfile receives
                    // a model built here with Action set.
                    _gameControlMain.SaveLoadProfile(saveLoadProfileModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "NewProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
