/*
 * Handles a profile-deletion message. The JSON is deserialized into a DeleteProfileModel and, when
 * an object results, passed to GameControlMain.DeleteProfile. Any exception from parsing or
 * deleting is caught and logged, so it never leaves Handle.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;


namespace GameControlService.HandlerFactory
{
    class DeleteProfileHandler : IMessageHandler
    {
        DeleteProfileModel deleteProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                deleteProfileModel = JSONHelper.DeSerializeDtoToJSON<DeleteProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (deleteProfileModel != null)
                {
                    if (deleteProfileModel != null)
                    {
                        _gameControlMain.DeleteProfile(deleteProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DeleteProfileHandler Error " + ex.Message.ToString());
            }
        }
    }
}
