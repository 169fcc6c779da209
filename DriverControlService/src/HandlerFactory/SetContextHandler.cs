/*
 * Records which UI page is now shown and republishes that page's data. The message text becomes
 * both the telemetry context and the current page. Force feedback test effects are stopped when
 * the user leaves the force feedback page. For each known page whose device data is loaded,
 * JalnerioMain refreshes device data and publishes that page's model; text that matches no page
 * only updates the stored context.
 */
using DalviDex;

namespace DriverControlService.HandlerFactory
{
    public class SetContextHandler : IMessageHandler
    {
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // The old page is read before Settings.CurrentPage is overwritten, because the
                // force feedback check below needs it.
                string previousPage = Settings.CurrentPage;
                LogHelper.LogHelper.TelemetryContext = messageData;
                Settings.CurrentPage = messageData;
                // Effects stop only when the page changes away from force feedback; sending
                // "forcefeedback" twice in a row does not stop them. Each link in the chain to
                // ForceFeedbackTest is checked, so a missing wheel base or SDK skips the stop
                // instead of throwing.
                if (previousPage == JalnerioMain.CurrentPage.forcefeedback.ToString().ToLower() && messageData != previousPage &&
                    JalnerioMain.m_deviceWheelBase is not null &&
                    JalnerioMain.m_deviceWheelBase.Sdk is not null &&
                    JalnerioMain.m_deviceWheelBase.Sdk.ForceFeedbackTest is not null)
                {
                    JalnerioMain.m_deviceWheelBase.Sdk.ForceFeedbackTest.StopEffects();
                }
                
                // Page names are compared exactly with lower-cased enum names, so the message must
                // already be lower case. For example, "pedals" matches but "Pedals" falls through
                // every branch.
                if (messageData == JalnerioMain.CurrentPage.wheelbase.ToString().ToLower())
                {
                    jalnerioMain.PublishSteeringWheelCalibrationUpdate();
                }
                else if (messageData == JalnerioMain.CurrentPage.shifter.ToString().ToLower() &&
                    JalnerioMain.jalnerioDeviceModel is not null &&
                    JalnerioMain.jalnerioDeviceModel.ShifterData is not null)
                {
                    // UIDeviceData runs before each page-specific publish in these branches; the
                    // wheelbase branch publishes only the calibration update, without calling it.
                    jalnerioMain.UIDeviceData();
                    jalnerioMain.PublishShifterChangeEvent(JalnerioMain.jalnerioDeviceModel.ShifterData);
                }
                else if (messageData == JalnerioMain.CurrentPage.pedals.ToString().ToLower() &&
                    JalnerioMain.jalnerioDeviceModel is not null &&
                    JalnerioMain.jalnerioDeviceModel.PedalsData is not null)
                {
                    jalnerioMain.UIDeviceData();
                    jalnerioMain.PublishPedalsChangeEvent(JalnerioMain.jalnerioDeviceModel.PedalsData);
                }
                else if (messageData == JalnerioMain.CurrentPage.steeringwheel.ToString().ToLower() &&
                        JalnerioMain.jalnerioDeviceModel is not null &&
                        JalnerioMain.jalnerioDeviceModel.SteeringWheel is not null)
                {
                    jalnerioMain.UIDeviceData();
                    jalnerioMain.PublishSteeringWheelBaseData(JalnerioMain.jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                    jalnerioMain.RepublishSteeringStateToUI();
                }
                else if (messageData == JalnerioMain.CurrentPage.handbrake.ToString().ToLower() &&
                    JalnerioMain.jalnerioDeviceModel is not null &&
                    JalnerioMain.jalnerioDeviceModel.HandBrakeData is not null)
                {
                    jalnerioMain.UIDeviceData();
                    jalnerioMain.PublishHandbrakeChangeEvent(JalnerioMain.jalnerioDeviceModel.HandBrakeData);
                }
                else if (messageData == JalnerioMain.CurrentPage.devicelist.ToString().ToLower() &&
                        JalnerioMain.jalnerioDeviceModel is not null)
                {
                    jalnerioMain.UIDeviceData();
                    jalnerioMain.RepublishSteeringStateToUI();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : SetContextHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
