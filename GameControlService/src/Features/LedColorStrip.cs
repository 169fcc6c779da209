/*
 * An ordered list of LedColor entries with checked indices: out-of-range writes are ignored and
 * out-of-range reads return null. Strips are built filled with off colours, copied deeply,
 * compared element by element, and Merge builds one strip from two.
 */
using System.Collections.Generic;

namespace GameControlService.Features
{
    public class LedColorStrip : IDeepCopy<LedColorStrip>
    {
        public LedColorStrip() : this(0) { } // the JSON reader builds a strip without arguments

        /// <summary>
        /// A negative size is clamped to 0, giving an empty strip instead of an exception from the
        /// list capacity.
        /// </summary>
        public LedColorStrip(int size = 0)
        {
            if (size < 0)
            {
                size = 0;
            }
            Colors = new List<LedColor>(size);
            for (int Idx = 0; Idx < size; Idx++)
            {
                Colors.Add(new LedColor(0));
            }
        }

        public static LedColorStrip Create(params int[] colorIndices)
        {
            LedColorStrip Strip = new LedColorStrip(colorIndices.Length);
            for (int i = 0; i < colorIndices.Length; i++)
            {
                Strip.LedColorSet(i, new LedColor(colorIndices[i]));
            }
            return Strip;
        }

        public List<LedColor> Colors { get; set; }

        public LedColorStrip DeepCopy()
        {
            var copy = new LedColorStrip(Colors.Count);
            for (int i = 0; i < Colors.Count; i++)
            {
                copy.Colors[i] = Colors[i].DeepCopy();
            }
            return copy;
        }
   
        /// <summary>
        /// Strips of different length are never equal; otherwise every position must hold the same
        /// ColorIndex.
        /// </summary>
        public bool Equals(LedColorStrip other)
        {
            if (other == null || other.Colors.Count != Colors.Count)
            {
                return false;
            }
            for (int i = 0; i < Colors.Count; i++)
            {
                if (!Colors[i].Equal(other.Colors[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public void LedColorSet(int index, LedColor color)
        {
            if (index >= 0 && index < Colors.Count)
            {
                Colors[index] = color;
            }
        }

        public LedColor LedColorGet(int index)
        {
            if (index < 0 || index >= Colors.Count)
            {
                return null;
            }
            return Colors[index];
        }

        /// <summary>
        /// The first Count / 2 lights come from leftSide and the rest from a deep copy of
        /// rightSide, so with nine lights indices 0 to 3 are left and 4 to 8 are right. The left
        /// entries are the same LedColor objects, not copies. If the lengths differ, it logs an
        /// error and returns a copy of leftSide.
        /// </summary>
        public static LedColorStrip Merge(LedColorStrip leftSide, LedColorStrip rightSide)
        {
            if (leftSide.Colors.Count != rightSide.Colors.Count)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Tried to merge LedColorStrip with unequal Count");
                return leftSide.DeepCopy();
            }
            LedColorStrip Buffer = rightSide.DeepCopy();
            for(int Idx = 0; Idx < leftSide.Colors.Count / 2; Idx++)
            {
                Buffer.LedColorSet(Idx, leftSide.LedColorGet(Idx));
            }
            return Buffer;
        }
    }
}
