// Parts of GameControlService as the service path uses them: a profile saved by PCViewModelSaveLoad and
// read back by PCXmlFileWheelSettings, the game list from the shipped game configuration, a
// control-binding container through XML, the flag-LED profile through its container, the tuning
// menu's switch flags and the settings flyout's autostart toggle.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GameControlService.Features;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.Feature_TuningMenu;
using GameControlService.Features.GameTelemetry;

namespace GameControlService.Tests
{
    /// <summary>
    /// Joins the "gcs" collection, so these tests share the one GcsFixture with the other test
    /// classes, and xUnit runs them one after another rather than in parallel.
    /// </summary>
    [Collection("gcs")]
    public class FeaturesUiLayerTests
    {
        private readonly GcsFixture F;
        /// <summary>
        /// Taking the fixture in the constructor makes xUnit build it first. The service is then
        /// initialized and the simulated wheel connected before any test here runs.
        /// </summary>
        public FeaturesUiLayerTests(GcsFixture f) { F = f; }

        /// <summary>
        /// Round trip of a whole profile file. The values saved are 61 to 64, 0.25, 640 and a
        /// disabled display LED. Every one is then set to 1 or flipped before the load, so each
        /// assertion can pass only if the load put the saved value back.
        /// </summary>
        [Fact]
        public void ProfileSavedBySaveLoad_ReadBackByWheelSettings_KeepsEverySection()
        {
            var ui = PCUiUserControlTabSaveLoad.Instance;
            // The save goes under game ids 5/0 with the file name below, and all four section
            // checkboxes are set so every section is written.
            ui.GameMajorId = "5";
            ui.GameMinorId = "0";
            ui.TextboxFileName = "EverySection";
            ui.CheckboxIsDynamicFfbSaveChecked = ui.CheckboxIsVibrationSaveChecked = ui.CheckboxIsLedSaveChecked = ui.CheckboxIsItmSaveChecked = true;
            ui.CheckboxIsVibrationSaveEnabled = true;

            var ffb = GcsFixture.Props.DynamicFFBCopyGet; ffb.SpeedDamping.DamperStrength = 61;
            var vib = GcsFixture.Props.VibrationCopyGet; vib.SWProfile.ABSStrength = 62; vib.BrakeProfile.SuspensionTravelThreshhold = 0.25;
            var rev = GcsFixture.Props.RevLedWheelCopyGet; rev.Brightness = 63;
            var flag = GcsFixture.Props.FlagLedCopyGet; flag.Brightness = 64; flag.IsFlagBlue.Interval = 640;
            var disp = GcsFixture.Props.DisplayLedCopyGet; disp.IsEnabled = false;
            // The edited parts are handed to the profile handler through Set before the save runs,
            // so the file is written from these values.
            GcsFixture.Set(p => { p.DynamicFFBCopySet = ffb; p.VibrationCopySet = vib; p.RevLedWheelCopySet = rev; p.FlagLedCopySet = flag; p.DisplayLedCopySet = disp; });

            // The save must land at this path: TextboxFileName plus ".pws" inside the game's
            // settings folder.
            string file = ui.GameSettingsDir + "\\EverySection.pws";
            PCThreadDeviceWheelMain.Instance.m_DeviceWheelSaveLoad.PrivateTrySave();
            Assert.True(File.Exists(file));

            // Change every section, then load the file back.
            ffb.SpeedDamping.DamperStrength = 1; vib.SWProfile.ABSStrength = 1; vib.BrakeProfile.SuspensionTravelThreshhold = 1;
            rev.Brightness = 1; flag.Brightness = 1; flag.IsFlagBlue.Interval = 1; disp.IsEnabled = true;
            GcsFixture.Set(p => { p.DynamicFFBCopySet = ffb; p.VibrationCopySet = vib; p.RevLedWheelCopySet = rev; p.FlagLedCopySet = flag; p.DisplayLedCopySet = disp; });
            // Confirms that the second Set took effect. The values read after the load therefore
            // come from the file and not from what was held before.
            Assert.Equal(1, GcsFixture.Props.RevLedWheelCopyGet.Brightness);
            Assert.True(PCXmlFileWheelSettings.Load(file, false, true, true, true, true, false, 0));

            var back = GcsFixture.Props;
            Assert.Equal(61, back.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
            Assert.Equal(62, back.VibrationCopyGet.SWProfile.ABSStrength);
            Assert.Equal(0.25, back.VibrationCopyGet.BrakeProfile.SuspensionTravelThreshhold);
            Assert.Equal(63, back.RevLedWheelCopyGet.Brightness);
            Assert.Equal(64, back.FlagLedCopyGet.Brightness);
            Assert.Equal(640, back.FlagLedCopyGet.IsFlagBlue.Interval);
            Assert.False(back.DisplayLedCopyGet.IsEnabled);
        }

        /// <summary>
        /// Builds the game list and checks it against the configuration read directly. Looking up
        /// ids 5/0 and looking up that game's exe name give the same index, and an unknown pair
        /// such as 99/99 gives -1.
        /// </summary>
        [Fact]
        public void GameList_IsBuiltFromShippedConfiguration()
        {
            PCUiUserControlListboxGames.Instance.GameListBuild(false, true);
            var titles = PCUiUserControlListboxGames.Instance.AvailableGameList.Select(g => g.Name).ToList();
            Assert.Contains("iRacing", titles);
            Assert.Contains("Assetto Corsa", titles);

            var cfg = new PCXmlFileGameConfig();
            Assert.True(cfg.Initialize());
            // The index found by major and minor id is used below both for the title and for the
            // exe lookup.
            int iracing = cfg.GameIndexGet(5, 0);
            Assert.Equal("iRacing", cfg.TitleList[iracing]);
            Assert.Equal(iracing, cfg.GameIndexGet("exe", "iRacingSim64DX11.exe"));
            Assert.Equal(-1, cfg.GameIndexGet(99, 99));
        }

        /// <summary>
        /// User choices written by one PCXmlFileGameConfig are read back by a fresh instance. The
        /// default profile and the hidden flag stored for 11/1 return, while game 0/1 stays not
        /// hidden.
        /// </summary>
        [Fact]
        public void GameConfig_UserChoicesSurviveANewRead_ForThatGameOnly()
        {
            var cfg = new PCXmlFileGameConfig();
            cfg.Initialize();
            Assert.True(cfg.GameProfileSaveChanges(11, 1, "Wet.pws"));
            Assert.True(cfg.IsHiddenSaveChanges(11, 1, true));

            var again = new PCXmlFileGameConfig();
            again.Initialize();
            int rf2 = again.GameIndexGet(11, 1);
            Assert.Equal("Wet.pws", again.GameProfileList[rf2]);
            // The same default can also be read by its key, "DefaultProfile", through the string
            // lookup.
            Assert.Equal("Wet.pws", again.PrivateStringRegValueGet(11, 1, "DefaultProfile"));
            Assert.True(again.IsHiddenList[rf2]);
            Assert.False(again.IsHiddenList[again.GameIndexGet(0, 1)]);
            // Puts the hidden flag and the default profile back, so later tests and runs start
            // from an unhidden game with an empty default.
            again.IsHiddenSaveChanges(11, 1, false);
            again.GameProfileSaveChanges(11, 1, "");
        }

        /// <summary>
        /// Writes a binding container to XML and reads the result into a second container. The
        /// three values set must come back typed as bool, int and double, and a removed element
        /// must not keep the reader's earlier value.
        /// </summary>
        [Fact]
        public void BindingContainer_WrittenToXml_ReadsBackTypedValues()
        {
            // Works on a clone so the shared ItemSettings is left as it was. The new "Vibration"
            // element receives the XML that is built.
            var written = (PCControlBindingValueContainer)PCUiUserControlTabVibration.ItemSettings.Clone();
            written.XmlParentNode = new XElement("Vibration");
            written["SW_ABS_ENABLED"].BoolValue = true;
            written["SW_ABS_STRENGTH"].IntValue = 77;
            written["BRAKE_ST_THRESHOLD"].DoubleValue = 0.125;
            Assert.True(written.XmlBuildFromSettings());
            // Removing this element leaves the document without SW_TC_STRENGTH, which is the case
            // the last assertion checks.
            written.XmlParentNode.Element("SW_TC_STRENGTH").Remove();
            // The root carries a Version attribute of "5.0" and holds the "Vibration" section that
            // the read below asks for by name.
            var doc = new XDocument(new XElement("Settings", new XAttribute("Version", "5.0"), written.XmlParentNode));

            var read = (PCControlBindingValueContainer)PCUiUserControlTabVibration.ItemSettings.Clone();
            // A value is set before the read, so the last assertion can tell whether the read
            // replaced it.
            read["SW_TC_STRENGTH"].IntValue = 5;
            // The document goes through text and is parsed again, so the read works on what the
            // XML text holds, not on the objects that wrote it.
            Assert.True(read.XmlTransformToSettings(XDocument.Parse(doc.ToString()), "Vibration"));

            Assert.True(read["SW_ABS_ENABLED"].BoolValue);
            Assert.Equal(77, read["SW_ABS_STRENGTH"].IntValue);
            Assert.Equal(0.125, read["BRAKE_ST_THRESHOLD"].DoubleValue);
            // An element missing from the file gives the value's default, not what it held.
            Assert.Equal(read["SW_TC_STRENGTH"].DefaultValue, read["SW_TC_STRENGTH"].IntValue);
        }

        /// <summary>
        /// Converts a flag-LED profile to a container and back. Brightness 55, the disabled state,
        /// the blue flag's inactive state and interval 400, and the pit strip's colour indices 1 to
        /// 6 must all survive.
        /// </summary>
        [Fact]
        public void FlagLedProfile_ToContainerAndBack_KeepsEveryFlag()
        {
            var profile = new FlagLedsProfile { Brightness = 55, IsEnabled = false };
            profile.IsFlagBlue.IsActive = false;
            profile.IsFlagBlue.Interval = 400;
            profile.IsInPit.ColorStrip = LedColorStrip.Create(1, 2, 3, 4, 5, 6);

            var container = new PCLedControlBindingValueContainer("LedFlags");
            BehaviorPropertyFlagLedLEDMVMConverter.GetControlBindingContainer(container, profile);
            FlagLedsProfile back = BehaviorPropertyFlagLedLEDMVMConverter.GetFlagLeds(container);

            Assert.Equal(55, back.Brightness);
            Assert.False(back.IsEnabled);
            Assert.False(back.IsFlagBlue.IsActive);
            Assert.Equal(400, back.IsFlagBlue.Interval);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, back.IsInPit.ColorStrip.Colors.Select(c => c.ColorIndex));
            // The red flag is never set here, so this checks that an unchanged strip also comes
            // through equal to the source's.
            Assert.True(back.IsFlagRed.ColorStrip.Equals(profile.IsFlagRed.ColorStrip));
        }

        /// <summary>
        /// Sets up visibility for a CSLSWGT3 rim and expects the switch flag to be true. It then
        /// restores the active rim and expects false, which relies on the simulated rim not having
        /// that switch.
        /// </summary>
        [Fact]
        public void TuningMenu_RimWithTheOldMultiPositionSwitch_ShowsIt()
        {
            var vm = PCThreadDeviceWheelMain.Instance._ViewModelTuningMenu;
            var props = PCThreadDeviceWheelMain.Instance.m_DeviceCollection.ActiveWheelGet().Properties;
            // The rim type is kept so the finally block can write it back whether or not the
            // assertion fails.
            short rim = props.SteeringWheelType;
            try
            {
                // Only the rim type differs from the active wheel. The pedal type is copied, so
                // any change in the flag comes from the rim.
                vm.PrivateExpanderRimAndPedalVisibilitySet(new ZalmevanDeviceWheelProperties { SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3, WheelPedalType = props.WheelPedalType });
                Assert.True(PCUiUserControlTabTuningMenu.Instance.hasOldMultiPositionSwitch);
            }
            finally { props.SteeringWheelType = rim; vm.PrivateExpanderRimAndPedalVisibilitySet(props); }
            Assert.False(PCUiUserControlTabTuningMenu.Instance.hasOldMultiPositionSwitch);
        }

        /// <summary>
        /// Each change to the checkbox is followed by executing the toggle command. Checked adds
        /// the current user's Run registry value and unchecked removes it.
        /// </summary>
        [Fact]
        public void SettingsAutostartToggle_AddsThenRemovesTheRunEntry()
        {
            var settings = PCUiUserControlFlyoutSettings.Instance;
            string run = "";
            try
            {
                settings.AutoLaunchAtWindowsStartupIsChecked = true;
                settings.ToggleButtonLaunchAtWindowsStartUp.Execute(null);
                // The read returns true here and false after the finally block, which shows that
                // the entry was added and then removed again.
                Assert.True(PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneFanatec", ref run));
            }
            finally { settings.AutoLaunchAtWindowsStartupIsChecked = false; settings.ToggleButtonLaunchAtWindowsStartUp?.Execute(null); }
            Assert.False(PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneFanatec", ref run));
        }
    }
}
