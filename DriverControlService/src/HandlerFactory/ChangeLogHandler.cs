/*
 * Forwards a changelog request to JalnerioMain.ChangeLogAction. Only the exact text "GetChangelog"
 * is passed on; any other text does nothing, and exceptions are caught and logged.
 */
using DalviDex;
using LogHelper;

namespace DriverControlService.HandlerFactory
{
    public class ChangeLogHandler : IMessageHandler
    {
        private JalnerioMain? _jalnerioMain;
        private string _receviedAction = string.Empty;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedAction = messageData;
                if (jalnerioMain is null)
                {
                    return;
                }
                _jalnerioMain = jalnerioMain;
                // This match is case-sensitive, unlike the tuning menu refresh check, so
                // "getchangelog" is ignored.
                if (_receviedAction != null && _receviedAction == "GetChangelog")
                {
                    _jalnerioMain.ChangeLogAction(_receviedAction);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : BaseWheelTuningIndexChangeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
