/*
 * Parses the message JSON into a OneJalnerioFunctionTestsModel and forwards it to
 * JalnerioMain.OneJalnerioFunctionTests. A null parse result is skipped, and exceptions from
 * either step are logged rather than thrown back to the resolver.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class OneJalnerioFunctionTestsHandler : IMessageHandler
    {
        private OneJalnerioFunctionTestsModel? _receviedFunctionTests;
        private JalnerioMain? m_jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedFunctionTests = JSONHelper.DeSerializeDtoToJSON<OneJalnerioFunctionTestsModel>(messageData);
                // The field is set before the call, so the call uses the instance passed in now,
                // not one from an earlier message.
                m_jalnerioMain = jalnerioMain;
                if (_receviedFunctionTests is not null && _receviedFunctionTests is not null)
                {
                    m_jalnerioMain.OneJalnerioFunctionTests(_receviedFunctionTests);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : OneJalnerioFunctionTestsHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
