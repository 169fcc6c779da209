/*
 * Handles a profile-export message. The JSON is deserialized into an ExportProfileModel and, when
 * an object results, passed to GameControlMain.ExportProfile. Any exception from parsing or
 * exporting is caught and logged, so it never leaves Handle.
 */
using System;
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    public class ExportProfileHandler : IMessageHandler
    {
        ExportProfileModel exportProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                exportProfileModel = JSONHelper.DeSerializeDtoToJSON<ExportProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (exportProfileModel != null)
                {
                    if (exportProfileModel != null)
                    {
                        _gameControlMain.ExportProfile(exportProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ExportProfileHandler Error " + ex.Message.ToString());
            }
        }
    }
}
