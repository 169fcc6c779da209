// ProfileUpdater.PWSProfile.Update: a saved .pws profile migrated step by step to the current format (5.0).
using System.Xml.Linq;
using GameControlService.Features;

namespace GameControlService.Tests
{
    public class ProfileMigrationTests
    {
        /// <summary>
        /// Writes a minimal Settings document to a new temp file and returns its path. The document
        /// has the given Version attribute, an empty Device element, and a Game element with the
        /// given MajorId and MinorId 0. It also has an ITMPRofile element holding a default
        /// ITMProfile serialized to JSON. The GUID in the file name keeps tests from sharing a
        /// file.
        /// </summary>
        private static string WriteProfile(string version, int gameMajorId)
        {
            string file = Path.Combine(Path.GetTempPath(), "pws-" + Guid.NewGuid().ToString("N") + ".pws");
            var itm = PCBehaviorXMLUtility.GetXElement("ITMPRofile", FeaturePropertyUtilJsonParser.ITMProfileToJson(new ITMProfile()));
            new XDocument(new XElement("Settings", new XAttribute("Version", version),
                new XElement("Device"), new XElement("Game", new XAttribute("MajorId", gameMajorId), new XAttribute("MinorId", 0)), itm)).Save(file);
            return file;
        }

        [Fact]
        public void OldCustomGameProfileIsMigratedTo50WithItmOff()
        {
            string file = WriteProfile("4.3", 1001);

            // Update rewrites the file in place and returns 0 when the migration ran, so the test
            // reloads the file from disk to check the result.
            Assert.Equal(0, ProfileUpdater.PWSProfile.Update(file, "4.3", "5.0"));

            XElement root = XDocument.Load(file).Root;
            Assert.Equal("5.0", root.Attribute("Version").Value);
            // The ITM data sits as JSON inside the XML element, so it is read back through the
            // same parser pair WriteProfile used. For a 4.3 profile with game MajorId 1001,
            // migrating to 5.0 must leave the base profile disabled.
            ITMProfile itm = FeaturePropertyUtilJsonParser.ITMProfileFromJSON(PCBehaviorXMLUtility.GetJsonElement(root, "ITMPRofile"));
            Assert.False(itm.BaseProfile.IsEnabled);
        }

        [Fact]
        public void NewerProfileIsLeftAlone()
        {
            string file = WriteProfile("6.0", 1);
            string before = File.ReadAllText(file);

            // A profile already newer than the target (6.0 against 5.0) yields 1. The exact text
            // comparison shows the file was not rewritten at all.
            Assert.Equal(1, ProfileUpdater.PWSProfile.Update(file, "6.0", "5.0"));
            Assert.Equal(before, File.ReadAllText(file));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(1001)]
        public void ProfileWithoutItmElementIsMigratedTo50(int gameMajorId)
        {
            string file = WriteProfile("4.3", gameMajorId);
            XDocument doc = XDocument.Load(file);
            // Dropping the element checks that the 4.3 to 5.0 step copes with a profile that has
            // no ITM data, for both game ids in the theory.
            doc.Root.Element("ITMPRofile").Remove();
            doc.Save(file);

            Assert.Equal(0, ProfileUpdater.PWSProfile.Update(file, "4.3", "5.0"));
            Assert.Equal("5.0", XDocument.Load(file).Root.Attribute("Version").Value);
        }

        [Fact]
        public void Version10ProfileGetsFilledRawRevLedBlocks()
        {
            string file = Path.Combine(Path.GetTempPath(), "pws-" + Guid.NewGuid().ToString("N") + ".pws");
            // A 1.0 profile holds only device attributes and no RevLed elements. Migrating it to
            // 1.2 must create RevLedRaw and RevLedRawBase with 14 children each.
            new XDocument(new XElement("Settings", new XAttribute("Version", "1.0"),
                new XElement("Device", new XAttribute("Base", "10"), new XAttribute("Rim", "1"), new XAttribute("Pedal", "1"), new XAttribute("BME", "False")))).Save(file);

            Assert.Equal(0, ProfileUpdater.PWSProfile.Update(file, "1.0", "1.2"));

            XElement root = XDocument.Load(file).Root;
            Assert.Equal(14, root.Element("RevLedRaw").Elements().Count());
            Assert.Equal(14, root.Element("RevLedRawBase").Elements().Count());
        }

        [Fact]
        public void ButtonLightsWithoutRevLedElementsAreConvertedTo40()
        {
            string file = Path.Combine(Path.GetTempPath(), "pws-" + Guid.NewGuid().ToString("N") + ".pws");
            // The 3.9 button-light data has no RevLed elements beside it. The step to 4.0 must
            // still replace LedBacklightButtons with ButtonLedProfile.
            new XDocument(new XElement("Settings", new XAttribute("Version", "3.9"), new XElement("Device"),
                new XElement("LedBacklightButtons", new XElement("Enabled", "True"), new XElement("Button1_RedNormal", "7")))).Save(file);

            Assert.Equal(0, ProfileUpdater.PWSProfile.Update(file, "3.9", "4.0"));

            XElement root = XDocument.Load(file).Root;
            Assert.Null(root.Element("LedBacklightButtons"));
            Assert.NotNull(root.Element("ButtonLedProfile"));
        }
    }
}
