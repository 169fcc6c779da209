/*
 * Parses the message JSON into a SteeringWheelInputModel and picks one of two JalnerioMain paths
 * based on its FunctionType. Exceptions from parsing or either call are caught and logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class SteeringWheelHandler : IMessageHandler
    {
        private SteeringWheelInputModel? _receviedSettings;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedSettings = JSONHelper.DeSerializeDtoToJSON<SteeringWheelInputModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedSettings is not null && _receviedSettings is not null)
                {
                    // FunctionType is lower-cased before the comparison, so
                    // "SteeringWheelFunctionTest" in any case runs the function test with only the
                    // EventType. Any other value, including a null FunctionType, sends the whole
                    // model to ACPSettings.
                    if (_receviedSettings?.FunctionType?.ToLower() == "steeringwheelfunctiontest")
                    {
                        jalnerioMain.SteeringWheelFunctionTest(_receviedSettings.EventType);
                    }
                    else
                    {
                        jalnerioMain.ACPSettings(_receviedSettings);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : SteeringWheelHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
