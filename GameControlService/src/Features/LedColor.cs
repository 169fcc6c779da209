/*
 * Holds one light's palette index, where 0 means off, with a value copy and a null-safe comparison
 * on that index alone.
 */
namespace GameControlService.Features
{
    public class LedColor : IDeepCopy<LedColor>
    {
        public LedColor(int colorIndex = 0)
        {
            ColorIndex = colorIndex;
        }

        public int ColorIndex { get; set; }

        public bool IsOn() => ColorIndex != 0;

        public LedColor DeepCopy()
        {
            return new LedColor(ColorIndex);
        }

        public bool Equal(LedColor other)
        {
            return other != null && ColorIndex == other.ColorIndex;
        }
    }
}
