/*
 * Converts palette colour indices into packed 24-bit RGB integers and back, and reshapes colour
 * strips. Per-colour triples are read from the native bridge's RGB tables and gathered into one
 * lookup table whose row number is the colour index. LedColor2RGB packs one row,
 * ColorStrip2RGBArray maps a whole strip through it, and RGBFromColor splits a packed value again.
 * ThreeColorLedAdapter reduces a strip to three sampled colours spread over nine lights.
 */
using System;

namespace GameControlService.Features
{
    public class LedColorAdapter
    {
        private static int[] m_ColorArray = new int[] {
            GameControlDll.FS_LED_COLOR.OFF,
            GameControlDll.FS_LED_COLOR.RED, 
            GameControlDll.FS_LED_COLOR.GREEN,
            GameControlDll.FS_LED_COLOR.BLUE,
            GameControlDll.FS_LED_COLOR.YELLOW,
            GameControlDll.FS_LED_COLOR.CYAN,
            GameControlDll.FS_LED_COLOR.MAGENTA,
            GameControlDll.FS_LED_COLOR.WHITE,
            GameControlDll.FS_LED_COLOR.BLUEVIOLET,
            GameControlDll.FS_LED_COLOR.VIOLET,
            GameControlDll.FS_LED_COLOR.AZURE,
            GameControlDll.FS_LED_COLOR.CHARTEUSE,
            GameControlDll.FS_LED_COLOR.YELLOWORANGE,
            GameControlDll.FS_LED_COLOR.ORANGE };

        /// <summary>
        /// Each triple copies the three int components when the type is initialized, so later
        /// changes to the bridge's arrays are not seen here.
        /// </summary>
        private static int[] m_Color_OFF = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.OFF[0],
            GameControlDll.FS_LED_COLOR_RGB.OFF[1],
            GameControlDll.FS_LED_COLOR_RGB.OFF[2]};

        private static int[] m_Color_RED= new int[] {
            GameControlDll.FS_LED_COLOR_RGB.RED[0],
            GameControlDll.FS_LED_COLOR_RGB.RED[1],
            GameControlDll.FS_LED_COLOR_RGB.RED[2]};

        private static int[] m_Color_GREEN = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.GREEN[0],
            GameControlDll.FS_LED_COLOR_RGB.GREEN[1],
            GameControlDll.FS_LED_COLOR_RGB.GREEN[2]};

        private static int[] m_Color_BLUE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.BLUE[0],
            GameControlDll.FS_LED_COLOR_RGB.BLUE[1],
            GameControlDll.FS_LED_COLOR_RGB.BLUE[2]};

        private static int[] m_Color_YELLOW = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.YELLOW[0],
            GameControlDll.FS_LED_COLOR_RGB.YELLOW[1],
            GameControlDll.FS_LED_COLOR_RGB.YELLOW[2]};

        private static int[] m_Color_CYAN = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.CYAN[0],
            GameControlDll.FS_LED_COLOR_RGB.CYAN[1],
            GameControlDll.FS_LED_COLOR_RGB.CYAN[2]};

        private static int[] m_Color_MAGENTA = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.MAGENTA[0],
            GameControlDll.FS_LED_COLOR_RGB.MAGENTA[1],
            GameControlDll.FS_LED_COLOR_RGB.MAGENTA[2]};

        private static int[] m_Color_WHITE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.WHITE[0],
            GameControlDll.FS_LED_COLOR_RGB.WHITE[1],
            GameControlDll.FS_LED_COLOR_RGB.WHITE[2]};

        private static int[] m_Color_BLUEVIOLET = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.BLUEVIOLET[0],
            GameControlDll.FS_LED_COLOR_RGB.BLUEVIOLET[1],
            GameControlDll.FS_LED_COLOR_RGB.BLUEVIOLET[2]};

        private static int[] m_Color_VIOLET = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.VIOLET[0],
            GameControlDll.FS_LED_COLOR_RGB.VIOLET[1],
            GameControlDll.FS_LED_COLOR_RGB.VIOLET[2]};

        private static int[] m_Color_AZURE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.AZURE[0],
            GameControlDll.FS_LED_COLOR_RGB.AZURE[1],
            GameControlDll.FS_LED_COLOR_RGB.AZURE[2]};

        private static int[] m_Color_CHARTEUSE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.CHARTEUSE[0],
            GameControlDll.FS_LED_COLOR_RGB.CHARTEUSE[1],
            GameControlDll.FS_LED_COLOR_RGB.CHARTEUSE[2]};

        private static int[] m_Color_YELLOWORANGE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.YELLOWORANGE[0],
            GameControlDll.FS_LED_COLOR_RGB.YELLOWORANGE[1],
            GameControlDll.FS_LED_COLOR_RGB.YELLOWORANGE[2]};

        private static int[] m_Color_ORANGE = new int[] {
            GameControlDll.FS_LED_COLOR_RGB.ORANGE[0],
            GameControlDll.FS_LED_COLOR_RGB.ORANGE[1],
            GameControlDll.FS_LED_COLOR_RGB.ORANGE[2]};

        /// <summary>
        /// Rows follow palette order, so ColorIndex 1 reads the RED row and index 0 reads OFF. Any
        /// index outside 0 to 13 throws IndexOutOfRangeException in the lookups below. Static
        /// initializers run in textual order, so this table must stay declared after the per-colour
        /// arrays it reads. If it were moved above them, those arrays would still be null when the
        /// table is built.
        /// </summary>
        private static int[,] m_ColorArrayRGB = new int[,]{
            { m_Color_OFF[0], m_Color_OFF[1], m_Color_OFF[2] },
            { m_Color_RED[0], m_Color_RED[1], m_Color_RED[2] },
            { m_Color_GREEN[0], m_Color_GREEN[1], m_Color_GREEN[2] },
            { m_Color_BLUE[0], m_Color_BLUE[1], m_Color_BLUE[2] },
            { m_Color_YELLOW[0], m_Color_YELLOW[1], m_Color_YELLOW[2] },
            { m_Color_CYAN[0], m_Color_CYAN[1], m_Color_CYAN[2] },
            { m_Color_MAGENTA[0], m_Color_MAGENTA[1], m_Color_MAGENTA[2] },
            { m_Color_WHITE[0], m_Color_WHITE[1], m_Color_WHITE[2] },
            { m_Color_BLUEVIOLET[0], m_Color_BLUEVIOLET[1], m_Color_BLUEVIOLET[2] },
            { m_Color_VIOLET[0], m_Color_VIOLET[1], m_Color_VIOLET[2] },
            { m_Color_AZURE[0], m_Color_AZURE[1], m_Color_AZURE[2] },
            { m_Color_CHARTEUSE[0], m_Color_CHARTEUSE[1], m_Color_CHARTEUSE[2] },
            { m_Color_YELLOWORANGE[0], m_Color_YELLOWORANGE[1], m_Color_YELLOWORANGE[2] },
            { m_Color_ORANGE[0], m_Color_ORANGE[1], m_Color_ORANGE[2] }
        };

        /// <summary>
        /// Places red in bits 16 to 23, green in 8 to 15 and blue in 0 to 7, so a row of 255, 128,
        /// 0 gives 0xFF8000. Components are OR-ed without masking, so each must lie in 0 to 255.
        /// </summary>
        public static int LedColor2RGB(LedColor Color)
        {
            return (m_ColorArrayRGB[Color.ColorIndex, 0] << 16) |
                   (m_ColorArrayRGB[Color.ColorIndex, 1] << 8) |
                   (m_ColorArrayRGB[Color.ColorIndex, 2]);
        }

        /// <summary>
        /// Returns one packed value per light in strip order: a nine-light strip yields nine values
        /// and an empty strip an empty array.
        /// </summary>
        public static int[] ColorStrip2RGBArray(LedColorStrip ColorStrip)
        {
            int[] Buffer = new int[ColorStrip.Colors.Count];
            for (int Idx = 0; Idx < ColorStrip.Colors.Count; Idx++)
            {
                Buffer[Idx] = LedColor2RGB(ColorStrip.LedColorGet(Idx));
            }
            return Buffer;
        }

        /// <summary>
        /// Inverse of LedColor2RGB: 0xFF8000 splits into 255, 128 and 0, and bits above 23 are
        /// masked off.
        /// </summary>
        public static Tuple<int,int,int> RGBFromColor(int Color)
        {
            int R = (Color & 0xFF0000) >> 16;
            int G = (Color & 0x00FF00) >> 8;
            int B = (Color & 0x0000FF);
            return Tuple.Create(R, G, B);
        }

        /// <summary>
        /// Samples lights 0, 3 and 6 and repeats each three times, so indices 1,2,3,4,5,6,7,8,9
        /// become 1,1,1,4,4,4,7,7,7. The result is always a new nine-light strip with fresh
        /// LedColor objects, whatever the input length.
        /// </summary>
        public static LedColorStrip ThreeColorLedAdapter(LedColorStrip ColorStrip)
        { 
            int Red = ColorStrip.LedColorGet(0).ColorIndex;
            int Yellow = ColorStrip.LedColorGet(3).ColorIndex;
            int Green = ColorStrip.LedColorGet(6).ColorIndex;
            int[] Buffer = new int[] { Red, Red, Red, Yellow, Yellow, Yellow, Green, Green, Green };
            return LedColorStrip.Create(Buffer);
        }
    }
}
