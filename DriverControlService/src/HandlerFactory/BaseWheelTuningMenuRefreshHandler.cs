/*
 * Handles a request to refresh the wheel base tuning menu. When the message text equals "refresh"
 * in any letter case, it asks the shared JalnerioMain to refresh those settings; other text is
 * ignored, and exceptions are caught and logged.
 */
using DalviDex;
using LogHelper;

namespace DriverControlService.HandlerFactory
{
    public class BaseWheelTuningMenuRefreshHandler : IMessageHandler
    {
        private string _refreshTuningMenuSetting = string.Empty;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _refreshTuningMenuSetting = messageData;
                if (jalnerioMain is null)
                {
                    return;
                }
                _jalnerioMain = jalnerioMain;
                // The text is lower-cased before the comparison, so "Refresh" and "REFRESH" also
                // trigger the refresh, while " refresh" with a space does not.
                if (_refreshTuningMenuSetting != null && _refreshTuningMenuSetting.ToLower() == "refresh")
                {
                    _jalnerioMain.RefreshWheelBaseTuningMenuSettings();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : BaseWheelTuningIndexChangeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
