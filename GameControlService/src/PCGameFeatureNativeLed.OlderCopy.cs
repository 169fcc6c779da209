/*
 * Turns a game's built-in LED and display support on or off, and records the choice in two places:
 * a per-game registry flag and a Value attribute in a per-user copy of HardwareConfiguration.xml.
 * Enable and Disable write the registry flag first. They then send the (MajorId, MinorId) pair to
 * one private handler, passing true from Enable and false from Disable. Each handler either edits
 * the game's own files (XML hardware settings, ini, JSON, cfg or a mod script) or writes manual
 * steps into Message, and most also call SetHardwareConfigurationValues with the inverse of that
 * bool. Handlers that route telemetry start from the UdpPort and UdpPortForward defaults, let
 * PCGameFeatureTelemetry.UdpPortDefaultLoad replace them, and then write a loopback address and
 * that port into the game's settings.
 */
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace GameControlService
{
    /// <summary>
    /// PcGameFeatures: Used to support different PC games for native LEDs
    /// </summary>
    public static class PCGameFeatureNativeLed
    {
        /// <summary>
        /// Sends the pair to its handler with Enable set to true and returns the handler's result.
        /// True means the change was written or no setup is needed. False means a step failed, or
        /// the user must finish by hand using the steps in Message. A pair with no matching branch
        /// falls through to the final return true with Message unchanged, so callers cannot tell it
        /// apart from a successful no-op.
        /// </summary>
        public static bool Enable(int MajorId, int MinorId, string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, string controllerFileName)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"{nameof(PCGameFeatureNativeLed)}::{nameof(Enable)} | {MajorId} {MinorId}");

            // The registry flag is written as false before any handler runs, so it shows the
            // requested state even when the handler then fails or only returns instructions. For
            // example, MajorId 4 and MinorId 10 write under the subkey ending in "4_10". Disable
            // writes true under the same subkey, so this flag always holds the inverse of the last
            // requested native state.
            PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Games\" + MajorId + "_" + MinorId, "IsFanatecAppSupportEnabled", false);

            // Each pair matches at most one branch, so the order of these checks does not change
            // the result. The first branch that matches returns at once, and the handler's bool
            // becomes the result of Enable.
            if (MajorId == 0 && MinorId == 0) { return PrivateAssettoCorsa(SteamId, GameSteamFiles, ref Message, true); }
            if (MajorId == 0 && 1 == MinorId) { return PrivateAssettoCorsaCompetizione(ref Message, true); }
            if (MajorId == 0 && 2 == MinorId) { return PrivateAssettoCorsaEvo(ref Message, true); }
            if (MajorId == 0 && 3 == MinorId) { return PrivateAssettoCorsaRally(ref Message, true); }
            if (1 == MajorId && MinorId == 0) { return PrivateAutomobilista(SteamId, GameSteamFiles, ref Message, true); }
            if (1 == MajorId && 1 == MinorId) { return PrivateAutomobilista2(ref Message, true); }
            // Both (2,0) and (2,1) go to PrivateDirtRally, which uses MinorId to choose between
            // its two settings folders and display names.
            if (2 == MajorId && MinorId == 0) { return PrivateDirtRally(MajorId, MinorId, ref Message, true); }
            if (2 == MajorId && (MinorId == 1)) { return PrivateDirtRally(MajorId, MinorId, ref Message, true); }
            if (4 == MajorId && MinorId == 0) { return PrivateF12014(ref Message, true); }
            if (4 == MajorId && (MinorId == 1)) { return PrivateF12015(ref Message, true); }
            if (4 == MajorId && (MinorId == 2)) { return PrivateF12016(ref Message, true); }
            // From MinorId 3 on, the PrivateF1 handlers also take MajorId and MinorId. They need
            // them to load the UDP port defaults for that exact pair and to record the state under
            // the matching MinorId in the hardware XML.
            if (4 == MajorId && (MinorId == 3)) { return PrivateF12017(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 4)) { return PrivateF12018(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 5)) { return PrivateF12019(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 6)) { return PrivateF12020(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 7)) { return PrivateF12021(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 8)) { return PrivateF12022(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 9)) { return PrivateF12023(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 10)) { return PrivateF12024(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && (MinorId == 11)) { return PrivateF12025(ref Message, MajorId, MinorId, true); }
            if (5 == MajorId && MinorId == 0) { return PrivateIRacing(ref Message, true); }
            // PrivateKartKraft takes no Enable flag. Enable and Disable therefore produce the same
            // message and true result for it, and nothing on disk or in the hardware XML changes.
            if (6 == MajorId && MinorId == 0) { return PrivateKartKraft(ref Message); }
            if (8 == MajorId && MinorId == 0) { return PrivateProjectCars(ref Message, true); }
            if (8 == MajorId && (MinorId == 1)) { return PrivateProjectCars2(ref Message, true); }
            if (8 == MajorId && (MinorId == 2)) { return PrivateProjectMotorRacing(ref Message, true); }
            if (9 == MajorId && MinorId == 0) { return PrivateRace07(ref Message); }
            if (10 == MajorId && MinorId == 0) { return PrivateRaceroomExperience(ref Message, true); }
            if (11 == MajorId && MinorId == 0) { return PrivateRFactor(ref Message); }
            // controllerFileName is read only by PrivateRFactor2, which uses it as the base name
            // of the controller profile JSON it edits. The other handlers ignore it.
            if (11 == MajorId && 1 == MinorId) { return PrivateRFactor2(SteamId, GameSteamFiles, ref Message, true, controllerFileName); }
            if (11 == MajorId && 2 == MinorId) { return PrivateLMU(SteamId, GameSteamFiles, ref Message, true); }
            if (14 == MajorId && MinorId == 0) { return PrivateGRID2019(ref Message, true); }
            if (15 == MajorId && MinorId == 0) { return PrivateWRCGenerations(ref Message, MajorId, MinorId, true); }
            if (16 == MajorId && MinorId == 0) { return PrivateWRC23(ref Message, MajorId, MinorId, true); }
            if (17 == MajorId && MinorId == 0) { return PrivateForzaMotorsport(ref Message); }
            if (18 == MajorId && MinorId == 0) { return PrivateRennsport(ref Message); }
            if (19 == MajorId && MinorId == 0) { return PrivateBeamNg(SteamId, GameSteamFiles, ref Message, true); }

            // Reached only when no branch matched the pair. Nothing is changed apart from the
            // registry flag written above.
            return true;
        }

        /// <summary>
        /// Mirror of Enable: it sends the pair to the same handlers with Enable set to false. The
        /// branch list is not identical. (0,3) and (8,2) have no branch here, so for those pairs
        /// only the registry flag is written and the method returns true with Message unchanged.
        /// </summary>
        public static bool Disable(int MajorId, int MinorId, string FolderPath, string IniPath, string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, string controllerFileName)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"{nameof(PCGameFeatureNativeLed)}::{nameof(Disable)} | {MajorId} {MinorId}");

            // Writes true where Enable writes false. Because it runs before dispatch, the flag is
            // set even if the handler below fails.
            PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Games\" + MajorId + "_" + MinorId, "IsFanatecAppSupportEnabled", true);

            // These branches pass false to every handler that takes a flag. In the hardware XML
            // this is recorded as "True", and in games that route telemetry it turns the UDP
            // output on.
            if (MajorId == 0 && MinorId == 0) { return PrivateAssettoCorsa(SteamId, GameSteamFiles, ref Message, false); }
            if (MajorId == 0 && 1 == MinorId) { return PrivateAssettoCorsaCompetizione(ref Message, false); }
            if (MajorId == 0 && 2 == MinorId) { return PrivateAssettoCorsaEvo(ref Message, false); }
            if (1 == MajorId && MinorId == 0) { return PrivateAutomobilista(SteamId, GameSteamFiles, ref Message, false); }
            if (1 == MajorId && 1 == MinorId) { return PrivateAutomobilista2(ref Message, false); }
            if (2 == MajorId && 0 == MinorId) { return PrivateDirtRally(MajorId, MinorId, ref Message, false); }
            if (2 == MajorId && (MinorId == 1)) { return PrivateDirtRally(MajorId, MinorId, ref Message, false); }
            if (4 == MajorId && MinorId == 0) { return PrivateF12014(ref Message, false); }
            if (4 == MajorId && (MinorId == 1)) { return PrivateF12015(ref Message, false); }
            if (4 == MajorId && (MinorId == 2)) { return PrivateF12016(ref Message, false); }
            if (4 == MajorId && (MinorId == 3)) { return PrivateF12017(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 4)) { return PrivateF12018(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 5)) { return PrivateF12019(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 6)) { return PrivateF12020(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 7)) { return PrivateF12021(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 8)) { return PrivateF12022(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 9)) { return PrivateF12023(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 10)) { return PrivateF12024(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && (MinorId == 11)) { return PrivateF12025(ref Message, MajorId, MinorId, false); }
            if (5 == MajorId && MinorId == 0) { return PrivateIRacing(ref Message, false); }
            if (6 == MajorId && MinorId == 0) { return PrivateKartKraft(ref Message); }
            if (8 == MajorId && MinorId == 0) { return PrivateProjectCars(ref Message, false); }
            if (8 == MajorId && (MinorId == 1)) { return PrivateProjectCars2(ref Message, false); }
            if (9 == MajorId && MinorId == 0) { return PrivateRace07(ref Message); }
            if (10 == MajorId && MinorId == 0) { return PrivateRaceroomExperience(ref Message, false); }
            if (11 == MajorId && MinorId == 0) { return PrivateRFactor(ref Message); }
            // The same controllerFileName goes to PrivateRFactor2 here, so disabling edits the
            // same profile file that enabling would.
            if (11 == MajorId && 1 == MinorId) { return PrivateRFactor2(SteamId, GameSteamFiles, ref Message, false, controllerFileName); }
            if (11 == MajorId && 2 == MinorId) { return PrivateLMU(SteamId, GameSteamFiles, ref Message, false); }
            if (14 == MajorId && MinorId == 0) { return PrivateGRID2019(ref Message, false); }
            if (15 == MajorId && MinorId == 0) { return PrivateWRCGenerations(ref Message, MajorId, MinorId, false); }
            if (16 == MajorId && MinorId == 0) { return PrivateWRC23(ref Message, MajorId, MinorId, false); }
            if (17 == MajorId && MinorId == 0) { return PrivateForzaMotorsport(ref Message); }
            if (18 == MajorId && MinorId == 0) { return PrivateRennsport(ref Message); }
            if (19 == MajorId && MinorId == 0) { return PrivateBeamNg(SteamId, GameSteamFiles, ref Message, false); }

            // Same fall-through as in Enable: a pair with no branch returns true with Message
            // unchanged.
            return true;
        }

        /// <summary>
        /// Sets the Value attribute of the Game element whose MajorId and MinorId attributes match
        /// the given strings, in the AppData copy of HardwareConfiguration.xml. value is read
        /// case-insensitively, so "true" and "TRUE" both store "True" and any other text stores
        /// "False". Every failure is swallowed: a missing file, XML that will not parse, a missing
        /// Game element or a save error all leave the file as it was, and nothing is reported to
        /// the caller.
        /// </summary>
        public static void SetHardwareConfigurationValues(string majorId, string minorId, string value)
        {
            // The copy in the install folder serves only as the template for the first copy. All
            // reads and writes below use the AppData path.
            string hardwareConfigPathInstallFolder = LogHelper.DIR.INSTALLATIONXMLFOLDER + @"\HardwareConfiguration.xml";
            string hardwareConfigPathAppDataFolder = LogHelper.DIR.APPDATAXMLFOLDER + @"\HardwareConfiguration.xml";

            // Copy hardwareConfig.xml to %APPDATA
            if (!File.Exists(hardwareConfigPathAppDataFolder))
            {
                // A failed copy is ignored. If the AppData file still does not exist, doc.Load
                // below throws, the outer catch swallows it, and no state is recorded.
                try
                {
                    // File.Copy runs without overwrite and only when the AppData file is missing,
                    // so an existing per-user copy keeps the values written earlier.
                    File.Copy(hardwareConfigPathInstallFolder, hardwareConfigPathAppDataFolder);
                }
                catch (Exception)
                {
                }
            }

            XmlDocument doc = new XmlDocument();

            try
            { 
                // Load the XML file
                doc.Load(hardwareConfigPathAppDataFolder);

                // Select the Game element with the specified MajorId and MinorId
                string xpath = $"//Game[@MajorId='{majorId}' and @MinorId='{minorId}']";
                // The XPath is built straight from the two strings, so they must match the
                // attribute text exactly. For example, majorId "4" and minorId "10" give
                // //Game[@MajorId='4' and @MinorId='10']. A value written as "04" would not match.
                XmlNode gameNode = doc.SelectSingleNode(xpath);

                // Select the the node with MajorId = 4 & MinorId = 10 to add the new node with MajorId = 4 & MinorId = 11 after it
                XmlNode gameNodeF1 = doc.SelectSingleNode("//Game[@MajorId='4' and @MinorId='10']");

                // Create the new node if it is for F1 25 since it is nonexistent when the app is installed
                if (gameNode == null && majorId == "4" && minorId == "11")
                {
                    // Only the pair "4"/"11" gets an element created when it is missing. For any
                    // other pair with no element, gameNode stays null and the method returns
                    // without writing.
                    XmlElement gameNodeNew = doc.CreateElement("Game");
                    gameNodeNew.SetAttribute("title", "F1 25");
                    gameNodeNew.SetAttribute("MajorId", "4");
                    gameNodeNew.SetAttribute("MinorId", "11");
                    gameNodeNew.SetAttribute("Value", "False");
                    // The new element goes right after the "4"/"10" element. If that element is
                    // missing, gameNodeF1 is null, and XmlNode.InsertAfter with a null reference
                    // node inserts at the start of the root's children. The new element starts
                    // with Value "False" and is overwritten below with the requested value.
                    doc.DocumentElement.InsertAfter(gameNodeNew, gameNodeF1);
                }

                // Update the node of the current file that was edited
                gameNode = doc.SelectSingleNode(xpath);

                // The element is selected again above because gameNode was still null when the
                // 4/11 element was just created. Without that second lookup, the newly inserted
                // element would never get its Value set or be saved.
                if (gameNode != null)
                {
                    // Update the Value attribute based on the boolean parameter
                    bool isValue = value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    // Worked example: value "False" gives isValue false. isValue.ToString() then
                    // yields "False", so the attribute is written as "False" whatever casing the
                    // caller used.
                    XmlAttribute valueAttribute = gameNode.Attributes["Value"];
                    
                    if (valueAttribute != null)
                    {
                        // bool.ToString() always writes "True" or "False" in that casing, so a
                        // stored "true" in lower case is normalised when it is next updated.
                        valueAttribute.Value = isValue.ToString();
                    }
                    else
                    {
                        // Create the Value attribute if it doesn't exist
                        XmlAttribute newValueAttribute = doc.CreateAttribute("Value");
                        newValueAttribute.Value = isValue.ToString();
                        // The Value attribute is appended only when the element lacks one, so each
                        // element ends up with exactly one Value.
                        gameNode.Attributes.Append(newValueAttribute);
                    }
                    // Save the modified XML file
                    try
                    {
                        // Save errors of every kind are caught and ignored. The in-memory change
                        // is then lost and the caller is not told.
                        doc.Save(hardwareConfigPathAppDataFolder);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (IOException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// Finds the game's install folder from its app manifest and sets one ENABLED= line in an
        /// ini under system\cfg. Each failure sets a specific Message and returns false before the
        /// next step: manifest path, installdir value, ini existence, then the line edit.
        /// </summary>
        private static bool PrivateAssettoCorsa(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, bool Enable)
        {
            string AppPath = "";
            // AppPath is filled by GameSteamFiles from the SteamId. The path built below adds
            // "common" and the installdir value to it.
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref AppPath))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAssettoCorsa)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFilePathGet)} Failed!");

                Message = "Assetto Corsa: Manifest file not found";
                return false;
            }
            string AppFolder = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref AppFolder))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAssettoCorsa)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFileValueGet)} Failed!");

                Message = "Assetto Corsa: installdir not found";
                return false;
            }

            // For example, with AppPath "D:\Lib" and installdir "Game", the ini path is
            // D:\Lib\common\Game\system\cfg\ followed by the ini name.
            string fanatecIni = AppPath + @"\common\" + AppFolder + @"\system\cfg\fanatec.ini";

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"{nameof(PCGameFeatureNativeLed)}.cs::{nameof(PrivateAssettoCorsa)} :: Path ::{fanatecIni}");

            if (!PCUtilDirectoriesAndFiles.FileExists(fanatecIni))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAssettoCorsa)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.FileExists)} Failed!");

                Message = "Assetto Corsa: fanatec.ini not found";
                return false;
            }

            // Enable true writes ENABLED=1 and false writes ENABLED=0.
            string data = "ENABLED=0";
            if (Enable == true)
            {
                data = "ENABLED=1";
                // The hardware XML is updated before the ini edit, so it holds the new state even
                // if the edit below fails.
                SetHardwareConfigurationValues("0", "0", "False");
            }
            if (Enable == false)
                SetHardwareConfigurationValues("0", "0", "True");
            // ReplaceLineFromFileContent is given the "ENABLED=" text as the key that identifies
            // the line, and data as the new text.
            if (!PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecIni, "ENABLED=", data))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAssettoCorsa)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} Failed!");

                Message = "Assetto Corsa: fanatec.ini edit failed";
                return false;
            }

            Message = "Assetto Corsa: fanatec.ini edit success";
            return true;
        }

        /// <summary>
        /// The game cannot be set from outside, so this only builds step-by-step menu instructions
        /// and records the state in the hardware XML.
        /// </summary>
        private static bool PrivateAssettoCorsaCompetizione(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";
            string SetupSetting = Enable ? "\"ENABLED\"" : "\"DISABLED\"";

            Message = SetupAction + " Assetto Corsa Competizione FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022Assetto Corsa Competizione\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022OPTIONS\u0022\u200B"
                + Environment.NewLine + "3. Go to \u0022GENERAL\u0022\u200B"
                + Environment.NewLine + "4. Set \u0022FANATEC LEDS\u0022 to " + SetupSetting
                + Environment.NewLine + "5. Go back to to \u0022OPTIONS\u0022"
                + Environment.NewLine + "6. Go to \u0022CONTROLS\u0022"
                + Environment.NewLine + "7. Set \u0022MANUFACTURER EXTRAS\u0022 to \u0022ENABLED\u0022";

            // The state is recorded even though nothing in the game changed; the XML reflects the
            // request, not whether the user followed the steps.
            if (Enable == true)
                SetHardwareConfigurationValues("0", "1", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("0", "1", "True");

            // False signals that only manual steps can finish the change, not that an error
            // occurred.
            return false; // Can't automate steps
        }

        /// <summary>
        /// Only sets an explanatory Message. The method records nothing and returns false whatever
        /// Enable is.
        /// </summary>
        private static bool PrivateAssettoCorsaEvo(ref string Message, bool Enable)
        {
            Message = "Assetto Corsa Evo: No action possible currently."
                + Environment.NewLine + "Title is still in development";

            return false;
        }

        /// <summary>
        /// Same shape as PrivateAssettoCorsaEvo: Message only, returns false, and neither the
        /// hardware XML nor any file is changed.
        /// </summary>
        private static bool PrivateAssettoCorsaRally(ref string Message, bool Enable)
        {
            Message = "Assetto Corsa Rally: No action possible currently."
                + Environment.NewLine + "Title is still in development";
            return false;
        }

        /// <summary>
        /// Edits two lines in a controller preset ini whose name comes from the registry. The
        /// preset lives under UserData\Controller of the install folder found through the app
        /// manifest. The hardware XML is updated only after both edits succeed.
        /// </summary>
        private static bool PrivateAutomobilista(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, bool Enable)
        {
            string AppPath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref AppPath))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAutomobilista)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFilePathGet)} Failed!");

                Message = "Automobilista: Manifest file not found";
                return false;
            }
            string AppFolder = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref AppFolder))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAutomobilista)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFileValueGet)} Failed!");

                Message = "Automobilista: installdir not found";
                return false;
            }

            var Title = "To check the current controller presets:" + Environment.NewLine
                    + "1. Start the game \u0022Automobilista\u0022\u200B" + Environment.NewLine
                    + "2. Go to \u0022GAME SETTINGS\u0022 (Gear icon)\u200B" + Environment.NewLine
                    + "3. Go to \u0022CONTROLS\u0022\u200B" + Environment.NewLine
                    + "4. Select a \u0022CONTROLLER PRESETS\u0022" + Environment.NewLine
                    + Environment.NewLine + "Enter Controller Presets name:";


            // Get Default Preset Name From Registry
            string DefaultPreset = PrivateAutomobilistaDefaultPresetGet();

            // The preset name is taken straight from the registry helper, not from user input;
            // only a null name leads to the "cancelled" message.
            string? input = DefaultPreset;
            if (input == null)
            {
                Message = "Automobilista: Setup cancelled";
                return false;
            }

            // For example, preset name "MyPreset" gives
            // ...\Common\<installdir>\UserData\Controller\MyPreset.ini.
            string fanatecIni = AppPath + @"\Common\" + AppFolder + @"\UserData\Controller\" + input + ".ini";

            if (!PCUtilDirectoriesAndFiles.FileExists(fanatecIni))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAutomobilista)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.FileExists)} Failed!");

                Message = "Automobilista: " + input + ".ini not found";
                return false;
            }

            // Both values are quoted "0" or "1" in the ini line form; Enable true selects "1" for
            // both.
            string additionalData = "Use Additional Hardware Features=\"0\"";
            string hardware3DigitDisplay = "Hardware 3Digit Display=\"0\"";
            if (Enable == true)
            {
                additionalData = "Use Additional Hardware Features=\"1\"";
                hardware3DigitDisplay = "Hardware 3Digit Display=\"1\"";
            }

            // Each line is found by its setting name. If this first replace succeeds and the
            // second fails, the ini is left with only the first setting changed.
            if (!PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecIni, "Use Additional Hardware Features", additionalData))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAutomobilista)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} Failed!");

                Message = "Automobilista: " + input + ".ini edit failed";
                return false;
            }

            if (!PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecIni, "Hardware 3Digit Display", hardware3DigitDisplay))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateAutomobilista)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} Failed!");

                Message = "Automobilista: " + input + ".ini edit failed";
                return false;
            }

            // input was copied from DefaultPreset, so the two strings are equal here and the
            // registry is not written again.
            PrivateAutomobilistaDefaultPresetSet(DefaultPreset, input);

            Message = "Automobilista: " + input + ".ini edit success" + Environment.NewLine + "Please restart Automobilista for the changes to take effect.";
            // Unlike PrivateAssettoCorsa, the hardware XML is written only after both ini edits
            // succeed, so a failed edit leaves the recorded state unchanged.
            if (Enable == true)
                SetHardwareConfigurationValues("1", "0", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("1", "0", "True");
            return true;
        }

        /// <summary>
        /// Builds manual steps for the in-game RPM/Gear display option, with the same inverted
        /// heading verb as the other instruction-only handlers, and records the state in the
        /// hardware XML.
        /// </summary>
        private static bool PrivateAutomobilista2(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";
            string SetupSetting = Enable ? "\"Yes\"" : "\"No\"";

            Message = SetupAction + " Automobilista 2 FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022Automobilista 2\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022Options\u0022\u200B"
                + Environment.NewLine + "3. Go to \u0022Controls\u0022\u200B"
                + Environment.NewLine + "4. Go to \u0022Configuration\u0022\u200B"
                + Environment.NewLine + "5. Set \u0022RPM/Gear Display\u0022 to " + SetupSetting;

            if (Enable == true)
                SetHardwareConfigurationValues("1", "1", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("1", "1", "True");

            // This instruction-only handler returns true, whereas the similar ones return false.
            return true;
        }

        /// <summary>
        /// Reads the saved preset name from the current user's registry. If the read fails, it
        /// writes a fixed default name there and returns that name, so later calls find a stored
        /// value.
        /// </summary>
        private static string PrivateAutomobilistaDefaultPresetGet()
        {
            string KeyValue = string.Empty;
            if (!PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultPresetAutomobilista", ref KeyValue))
            {
                KeyValue = "Fanatec ClubSport Wheel";
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultPresetAutomobilista", KeyValue);
            }

            return KeyValue;
        }

        /// <summary>
        /// Writes the new preset name only when it differs from the old one by ordinal,
        /// case-sensitive comparison.
        /// </summary>
        private static void PrivateAutomobilistaDefaultPresetSet(string OldPreset, string NewPreset)
        {
            if (!string.Equals(OldPreset, NewPreset))
            {
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultPresetAutomobilista", NewPreset);
            }
        }

        /// <summary>
        /// Edits hardware_settings_config.xml under My Games in two phases. First it sets the
        /// native flag on the motion_platform node and saves. Then it points the motion/udp node at
        /// the local UDP port, with its enabled flag inverted from Enable, and saves again. MinorId
        /// 1 selects the second title's folder and display name.
        /// </summary>
        private static bool PrivateDirtRally(int MajorId, int MinorId, ref string Message, bool Enable)
        {
            // The settings path is rooted in the user's Documents folder, and
            // SteamEnvParameter.EnvPath is used only when GetFolderPath returns null.
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string GameFolder = @"My Games\Dirt Rally\hardwaresettings";
            string GameName = "Dirt Rally";
            if (1 == MinorId)
            {
                GameFolder = @"My Games\DiRT Rally 2.0\hardwaresettings";
                GameName = "Dirt Rally 2.0";
            }

            // For example, MinorId 1 gives <Documents>\My Games\DiRT Rally
            // 2.0\hardwaresettings\hardware_settings_config.xml.
            string hardware_settings_config = MyDocuments + "\\" + GameFolder + @"\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);

                //Set fanatec Enable
                XmlNodeList nodeListFanatec = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/fanatec");
                // Returns false without setting Message when the node is absent, so the caller's
                // previous Message text remains.
                if (nodeListFanatec.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateDirtRally)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    // GetNamedItem returns null when the attribute is missing; the resulting
                    // NullReferenceException is caught below and reported as an XML error.
                    nodeListFanatec[0].Attributes.GetNamedItem("enabled").Value = "true";
                    SetHardwareConfigurationValues(MajorId.ToString(), MinorId.ToString(), "False");
                }
                else
                {
                    nodeListFanatec[0].Attributes.GetNamedItem("enabled").Value = "false";
                    SetHardwareConfigurationValues(MajorId.ToString(), MinorId.ToString(), "True");
                }
                // The first save makes the native-support change stick even if the UDP step below
                // fails.
                doc.Save(hardware_settings_config);

                Message = GameName + ": Config file setup success";

                //Set Defaults and Port
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                // At this point the native flag is already saved. A missing udp node returns false
                // with Message still holding the success text set above.
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateDirtRally)} | Node List is Empty!");
                    return false;
                }

                // The static defaults are copied into locals and only the locals are passed by
                // ref, so UdpPortDefaultLoad cannot change the static fields.
                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    // Native support on means the UDP output is turned off, and off means it is
                    // turned on and aimed at the local port.
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }

                // extradata and delay are written as fixed values on every call, and ip is the
                // loopback address.
                nodeList[0].Attributes.GetNamedItem("extradata").Value = "3";
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("delay").Value = "1";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = GameName + ": Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateDirtRallySetup | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Sets the native-support attribute, which in this title's settings sits on the motion/udp
        /// node, and records the state under MinorId 0. No port or UDP enabled flag is written.
        /// </summary>
        private static bool PrivateF12014(ref string Message, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2014\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12014)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    // Writes the attribute as lowercase text; the hardware XML gets the inverse as
                    // "False".
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "0", "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "0", "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2014: Config file setup success";
                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2014: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12014)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same flow as PrivateF12014, but the native-support attribute is read from the
        /// led_display node, and the state is recorded under MinorId 1.
        /// </summary>
        private static bool PrivateF12015(ref string Message, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2015\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12015)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "1", "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "1", "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2015: Config file setup success";
                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2015: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12015)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Identical to PrivateF12015 apart from the folder name, the message text and MinorId 2 in
        /// the hardware XML.
        /// </summary>
        private static bool PrivateF12016(ref string Message, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2016\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12016)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "2", "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "2", "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2016: Config file setup success";
                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2016: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12016)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Two-phase edit like PrivateDirtRally. It first sets native support on led_display and
        /// saves. It then selects motion/udp, sets enabled to the inverse of Enable, and sets the
        /// loopback ip and the loaded port before saving again. Later years copy this shape and add
        /// more attributes.
        /// </summary>
        private static bool PrivateF12017(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2017\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12017)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    // MajorId is written as the literal "4" while MinorId comes from the argument,
                    // so the record follows whichever pair the dispatcher passed.
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2017: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12017Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                // UdpPortDefaultLoad receives this title's pair, so each year can have its own
                // port in place of the class defaults.
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2017: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12017)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same two-phase edit as PrivateF12017, plus a format attribute set to "2018" on the udp
        /// node.
        /// </summary>
        private static bool PrivateF12018(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2018\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12018)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2018: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12018Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                // All attributes must already exist on the udp node; GetNamedItem does not create
                // them, so a missing format attribute ends in the catch after the first save
                // already happened.
                nodeList[0].Attributes.GetNamedItem("format").Value = "2018";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2018: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12018)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same as PrivateF12018 with the format set to "2019".
        /// </summary>
        private static bool PrivateF12019(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2019\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12019)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2019: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12019Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2019";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2019: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12019)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same as PrivateF12019, with format "2020" and a sendRate of "20" written as plain text.
        /// </summary>
        private static bool PrivateF12020(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 2020\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12020)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2020: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12020Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2020";
                // sendRate here is a bare number, while from PrivateF12021 on it is written with a
                // "hz" suffix.
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "20";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2020: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12020)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Adds broadcast "false" to the udp node and writes sendRate as "60hz"; otherwise the same
        /// two-phase flow.
        /// </summary>
        private static bool PrivateF12021(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            var MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            var hardware_settings_config = MyDocuments + @"\My Games\F1 2021\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12021)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 2021: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12021Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2021";
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                nodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 2021: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12021)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same as PrivateF12021 with the "F1 22" folder and format "2022".
        /// </summary>
        private static bool PrivateF12022(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\F1 22\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12022)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 22: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12022Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2022";
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                nodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 22: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12022)} | {e.Message.ToString()}");
                return false;
            }
        }
        private static bool PrivateF12023(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            // GetFolderPath is checked with IsNullOrWhiteSpace, so an empty result also falls back
            // to SteamEnvParameter.EnvPath, unlike the ?? form used elsewhere.
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            if (String.IsNullOrWhiteSpace(MyDocuments))
                MyDocuments = PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            // If both sources are empty or null, the path starts with "\My Games", and Load fails
            // into the catch.
            var hardware_settings_config = MyDocuments + @"\My Games\F1 23\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12023)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 23: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12023Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2023";
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                nodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 23: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12023)} | {e.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same flow as PrivateF12023 with format "2024", plus a choice between the regular and the
        /// Beta settings folders.
        /// </summary>
        private static bool PrivateF12024(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocumentsPath + @"\My Games\F1 24\hardwaresettings\hardware_settings_config.xml";
            string hardware_beta_settings_config = MyDocumentsPath + @"\My Games\F1 24 Beta\hardwaresettings\hardware_settings_config.xml";
            
            // The Beta file is used only when it exists and the regular one does not. When both
            // exist, the regular file wins. When neither exists, the regular path is kept and Load
            // fails into the catch.
            if (File.Exists(hardware_beta_settings_config) && !File.Exists(hardware_settings_config))
            {
                hardware_settings_config = hardware_beta_settings_config;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12024)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 24: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12024Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2024";
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                nodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 24: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12024)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same as PrivateF12024 for the 2025 folders and format "2025". Its hardware XML record
        /// relies on SetHardwareConfigurationValues creating the 4/11 element when it is missing.
        /// </summary>
        private static bool PrivateF12025(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocumentsPath + @"\My Games\F1 25\hardwaresettings\hardware_settings_config.xml";
            string hardware_beta_settings_config = MyDocumentsPath + @"\My Games\F1 25 Beta\hardwaresettings\hardware_settings_config.xml";

            // Same Beta rule as PrivateF12024: the Beta file is used only when the regular file is
            // absent.
            if (File.Exists(hardware_beta_settings_config) && !File.Exists(hardware_settings_config))
            {
                hardware_settings_config = hardware_beta_settings_config;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12025)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", MinorId.ToString(), "True");
                }
                doc.Save(hardware_settings_config);

                Message = "F1 25: Config file setup success";

                //Set Port
                nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateF12025Setup | Node List is Empty!");
                    return false;
                }

                string UdpPort = PCGameFeatureNativeLed.UdpPort;
                string UdpPortForward = PCGameFeatureNativeLed.UdpPortForward;
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                //Write node natively
                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                nodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodeList[0].Attributes.GetNamedItem("port").Value = UdpPort;
                nodeList[0].Attributes.GetNamedItem("format").Value = "2025";
                nodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                nodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";

                doc.Save(hardware_settings_config);

                return true;
            }
            catch (Exception e)
            {
                Message = "F1 25: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateF12025)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Single-phase edit: sets the enabled attribute of the motion_platform child node to match
        /// Enable and records the state under 14/0. No UDP settings are touched.
        /// </summary>
        private static bool PrivateGRID2019(ref string Message, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\GRID (2019)\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/fanatec");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateGRID2019)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                    SetHardwareConfigurationValues("14", "0", "False");
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                    SetHardwareConfigurationValues("14", "0", "True");
                }
                doc.Save(hardware_settings_config);

                Message = "GRID 2019: Config file setup success";
                return true;
            }
            catch (Exception e)
            {
                Message = "GRID 2019: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateGRID2019)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Instruction-only. The heading verb is inverted and the checkbox state follows Enable.
        /// The method records the state and returns false because the change has to be made in the
        /// game.
        /// </summary>
        private static bool PrivateIRacing(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";
            string SetupSetting = Enable ? "\"Checked\"" : "\"Unchecked\"";

            Message = SetupAction + " iRacing FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022iRacing\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022OPTIONS\u0022\u200B"
                + Environment.NewLine + "3. Go to \u0022EXTERNAL DISPLAY\u0022\u200B"
                + Environment.NewLine + "4. Set \u0022Use wheel shift indicator\u0022 to " + SetupSetting;

            if (Enable == true)
                SetHardwareConfigurationValues("5", "0", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("5", "0", "True");
            
            return false; //Our software cant set the setting itself.
        }

        /// <summary>
        /// No setup is needed for this title; the method ignores the Enable/Disable direction and
        /// leaves the hardware XML untouched.
        /// </summary>
        private static bool PrivateKartKraft(ref string Message)
        {
            Message = "KartKraft: No Setup Needed";
            return true;
        }

        /// <summary>
        /// Sets the native-support attribute on led_display in the GRID Autosport settings folder
        /// and saves. Unlike the dispatched handlers, it does not call
        /// SetHardwareConfigurationValues.
        /// </summary>
        private static bool PrivateGameGridSetup(ref string Message, bool Enable)
        {
            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string hardware_settings_config = MyDocuments + @"\My Games\GRID Autosport\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(hardware_settings_config);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodeList.Count <= 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateGameGridSetup)} | Node List is Empty!");
                    return false;
                }

                if (Enable == true)
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                }
                else
                {
                    nodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                }
                doc.Save(hardware_settings_config);

                Message = "Grid Autosport: Config file setup success";
                return true;
            }
            catch (Exception e)
            {
                Message = "Grid Autosport: Config file setup failed! (XML error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateGameGridSetup)} | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Instruction-only steps for the RPM/Gear display option; records the state under 8/0 and
        /// returns false.
        /// </summary>
        private static bool PrivateProjectCars(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";
            string SetupSetting = Enable ? "\"Yes\"" : "\"No\"";

            Message = SetupAction + " Project CARS FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022Project CARS\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022Options & Help\u0022\u200B"
                + Environment.NewLine + "3. Go to \u0022Controls\u0022\u200B"
                + Environment.NewLine + "4. Go to \u0022Configuration\u0022\u200B"
                + Environment.NewLine + "5. Set \u0022RPM/Gear Display\u0022 to " + SetupSetting;

            if (Enable == true)
                SetHardwareConfigurationValues("8", "0", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("8", "0", "True");

            return false;
        }

        /// <summary>
        /// Same as PrivateProjectCars with a different menu path and the state recorded under 8/1.
        /// </summary>
        private static bool PrivateProjectCars2(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";
            string SetupSetting = Enable ? "\"Yes\"" : "\"No\"";

            Message = SetupAction + " Project CARS 2 FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022Project CARS 2\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022Options\u0022\u200B"
                + Environment.NewLine + "3. Go to \u0022Controls\u0022\u200B"
                + Environment.NewLine + "4. Go to \u0022Configuration\u0022\u200B"
                + Environment.NewLine + "5. Set \u0022RPM/Gear Display\u0022 to " + SetupSetting;

            if (Enable == true)
                SetHardwareConfigurationValues("8", "1", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("8", "1", "True");

            return false;
        }

        /// <summary>
        /// Message only, returning false; nothing is recorded. Disable has no branch for this pair,
        /// so this runs only from Enable.
        /// </summary>
        private static bool PrivateProjectMotorRacing(ref string Message, bool Enable)
        {
            Message = "Project Motor Racing: No action possible currently."
                + Environment.NewLine + "We will add telemetry in a later version.";   

            return false;
        }

        /// <summary>
        /// Message only and true, regardless of direction.
        /// </summary>
        private static bool PrivateRace07(ref string Message)
        {
            Message = "Race 07: No Setup needed";
            return true;
        }

        /// <summary>
        /// Builds mapping steps 1 to 7, which are shared by both directions. It then appends steps
        /// 8 and 9 that depend on Enable, records the state under 10/0 and returns true.
        /// </summary>
        private static bool PrivateRaceroomExperience(ref string Message, bool Enable)
        {
            string SetupAction = Enable ? "Disable" : "Enable";

            Message = SetupAction + " Raceroom Experience FanaLab support:"
                + Environment.NewLine + "1. Start the game \u0022RaceRoom Racing Experience\u0022\u200B"
                + Environment.NewLine + "2. Go to \u0022Settings\u0022 (Gear icon)\u200B"
                + Environment.NewLine + "3. Go to \u0022Control Settings\u0022\u200B"
                + Environment.NewLine + "4. Go to \u0022Edit Assignments\u0022\u200B"
                + Environment.NewLine + "5. Scroll and find section \u0022Gameplay\u0022\u200B"
                + Environment.NewLine + "6. Under \u0022Gameplay\u0022, map any button or keyboard key for \u0022Rev LEDs toggle\u0022\u200B"
                + Environment.NewLine + "7. Under \u0022Gameplay\u0022, map any button or keyboard key for \u0022Fanatec® LED Display\u0022\u200B"
                + Environment.NewLine;

            // Enabling asks for one press of each mapped control. Disabling asks the user to press
            // repeatedly until the game reports none or off, since each press cycles the option.
            if (Enable == true)
            {
                Message = Message + "8. Press the mapped key/button for \u0022Rev LEDs toggle\u0022\u200B to enable the wheel Rev LEDs."
                + Environment.NewLine;
                Message = Message + "9. Press the mapped key/button for \u0022Fanatec® LED Display\u0022\u200B to enable the wheel LED Display."
                + Environment.NewLine;
                SetHardwareConfigurationValues("10", "0", "False");
            }
            else
            {
                Message = Message + "8. Press the mapped key/button several time for \u0022Rev LEDs toggle\u0022\u200B until \u0022LEDs used: None.\u0022 is shown in the game."
                + Environment.NewLine;
                Message = Message + "9. Press the mapped key/button several time for \u0022Fanatec® LED Display\u0022\u200B until \u0022OFF\u0022 is shown in the wheel LED Display."
                + Environment.NewLine;
                SetHardwareConfigurationValues("10", "0", "True");
            }

            return true;
        }

        /// <summary>
        /// Message only and true, regardless of direction.
        /// </summary>
        private static bool PrivateRFactor(ref string Message)
        {
            Message = "rFactor: No Setup needed";
            return true;
        }

        /// <summary>
        /// Edits two JSON files as text: the named controller profile under UserData\Controller and
        /// the shared player Controller.JSON. It sets the additional-hardware flag and the 3-digit
        /// display value in both. The profile name comes from controllerFileName and is saved to
        /// the registry after a successful edit. The two manifest failures return false without
        /// setting Message.
        /// </summary>
        private static bool PrivateRFactor2(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, bool Enable, string controllerFileName)
        {
            string AppPath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref AppPath))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFilePathGet)} Failed!");

                return false;
            }
            string AppFolder = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref AppFolder))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFileValueGet)} Failed!");

                return false;
            }

            // Get Default Preset Name From Registry
            string DefaultPreset = PrivateRFactor2DefaultProfileGet();

            string? input = controllerFileName;
            // A null, empty or whitespace-only name stops the method before any file is touched.
            if (string.IsNullOrWhiteSpace(input))
            {
                Message = "rFactor 2: Setup cancelled";
                return false;
            }

            // Selective Setup
            string fanatecConfig = AppPath + @"\Common\" + AppFolder + @"\UserData\Controller\" + input + ".JSON";
            // Only the named profile is checked for existence. A missing player Controller.JSON
            // shows up later as a failed replace.
            string fanatecConfig2 = AppPath + @"\Common\" + AppFolder + @"\UserData\player\Controller.JSON";
            if (!PCUtilDirectoriesAndFiles.FileExists(fanatecConfig))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.FileExists)} Failed!");

                Message = "rFactor 2: Controller profile not found";
                return false;
            }

            // Construct Strings
            string hardwareActive = "\"Use Additional Hardware Features\":false,";
            // The replacement strings keep the JSON line form, including the trailing comma.
            // Enable true gives true and 1, false gives false and 0.
            string hardware3DigitDisplay = "\"Hardware 3Digit Display\":0,";
            if (Enable == true)
            {
                hardwareActive = "\"Use Additional Hardware Features\":true,";
                hardware3DigitDisplay = "\"Hardware 3Digit Display\":1,";
            }

            // Write To Active Config
            bool Res0 = PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig, "\"Use Additional Hardware Features\"", hardwareActive);
            bool Res2 = PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig2, "\"Use Additional Hardware Features\"", hardwareActive);
            if (Res0 == false || Res2 == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} \"Use Additional Hardware Features\" Failed!");

                Message = "rFactor 2: Controller profile edit failed";
                return false;
            }

            // Write To Active Config
            bool Res1 = PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig, "\"Hardware 3Digit Display\"", hardware3DigitDisplay);
            // Res2 is reused for the second key's result on the player file.
            Res2 = PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig2, "\"Hardware 3Digit Display\"", hardware3DigitDisplay);

            if (Res1 == false || Res2 == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} \"Hardware 3Digit Display\" Failed!");

                Message = "rFactor 2: Controller profile edit failed";
                return false;
            }

            // Save Default Preset
            PrivateRFactor2DefaultProfileSet(DefaultPreset, input);

            Message = "rFactor 2: Controller profile edit success." + Environment.NewLine + "Please restart rFactor 2 for the changes to take effect.";
            return true;
        }

        /// <summary>
        /// Edits the fixed "direct input" JSON under UserData\Player of the install folder found
        /// through the app manifest. It sets the 3-digit display value and the use leds flag. The
        /// hardware XML for 11/2 is updated before either edit.
        /// </summary>
        private static bool PrivateLMU(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, bool Enable)
        {
            string AppPath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref AppPath))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateLMU)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFilePathGet)} Failed!");

                Message = "Le Mans Ultimate: Manifest file not found";
                return false;
            }
            string AppFolder = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref AppFolder))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateRFactor2)} | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFileValueGet)} Failed!");

                Message = "Le Mans Ultimate: installdir not found";
                return false;
            }

            // The profile name is a constant here; the controllerFileName argument of Disable and
            // Enable is not passed to this handler.
            string input = "direct input";

            string fanatecConfig = AppPath + @"\Common\" + AppFolder + @"\UserData\Player\" + input + ".JSON";
            if (!PCUtilDirectoriesAndFiles.FileExists(fanatecConfig))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateLMU)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.FileExists)} Failed!");

                Message = "Le Mans Ultimate: Controller profile not found";
                return false;
            }

            // Construct Strings
            string hardware3DigitDisplay = "        \"Hardware 3Digit Display\":0,";
            string fanaledActive = "        \"use leds\":false";

            if (Enable == true)
            {
                hardware3DigitDisplay = "        \"Hardware 3Digit Display\":1,";
                fanaledActive = "        \"use leds\":true";
                // The state is recorded before the file edits, so a failed edit below leaves the
                // hardware XML already updated.
                SetHardwareConfigurationValues("11", "2", "False");
            }
            if (Enable == false)
                SetHardwareConfigurationValues("11", "2", "True");

            // Matches the line by the quoted key; the display line is written first and the use
            // leds line second, each returning early on failure.
            if (!PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig, "\"Hardware 3Digit Display\"", hardware3DigitDisplay))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateLMU)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} \"Hardware 3Digit Display\" Failed!");

                Message = "Le Mans Ultimate: Controller profile edit failed";
                return false;
            }

            if (!PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(fanatecConfig, "\"use leds\"", fanaledActive))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateLMU)} | {nameof(PCUtilDirectoriesAndFiles)}.{nameof(PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent)} \"use leds\" Failed!");

                Message = "Le Mans Ultimate: Controller profile edit failed";
                return false;
            }

            Message = "Le Mans Ultimate: Controller profile edit success.";
            return true;
        }

        /// <summary>
        /// Returns the saved profile name, or an empty string when the registry read fails. A
        /// stored value equal, ignoring case, to the literal below is also turned into an empty
        /// string, so it is never offered back as a profile.
        /// </summary>
        public static string PrivateRFactor2DefaultProfileGet()
        {
            string KeyValue = string.Empty;
            if (!PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultProfileRFactor2", ref KeyValue))
            {
                KeyValue = string.Empty;
            }

            // We filter out any old entries that are useless.
            if (String.Equals(KeyValue, "ClubSport Wheel", StringComparison.OrdinalIgnoreCase))
                KeyValue = string.Empty;

            return KeyValue;
        }

        /// <summary>
        /// Writes the profile name only when it differs from the old one by ordinal, case-sensitive
        /// comparison.
        /// </summary>
        private static void PrivateRFactor2DefaultProfileSet(string OldProfile, string NewProfile)
        {
            if (!string.Equals(OldProfile, NewProfile))
            {
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultProfileRFactor2", NewProfile);
            }
        }

        /// <summary>
        /// Like PrivateAutomobilistaDefaultPresetGet: when the read fails, it stores a fixed
        /// default name and returns it.
        /// </summary>
        private static string PrivateLMUDefaultProfileGet()
        {
            string KeyValue = string.Empty;
            if (!PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultProfileLMU", ref KeyValue))
            {
                KeyValue = "ClubSport Wheel";
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultProfileLMU", KeyValue);
            }

            return KeyValue;
        }

        /// <summary>
        /// Writes the LMU profile name only when it differs from the old one.
        /// </summary>
        private static void PrivateLMUDefaultProfileSet(string OldProfile, string NewProfile)
        {
            if (!string.Equals(OldProfile, NewProfile))
            {
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DefaultProfileLMU", NewProfile);
            }
        }

        /// <summary>
        /// Rewrites UserSettings.cfg as text, replacing whole lines that contain telemetry keys for
        /// rate, address, enable flag and port. The hardware XML and a success Message are set
        /// first. Any later exception replaces Message with the error text and returns false.
        /// </summary>
        private static bool PrivateWRCGenerations(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            //WRC 
            if (Enable == true)
            {
                SetHardwareConfigurationValues("15", "0", "False");
            }
            if (Enable == false)
                SetHardwareConfigurationValues("15", "0", "True");

            Message = "WRC Generations: Config file setup success";

            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string FolderPath = "My Games\\WRCG";
            string GameName = "WRC Generations";
            // FolderPath and the file name are joined with a doubled separator; the path is used
            // as built.
            string CFG_path = MyDocuments + "\\" + FolderPath + "\\\\UserSettings.cfg";

            try
            {
                {
                    // The whole file is read at once and the reader closed before any writing, so
                    // the same path can be reopened for writing below.
                    System.IO.StreamReader sr = new System.IO.StreamReader(CFG_path);

                    string str = sr.ReadToEnd();

                    sr.Close();

                    List<string> listCFG = new List<string>();

                    // Splitting on '\n' keeps any '\r' at the end of untouched lines. Replaced
                    // lines are written without it, and the join below uses '\n' only.
                    listCFG = str.Split('\n').ToList();

                    // These local defaults, not the class fields, are what UdpPortDefaultLoad may
                    // replace for this pair.
                    string UdpPort = "20888";
                    string UdpPortForward = "20889";
                    PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                    String edit1 = "WRC.Telemetry.TelemetryRate = 60;";
                    String edit2 = "WRC.Telemetry.TelemetryAdress = \"127.0.1.1\";";
                    String edit3 = "WRC.Telemetry.EnableTelemetry = true;";
                    String edit4 = "WRC.Telemetry.EnableTelemetry = false;";
                    String edit5 = "WRC.Telemetry.TelemetryPort = " + UdpPort + ";";

                    List<string> newListCFG = new List<string>();

                    foreach (string i in listCFG)
                    {
                        // Contains matches anywhere in the line, so every line mentioning a key,
                        // including commented ones, is replaced by the fixed text, and each
                        // occurrence produces one replacement line.
                        if (i.Contains("WRC.Telemetry.TelemetryRate"))
                        {
                            newListCFG.Add(edit1);
                            continue;
                        }
                        if (i.Contains("WRC.Telemetry.TelemetryAdress"))
                        {
                            newListCFG.Add(edit2);
                            continue;
                        }
                        // The enable line is inverted: Enable false writes EnableTelemetry = true
                        // so telemetry flows to the port, and Enable true turns it off.
                        if (i.Contains("WRC.Telemetry.EnableTelemetry"))
                        {
                            if (Enable == false)
                                newListCFG.Add(edit3);
                            else
                                newListCFG.Add(edit4);
                            continue;
                        }
                        if (i.Contains("WRC.Telemetry.TelemetryPort"))
                        {
                            newListCFG.Add(edit5);
                            continue;
                        }
                        // Lines without a telemetry key pass through unchanged and in their
                        // original order.
                        newListCFG.Add(i);

                    }

                    // Split always returns at least one element, so Aggregate never sees an empty
                    // list. An empty file comes back as a single empty string.
                    string allLines = newListCFG.Aggregate((a, b) => a + "\n" + b);

                    // StreamWriter on an existing path truncates it, so the file holds exactly the
                    // joined text after Close.
                    StreamWriter sw = new StreamWriter(CFG_path);

                    sw.Write(allLines);

                    sw.Close();


                    Message = "WRC Generations: Config file setup success";

                    return true;
                }
            }

            catch (Exception e)
            {
                Message = GameName + ": Config file setup failed! (CFG error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateWRCGenerationsSetup | {e.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Installs a telemetry structure file into the game's udp folder, then loads
        /// telemetry\Config.json. It adds or updates one packet entry whose structure contains
        /// "_fanalab" and writes the JSON back. A missing or malformed Config.json replaces Message
        /// with a failure text and returns false; a failed write raises to the caller after the
        /// hardware XML and the success Message are already set.
        /// </summary>
        private static bool PrivateWRC23(ref string Message, int MajorId, int MinorId, bool Enable)
        {
            //WRC 
            if (Enable == true)
                SetHardwareConfigurationValues("16", "0", "False");
            if (Enable == false)
                SetHardwareConfigurationValues("16", "0", "True");

            Message = "EA WRC: Config file setup success";

            string MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string FolderPath = MyDocuments + @"\My Games\WRC\telemetry\Config.json";
            // Set when any packet's structure contains "_fanalab". It decides whether a new entry
            // is added and whether the port defaults are loaded.
            bool wrc_fanalab_exists = false;

            // Default ports
            string UdpPort = "20888";
            // When an entry already exists, UdpPortDefaultLoad is not called, so UdpPort stays at
            // this literal and the loop below sets existing entries to it.
            string UdpPortForward = "20889";

            // Create JSON handler
            Root packets = new Root();

            //Copy telemetry file to game location
            string telemetryPath = LogHelper.DIR.INSTALLATIONXMLFOLDER + @"\wrc_fanalab.json";
            string gameTelemetryPath = MyDocuments + @"\My Games\WRC\telemetry\udp\wrc_fanalab.json";
            LogHelper.PCUtilDirectoriesAndFiles.Copy(telemetryPath, gameTelemetryPath, true);

            // Deserialize with Newtonsoft – load existing json file here to Root
            try
            {
                using (StreamReader file = File.OpenText(FolderPath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // Root and Packet are the JSON shapes for Config.json; packets.udp.packets is the
                    // list edited below.
                    packets = (Root)serializer.Deserialize(file, typeof(Root));
                }
                if (packets?.udp?.packets == null) { throw new JsonSerializationException("Config.json has no udp packet list"); }
            }
            catch (Exception e)
            {
                Message = "EA WRC: Config file setup failed! (JSON error: " + e.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureNativeLed)}::{nameof(PrivateWRC23)} | {e.Message.ToString()}");
                return false;
            }

            // Check if there is already a _fanalab entry
            foreach (Packet p in packets.udp.packets)
            {
                if (p.structure.Contains("_fanalab"))
                {
                    wrc_fanalab_exists = true;
                }
            }

            // If there is no _fanalab entry, create it
            if (!wrc_fanalab_exists)
            {
                // Port defaults for this pair are loaded only on the path that creates a new
                // entry.
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);
                Packet newPacket = new Packet();
                // "wrc_fanalab" contains "_fanalab", so the new entry is also matched by the
                // fix-up loop below.
                newPacket.structure = "wrc_fanalab";
                newPacket.packet = "session_update";
                newPacket.ip = "127.0.0.1";
                newPacket.port = Convert.ToInt32(UdpPort);
                // frequencyHz is written as -1 and the address as loopback, with port parsed from
                // UdpPort by Convert.ToInt32, which throws on non-numeric text.
                newPacket.frequencyHz = -1;
                // This value does not last: the loop below matches the new entry and sets bEnabled
                // to !Enable, so every matching entry ends with the inverse of Enable.
                newPacket.bEnabled = Enable;
                packets.udp.packets.Add(newPacket);
            }

            // If there is a _fanalab entry, check if the port is correct and fix if needed
            foreach (Packet p in packets.udp.packets)
            {
                // Any entry whose port differs from UdpPort is reset to it. For example, an
                // existing entry on 20999 becomes 20888 when no defaults were loaded.
                if (p.structure.Contains("_fanalab") && p.port != Convert.ToInt32(UdpPort))
                {
                    p.port = Convert.ToInt32(UdpPort);
                }
                // Forces every matching entry's bEnabled to !Enable. Enabling native support
                // therefore turns the telemetry packet off, and disabling turns it on.
                if (p.structure.Contains("_fanalab") && p.bEnabled != !Enable)
                {
                    p.bEnabled = !Enable;
                }
            }


            // Serialize new Json
            using (StreamWriter file = File.CreateText(FolderPath))
            {
                // File.CreateText truncates Config.json and Newtonsoft serialises the whole Root
                // back, so properties not declared on Root or Packet are not written back.
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, packets);
            }

            // Reached only if every step above succeeded; a failed read returned false above, and
            // a failed write surfaces as an exception.
            return true;
        }

        /// <summary>
        /// Message only and true, regardless of direction.
        /// </summary>
        private static bool PrivateForzaMotorsport(ref string Message)
        {
            Message = "Forza Motorsport: No Setup Needed";
            return true;
        }

        /// <summary>
        /// Works on the game's user folder under LocalApplicationData, not on the install folder;
        /// the manifest lookups only gate the method. Enable false installs a telemetry Lua mod and
        /// adds telemetry keys to settings.json. Enable true deletes the mod file and removes the
        /// telemetry keys. Neither branch updates the hardware XML.
        /// </summary>
        private static bool PrivateBeamNg(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, bool Enable)
        {
            string AppPath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref AppPath))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateBeamNgSetup | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFilePathGet)} Failed!");

                Message = "BeamNg: Manifest file not found";
                return false;
            }
            string AppFolder = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref AppFolder))
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateBeamNgSetup | {nameof(GameSteamFiles)}.{nameof(GameSteamFiles.AppManifestFileValueGet)} Failed!");

                Message = "BeamNg: installdir not found";
                return false;
            }

            string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // modsFolderPath only decides, when enabling, whether there is anything to remove;
            // folderPath is where the mod script lives.
            string modsFolderPath = Path.Combine(LocalAppData, @"BeamNG\BeamNG.drive\current\mods");
            string folderPath = Path.Combine(LocalAppData, @"BeamNG\BeamNG.drive\current\mods\unpacked\fanatectelemetry\lua\vehicle\protocols");

            string settingsPath = Path.Combine(LocalAppData, @"BeamNG\BeamNG.drive\current\settings");

            // The direction is inverted like the UDP handlers: disabling native support is what
            // installs the telemetry mod.
            if (Enable == false)
            {
                // CreateDirectory builds every missing level of the unpacked mod path in one call.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // A relative source path is resolved against the process's current directory, so
                // the copy depends on where the service was started.
                string sourceFile = @"plugin\fanatectelemetry.lua";
                string destFile = Path.Combine(folderPath, "fanatectelemetry.lua");

                try
                {
                    // Overwrite is true, so an older mod script is replaced on each disable.
                    File.Copy(sourceFile, destFile, true);
                }
                catch (Exception e)
                {
                    Message = "BeanNg: Fanatec Telemetry mod copy failed! (" + e.Message.ToString() + ")";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateBeamNgSetup | {e.Message.ToString()}");
                    return false;
                }

                // Handle Settings JSON File
                string settingsJsonPath = settingsPath + @"\settings.json";

                try
                {
                    // Without a target type, Newtonsoft returns a JObject for an object root, so
                    // the dynamic calls below are JObject members and each item in the loop is a
                    // JProperty.
                    dynamic jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject(File.ReadAllText(settingsJsonPath));

                    bool motionSimEnabled = false;
                    bool motionSimPort = false;
                    bool fanatecUpdateRateEnabled = false;
                    bool fanatecPortEnabled = false;

                    // Only the property names are scanned. The four flags record which of the four
                    // keys already exist, so the code knows whether to add a key or update it.
                    foreach (var prop in jsonData)
                    {
                        string? propName = prop.Name;
                        if (propName == "protocols_fanatectelemetry_maxUpdateRate")
                        {
                            fanatecUpdateRateEnabled = true;
                        }
                        if (propName == "protocols_fanatectelemetry_port")
                        {
                            fanatecPortEnabled = true;
                        }
                        if (propName == "protocols_motionSim_enabled")
                        {
                            motionSimEnabled = true;
                        }
                        if (propName == "protocols_motionSim_port")
                        {
                            motionSimPort = true;
                        }
                    }

                    // The two telemetry keys are added only when absent; existing values are kept
                    // as they are.
                    if (!fanatecUpdateRateEnabled)
                    {
                        jsonData.Add("protocols_fanatectelemetry_maxUpdateRate", "100");
                    }
                    if (!fanatecPortEnabled)
                    {
                        jsonData.Add("protocols_fanatectelemetry_port", "4444");
                    }
                    // The two motionSim keys are always left at "true" and "4444": added when
                    // missing, overwritten when present. All values are written as JSON strings.
                    if (!motionSimEnabled)
                    {
                        jsonData.Add("protocols_motionSim_enabled", "true");
                    }
                    else
                    {
                        jsonData["protocols_motionSim_enabled"] = "true";
                    }
                    if (!motionSimPort)
                    {
                        jsonData.Add("protocols_motionSim_port", "4444");
                    }
                    else
                    {
                        jsonData["protocols_motionSim_port"] = "4444";
                    }
                    // The whole object is written back indented, replacing the file's original
                    // formatting.
                    string output = Newtonsoft.Json.JsonConvert.SerializeObject(jsonData, Newtonsoft.Json.Formatting.Indented);
                    File.WriteAllText(settingsJsonPath, output);
                    
                    // The message is the same two-step text shown after the delete branch.
                    Message = "Enable BeamNG.drive telemetry:" + Environment.NewLine + "1. Fanatec Telemetry mod delete success" + Environment.NewLine + "2. Settings file setup success\u200B";

                    return true;
                }
                catch (Exception e)
                {
                    Message = "BeanNg: Settings file setup failed! (XML error: " + e.Message.ToString() + ")";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateBeamNg)} | {e.Message.ToString()}");
                    return false;
                }
            }
            else
            {
                // With no mods folder there is nothing to remove, so the method returns true,
                // Message is not set and settings.json is not read.
                if (!Directory.Exists(modsFolderPath))
                {
                    return true;
                }

                string folderFile = Path.Combine(folderPath, "fanatectelemetry.lua");

                try
                {
                    // The file is deleted only when it exists, so a repeated enable, or one where
                    // the mod folder was never created, passes this step.
                    if (File.Exists(folderFile))
                        File.Delete(folderFile);
                }
                catch (Exception e)
                {
                    Message = "BeanNg: Fanatec Telemetry mod delete failed! (" + e.Message.ToString() + ")";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::PrivateBeamNgSetup | {e.Message.ToString()}");
                    return false;
                }

                // Handle Settings JSON File
                string settingsJsonPath = settingsPath + @"\settings.json";

                try
                {
                    // Same JObject handling as the install branch; only the two telemetry keys are
                    // looked for here.
                    dynamic jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject(File.ReadAllText(settingsJsonPath));

                    bool fanatecUpdateRateEnabled = false;
                    bool fanatecPortEnabled = false;

                    foreach (var prop in jsonData)
                    {
                        string? propName = prop.Name;
                        if (propName == "protocols_fanatectelemetry_maxUpdateRate")
                        {
                            fanatecUpdateRateEnabled = true;
                        }
                        if (propName == "protocols_fanatectelemetry_port")
                        {
                            fanatecPortEnabled = true;
                        }
                    }

                    // Only the telemetry keys are removed; the motionSim keys set when installing
                    // stay in settings.json.
                    if (fanatecUpdateRateEnabled == true)
                    {
                        jsonData.Remove("protocols_fanatectelemetry_maxUpdateRate");
                    }
                    if (fanatecPortEnabled == true)
                    {
                        jsonData.Remove("protocols_fanatectelemetry_port");
                    }

                    // Written back indented, as in the install branch.
                    string output = Newtonsoft.Json.JsonConvert.SerializeObject(jsonData, Newtonsoft.Json.Formatting.Indented);
                    File.WriteAllText(settingsJsonPath, output);

                    Message = "Disable BeamNG.drive telemetry:" + Environment.NewLine + "1. Fanatec Telemetry mod delete success" + Environment.NewLine + "2. Settings file setup success\u200B";

                    return true;
                }
                catch (Exception e)
                {
                    Message = "BeanNg: Settings file setup failed! (XML error: " + e.Message.ToString() + ")";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"{nameof(PCGameFeatureTelemetry)}::{nameof(PrivateBeamNg)} | {e.Message.ToString()}");
                    return false;
                }
            }
        }

        /// <summary>
        /// Message only and true, regardless of direction.
        /// </summary>
        private static bool PrivateRennsport(ref string Message)
        {
            Message = "Rennsport: No Setup Needed";
            return true;
        }

        /// <summary>
        /// Default port strings copied into locals by the XML telemetry handlers before
        /// UdpPortDefaultLoad may replace them. They are only read, never assigned, in this class.
        /// PrivateWRCGenerations and PrivateWRC23 use their own literals instead.
        /// </summary>
        private static string UdpPort = "20888";
        private static string UdpPortForward = "20889";
    }
}
