/*
 * Declares LED strip operations; LedCount passes the count back through its ref argument.
 */
namespace GameControlService.Features.Feature_Led
{
    public interface ILedAdapter
    {
        bool IsAvaiable();
        bool LedCount(ref int LedCount);
        bool SetLedColorStrip(LedColorStrip ledColorStrip, bool IsRevLedFlash, int Brightness);
        bool SetOff();
    }
}
