/*
 * Display LED contract; SetThreeDigitLed takes the digits as a string.
 */
namespace GameControlService.Features
{
    public interface IDisplayLedAdapter
    {
        bool IsAvaiable();

        bool LedCount(ref int LedCount);

        bool SetThreeDigitLed(string Digit);

        bool SetOff();
    }
}
