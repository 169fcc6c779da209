/*
 * Passes any non-null status text from the app to JalnerioMain.UpdateFFBTestState without parsing
 * it, then logs the text. Failures are caught and logged.
 */
using DalviDex;
using LogHelper;

namespace DriverControlService.HandlerFactory
{
    public class JalnerioAppStatusHandler : IMessageHandler
    {
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _jalnerioMain = jalnerioMain;
                if (messageData != null)
                {
                    jalnerioMain.UpdateFFBTestState(messageData);
                    // This log line runs after the update, so it is skipped when
                    // UpdateFFBTestState throws.
                    LogHelper.LogHelper.Instance.LogAsync("DriverControlService: JalnerioAppStatus Handler: Message: " + messageData, false);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService: JalnerioAppStatus:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
