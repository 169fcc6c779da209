using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class OneJalnerioFunctionTestsHandler : IMessageHandler
    {
        private OneJalnerioFunctionTestsModel? _receviedWheelBaseForceFeedBackTest;
        private JalnerioMain? m_jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedWheelBaseForceFeedBackTest = JSONHelper.DeSerializeDtoToJSON<OneJalnerioFunctionTestsModel>(messageData);
                m_jalnerioMain = jalnerioMain;
                if (_receviedWheelBaseForceFeedBackTest is not null && _receviedWheelBaseForceFeedBackTest is not null)
                {
                    m_jalnerioMain.OneJalnerioFunctionTests(_receviedWheelBaseForceFeedBackTest);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : OneJalnerioFunctionTestsHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
