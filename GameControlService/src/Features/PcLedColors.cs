/*
 * Colour indices of the rev/flag LED palette as profiles and the LED adapters use them
 * (0 = off; 8 to 13 are the extra palette colours the adapters map onto device colours).
 */
namespace GameControlService.Features
{
    public enum PcLedColors
    {
        OFF = 0,
        RED,
        GREEN,
        BLUE,
        YELLOW,
        CYAN,
        MAGENTA,
        WHITE,
        CYANBLUE,
        PINK,
        ORANGE,
        VIOLET,
        DARKGREEN,
        TURQUOISE
    }
}
