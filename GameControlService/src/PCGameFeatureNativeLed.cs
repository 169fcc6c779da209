/*
 * Turns a game's own LED and display output on or off by sending a MajorId/MinorId pair to one
 * handler per title, and records each choice in two places. Enable and Disable first write a
 * per-game flag under the current user's registry, set to the opposite of the requested native
 * state, then call the matching handler. Each handler either rewrites the game's settings file
 * (INI lines, XML attributes, a line-based CFG, or JSON through Newtonsoft.Json) or only puts menu
 * steps into Message. Most handlers also call SetHardwareConfigurationValues, which keeps a
 * per-user HardwareConfiguration.xml with one Game element per pair whose Value is likewise the
 * opposite of the native state. Several handlers also set the game's UDP telemetry the opposite
 * way, pointing it at the loopback address on a port from
 * PCGameFeatureTelemetry.UdpPortDefaultLoad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using GameControlService.Features.GameTelemetry;

namespace GameControlService
{
    /// <summary>
    /// Every member is static and nothing is kept between calls except the two port defaults.
    /// Handlers can therefore run in any order and any number of times. Each handler works only on
    /// its own game file, its own registry values and its own Game element in
    /// HardwareConfiguration.xml. Calling the same direction twice writes the same values again and
    /// leaves the files in the same final state.
    /// </summary>
    public static class PCGameFeatureNativeLed
    {
        /// <summary>
        /// Starting text for a game's UDP telemetry port. Handlers copy it into a local and pass
        /// that local by reference to PCGameFeatureTelemetry.UdpPortDefaultLoad, which may replace
        /// it for the given pair. This text is written into a game file only when that call leaves
        /// the reference unchanged.
        /// </summary>
        private static String UdpPort = "20888";
        /// <summary>
        /// Second default, passed by reference next to UdpPort. The handlers here load it, but only
        /// the first port is ever written into a game's configuration.
        /// </summary>
        private static String UdpPortForward = "20889";

        /// <summary>
        /// Turns on a title's native output. The registry flag is written as false before any
        /// handler runs, so it is recorded even when the handler later fails or the pair is
        /// unknown. Pairs match on exact MajorId and MinorId; for example 4 and 10 reaches
        /// PrivateF12024. The return value is whatever the chosen handler returns, and several
        /// handlers that only give instructions return false even though nothing failed. Message is
        /// overwritten by most handlers but left untouched on some of their early-exit paths.
        /// </summary>
        public static Boolean Enable(int MajorId, int MinorId, String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, String controllerFileName)
        {
            // The log entry carries only the pair, not the outcome. Handlers log their own
            // failures under their own names.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"PCGameFeatureNativeLed::Enable | {MajorId} {MinorId}");
            // The subkey joins the two ids with an underscore, so pair 4/10 writes under
            // Games\4_10. Enable stores false, the opposite of the requested native state. This
            // matches the "False" Value that the handlers store in HardwareConfiguration.xml for
            // the same request.
            Features.PCUtilRegistry.SetRegistryValueCurrentUser($"SOFTWARE\\Welmenia\\FanatecService\\Games\\{MajorId}_{MinorId}", "IsFanatecAppSupportEnabled", false);

            // Handlers that edit files inside a Steam install need SteamId and GameSteamFiles to
            // find the library path and the installdir value. Handlers without those parameters
            // build their paths from the user's Documents folder or edit nothing at all.
            if (0 == MajorId && 0 == MinorId) { return PrivateAssettoCorsa(SteamId, GameSteamFiles, ref Message, true); }
            if (0 == MajorId && 1 == MinorId) { return PrivateAssettoCorsaCompetizione(ref Message, true); }
            if (0 == MajorId && 2 == MinorId) { return PrivateAssettoCorsaEvo(ref Message, true); }
            if (0 == MajorId && 3 == MinorId) { return PrivateAssettoCorsaRally(ref Message, true); }

            if (1 == MajorId && 0 == MinorId) { return PrivateAutomobilista(SteamId, GameSteamFiles, ref Message, true); }
            if (1 == MajorId && 1 == MinorId) { return PrivateAutomobilista2(ref Message, true); }

            // MinorIds 0 and 1 share one handler. It uses MinorId to choose the folder name, the
            // text used in messages and the Game entry it records.
            if (2 == MajorId && 0 == MinorId) { return PrivateDirtRally(MajorId, MinorId, ref Message, true); }
            if (2 == MajorId && 1 == MinorId) { return PrivateDirtRally(MajorId, MinorId, ref Message, true); }

            // Major 4 has one handler for each MinorId from 0 to 11. From MinorId 3 upward the ids
            // are passed on so each handler can ask PCGameFeatureTelemetry for that pair's UDP
            // port before it rewrites the telemetry node.
            if (4 == MajorId && 0 == MinorId) { return PrivateF12014(ref Message, true); }
            if (4 == MajorId && 1 == MinorId) { return PrivateF12015(ref Message, true); }
            if (4 == MajorId && 2 == MinorId) { return PrivateF12016(ref Message, true); }
            if (4 == MajorId && 3 == MinorId) { return PrivateF12017(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 4 == MinorId) { return PrivateF12018(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 5 == MinorId) { return PrivateF12019(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 6 == MinorId) { return PrivateF12020(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 7 == MinorId) { return PrivateF12021(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 8 == MinorId) { return PrivateF12022(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 9 == MinorId) { return PrivateF12023(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 10 == MinorId) { return PrivateF12024(ref Message, MajorId, MinorId, true); }
            if (4 == MajorId && 11 == MinorId) { return PrivateF12025(ref Message, MajorId, MinorId, true); }

            if (5 == MajorId && 0 == MinorId) { return PrivateIRacing(ref Message, true); }

            // The handlers for 6/0, 9/0, 11/0, 17/0 and 18/0 take no Enable flag. Enable and
            // Disable both get the same fixed message and true from them, and no file or XML Value
            // changes.
            if (6 == MajorId && 0 == MinorId) { return PrivateKartKraft(ref Message); }

            if (8 == MajorId && 0 == MinorId) { return PrivateProjectCars(ref Message, true); }
            if (8 == MajorId && 1 == MinorId) { return PrivateProjectCars2(ref Message, true); }
            if (8 == MajorId && 2 == MinorId) { return PrivateProjectMotorRacing(ref Message, true); }

            if (9 == MajorId && 0 == MinorId) { return PrivateRace07(ref Message); }

            if (10 == MajorId && 0 == MinorId) { return PrivateRaceroomExperience(ref Message, true); }

            if (11 == MajorId && 0 == MinorId) { return PrivateRFactor(ref Message); }
            // controllerFileName is used only by the 11/1 handler, which cancels if the name is
            // blank. Every other pair ignores it.
            if (11 == MajorId && 1 == MinorId) { return PrivateRFactor2(SteamId, GameSteamFiles, ref Message, true, controllerFileName); }
            if (11 == MajorId && 2 == MinorId) { return PrivateLMU(SteamId, GameSteamFiles, ref Message, true); }

            if (14 == MajorId && 0 == MinorId) { return PrivateGRID2019(ref Message, true); }

            if (15 == MajorId && 0 == MinorId) { return PrivateWRCGenerations(ref Message, MajorId, MinorId, true); }
            if (16 == MajorId && 0 == MinorId) { return PrivateWRC23(ref Message, MajorId, MinorId, true); }

            if (17 == MajorId && 0 == MinorId) { return PrivateForzaMotorsport(ref Message); }

            if (18 == MajorId && 0 == MinorId) { return PrivateRennsport(ref Message); }

            if (19 == MajorId && 0 == MinorId) { return PrivateBeamNg(SteamId, GameSteamFiles, ref Message, true); }

            // Any pair without a handler ends here with true and Message unchanged, even though no
            // game file was touched. The registry flag above has already been written.
            return true;
        }

        /// <summary>
        /// Mirror of Enable: the registry flag is written as true and every handler receives
        /// Enable=false. The handlers read the flag to choose the inverse values: a native flag is
        /// set to false, telemetry streams are switched on, and the XML Value becomes "True".
        /// FolderPath and IniPath are not read by any line of this method.
        /// </summary>
        public static Boolean Disable(int MajorId, int MinorId, String FolderPath, String IniPath, String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, String controllerFileName)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"PCGameFeatureNativeLed::Disable | {MajorId} {MinorId}");
            // Written before dispatch, like in Enable, so a failing handler leaves the registry
            // already showing the app-side state as on.
            Features.PCUtilRegistry.SetRegistryValueCurrentUser($"SOFTWARE\\Welmenia\\FanatecService\\Games\\{MajorId}_{MinorId}", "IsFanatecAppSupportEnabled", true);

            if (0 == MajorId && 0 == MinorId) { return PrivateAssettoCorsa(SteamId, GameSteamFiles, ref Message, false); }
            if (0 == MajorId && 1 == MinorId) { return PrivateAssettoCorsaCompetizione(ref Message, false); }
            if (0 == MajorId && 2 == MinorId) { return PrivateAssettoCorsaEvo(ref Message, false); }

            if (1 == MajorId && 0 == MinorId) { return PrivateAutomobilista(SteamId, GameSteamFiles, ref Message, false); }
            if (1 == MajorId && 1 == MinorId) { return PrivateAutomobilista2(ref Message, false); }

            if (2 == MajorId && 0 == MinorId) { return PrivateDirtRally(MajorId, MinorId, ref Message, false); }
            if (2 == MajorId && 1 == MinorId) { return PrivateDirtRally(MajorId, MinorId, ref Message, false); }

            // The first three yearly handlers take no ids because they write no telemetry port.
            // From 4/3 onward the ids are forwarded for the port lookup.
            if (4 == MajorId && 0 == MinorId) { return PrivateF12014(ref Message, false); }
            if (4 == MajorId && 1 == MinorId) { return PrivateF12015(ref Message, false); }
            if (4 == MajorId && 2 == MinorId) { return PrivateF12016(ref Message, false); }
            if (4 == MajorId && 3 == MinorId) { return PrivateF12017(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 4 == MinorId) { return PrivateF12018(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 5 == MinorId) { return PrivateF12019(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 6 == MinorId) { return PrivateF12020(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 7 == MinorId) { return PrivateF12021(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 8 == MinorId) { return PrivateF12022(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 9 == MinorId) { return PrivateF12023(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 10 == MinorId) { return PrivateF12024(ref Message, MajorId, MinorId, false); }
            if (4 == MajorId && 11 == MinorId) { return PrivateF12025(ref Message, MajorId, MinorId, false); }

            if (5 == MajorId && 0 == MinorId) { return PrivateIRacing(ref Message, false); }

            // Same handler as in Enable. With no Enable flag it gives the same result in both
            // directions.
            if (6 == MajorId && 0 == MinorId) { return PrivateKartKraft(ref Message); }

            if (8 == MajorId && 0 == MinorId) { return PrivateProjectCars(ref Message, false); }
            if (8 == MajorId && 1 == MinorId) { return PrivateProjectCars2(ref Message, false); }

            if (9 == MajorId && 0 == MinorId) { return PrivateRace07(ref Message); }

            if (10 == MajorId && 0 == MinorId) { return PrivateRaceroomExperience(ref Message, false); }

            if (11 == MajorId && 0 == MinorId) { return PrivateRFactor(ref Message); }
            // controllerFileName is passed just as in Enable, so turning support off also needs a
            // non-blank profile name.
            if (11 == MajorId && 1 == MinorId) { return PrivateRFactor2(SteamId, GameSteamFiles, ref Message, false, controllerFileName); }
            if (11 == MajorId && 2 == MinorId) { return PrivateLMU(SteamId, GameSteamFiles, ref Message, false); }

            if (14 == MajorId && 0 == MinorId) { return PrivateGRID2019(ref Message, false); }

            if (15 == MajorId && 0 == MinorId) { return PrivateWRCGenerations(ref Message, MajorId, MinorId, false); }
            if (16 == MajorId && 0 == MinorId) { return PrivateWRC23(ref Message, MajorId, MinorId, false); }

            if (17 == MajorId && 0 == MinorId) { return PrivateForzaMotorsport(ref Message); }

            if (18 == MajorId && 0 == MinorId) { return PrivateRennsport(ref Message); }

            if (19 == MajorId && 0 == MinorId) { return PrivateBeamNg(SteamId, GameSteamFiles, ref Message, false); }

            // Pairs missing from this list, including 0/3 and 8/2, which Enable does route, end
            // here with true and Message unchanged after only the registry write.
            return true;
        }

        /// <summary>
        /// Stores one pair's Value in the per-user HardwareConfiguration.xml, first seeding that
        /// file from the installation-folder copy if it is missing. Every failure is absorbed: a
        /// failed seed copy makes Load throw, which the outer catch turns into a silent return, and
        /// save errors have their own empty catches. Callers never learn whether the value was
        /// stored. majorId and minorId are compared as text with the Game element attributes, and
        /// the only element this method ever creates is the one for 4/11.
        /// </summary>
        public static void SetHardwareConfigurationValues(string majorId, string minorId, string value)
        {
            // Template that ships with the installation. It is only read as the source for the
            // first copy into the application-data folder.
            var appInstallXmlPath = LogHelper.DIR.INSTALLATIONXMLFOLDER + @"\HardwareConfiguration.xml";
            var appDataXmlPath = LogHelper.DIR.APPDATAXMLFOLDER + @"\HardwareConfiguration.xml";
            // The copy happens only when the per-user file is missing. Later calls therefore never
            // reset earlier stored values back to the template's.
            if (!File.Exists(appDataXmlPath))
            {
                try
                {
                    // Any copy error, for example a missing template, is ignored here. Load below
                    // then fails on the missing file and the outer catch ends the method with
                    // nothing written.
                    File.Copy(appInstallXmlPath, appDataXmlPath);
                }
                catch (Exception)
                {

                }
            }

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                // Load throws on a missing or malformed file. The outer catch turns that into a
                // return with no change.
                xmlDocument.Load(appDataXmlPath); // Load the XML file
                // The ids are placed as quoted literals, so "4" and "10" match MajorId='4' and
                // MinorId='10' exactly. Leading zeros or spaces would find nothing.
                string xpath = $"//Game[@MajorId='{majorId}' and @MinorId='{minorId}']"; // XPath to target the specific Game based on MajorId and MinorId

                XmlNode node = xmlDocument.SelectSingleNode(xpath); // Select the node matching the XPath
                // Find the F1 24 node to insert F1 25 right after it
                XmlNode previousNode = xmlDocument.SelectSingleNode("//Game[@MajorId='4' and @MinorId='10']");
                // If the F1 25 node doesn't exist, create it after F1 24
                if (node == null && majorId=="4" && minorId=="11")
                {
                    // Create a new XmlNode for F1 25 and append it after F1 24
                    XmlElement newNode = xmlDocument.CreateElement("Game");
                    // title, MajorId, MinorId and Value are set so the repeated query below finds
                    // this element. If no 4/10 element exists, InsertAfter receives null as its
                    // reference node and, by XmlNode rules, places the new element first among the
                    // root's children.
                    newNode.SetAttribute("title", "F1 25");
                    newNode.SetAttribute("MajorId", "4");
                    newNode.SetAttribute("MinorId", "11");
                    newNode.SetAttribute("Value", "False"); // Default value, will be updated later

                    // Append the new node after the F1 24 node
                    xmlDocument.DocumentElement.InsertAfter(newNode, previousNode);
                }
                // Queried again so that an element just inserted for 4/11 is found. For any other
                // missing pair the result is still null and the method ends without saving.
                node = xmlDocument.SelectSingleNode(xpath); // Select the node matching the XPath
                // With no matching element the document is never saved. An unknown pair therefore
                // leaves the file exactly as it was loaded.
                if (node != null)
                {
                    // Convert the new value to a boolean
                    bool hardwareValue = value.Equals("true", StringComparison.OrdinalIgnoreCase);

                    // Get the existing Value attribute or create it if missing
                    XmlAttribute hardwareAttribute = node.Attributes["Value"];
                    // Only the text "true" in any letter case counts as true: "TRUE" stores True,
                    // while "1" or "yes" store False. bool.ToString writes the capitalised True or
                    // False in both branches.
                    if (hardwareAttribute != null)
                    {
                        hardwareAttribute.Value = hardwareValue.ToString(); // Update the attribute
                    }
                    else
                    {
                        // If the attribute doesn't exist, create it
                        XmlAttribute newAttribute = xmlDocument.CreateAttribute("Value");
                        // Same text as the update branch, so a Value created here reads exactly
                        // like one that was updated in place.
                        newAttribute.Value = hardwareValue.ToString();
                        node.Attributes.Append(newAttribute);
                    }

                    // Save the updated document back to the file
                    try
                    {
                        // The whole document is written back. Each exception type is caught and
                        // dropped, so a read-only or locked file keeps its old content while the
                        // change stays only in memory and is lost when the method returns.
                        xmlDocument.Save(appDataXmlPath);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                    }
                    catch (IOException ex)
                    {
                    }
                    catch (Exception ex)
                    {
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }


        /////////////////// GAMES

        private static Boolean PrivateAssettoCorsa(String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, Boolean Enable)
        {
            // Finds the game folder from the Steam manifest: AppManifestFilePathGet returns the
            // library path, and the installdir value names the folder under its common subfolder.
            // Each of the three checks sets its own Message, so a missing manifest, a missing
            // installdir key and a missing ini can be told apart.
            String SteamPath = "";
            if (false == GameSteamFiles.AppManifestFilePathGet(SteamId, ref SteamPath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAssettoCorsa | GameSteamFiles.AppManifestFilePathGet Failed!"); Message = "Assetto Corsa: Manifest file not found"; return false; }

            String GameFolder = "";
            if (false == GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref GameFolder)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAssettoCorsa | GameSteamFiles.AppManifestFileValueGet Failed!"); Message = "Assetto Corsa: installdir not found"; return false; }

            // Example: library path D:\Lib and installdir X give an ini path under
            // D:\Lib\common\X\system\cfg. Only the existence check below decides whether the edit
            // goes ahead.
            String ConfigFilePath = $"{SteamPath}\\common\\{GameFolder}\\system\\cfg\\fanatec.ini";
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"PCGameFeatureNativeLed.cs::PrivateAssettoCorsa :: Path ::{ConfigFilePath}");
            if (false == Features.PCUtilDirectoriesAndFiles.FileExists(ConfigFilePath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAssettoCorsa | PCUtilDirectoriesAndFiles.FileExists Failed!"); Message = "Assetto Corsa: fanatec.ini not found"; return false; }

            // Disable keeps the line at 0, and Enable changes it to 1. The search text is the key
            // with its equals sign, and the replacement is the whole new line.
            String textReplaceNew = "ENABLED=0";
            if (Enable)
            {
                textReplaceNew = "ENABLED=1";
                // The XML Value is recorded before the ini edit. It therefore changes even if
                // ReplaceLineFromFileContent fails afterwards and the method returns false.
                SetHardwareConfigurationValues("0", "0", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("0", "0", "True");
            }
            // The helper's Boolean is the only sign that the ini changed. A false result gives an
            // edit-failed message after the XML Value has already been stored.
            if (false == Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath, "ENABLED=", textReplaceNew)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAssettoCorsa | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent Failed!"); Message = "Assetto Corsa: fanatec.ini edit failed"; return false; }

            Message = "Assetto Corsa: fanatec.ini edit success";
            return true;
        }

        private static Boolean PrivateAssettoCorsaCompetizione(ref String Message, Boolean Enable)
        {
            // The heading and the option value point in opposite directions. Enable=true gives a
            // heading that starts with Disable (the app-side state) and a step that sets the
            // in-game option to ENABLED (the native state). Disable gives the reverse pair.
            var EnableState = Enable ? "Disable" : "Enable";
            var EnableValue = Enable ? "\"ENABLED\"" : "\"DISABLED\"";
            Message = $"{EnableState} Assetto Corsa Competizione FanaLab support:" + Environment.NewLine +
                $"1. Start the game \"Assetto Corsa Competizione\"\u200B" + Environment.NewLine +
                $"2. Go to \"OPTIONS\"\u200B" + Environment.NewLine +
                $"3. Go to \"GENERAL\"\u200B" + Environment.NewLine +
                $"4. Set \"FANATEC LEDS\" to {EnableValue}" + Environment.NewLine +
                $"5. Go back to to \"OPTIONS\"" + Environment.NewLine +
                $"6. Go to \"CONTROLS\"" + Environment.NewLine +
                $"7. Set \"MANUFACTURER EXTRAS\" to \"ENABLED\"";

            // No file is edited, so the XML Value is the only state this handler changes. It is
            // written whether or not the user ever carries out the steps.
            if(Enable)
            {
                SetHardwareConfigurationValues("0", "1", "False");
            }
            if(!Enable)
            {
                SetHardwareConfigurationValues("0", "1", "True");
            }
            // Returns false even though nothing failed. The steps are returned in Message.
            return false;
        }

        private static Boolean PrivateAssettoCorsaEvo(ref String Message, Boolean Enable)
        {
            // Fixed text and false in both directions. Enable is not read and nothing is recorded
            // in the XML.
            Message = "Assetto Corsa Evo: No action possible currently." + Environment.NewLine +
                "Title is still in development";
            return false;
        }

        private static Boolean PrivateAssettoCorsaRally(ref String Message, Boolean Enable)
        {
            // Same fixed pattern as PrivateAssettoCorsaEvo: message text, false, and no file or
            // XML change.
            Message = "Assetto Corsa Rally: No action possible currently." + Environment.NewLine +
                "Title is still in development";
            return false;
        }

        private static Boolean PrivateAutomobilista(String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, Boolean Enable)
        {
            // Uses the same manifest lookup as PrivateAssettoCorsa, but joins the path with a
            // capitalised Common segment. On case-insensitive Windows paths this resolves to the
            // same folder.
            String SteamPath = "";
            if (false == GameSteamFiles.AppManifestFilePathGet(SteamId, ref SteamPath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAutomobilista | GameSteamFiles.AppManifestFilePathGet Failed!"); Message = "Automobilista: Manifest file not found"; return false; }

            String GameFolder = "";
            if (false == GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref GameFolder)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAutomobilista | GameSteamFiles.AppManifestFileValueGet Failed!"); Message = "Automobilista: installdir not found"; return false; }

            String AutomobilistaPrompt = "To check the current controller presets:" + Environment.NewLine +
                $"1. Start the game \"Automobilista\"\u200B" + Environment.NewLine +
                $"2. Go to \"GAME SETTINGS\" (Gear icon)\u200B" + Environment.NewLine +
                $"3. Go to \"CONTROLS\"\u200B" + Environment.NewLine +
                $"4. Select a \"CONTROLLER PRESETS\"" + Environment.NewLine +
                $"{Environment.NewLine}Enter Controller Presets name:";

            // The preset name comes from the registry default. On first use a fixed name is stored
            // and returned, so a value is always available after the first call.
            String defaultPreset = PrivateAutomobilistaDefaultPresetGet();

            var Preset = defaultPreset;
            // Only a null name stops here, with a cancelled message and no file touched.
            if(Preset == null) { Message = "Automobilista: Setup cancelled"; return false; }

            // Example: preset P gives <library>\Common\<installdir>\UserData\Controller\P.ini. The
            // name is used exactly as stored, spaces included.
            String ConfigFilePath = $"{SteamPath}\\Common\\{GameFolder}\\UserData\\Controller\\{Preset}.ini";
            if (false == Features.PCUtilDirectoriesAndFiles.FileExists(ConfigFilePath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAutomobilista | PCUtilDirectoriesAndFiles.FileExists Failed!"); Message = $"Automobilista: {Preset}.ini not found"; return false; }

            // Both keys are searched by name only. The replacement is a full line whose value is
            // quoted: "0" for Disable and "1" for Enable.
            String textReplaceOldLine1 = "Use Additional Hardware Features";
            String textReplaceNewLine1 = "Use Additional Hardware Features=\"0\"";

            String textReplaceOldLine2 = "Hardware 3Digit Display";
            String textReplaceNewLine2 = "Hardware 3Digit Display=\"0\"";

            if (Enable)
            {
                textReplaceNewLine1 = "Use Additional Hardware Features=\"1\"";
                textReplaceNewLine2 = "Hardware 3Digit Display=\"1\"";
            }

            // The two edits run in order. If the second fails, the first is already in the file
            // and stays there.
            if (false == Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath, textReplaceOldLine1, textReplaceNewLine1)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAutomobilista | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent Failed!"); Message = $"Automobilista: {Preset}.ini edit failed"; return false; }
            if (false == Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath, textReplaceOldLine2, textReplaceNewLine2)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateAutomobilista | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent Failed!"); Message = $"Automobilista: {Preset}.ini edit failed"; return false; }

            // Stores the preset as the new default only if it differs from the one read at the
            // start.
            PrivateAutomobilistaDefaultPresetSet(defaultPreset, Preset);

            // The success text also asks for a restart. The XML Value is recorded only after both
            // edits succeed, while PrivateAssettoCorsa records it before its edit.
            Message = $"Automobilista: {Preset}.ini edit success" + Environment.NewLine +
                "Please restart Automobilista for the changes to take effect.";
            if(Enable)
            {
                SetHardwareConfigurationValues("1", "0", "False");
            }
            if(!Enable)
            {
                SetHardwareConfigurationValues("1", "0", "True");
            }
            return true;
        }

        private static Boolean PrivateAutomobilista2(ref String Message, Boolean Enable)
        {
            // Same heading-versus-value inversion as the other instruction handlers. This one
            // returns true, while the handlers for 0/1, 5/0, 8/0 and 8/1 return false.
            var EnableState = Enable ? "Disable" : "Enable";
            var EnableValue = Enable ? "\"Yes\"" : "\"No\"";
            Message = $"{EnableState} Automobilista 2 FanaLab support:" + Environment.NewLine +
                $"1. Start the game \"Automobilista 2\"\u200B" + Environment.NewLine +
                $"2. Go to \"Options\"\u200B" + Environment.NewLine +
                $"3. Go to \"Controls\"\u200B" + Environment.NewLine +
                $"4. Go to \"Configuration\"\u200B" + Environment.NewLine +
                $"5. Set \"RPM/Gear Display\" to {EnableValue}";
            if(Enable)
            {
                SetHardwareConfigurationValues("1", "1", "False");
            }
            if(!Enable)
            {
                SetHardwareConfigurationValues("1", "1", "True");
            }
            return true;
        }

        /// <summary>
        /// Reads the saved preset name from the current user's settings key. If the read reports
        /// failure, a fixed name is both stored and returned, so every later call succeeds on the
        /// first branch.
        /// </summary>
        private static String PrivateAutomobilistaDefaultPresetGet()
        {
            String value = string.Empty;
            if (false == Features.PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultPresetAutomobilista", ref value))
            {
                value = "Fanatec ClubSport Wheel";
                Features.PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultPresetAutomobilista", value);
            }

            return value;
        }

        /// <summary>
        /// Ordinal comparison, so a change only in letter case, such as p1 to P1, still counts as
        /// different and is stored. Equal names cause no registry write.
        /// </summary>
        private static void PrivateAutomobilistaDefaultPresetSet(String OldPreset, String NewPreset)
        {
            if (false == string.Equals(OldPreset, NewPreset))
            {
                Features.PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultPresetAutomobilista", NewPreset);
            }
        }

        /// <summary>
        /// Edits one XML file in two passes, saving after each: first the native flag under
        /// motion_platform, then the UDP block under motion. Attribute lookups by name return null
        /// when an attribute is missing, and setting Value on null throws. The catch turns that,
        /// and any load or save error, into a failure Message.
        /// </summary>
        private static Boolean PrivateDirtRally(int MajorId, int MinorId, ref String Message, Boolean Enable)
        {
            // The user's Documents folder is the base. The value after ?? comes from the Steam
            // environment setting held by a UI list class.
            String DirtRalllyConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String DirtRallySetup = @"My Games\Dirt Rally\hardwaresettings";
            String DirtRallyGame = "Dirt Rally";
            // MinorId 1 switches both the folder and the name used in messages. Any other MinorId
            // keeps the first title's folder.
            if (1 == MinorId) { DirtRallySetup = @"My Games\DiRT Rally 2.0\hardwaresettings"; DirtRallyGame = "Dirt Rally 2.0"; }
            // Example: Documents at C:\D and MinorId 0 give C:\D\My
            // Games\<folder>\hardwaresettings\hardware_settings_config.xml.
            string DirtConfigPath = DirtRalllyConfig + "\\" + DirtRallySetup + @"\hardware_settings_config.xml";
            try
            {
                XmlDocument DirtRallyConfigXmlDocument = new XmlDocument();
                DirtRallyConfigXmlDocument.Load(DirtConfigPath);
                var DirtRallyXmlDocumentNodeList = DirtRallyConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/fanatec");
                // An empty node list returns false with Message left as it was passed in, because
                // no text is set on this path.
                if (DirtRallyXmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureNativeLed::PrivateDirtRally | Node List is Empty!"); return false; }
                if (Enable)
                {
                    // Only the first matching node is changed. Any further matches stay as they
                    // are.
                    DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                    // MajorId is fixed as "2" and MinorId comes from the argument, so each of the
                    // two titles keeps its own Game entry.
                    SetHardwareConfigurationValues("2", MinorId.ToString(), "False");
                }
                else
                {
                    DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                    SetHardwareConfigurationValues("2", MinorId.ToString(), "True");
                }
                // Saved before the telemetry pass, so the native flag stays written even if that
                // pass fails.
                DirtRallyConfigXmlDocument.Save(DirtConfigPath);
                // Success is set here. The empty-list return that follows keeps this text while
                // returning false.
                Message = $"{DirtRallyGame}: Config file setup success";

                // The already-loaded document is reused, so the second Save writes the results of
                // both passes.
                DirtRallyXmlDocumentNodeList = DirtRallyConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (DirtRallyXmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateDirtRally | Node List is Empty!"); return false; }
                // The locals start from the class defaults, and UdpPortDefaultLoad may replace
                // them for this pair. Only the first port is written below.
                var DirtUdpPort = UdpPort; var DirtUdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref DirtUdpPort, ref DirtUdpPortForward);
                // The telemetry stream is set opposite to the native flag: native on turns UDP
                // output off, and native off turns it on so another program can read it.
                if (Enable)
                {
                    DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                // extradata, ip, port and delay are written in both directions. The ip is the
                // loopback address, so packets stay on this machine.
                DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("extradata").Value = "3";
                DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = DirtUdpPort;
                DirtRallyXmlDocumentNodeList[0].Attributes.GetNamedItem("delay").Value = "1";
                DirtRallyConfigXmlDocument.Save(DirtConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"{DirtRallyGame}: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateDirtRallySetup | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateF12014(ref String Message, Boolean Enable)
        {
            // Documents-based path like the other yearly handlers. Each year differs only in its
            // folder name, the XML nodes it edits and the Game entry it records.
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2014\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                // Unlike later years, the native flag for this title is on the motion/udp node
                // rather than on led_display, and no telemetry fields are written.
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                // An empty list returns false with Message unchanged. A missing attribute throws
                // instead and reaches the catch.
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12014 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "0", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "0", "True");
                }
                // One Save covers the single edit. Any exception from Load, a missing attribute or
                // Save goes to the catch, which sets the failure text.
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2014: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2014: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12014 | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateF12015(ref String Message, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2015\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                // From this year on the flag sits on led_display. The 2015 and 2016 handlers
                // change only this flag and no telemetry.
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12015 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "1", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "1", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2015: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2015: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12015 | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateF12016(ref String Message, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2016\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                // Same node and single pass as PrivateF12015. Only the folder name and the 4/2
                // Game entry differ.
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12016 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "2", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "2", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2016: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2016: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12016 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Adds the telemetry pass used from this year on. After the flag is saved, motion/udp is
        /// pointed at the loopback port for this pair, switched opposite to the native flag, and
        /// saved again.
        /// </summary>
        private static Boolean PrivateF12017(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2017\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12017 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "3", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "3", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2017: Config file setup success";

                // Re-queries the same in-memory document, so the second Save also writes the
                // led_display change again.
                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12017Setup | Node List is Empty!"); return false; }
                // The ids from Enable or Disable reach UdpPortDefaultLoad here, so each year can
                // have its own port.
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                // Native on switches the UDP stream off and native off switches it on, as in
                // PrivateDirtRally.
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                // No format attribute is written for this year. The later handlers add one.
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2017: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12017 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same two passes as PrivateF12017, plus a format attribute. A udp node without format
        /// throws after the first Save, so the flag is changed while the method reports failure.
        /// </summary>
        private static Boolean PrivateF12018(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2018\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12018 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "4", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "4", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2018: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12018Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                // format is the only addition over the 2017 handler. It holds the year as text.
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2018";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2018: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12018 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same as PrivateF12018, with its own folder, Game entry 4/5 and format value.
        /// </summary>
        private static Boolean PrivateF12019(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2019\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12019 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "5", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "5", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2019: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12019Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2019";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2019: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12019 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Extends the 2019 handler with a sendRate attribute. Here it is a bare number, while the
        /// later handlers write a value with a unit suffix.
        /// </summary>
        private static Boolean PrivateF12020(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2020\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12020 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "6", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "6", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2020: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12020Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2020";
                // sendRate must already exist on the node, because GetNamedItem does not create
                // attributes. A missing one throws into the catch after the first Save.
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "20";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2020: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12020 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Adds broadcast=false on top of the 2020 fields and writes sendRate in the suffixed form.
        /// </summary>
        private static Boolean PrivateF12021(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 2021\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12021 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "7", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "7", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 2021: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12021Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2021";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                // broadcast must also already exist on the udp node. It is set to false in both
                // directions.
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 2021: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12021 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same as PrivateF12021, with its own folder, Game entry 4/8 and format value.
        /// </summary>
        private static Boolean PrivateF12022(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 22\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12022 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "8", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "8", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 22: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12022Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2022";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 22: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12022 | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateF12023(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            // Second guard: an empty or blank Documents path also switches to the Steam
            // environment path. The ?? above alone reacts only to null.
            F1GameConfig = string.IsNullOrWhiteSpace(F1GameConfig) ? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath : F1GameConfig;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 23\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12023 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "9", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "9", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 23: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12023Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2023";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 23: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12023 | {ex.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same fields as PrivateF12023 and Game entry 4/10, plus a second possible folder checked
        /// before loading.
        /// </summary>
        private static Boolean PrivateF12024(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 24\hardwaresettings\hardware_settings_config.xml";
            String F1BetaConfigPath = F1GameConfig + @"\My Games\F1 24 Beta\hardwaresettings\hardware_settings_config.xml";
            // The beta folder is used only when its file exists and the regular one does not. If
            // both exist, the regular file wins. If neither exists, the regular path is kept and
            // Load throws into the catch.
            if (File.Exists(F1BetaConfigPath) && !File.Exists(F1ConfigPath))
            {
                F1ConfigPath = F1BetaConfigPath;
            }
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12024 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    SetHardwareConfigurationValues("4", "10", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "10", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 24: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12024Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2024";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 24: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12024 | {ex.Message.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Same as PrivateF12024 with its own folders, format value and Game entry 4/11.
        /// </summary>
        private static Boolean PrivateF12025(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            String F1GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String F1ConfigPath = F1GameConfig + @"\My Games\F1 25\hardwaresettings\hardware_settings_config.xml";
            String F1BetaConfigPath = F1GameConfig + @"\My Games\F1 25 Beta\hardwaresettings\hardware_settings_config.xml";
            // Check if the default path exists, if not, switch to Beta path
            if (File.Exists(F1BetaConfigPath) && !File.Exists(F1ConfigPath))
            {
                F1ConfigPath = F1BetaConfigPath;
            }
            try
            {
                XmlDocument F1ConfigXmlDocument = new XmlDocument();
                F1ConfigXmlDocument.Load(F1ConfigPath);
                var F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12025 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                    // Pair 4/11 is the only pair SetHardwareConfigurationValues adds when the
                    // per-user XML lacks it, placing it after the 4/10 element.
                    SetHardwareConfigurationValues("4", "11", "False");
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                    SetHardwareConfigurationValues("4", "11", "True");
                }
                F1ConfigXmlDocument.Save(F1ConfigPath);
                Message = $"F1 25: Config file setup success";

                F1XmlDocumentNodeList = F1ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (F1XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12025Setup | Node List is Empty!"); return false; }
                var F1UdpPort = UdpPort; var F1UdpPortForward = UdpPortForward; PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref F1UdpPort, ref F1UdpPortForward);
                if (Enable)
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                }
                else
                {
                    F1XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                }
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("port").Value = F1UdpPort;
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("format").Value = "2025";
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("sendRate").Value = "60hz";
                // The last edit before the second Save. Its success text was already set after the
                // first Save, so a later exception replaces it with the failure text from the
                // catch.
                F1XmlDocumentNodeList[0].Attributes.GetNamedItem("broadcast").Value = "false";
                F1ConfigXmlDocument.Save(F1ConfigPath);
                return true;
            }
            catch (Exception ex)
            {
                Message = $"F1 25: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateF12025 | {ex.Message.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Same single-pass shape as the first pass of PrivateDirtRally: the enabled attribute
        /// under motion_platform follows Enable, and no telemetry is edited.
        /// </summary>
        private static Boolean PrivateGRID2019(ref String Message, Boolean Enable)
        {
            String Grid2019GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String Grid2019ConfigPath = Grid2019GameConfig + @"\My Games\GRID (2019)\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument Grid2019ConfigXmlDocument = new XmlDocument();
                Grid2019ConfigXmlDocument.Load(Grid2019ConfigPath);
                var Grid2019XmlDocumentNodeList = Grid2019ConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/fanatec");
                // An empty list returns false with Message unchanged and no XML Value recorded,
                // because the record is written inside the branches below.
                if (Grid2019XmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGRID2019 | Node List is Empty!"); return false; }
                if (Enable)
                {
                    Grid2019XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "true";
                    SetHardwareConfigurationValues("14", "0", "False");
                }
                else
                {
                    Grid2019XmlDocumentNodeList[0].Attributes.GetNamedItem("enabled").Value = "false";
                    SetHardwareConfigurationValues("14", "0", "True");
                }
                Grid2019ConfigXmlDocument.Save(Grid2019ConfigPath);
                Message = $"GRID 2019: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"GRID 2019: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateGRID2019 | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateIRacing(ref String Message, Boolean Enable)
        {
            // The heading and option value run opposite again: Enable=true gives a Disable heading
            // and a Checked step.
            var EnableState = Enable ? "Disable" : "Enable";
            var EnableValue = Enable ? "\"Checked\"" : "\"Unchecked\"";
            Message = $"{EnableState} iRacing FanaLab support:" + Environment.NewLine +
                "1. Start the game \"iRacing\"\u200B" + Environment.NewLine +
                "2. Go to \"OPTIONS\"\u200B" + Environment.NewLine +
                "3. Go to \"EXTERNAL DISPLAY\"\u200B" + Environment.NewLine +
                $"4. Set \"Use wheel shift indicator\" to {EnableValue}";
            // The XML Value is the only state this handler changes. It returns false after filling
            // in the steps.
            if (Enable)
            {
                SetHardwareConfigurationValues("5", "0", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("5", "0", "True");
            }
            return false;
        }

        private static Boolean PrivateKartKraft(ref String Message)
        {
            // Used for both directions without an Enable flag. Neither the XML nor any game file
            // changes.
            Message = "KartKraft: No Setup Needed";
            return true;
        }

        private static Boolean PrivateGameGridSetup(ref String Message, Boolean Enable)
        {
            // Sets the led_display flag in one XML file the same way PrivateF12015 does, but
            // records nothing in HardwareConfiguration.xml.
            String GameGridGameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            String GameGridGameConfigPath = GameGridGameConfig + @"\My Games\GRID Autosport\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument GameGridGameConfigXmlDocument = new XmlDocument();
                GameGridGameConfigXmlDocument.Load(GameGridGameConfigPath);
                var GameGridGameXmlDocumentNodeList = GameGridGameConfigXmlDocument.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                // An empty list returns false with Message unchanged. A missing attribute or a
                // load error goes to the catch.
                if (GameGridGameXmlDocumentNodeList.Count <= 0) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGameGridSetup | Node List is Empty!"); return false; }
                if (Enable)
                {
                    GameGridGameXmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "true";
                }
                else
                {
                    GameGridGameXmlDocumentNodeList[0].Attributes.GetNamedItem("fanatecNativeSupport").Value = "false";
                }
                GameGridGameConfigXmlDocument.Save(GameGridGameConfigPath);
                Message = $"Grid Autosport: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"Grid Autosport: Config file setup failed! (XML error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureNativeLed::PrivateGameGridSetup | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateProjectCars(ref String Message, Boolean Enable)
        {
            // Instruction-only, like PrivateAutomobilista2, but this one returns false after
            // storing the XML Value.
            var EnableState = Enable ? "Disable" : "Enable";
            var EnableValue = Enable ? "\"Yes\"" : "\"No\"";
            Message = $"{EnableState} Project CARS FanaLab support:" + Environment.NewLine +
                $"1. Start the game \"Project CARS\"\u200B" + Environment.NewLine +
                $"2. Go to \"Options & Help\"\u200B" + Environment.NewLine +
                $"3. Go to \"Controls\"\u200B" + Environment.NewLine +
                $"4. Go to \"Configuration\"\u200B" + Environment.NewLine +
                $"5. Set \"RPM/Gear Display\" to {EnableValue}";
            if (Enable)
            {
                SetHardwareConfigurationValues("8", "0", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("8", "0", "True");
            }
            return false;
        }

        private static Boolean PrivateProjectCars2(ref String Message, Boolean Enable)
        {
            // Same steps as PrivateProjectCars with a different title and menu name. It also
            // returns false.
            var EnableState = Enable ? "Disable" : "Enable";
            var EnableValue = Enable ? "\"Yes\"" : "\"No\"";
            Message = $"{EnableState} Project CARS 2 FanaLab support:" + Environment.NewLine +
                $"1. Start the game \"Project CARS 2\"\u200B" + Environment.NewLine +
                $"2. Go to \"Options\"\u200B" + Environment.NewLine +
                $"3. Go to \"Controls\"\u200B" + Environment.NewLine +
                $"4. Go to \"Configuration\"\u200B" + Environment.NewLine +
                $"5. Set \"RPM/Gear Display\" to {EnableValue}";
            if (Enable)
            {
                SetHardwareConfigurationValues("8", "1", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("8", "1", "True");
            }
            return false;
        }

        private static Boolean PrivateProjectMotorRacing(ref String Message, Boolean Enable)
        {
            // Fixed text and false in both directions, with nothing recorded.
            Message = "Project Motor Racing: No action possible currently." + Environment.NewLine +
                "We will add telemetry in a later version.";
            return false;
        }

        private static Boolean PrivateRace07(ref String Message)
        {
            // Fixed text and true in both directions, with nothing recorded.
            Message = "Race 07: No Setup needed";
            return true;
        }

        private static Boolean PrivateRaceroomExperience(ref String Message, Boolean Enable)
        {
            String ConfigFilePath = String.Empty;
            // Steps one to seven are shared. The branch below adds two more steps whose wording
            // depends on the direction.
            var EnableState = Enable ? "Disable" : "Enable";
            Message = $"{EnableState} Raceroom Experience FanaLab support:" + Environment.NewLine +
                $"1. Start the game \"RaceRoom Racing Experience\"\u200B" + Environment.NewLine +
                $"2. Go to \"Settings\" (Gear icon)\u200B" + Environment.NewLine +
                $"3. Go to \"Control Settings\"\u200B" + Environment.NewLine +
                $"4. Go to \"Edit Assignments\"\u200B" + Environment.NewLine +
                $"5. Scroll and find section \"Gameplay\"\u200B" + Environment.NewLine +
                $"6. Under \"Gameplay\", map any button or keyboard key for \"Rev LEDs toggle\"\u200B" + Environment.NewLine +
                $"7. Under \"Gameplay\", map any button or keyboard key for \"Fanatec® LED Display\"\u200B" + Environment.NewLine;
            // Enable asks for one press of each mapped key. Disable asks for repeated presses
            // until the game or the wheel display shows the off state, because the step text
            // treats each mapping as a toggle.
            if (Enable)
            {
                Message = Message +
                    $"8. Press the mapped key/button for \"Rev LEDs toggle\"\u200B to enable the wheel Rev LEDs." + Environment.NewLine;
                Message = Message +
                    $"9. Press the mapped key/button for \"Fanatec® LED Display\"\u200B to enable the wheel LED Display." + Environment.NewLine;
                SetHardwareConfigurationValues("10", "0", "False");
            }
            else
            {
                Message = Message +
                    $"8. Press the mapped key/button several time for \"Rev LEDs toggle\"\u200B until \"LEDs used: None.\" is shown in the game." + Environment.NewLine;
                Message = Message +
                    $"9. Press the mapped key/button several time for \"Fanatec® LED Display\"\u200B until \"OFF\" is shown in the wheel LED Display." + Environment.NewLine;
                SetHardwareConfigurationValues("10", "0", "True");
            }
            // Returns true, unlike most other instruction-only handlers. No file is edited.
            return true;
        }

        private static Boolean PrivateRFactor(ref String Message)
        {
            // Fixed text and true in both directions, with nothing recorded.
            Message = "rFactor: No Setup needed";
            return true;
        }

        private static Boolean PrivateRFactor2(String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, Boolean Enable, String controllerFileName)
        {
            String SteamPath = "";
            // Unlike the other Steam handlers, the two manifest failures return false without
            // setting Message, so the text passed in is what comes back.
            if (false == GameSteamFiles.AppManifestFilePathGet(SteamId, ref SteamPath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | GameSteamFiles.AppManifestFilePathGet Failed!"); return false; }

            String GameFolder = "";
            if (false == GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref GameFolder)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | GameSteamFiles.AppManifestFileValueGet Failed!"); return false; }

            // The stored default is read only so it can be compared with and replaced later. The
            // profile actually edited is controllerFileName.
            String defaultProfile = PrivateRFactor2DefaultProfileGet();
            String ControllerProfileName = controllerFileName;
            // A null, empty or blank controllerFileName cancels before any path is built.
            if (string.IsNullOrWhiteSpace(ControllerProfileName)) { Message = "rFactor 2: Setup cancelled"; return false; }

            String Profile = ControllerProfileName;

            // Two files are edited: the named profile under UserData\Controller and a fixed
            // Controller.JSON under UserData\player. The existence check below covers the first
            // one only.
            String ConfigFilePath1 = $"{SteamPath}\\Common\\{GameFolder}\\UserData\\Controller\\{Profile}.JSON";
            String ConfigFilePath2 = $"{SteamPath}\\Common\\{GameFolder}\\UserData\\player\\Controller.JSON";
            if (false == Features.PCUtilDirectoriesAndFiles.FileExists(ConfigFilePath1)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | PCUtilDirectoriesAndFiles.FileExists Failed!"); Message = $"rFactor 2: Controller profile not found"; return false; }

            // The values are JSON literals, false/true and 0/1, and each replacement line ends
            // with a comma. The search text includes the key's quotes.
            String textReplaceOldLine1 = "\"Use Additional Hardware Features\"";
            String textReplaceNewLine1 = "\"Use Additional Hardware Features\":false,";
            String textReplaceOldLine2 = "\"Hardware 3Digit Display\"";
            String textReplaceNewLine2 = "\"Hardware 3Digit Display\":0,";
            if (Enable)
            {
                textReplaceNewLine1 = "\"Use Additional Hardware Features\":true,";
                textReplaceNewLine2 = "\"Hardware 3Digit Display\":1,";
            }

            // Both files are edited before the result is checked, so a failure in one does not
            // stop the edit of the other. Either failure gives the same message.
            var leresult1a = Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath1, textReplaceOldLine1, textReplaceNewLine1);
            var leresult1b = Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath2, textReplaceOldLine1, textReplaceNewLine1);
            if (false == leresult1a || false == leresult1b) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent \"Use Additional Hardware Features\" Failed!"); Message = $"rFactor 2: Controller profile edit failed"; return false; }

            var leresult2a = Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath1, textReplaceOldLine2, textReplaceNewLine2);
            var leresult2b = Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath2, textReplaceOldLine2, textReplaceNewLine2);
            if (false == leresult2a || false == leresult2b) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent \"Hardware 3Digit Display\" Failed!"); Message = $"rFactor 2: Controller profile edit failed"; return false; }

            // Saves controllerFileName as the default when it differs from the stored name. This
            // handler records no XML Value.
            PrivateRFactor2DefaultProfileSet(defaultProfile, ControllerProfileName);

            Message = "rFactor 2: Controller profile edit success." + Environment.NewLine +
                "Please restart rFactor 2 for the changes to take effect.";
            return true;
        }

        private static Boolean PrivateLMU(String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, Boolean Enable)
        {
            String SteamPath = "";
            if (false == GameSteamFiles.AppManifestFilePathGet(SteamId, ref SteamPath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateLMU | GameSteamFiles.AppManifestFilePathGet Failed!"); Message = "Le Mans Ultimate: Manifest file not found"; return false; }

            String GameFolder = "";
            if (false == GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref GameFolder)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateRFactor2 | GameSteamFiles.AppManifestFileValueGet Failed!"); Message = "Le Mans Ultimate: installdir not found"; return false; }

            // The profile name is fixed, so no registry default is read here.
            String Profile = "direct input";

            String ConfigFilePath = $"{SteamPath}\\Common\\{GameFolder}\\UserData\\Player\\{Profile}.JSON";
            if (false == Features.PCUtilDirectoriesAndFiles.FileExists(ConfigFilePath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateLMU | PCUtilDirectoriesAndFiles.FileExists Failed!"); Message = $"Le Mans Ultimate: Controller profile not found"; return false; }

            // Replacement lines start with eight spaces of indentation. The display line ends with
            // a comma and the use leds line does not.
            String textReplaceOldLine2 = "\"Hardware 3Digit Display\"";
            String textReplaceNewLine2 = "        \"Hardware 3Digit Display\":0,";
            String textReplaceOldLine1 = "\"use leds\"";
            String textReplaceNewLine1 = "        \"use leds\":false";
            if (Enable)
            {
                textReplaceNewLine2 = "        \"Hardware 3Digit Display\":1,";
                textReplaceNewLine1 = "        \"use leds\":true";
                // The XML Value is recorded before either edit. It changes even when an edit then
                // fails.
                SetHardwareConfigurationValues("11", "2", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("11", "2", "True");
            }
            // The display line is edited first, then use leds. If the second edit fails, the first
            // stays in the file.
            if (false == Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath, textReplaceOldLine2, textReplaceNewLine2)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateLMU | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent \"Hardware 3Digit Display\" Failed!"); Message = $"Le Mans Ultimate: Controller profile edit failed"; return false; }
            if (false == Features.PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent(ConfigFilePath, textReplaceOldLine1, textReplaceNewLine1)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureNativeLed::PrivateLMU | PCUtilDirectoriesAndFiles.ReplaceLineFromFileContent \"use leds\" Failed!"); Message = $"Le Mans Ultimate: Controller profile edit failed"; return false; }

            Message = "Le Mans Ultimate: Controller profile edit success.";
            return true;
        }

        /// <summary>
        /// Returns the stored default profile name, or empty when the read fails or the stored name
        /// equals one fixed profile name in any letter case. Unlike the other getters it writes
        /// nothing back.
        /// </summary>
        public static String PrivateRFactor2DefaultProfileGet()
        {
            String value = string.Empty;

            if (false == Features.PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultProfileRFactor2", ref value)) { value = string.Empty; }
            else if (string.Equals(value, "ClubSport Wheel", StringComparison.OrdinalIgnoreCase)) { value = string.Empty; }

            return value;
        }

        private static void PrivateRFactor2DefaultProfileSet(String OldProfile, String NewProfile)
        {
            // Ordinal comparison, so names that differ only in case are written.
            if (false == string.Equals(OldProfile, NewProfile))
            {
                Features.PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultProfileRFactor2", NewProfile);
            }
        }

        /// <summary>
        /// Same pattern as PrivateAutomobilistaDefaultPresetGet: a failed read stores and returns a
        /// fixed name, so later reads succeed.
        /// </summary>
        private static String PrivateLMUDefaultProfileGet()
        {
            String value = string.Empty;
            if (false == Features.PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultProfileLMU", ref value))
            {
                value = "ClubSport Wheel";
                Features.PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultProfileLMU", value);
            }

            return value;
        }

        private static void PrivateLMUDefaultProfileSet(String OldProfile, String NewProfile)
        {
            // Writes only when the names differ under ordinal comparison.
            if (false == string.Equals(OldProfile, NewProfile))
            {
                Features.PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DefaultProfileLMU", NewProfile);
            }
        }

        private static Boolean PrivateWRCGenerations(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            // The XML Value and the success Message are set before the file is read. On failure
            // the catch replaces Message, but the XML Value stays.
            if (Enable)
            {
                SetHardwareConfigurationValues("15", "0", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("15", "0", "True");
            }
            Message = $"WRC Generations: Config file setup success";

            String Grid2019GameConfig = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            // The settings file sits directly in the WRCG folder under My Games, not in a
            // hardwaresettings subfolder.
            String WrcGameConfigPath = Grid2019GameConfig + @"\My Games\WRCG" + @"\\UserSettings.cfg";

            String GameName = "WRC Generations";
            try
            {
                // The whole file is read into memory and the reader is closed before anything is
                // written back to the same path.
                StreamReader reader = new StreamReader(WrcGameConfigPath);
                var text = reader.ReadToEnd();
                reader.Close();

                List<String> Lines = new List<string>();
                List<string> newLines = new List<string>();

                // Split on line feeds only. Split always returns at least one element, so
                // Aggregate below always has something to fold, even for an empty file.
                var inputAsList = text.Split('\n').ToList();

                // These locals have the same names as the class fields and hide them.
                // UdpPortDefaultLoad may replace both for this pair.
                String UdpPort = "20888"; String UdpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                // Each replacement is a complete statement line. Only the port changes from one
                // pair to another.
                var TelemetryRate = @"WRC.Telemetry.TelemetryRate = 60;";
                var TelemetryAddress = @"WRC.Telemetry.TelemetryAdress = ""127.0.1.1"";";
                var EnableTelemetryOn = @"WRC.Telemetry.EnableTelemetry = true;";
                var EnableTelemetryOff = @"WRC.Telemetry.EnableTelemetry = false;";
                var TelemetryPort = @"WRC.Telemetry.TelemetryPort = " + UdpPort + ";";


                // Each line is tested against the keys in order, and the first key it contains
                // decides its replacement. A line with none of the keys is copied unchanged. Keys
                // missing from the file are not added.
                foreach (string str in inputAsList)
                {
                    if (str.Contains("WRC.Telemetry.TelemetryRate"))
                    {
                        newLines.Add(TelemetryRate);
                    }
                    else if (str.Contains("WRC.Telemetry.TelemetryAdress"))
                    {
                        newLines.Add(TelemetryAddress);
                    }
                    else if (str.Contains("WRC.Telemetry.EnableTelemetry"))
                    {
                        // EnableTelemetry is set opposite to Enable, matching the UDP handling in
                        // the XML handlers.
                        if (!Enable)
                        {
                            newLines.Add(EnableTelemetryOn);
                        }
                        else
                        {
                            newLines.Add(EnableTelemetryOff);
                        }
                    }
                    else if (str.Contains("WRC.Telemetry.TelemetryPort"))
                    {
                        newLines.Add(TelemetryPort);
                    }
                    else
                    {
                        newLines.Add(str);
                    }
                }

                // Example: the lines a, b and c fold to a\nb\nc. No line feed is added after the
                // last element.
                String FinalString = newLines.Aggregate((a, b) => a + "\n" + b);

                // StreamWriter without append truncates the file and writes it again in full.
                StreamWriter writer = new StreamWriter(WrcGameConfigPath);

                writer.Write(FinalString);
                writer.Close();

                Message = $"WRC Generations: Config file setup success";
                return true;
            }
            catch (Exception ex)
            {
                Message = $"{GameName}: Config file setup failed! (CFG error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateWRCGenerationsSetup | {ex.Message.ToString()}");
                return false;
            }
        }

        private static Boolean PrivateWRC23(ref String Message, int MajorId, int MinorId, Boolean Enable)
        {
            // The XML Value and the success Message are set first. A missing or malformed
            // Config.json replaces Message with a failure text and returns false.
            if (Enable)
            {
                SetHardwareConfigurationValues("16", "0", "False");
            }
            if (!Enable)
            {
                SetHardwareConfigurationValues("16", "0", "True");
            }
            Message = $"EA WRC: Config file setup success";

            String Game = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            // Config.json holds the game's list of UDP packets. It is read, changed and written
            // back whole.
            String Path = Game + @"\My Games\WRC\telemetry\Config.json";

            Boolean FanaLabPresent = false;

            // These locals hide the class fields. UdpPort keeps its literal value unless the add
            // branch below calls UdpPortDefaultLoad.
            String UdpPort = "20888"; String UdpPortForward = "20889";

            Root root = new Root();

            // Copy FanaLab packet structure
            String StructureSourcePath = LogHelper.DIR.INSTALLATIONXMLFOLDER + @"\wrc_fanalab.json";
            String StructureTargetPath = Game + @"\My Games\WRC\telemetry\udp\wrc_fanalab.json";
            // The packet structure file is copied into the udp subfolder with overwrite, in both
            // directions, before Config.json is read.
            LogHelper.PCUtilDirectoriesAndFiles.Copy(StructureSourcePath, StructureTargetPath, true);

            // Read file
            try
            {
                using (StreamReader file = System.IO.File.OpenText(Path))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // Deserialized into Root, whose udp.packets list holds the entries that the loops
                    // below read and change.
                    root = (Root)serializer.Deserialize(file, typeof(Root));
                }
                if (root?.udp?.packets == null) { throw new JsonSerializationException("Config.json has no udp packet list"); }
            }
            catch (Exception ex)
            {
                Message = $"EA WRC: Config file setup failed! (JSON error: {ex.Message.ToString()})";
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureNativeLed::PrivateWRC23 | {ex.Message.ToString()}");
                return false;
            }

            // Check if FanaLab Packet is present
            foreach (Packet packet in root.udp.packets)
            {
                // Any packet whose structure name contains the suffix counts. One match is enough,
                // and the loop does not stop early.
                if (packet.structure.Contains("_fanalab"))
                {
                    FanaLabPresent = true;
                }
            }

            // Add FanaLab Packet if not present
            if (FanaLabPresent == false)
            {
                // Only this path asks UdpPortDefaultLoad for the pair's port. When a matching
                // packet already exists, the port used below is the literal set above.
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPort, ref UdpPortForward);

                Packet addFanaLabPacket = new Packet();
                addFanaLabPacket.structure = "wrc_fanalab";
                addFanaLabPacket.packet = "session_update";
                addFanaLabPacket.ip = "127.0.0.1";
                // Convert.ToInt32 throws FormatException if the port text is not a whole number.
                addFanaLabPacket.port = Convert.ToInt32(UdpPort);
                addFanaLabPacket.frequencyHz = -1;

                // The new packet's bEnabled follows Enable, but the loop below sets every matching
                // packet to !Enable. With Enable=true the added packet therefore ends up false.
                if (Enable)
                {
                    addFanaLabPacket.bEnabled = true;
                }
                else
                {
                    addFanaLabPacket.bEnabled = false;
                }

                root.udp.packets.Add(addFanaLabPacket);
            }

            // Change settings
            foreach (Packet packet in root.udp.packets)
            {
                // Check packets
                if (packet.structure.Contains("_fanalab") && packet.port != Convert.ToInt32(UdpPort))
                {
                    packet.port = Convert.ToInt32(UdpPort);
                }
                if (packet.structure.Contains("_fanalab") && packet.bEnabled != !Enable)
                {
                    packet.bEnabled = !Enable;
                }
            }

            // Write file
            using (StreamWriter file = System.IO.File.CreateText(Path))
            {
                JsonSerializer serializer = new JsonSerializer();
                // CreateText truncates the file, and the serializer's default settings decide the
                // layout, so the original indentation is not kept.
                serializer.Serialize(file, root);
            }

            return true;
        }

        private static Boolean PrivateForzaMotorsport(ref String Message)
        {
            Message = "Forza Motorsport: No Setup Needed";
            return true;
        }

        private static Boolean PrivateBeamNg(String SteamId, PCGameSteamFiles GameSteamFiles, ref String Message, Boolean Enable)
        {
            String SteamPath = "";
            // The Steam lookups must succeed even though the folders below come from local
            // application data rather than from the install folder.
            if (false == GameSteamFiles.AppManifestFilePathGet(SteamId, ref SteamPath)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateBeamNgSetup | GameSteamFiles.AppManifestFilePathGet Failed!"); Message = "BeamNg: Manifest file not found"; return false; }

            String GameFolder = "";
            if (false == GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref GameFolder)) { LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateBeamNgSetup | GameSteamFiles.AppManifestFileValueGet Failed!"); Message = "BeamNg: installdir not found"; return false; }

            // All three folders are under the user's local application data folder.
            string userFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string modsDir = Path.Combine(userFolderPath, "BeamNG\\BeamNG.drive\\current\\mods");
            string modsFanatecDir = Path.Combine(userFolderPath, "BeamNG\\BeamNG.drive\\current\\mods\\unpacked\\fanatectelemetry\\lua\\vehicle\\protocols");
            string settingsDir = Path.Combine(userFolderPath, "BeamNG\\BeamNG.drive\\current\\settings");

            // The direction is inverted: Disable (native off) installs the telemetry script and
            // settings, and Enable removes them.
            if (!Enable)
            {
                if (!Directory.Exists(modsFanatecDir))
                {
                    // CreateDirectory also creates every missing parent, so the whole unpacked
                    // tree is built in one call.
                    Directory.CreateDirectory(modsFanatecDir);
                }
                // A relative path, resolved against the process's current directory.
                var sourceFile = @"plugin\fanatectelemetry.lua";
                var targetFile = Path.Combine(modsFanatecDir, "fanatectelemetry.lua");
                try
                {
                    File.Copy(sourceFile, targetFile, true); // Overwrite if the file exists.
                }
                catch (Exception ex)
                {
                    Message = $"BeanNg: Fanatec Telemetry mod copy failed! ({ex.Message.ToString()})";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateBeamNgSetup | {ex.Message.ToString()}");
                    return false;
                }

                // settings.json must already exist. A missing file throws inside the try and
                // returns false after the script has been copied.
                var settingsFile = settingsDir+"\\settings.json";
                try
                {
                    // Newtonsoft returns a JObject for an object document. Iterating it gives
                    // properties whose Name is compared below.
                    dynamic json = JsonConvert.DeserializeObject(File.ReadAllText(settingsFile));
                    var protocols_fanatectelemetry_maxUpdateRate = false;
                    var protocols_motionSim_enabled = false;
                    var protocols_motionSim_port = false;
                    var protocols_fanatectelemetry_port = false;
                    // The four flags record which keys already exist. Existing values are kept for
                    // the two telemetry keys, while the two motionSim keys are always set.
                    foreach (var prop in json)
                    {
                        if (prop.Name == "protocols_fanatectelemetry_maxUpdateRate")
                        {
                            protocols_fanatectelemetry_maxUpdateRate = true; ;
                        }
                        if (prop.Name == "protocols_fanatectelemetry_port")
                        {
                            protocols_fanatectelemetry_port = true;
                        }
                        if (prop.Name == "protocols_motionSim_enabled")
                        {
                            protocols_motionSim_enabled = true;
                        }
                        if (prop.Name == "protocols_motionSim_port")
                        {
                            protocols_motionSim_port = true;
                        }
                    }

                    if (!protocols_fanatectelemetry_maxUpdateRate)
                    {
                        // Values are stored as JSON strings, for example "100" rather than the
                        // number 100.
                        json.Add("protocols_fanatectelemetry_maxUpdateRate", "100");
                    }

                    if (!protocols_fanatectelemetry_port)
                    {
                        json.Add("protocols_fanatectelemetry_port", "4444");
                    }

                    if (!protocols_motionSim_enabled)
                    {
                        json.Add("protocols_motionSim_enabled", "true");
                    }
                    else
                    {
                        json["protocols_motionSim_enabled"] = "true";
                    }

                    if (!protocols_motionSim_port)
                    {
                        json.Add("protocols_motionSim_port", "4444");
                    }
                    else
                    {
                        json["protocols_motionSim_port"] = "4444";
                    }

                    // Indented output, written over the whole settings file.
                    string output = JsonConvert.SerializeObject(json, Newtonsoft.Json.Formatting.Indented);
                    System.IO.File.WriteAllText(settingsFile, output);
                    Message = $"Enable BeamNG.drive telemetry:" + System.Environment.NewLine + "Settings file setup success. Fanatec App support enabled\u200B\u200B";
                    return true;
                }
                catch (Exception ex)
                {
                    Message = $"BeanNg: Settings file setup failed! (XML error: {ex.Message.ToString()})";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateBeamNg | {ex.Message.ToString()}");
                    return false;
                }
            }
            else
            {
                // If the mods folder is missing there is nothing to remove. True is returned with
                // Message unchanged and settings.json untouched.
                if (!Directory.Exists(modsDir))
                {
                    return true;
                }
                var targetFile = Path.Combine(modsFanatecDir, "fanatectelemetry.lua");
                try
                {
                    // The file is deleted only when it exists, so a repeated enable, or one where
                    // the mod folder was never created, passes this step.
                    if (File.Exists(targetFile))
                        File.Delete(targetFile);
                }
                catch (Exception ex)
                {
                    Message = $"BeanNg: Fanatec Telemetry mod delete failed! ({ex.Message.ToString()})";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateBeamNgSetup | {ex.Message.ToString()}");
                    return false;
                }
                var settingsFile = settingsDir + "\\settings.json";
                try
                {
                    dynamic json = JsonConvert.DeserializeObject(File.ReadAllText(settingsFile));
                    var protocols_fanatectelemetry_maxUpdateRate = false;
                    var protocols_fanatectelemetry_port = false;
                    foreach (var prop in json)
                    {
                        if (prop.Name == "protocols_fanatectelemetry_maxUpdateRate")
                        {
                            protocols_fanatectelemetry_maxUpdateRate = true; ;
                        }
                        if (prop.Name == "protocols_fanatectelemetry_port")
                        {
                            protocols_fanatectelemetry_port = true;
                        }

                    }
                    // Only the two telemetry keys are removed. The motionSim keys written on the
                    // other path stay in the file.
                    if(protocols_fanatectelemetry_maxUpdateRate)
                    {
                        json.Remove("protocols_fanatectelemetry_maxUpdateRate");
                    }
                    if(protocols_fanatectelemetry_port)
                    {
                        json.Remove("protocols_fanatectelemetry_port");
                    }

                    string output = JsonConvert.SerializeObject(json, Newtonsoft.Json.Formatting.Indented);
                    System.IO.File.WriteAllText(settingsFile, output);
                    Message = $"Disable BeamNG.drive telemetry:" + System.Environment.NewLine + "Settings file setup success. Fanatec App support disabled\u200B";
                    return true;
                }
                catch (Exception ex)
                {
                    Message = $"BeanNg: Settings file setup failed! (XML error: {ex.Message.ToString()})";
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCGameFeatureTelemetry::PrivateBeamNg | {ex.Message.ToString()}");
                    return false;
                }
            }
        }

        private static Boolean PrivateRennsport(ref String Message)
        {
            // Fixed text and true in both directions, with nothing recorded.
            Message = "Rennsport: No Setup Needed";
            return true;
        }

    }
}
