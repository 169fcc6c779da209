/*
 * Declares three SDK event hooks; the ITM hook passes a 16-bit device id and the other two pass
 * none.
 */
namespace GameControlService.Features
{
    public interface IDeviceEvents
    {
        event DelegateSdkEventDataArrival UpdateUiTuningMenu;
        event DelegateSdkItmEventDataArrival UpdateUiItm;
        event DelegateSdkEventDataArrival UpdateUiAnalysisPage;
    }
}
