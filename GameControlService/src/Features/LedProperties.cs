/*
 * Holds the settings for a strip of rev lights and converts them to and from XML. Each light's
 * setting is a single colour index. A strip is an ordered list of these colours, and a gear setup
 * combines two strips with nine raw thresholds, nine percentage thresholds, flash thresholds and
 * flash periods. Copy methods build deep copies, so a copy shares no colour objects or lists with
 * its source. Loading works bottom up: a gear parses its strips, and each strip parses its
 * colours. At each level, any missing or unreadable child makes the whole result null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameControlService.Features
{
    /// <summary>
    /// One light's colour, kept as a bare index and serialised as a single ColorIndex child
    /// element.
    /// </summary>
    public class LegacyPropertyLedColour : LegacyPropertyIXMLserializable
    {
        public LegacyPropertyLedColour(int colorIndex = 0)
        {
            ColorIndex = colorIndex;
        }

        public LegacyPropertyLedColour Copy()
        {
            return new LegacyPropertyLedColour(ColorIndex);
        }

        /// <summary>
        /// Writes the index as a child named ColorIndex under a new element with the given name,
        /// which is the layout FromXMLElement expects.
        /// </summary>
        public XElement BuildXMLElement(string name)
        {
            var node = new XElement(name);
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<int>("ColorIndex", ColorIndex));
            return node;
        }

        /// <summary>
        /// Returns null without logging when the node or its child dictionary is missing. It logs
        /// an error only when the ColorIndex child is absent or cannot be read as an int.
        /// </summary>
        public static LegacyPropertyLedColour? FromXMLElement(XElement? Node)
        {
            if (Node == null)
            {
                return null;
            }

            var NodeDict = LegacyPropertyXMLHelper.Childrens2Dict(Node);

            if (NodeDict == null)
            {
                return null;
            }

            var ColorIndex = LegacyPropertyXMLHelper.StructTypeFromXMLElement<int>(LegacyPropertyXMLHelper.GetNode(NodeDict, "ColorIndex"));

            if (ColorIndex == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "ColorIndex"));
                return null;
            }

            return new LegacyPropertyLedColour(ColorIndex.Value);
        }

        public int ColorIndex { get; set; } = 0;
    }

    /// <summary>
    /// Ordered colours of a strip; the slot index is the light's position, and the length is fixed
    /// once the strip is built.
    /// </summary>
    public class LegacyPropertyRevLEDColorStrip
    {
        /// <summary>
        /// Enumerable.Repeat repeats one reference, so every slot starts out holding the same
        /// colour object. ColorSet replaces a slot with another object instead of changing the
        /// shared one.
        /// </summary>
        public LegacyPropertyRevLEDColorStrip(int Count)
        {
            LegacyPropertyLedColour LED = new(0);
            m_LedColors = Enumerable.Repeat(LED, Count).ToList();
        }

        /// <summary>
        /// Builds a nine-light strip, each light with its own colour object, in argument order.
        /// </summary>
        public LegacyPropertyRevLEDColorStrip(int ColorIndex1, int ColorIndex2, int ColorIndex3, int ColorIndex4, int ColorIndex5, int ColorIndex6, int ColorIndex7, int ColorIndex8, int ColorIndex9)
        {
            LegacyPropertyLedColour[] colors = { new(ColorIndex1), new(ColorIndex2), new(ColorIndex3), new(ColorIndex4), new(ColorIndex5), new(ColorIndex6), new(ColorIndex7), new(ColorIndex8), new(ColorIndex9) };
            m_LedColors = new List<LegacyPropertyLedColour>(colors);
        }

        /// <summary>
        /// Builds an empty strip of the same length, then puts a fresh copy of each colour into the
        /// matching slot. Editing the copy therefore never reaches the original.
        /// </summary>
        public LegacyPropertyRevLEDColorStrip Copy()
        {
            var CopyProperty = new LegacyPropertyRevLEDColorStrip(Count);
            int i = 0;
            foreach (var Color in m_LedColors)
            {
                CopyProperty.ColorSet(i++, Color.Copy());
            }

            return CopyProperty;
        }

        /// <summary>
        /// An index at or past the end is logged and ignored, so the strip never grows.
        /// </summary>
        public void ColorSet(int Index, LegacyPropertyLedColour Color)
        {
            if (Index >= Count)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Index in LedColorStrip::ColorSet\n");
                return;
            }

            m_LedColors[Index] = Color;
        }

        /// <summary>
        /// Returns null with a logged error for an index past the end. Otherwise it returns the
        /// stored object itself, not a copy.
        /// </summary>
        public LegacyPropertyLedColour? ColorGet(int Index)
        {
            if (Index >= Count)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Index in LedColorStrip::ColorGet\n");
                return null;
            }

            return m_LedColors[Index];
        }

        private int Count
        {
            get
            {
                return m_LedColors.Count();
            }
        }

        /// <summary>
        /// Wraps the colour list in a RevLedColors child of an element with the given name;
        /// FromXMLElement reads that same child back.
        /// </summary>
        public XElement BuildXML(string name)
        {
            var node = new XElement(name);
            node.Add(LegacyPropertyXMLHelper.BuildXMLElement<LegacyPropertyLedColour>("RevLedColors", m_LedColors));
            return node;
        }

        /// <summary>
        /// Returns null without logging for a null node. A missing or unreadable RevLedColors list
        /// is logged and also yields null.
        /// </summary>
        public static LegacyPropertyRevLEDColorStrip? FromXMLElement(XElement? Node)
        {
            if (Node == null)
            {
                return null;
            }

            var NodeDict = LegacyPropertyXMLHelper.Childrens2Dict(Node);

            var Colors = LegacyPropertyXMLHelper.FromXMLElement<LegacyPropertyLedColour>(LegacyPropertyXMLHelper.GetNode(NodeDict, "RevLedColors"));

            if (Colors == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "RevLedColors"));
                return null;
            }

            // The 9 only sizes a list that is replaced at once. The strip ends up as long as the
            // parsed list, whatever that length is.
            return new LegacyPropertyRevLEDColorStrip(9) { m_LedColors = Colors };
        }

        List<LegacyPropertyLedColour> m_LedColors;
    }

    /// <summary>
    /// Rev-light setup with separate settings for raw engine speed and for percentage. Each has its
    /// own colour strip, nine thresholds, a flash threshold and a flash period.
    /// </summary>
    public class LegacyPropertyRevLEDGear : LegacyPropertyIXMLserializable
    {
        public LegacyPropertyRevLEDColorStrip ColorRaw { get; set; } = new(RevLedConstants.DefaultLedColors);
        public LegacyPropertyRevLEDColorStrip ColorPercentage { get; set; } = new(RevLedConstants.DefaultLedColors);
        /// <summary>
        /// Nine zeros, matching the nine entries that GetMaxRevRawValue and GetMinRevRawValue read.
        /// </summary>
        public List<int> RevRaw { get; set; } = Enumerable.Repeat(0, 9).ToList();
        public List<double> RevPercentage { get; set; } = Enumerable.Repeat(0.0, 9).ToList();
        public int RevFlashRaw { get; set; } = 0;
        public double RevFlashPercentage { get; set; } = 99;
        public uint FlashPeriodRaw { get; set; } = 200;
        public uint FlashPeriodPercentage { get; set; } = 200;
        /// <summary>
        /// ToList gives each threshold list a new list, and the strips use their own deep Copy.
        /// Value-type fields are copied directly.
        /// </summary>
        public LegacyPropertyRevLEDGear Copy()
        {
            return new LegacyPropertyRevLEDGear()
            {
                FlashPeriodRaw = FlashPeriodRaw,
                FlashPeriodPercentage = FlashPeriodPercentage,
                ColorRaw = ColorRaw.Copy(),
                ColorPercentage = ColorPercentage.Copy(),
                RevRaw = RevRaw.ToList(),
                RevPercentage = RevPercentage.ToList(),
                RevFlashPercentage = RevFlashPercentage,
                RevFlashRaw = RevFlashRaw
            };
        }

        /// <summary>
        /// Starts from RevFlashRaw and raises it with each of the first nine raw thresholds, so
        /// RevRaw needs at least nine entries. For example, with RevFlashRaw 7000 and thresholds
        /// rising from 3000 to 7500, the result is 7500.
        /// </summary>
        public int GetMaxRevRawValue()
        {
            int MaxRevRawValue = RevFlashRaw;
            foreach (int i in Enumerable.Range(0, 9))
            {
                if (RevRaw[i] > MaxRevRawValue)
                {
                    MaxRevRawValue = RevRaw[i];
                }
            }
             return MaxRevRawValue;
        }

        /// <summary>
        /// Mirrors GetMaxRevRawValue and counts the flash threshold as a candidate too. With
        /// RevFlashRaw 7000 and thresholds from 3000 to 7500 it returns 3000; with the defaults,
        /// which are all zero, it returns 0.
        /// </summary>
        public int GetMinRevRawValue()
        {
            int MinRevRawValue = RevFlashRaw;
            foreach (int i in Enumerable.Range(0, 9))
            {
                if (RevRaw[i] < MinRevRawValue)
                {
                    MinRevRawValue = RevRaw[i];
                }
            }
            return MinRevRawValue;
        }

        /// <summary>
        /// The child names written here must match the names FromXMLElement looks up. Each child is
        /// read back by name, so changing the write order does not affect loading.
        /// </summary>
        public XElement BuildXMLElement(string name)
        {
            var node = new XElement(name);
            node.Add(ColorRaw.BuildXML("ColorStripRaw"));
            node.Add(ColorPercentage.BuildXML("ColorStripPercentage"));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<int>("RPMRaw", RevRaw));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<double>("RPMPercentage", RevPercentage));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<int>("RevFlashRaw", RevFlashRaw));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<double>("RevFlashPercentage", RevFlashPercentage));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>("FlashPeriodPercentage", FlashPeriodPercentage));
            node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>("FlashPeriodRaw", FlashPeriodRaw));
            return node;
        }

        /// <summary>
        /// Fills a default-initialised result one part at a time, in a fixed order. The first part
        /// that is missing or unreadable is logged by name, and the method returns null, discarding
        /// any fields already set. It never returns a partly loaded setup.
        /// </summary>
        public static LegacyPropertyRevLEDGear? FromXMLElement(XElement? Node)
        {
            if (Node == null)
            {
                return null;
            }

            var result = new LegacyPropertyRevLEDGear();

            var NodeDict = LegacyPropertyXMLHelper.Childrens2Dict(Node);

            // A strip that fails to parse may already have logged its own error. In that case a
            // second error naming ColorStripRaw follows.
            var ColorRaw = LegacyPropertyRevLEDColorStrip.FromXMLElement(LegacyPropertyXMLHelper.GetNode(NodeDict, "ColorStripRaw"));

            if (ColorRaw == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "ColorStripRaw"));
                return null;
            }

            result.ColorRaw = ColorRaw;

            var ColorPercentage = LegacyPropertyRevLEDColorStrip.FromXMLElement(LegacyPropertyXMLHelper.GetNode(NodeDict, "ColorStripPercentage"));

            if (ColorPercentage == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "ColorStripPercentage"));
                return null;
            }

            result.ColorPercentage = ColorPercentage;

            // The parsed list is used as is. Its length is not checked against the nine entries
            // that the min and max methods read.
            var RPMRaw = LegacyPropertyXMLHelper.StructTypeFromXMLElementList<int>(LegacyPropertyXMLHelper.GetNode(NodeDict, "RPMRaw"));

            if (RPMRaw == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "RPMRaw"));
                return null;
            }

            result.RevRaw = RPMRaw;

            var RPMPercentage = LegacyPropertyXMLHelper.StructTypeFromXMLElementList<double>(LegacyPropertyXMLHelper.GetNode(NodeDict, "RPMPercentage"));

            if (RPMPercentage == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "RPMPercentage"));
                return null;
            }

            result.RevPercentage = RPMPercentage;

            var RevFlashRaw = LegacyPropertyXMLHelper.StructTypeFromXMLElement<int>(LegacyPropertyXMLHelper.GetNode(NodeDict, "RevFlashRaw"));

            if (RevFlashRaw == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "RevFlashRaw"));
                return null;
            }

            result.RevFlashRaw = RevFlashRaw.Value;

            var RevFlashPercentage = LegacyPropertyXMLHelper.StructTypeFromXMLElement<double>(LegacyPropertyXMLHelper.GetNode(NodeDict, "RevFlashPercentage"));

            if (RevFlashPercentage == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "RevFlashPercentage"));
                return null;
            }

            result.RevFlashPercentage = RevFlashPercentage.Value;

            // The flash periods are read here in the opposite order from how BuildXMLElement
            // writes them, which works because lookup is by name.
            var FlashPeriodRaw = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(NodeDict, "FlashPeriodRaw"));

            if (FlashPeriodRaw == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "FlashPeriodRaw"));
                return null;
            }

            result.FlashPeriodRaw = FlashPeriodRaw.Value;

            var FlashPeriodPercentage = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(NodeDict, "FlashPeriodPercentage"));

            if (FlashPeriodPercentage == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "FlashPeriodPercentage"));
                return null;
            }

            result.FlashPeriodPercentage = FlashPeriodPercentage.Value;

            return result;
        }
    }

}
