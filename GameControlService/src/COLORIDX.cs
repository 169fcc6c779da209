/*
 * Eight color indices, from OFF at 0 up to WHITE at 7, numbered implicitly.
 */
namespace GameControlService
{
    public enum COLORIDX
    {
        OFF,
        RED,
        GREEN,
        BLUE,
        YELLOW,
        CYAN,
        MAGENTA,
        WHITE
    }
}
