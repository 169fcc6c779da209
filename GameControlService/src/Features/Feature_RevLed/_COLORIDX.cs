/*
 * Fourteen color indices, from OFF at 0 through ORANGE at 13, numbered in order.
 */
namespace GameControlService.Features.Feature_RevLed
{
    public enum _COLORIDX { 
			OFF=0, 
			RED,
			GREEN,
			BLUE,
			YELLOW,
			CYAN,
			MAGENTA,
			WHITE,
			BLUEVIOLET,
			VIOLET,
			AZURE,
			CHARTEUSE,
			YELLOWORANGE,
			ORANGE }
}
