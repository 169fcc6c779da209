/*
 * Parses the message JSON into a PodiumPedalSetCurveModel and passes it to
 * JalnerioMain.SetPodiumPedalsCurve. A null parse result sends nothing, and exceptions are logged
 * instead of escaping.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class PedalsCurveHandler : IMessageHandler
    {
        private PodiumPedalSetCurveModel? _receviedPedalsModels;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // JSON that makes the parser throw leaves the previously stored curve model in the
                // field.
                _receviedPedalsModels = JSONHelper.DeSerializeDtoToJSON<PodiumPedalSetCurveModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedPedalsModels is not null && _receviedPedalsModels is not null)
                {
                    _jalnerioMain.SetPodiumPedalsCurve(_receviedPedalsModels);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : PedalsCurveHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
