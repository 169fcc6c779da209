/*
 * Turns on telemetry output for a set of racing titles, each picked by a MajorId/MinorId pair.
 * Enable is the entry point: it walks an if/else chain over the pair and hands off to one setup
 * routine. That routine does one of four things: rewrites the game's own settings file (XML, a
 * line-based cfg, or JSON) to send UDP to a loopback address, copies a bundled plugin or mod file
 * into the game's folders, fills Message with manual in-game steps, or simply reports success. The
 * file edits take their UDP port from UdpPortDefaultLoad, which reads per-pair registry values
 * written by PrivateUdpPortSave and PrivateudpPortForwardSave and falls back to 20888 and 20889.
 * StatusGet is the read side for Major 4, Minor 3 to 11, parsing the same hardware settings XML to
 * report the UDP and led_display flags.
 */
using LogHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using System.Linq;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Holds no instance state; apart from _selectedUdpPort, every routine works only from its
    /// arguments, the registry and files on disk, so calls for different pairs do not affect each
    /// other.
    /// </summary>
    public static class PCGameFeatureTelemetry
    {
        /// <summary>
        /// Enable overwrites this with its udpPort argument on every call, before dispatching. None
        /// of the setup routines in this class read it; they load ports through UdpPortDefaultLoad,
        /// so changing this field alone does not change the port written into any game config.
        /// </summary>
        public static int _selectedUdpPort = 20888;  // Default value 
        /// <summary>
        /// Dispatches on the exact pair and returns the result of the first matching branch. A pair
        /// with no branch, such as 3/0, 7/0 or 4/12, falls through to the final return true with
        /// Message untouched, so a true result does not prove that any setup ran. udpPortForward is
        /// accepted but not passed on, and SteamId and GameSteamFiles reach only the routines that
        /// must locate an install folder.
        /// </summary>
        public static bool Enable(int MajorId, int MinorId, string SteamId, PCGameSteamFiles GameSteamFiles,int udpPort, int udpPortForward, ref string Message)
        {
            // Stored before logging and dispatch, so the field reflects the latest request even
            // when the pair turns out to be unknown.
            _selectedUdpPort = udpPort;

            // Logs the raw ids before any routine runs, so an unknown pair still leaves a trace
            // line showing what was asked for.
            LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "PCGameFeatureTelemetry::Setup | " + MajorId.ToString() + " " + MinorId.ToString());

            if ((0 == MajorId) && (0 == MinorId)) // ASSETTO CORSA
            {
                // Major 0 with Minor 0 to 3 all reach routines that only set a fixed message and
                // return true.
                return PrivateAssettoCorsaSetup(ref Message);
            }
            else if ((0 == MajorId) && (1 == MinorId)) // ASSETTO CORSA COMPETIZONE
            {
                return (PrivateAssettoCorsaCompetizioneSetup(ref Message));
            }
            else if ((0 == MajorId) && (2 == MinorId)) // ASSETTO CORSA Evo
            {
                return (PrivateAssettoCorsaEvoSetup(ref Message));
            }
            else if ((0 == MajorId) && (3 == MinorId))  // ASSETTO CORSA RALLY == 3
            {
                return (PrivateAssettoCorsaRallySetup(ref Message));
            }
            else if ((1 == MajorId) && (0 == MinorId))  // AUTOMOBILISTA == 1 / AUTOMOBILISTA 1
            {
                // These routines call methods on GameSteamFiles outside any try block, so a null
                // GameSteamFiles makes Enable throw NullReferenceException to its caller instead
                // of returning false.
                return (PrivateAutomobilistaSetup(SteamId, GameSteamFiles, ref Message));
            }
            else if ((1 == MajorId) && (1 == MinorId))  // AUTOMOBILISTA 2 == 1 / AUTOMOBILISTA == 2
            {
                return (PrivateAutomobilista2Setup(SteamId, GameSteamFiles, ref Message));
            }
            else if ((2 == MajorId) && (0 == MinorId))  // DIRT RALLY = 2
            {
                // Both Major 2 ids reach the three-argument PrivateDirtRallySetup, which returns
                // true and leaves Message as passed. The folder choice by MinorId and the XML edit
                // live in the four-argument overload, which this call does not reach.
                return (PrivateDirtRallySetup(ref Message, MajorId, MinorId));
            }
            else if ((2 == MajorId) && (1 == MinorId))  // DIRT RALLY 2.0 = 2
            {
                
                return (PrivateDirtRallySetup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (0 == MinorId))  // F1 (2014)
            {
                // Minor 0 to 2 reach routines that edit the XML directly. Minor 3 to 11 reach
                // three-argument overloads that return true without touching disk, while the
                // editing code sits in the four-argument overloads that take enable.
                return (PrivateF12014Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (1 == MinorId))  // F1 (2015)
            {
                return (PrivateF12015Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (2 == MinorId))  // F1 (2016)
            {
                return (PrivateF12016Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (3 == MinorId))  // F1 (2017)
            {
                return (PrivateF12017Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (4 == MinorId))  // F1 (2018)
            {
                return (PrivateF12018Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (5 == MinorId))  // F1 (2019)
            {
                return (PrivateF12019Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (6 == MinorId))  // F1 (2020)
            {
                return (PrivateF12020Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (7 == MinorId))  // F1 (2021)
            {
                return (PrivateF12021Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (8 == MinorId))  // F1 22
            {
                return (PrivateF12022Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (9 == MinorId))  // F1 23
            {
                return (PrivateF12023Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (10 == MinorId))  // F1 24
            {
                return (PrivateF12024Setup(ref Message, MajorId, MinorId));
            }
            else if ((4 == MajorId) && (11 == MinorId))  // F1 25
            {
                return (PrivateF12025Setup(ref Message, MajorId, MinorId));
            }
            else if ((5 == MajorId) && (0 == MinorId))  // IRACING
            {
                // Major 5 and 9, 10 need no file change; their routines only set a message and
                // report success.
                return (PrivateIRacingSetup(ref Message));
            }
            else if ((6 == MajorId) && (0 == MinorId))  // KARTKRAFT
            {
                // Major 6 and the Major 8 Minor 0 and 1 routines return false with manual steps in
                // Message rather than editing anything.
                return (PrivateKartKraftSetup(ref Message));
            }
            else if ((8 == MajorId) && (0 == MinorId))  // PROJECT CARS
            {
                return (PrivateProjectCarsSetup(ref Message));
            }
            else if ((8 == MajorId) && (1 == MinorId))  // PROJECT CARS 2
            {
                return (PrivateProjectCars2Setup(ref Message));
            }
            else if ((8 == MajorId) && (2 == MinorId))  // PROJECT MOTOR RACING
            {
                return (PrivateProjectMotorRacingSetup(ref Message));
            }
            else if ((9 == MajorId) && (0 == MinorId))  // RACE 07
            {
                return (PrivateRace07Setup(ref Message));
            }
            else if ((10 == MajorId) && (0 == MinorId))  // RACEROOM EXPERIENCE
            {
                return (PrivateRaceroomExperienceSetup(ref Message));
            }
            else if ((11 == MajorId) && (0 == MinorId))  // RFACTOR
            {
                // All three Major 11 ids copy a plugin DLL into a folder derived from the app
                // manifest; only Minor 1 and 2 create the plugins folder first.
                return (PrivateRFactorSetup(SteamId, GameSteamFiles, ref Message));
            }
            else if ((11 == MajorId) && (1 == MinorId))  // RFACTOR 2
            {
                return (PrivateRFactor2Setup(SteamId, GameSteamFiles, ref Message));
            }
            else if ((11 == MajorId) && (2 == MinorId))  // Le Mans Ultimate
            {
                return (PrivateLMUSetup(SteamId, GameSteamFiles, ref Message));
            }
            else if ((14 == MajorId) && (0 == MinorId))  // Grid 2019
            {
                // Major 14 edits its XML directly; Major 15 and 16 reach short overloads that
                // return true, while their file-editing overloads take an extra enable argument.
                return (PrivateGRID2019Setup(ref Message, MajorId, MinorId));
            }
            else if ((15 == MajorId) && (0 == MinorId))  // WRC Generations
            {
                return (PrivateWRCGenerationsSetup(ref Message, MajorId, MinorId));
            }
            else if ((16 == MajorId) && (0 == MinorId))  // WRC23
            {
                return (PrivateWRC23Setup(ref Message, MajorId, MinorId));
            }
            else if ((17 == MajorId) && (0 == MinorId))  // Forza Mortorsport
            {
                // This routine returns false with manual steps, and the IP and port it asks for
                // are fixed in the text rather than taken from the registry.
                return (PrivateForzaMotorsportSetup(ref Message, MajorId, MinorId));
            }
            else if ((18 == MajorId) && (0 == MinorId))  // rennsport
            {
                return (PrivateRennsportSetup(ref Message, MajorId, MinorId));
            }
            else if ((19 == MajorId) && (0 == MinorId))  // BeamNg
            {
                // The only branch that passes the manifest helpers and both ids together; the ids
                // are not used for a port because this routine copies a mod file rather than
                // writing a port.
                return (PrivateBeamNgSetup(SteamId, GameSteamFiles, ref Message, MajorId, MinorId));
            }

            // Reached only when no branch matched.
            return true;
        }

        /// <summary>
        /// Returns true only when PrivateF1TelemetryStatusGet succeeds for Major 4 with Minor 3 to
        /// 11. Every other pair, including Major 4 Minor 0 to 2, returns false and leaves both ref
        /// flags as the caller set them. Each supported pair maps to a fixed file named
        /// hardware_settings_config.xml under My Games\&lt;game folder&gt;\hardwaresettings in the
        /// user's Documents folder.
        /// </summary>
        public static bool StatusGet(int MajorId, int MinorId, ref bool IsGameTelemetryEnabled, ref bool IsJalnerioNativeSupportEnabled)
        {
            // The ?? fallback applies only when GetFolderPath yields null. If the fallback is null
            // too, concatenating null gives an empty prefix, so the path starts with the backslash
            // and is resolved relative to the current drive.
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            // These explicit false branches give the same result as the final else; they list
            // pairs that have no status check.
            if ((MajorId == 0) && (MinorId == 0))  // ASSETTO CORSA
                return (false);
            else if ((MajorId == 0) && (MinorId == 1))  // ASSETTO CORSA COMPETIZONE
                return (false);
            else if ((MajorId == 0) && (MinorId == 2))  // ASSETTO CORSA Evo
                return (false);
            else if ((MajorId == 0) && (MinorId == 3))  // ASSETTO CORSA RALLY
                return (false);
            else if ((MajorId == 1) && (MinorId == 0))  // AUTOMOBILISTA
                return (false);
            else if ((MajorId == 1) && (MinorId == 1))  // AUTOMOBILISTA2
                return (false);
            else if ((MajorId == 2) && (MinorId == 0))  // DIRT RALLY
                return (false);
            else if ((MajorId == 2) && (MinorId == 1))  // DIRT RALLY 2.0
                return (false);
            else if ((4 == MajorId) && (3 == MinorId))  // F1 (2017)
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 2017\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (4 == MinorId))  // F1 (2018)
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 2018\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (5 == MinorId))  // F1 (2019)
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 2019\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (6 == MinorId))  // F1 (2020)
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 2020\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (7 == MinorId))  // F1 (2021)
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 2021\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (8 == MinorId))  // F1 22
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 22\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (9 == MinorId))  // F1 23
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 23\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (10 == MinorId))  // F1 24
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 24\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else if ((4 == MajorId) && (11 == MinorId))  // F1 25
                return (PrivateF1TelemetryStatusGet(MyDocumentsPath + "\\My Games\\F1 25\\hardwaresettings\\hardware_settings_config.xml", ref IsGameTelemetryEnabled, ref IsJalnerioNativeSupportEnabled));
            else
                return (false);
        }

        /// <summary>
        /// Nothing on disk is read or changed; the routine just sets a fixed message and reports
        /// success.
        /// </summary>
        private static bool PrivateAssettoCorsaSetup(ref string Message)
        {
            Message = "Assetto Corsa: No Setup needed";
            return (true);
        }

        private static bool PrivateAssettoCorsaCompetizioneSetup(ref string Message)
        {
            Message = "Assetto Corsa Competizione: No Setup needed";
            return (true);
        }

        private static bool PrivateAssettoCorsaEvoSetup(ref string Message)
        {
            Message = "Assetto Corsa Evo: No Setup needed";
            return (true);
        }

        private static bool PrivateAssettoCorsaRallySetup(ref string Message)
        {
            Message = "Assetto Corsa Rally: No Setup needed";
            return (true);
        }


        /// <summary>
        /// Copies the bundled plugin DLL into the game's plugins folder. The destination comes from
        /// two manifest lookups, and each lookup failure stops early with its own Message and log
        /// line before any copy is tried.
        /// </summary>
        private static bool PrivateAutomobilistaSetup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message)
        {
            string appmanifestfilepath = "";
            // The manifest path is the root that \common\<installdir> hangs off. For example, a
            // root of D:\Lib and an installdir of GameX give a destination of
            // D:\Lib\common\GameX\plugins\PodiumrFactorPlugin.dll.
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref appmanifestfilepath))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateAutomobilistaSetup | GameSteamFiles.AppManifestFilePathGet Failed!");
                Message = "Automobilista: Manifest file not found";
                return false;
            }

            string sinstalldir = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref sinstalldir))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateAutomobilistaSetup | GameSteamFiles.AppManifestFileValueGet Failed!");
                Message = "Automobilista: installdir not found";
                return false;
            }

            // This relative source path is resolved against the process's current directory, not
            // the executable's folder. If the service is started from another working directory,
            // the file is not found and the copy fails into the catch.
            string filepath1 = "plugin\\PodiumrFactorPlugin.dll";
            string filepath2 = appmanifestfilepath + @"\common\" + sinstalldir + @"\plugins\PodiumrFactorPlugin.dll";

            try
            {
                // Overwrite is true, so an existing plugin is replaced. The copy throws if the
                // plugins folder does not exist or the target DLL is locked. Unlike
                // PrivateRFactor2Setup, no folder is created first, so a missing plugins folder
                // surfaces here as a failed copy.
                System.IO.File.Copy(filepath1, filepath2, true);
                Message = "Automobilista: Plugin copy success";
            }
            catch (Exception ex)
            {
                Message = "Automobilista: Plugin copy failed! Please make sure that the game is not running";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateAutomobilistaSetup | " + ex.Message.ToString());
                return false;
            }

            return (true);
        }

        private static bool PrivateAutomobilista2Setup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message)
        {
            Message = "Enable Automobilista 2 telemetry:" + Environment.NewLine +
             "1. Start the game \"Automobilista 2\"\u200B" + Environment.NewLine +
             "2. Go to \"Options\"\u200B" + Environment.NewLine +
             "3. Go to \"System\"\u200B" + Environment.NewLine +
             "4. Set \"SHARED MEMORY\" to \"Project CARS 2\"\u200B";
            return (false);
        }

        /// <summary>
        /// Called by Enable for both Major 2 ids. It returns true and leaves Message exactly as the
        /// caller passed it.
        /// </summary>
        private static bool PrivateDirtRallySetup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        private static bool PrivateDirtRallySetup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string gamefolder = @"My Games\Dirt Rally\hardwaresettings";
            string GameNameShort = "Dirt Rally";
            // Only the value 1 switches folders; MinorId 0, or any unexpected value, keeps the
            // first folder.
            if (1 == MinorId)
            {
                gamefolder = @"My Games\DiRT Rally 2.0\hardwaresettings";
                GameNameShort = "Dirt Rally 2.0";
            }

            string path = MyDocumentsPath + @"\" + gamefolder + @"\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                // Load throws for a missing file or malformed XML. Both cases land in the catch
                // and are turned into the failure Message.
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/udp");
                // If the node is absent, the routine returns false without setting Message, so the
                // caller sees whatever Message held before the call.
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateDirtRallySetup | Node List is Empty!");
                    return (false);
                }
                // These literals are always overwritten, because UdpPortDefaultLoad assigns both
                // refs on every path; they only mirror its fallback values.
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                // GetNamedItem returns null when an attribute is absent, so a file missing any of
                // these five attributes throws NullReferenceException and is reported through the
                // catch. Nothing is written before Save, so a failure part way through leaves the
                // file on disk unchanged.
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("extradata").Value = "3";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                nodes[0].Attributes.GetNamedItem("delay").Value = "1";
                // Save rewrites the whole document in place through XmlDocument's own formatting,
                // so original whitespace and the attribute layout may change even where values do
                // not.
                doc.Save(path);
                Message = GameNameShort + ": Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = GameNameShort + ": Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateDirtRallySetup | " + ex.Message.ToString());
                return (false);
            }
        }


        /// <summary>
        /// Enable routes Major 15 here; this overload returns true and leaves Message as passed,
        /// without touching UserSettings.cfg.
        /// </summary>
        private static bool PrivateWRCGenerationsSetup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        /// <summary>
        /// Rewrites four WRC.Telemetry.* lines in UserSettings.cfg and leaves every other line as
        /// read. Matching is by substring, so any line that contains a key anywhere is replaced
        /// whole by the fixed text. A key that is absent from the file is not added, so a file
        /// without these lines is saved back with no telemetry settings.
        /// </summary>
        private static bool PrivateWRCGenerationsSetup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;


            string gamefolder = @"My Games\WRCG";
            string GameNameShort = "WRC Generations";


            string path = MyDocumentsPath + @"\" + gamefolder + @"\" + @"\UserSettings.cfg";

            try
            {
                // The reader is closed before the writer opens the same path further down. Keeping
                // both open at once would fail with a sharing error.
                System.IO.StreamReader fileReader = new System.IO.StreamReader(path);
                string sResult1 = fileReader.ReadToEnd();
                fileReader.Close();

                List<string> lines = new List<string>();
                string sResult2 = "";
                // Split always returns at least one element, even for an empty file, so the
                // Aggregate below never runs on an empty sequence and cannot throw for that
                // reason.
                var sResult1List = sResult1.Split('\n').ToList();

                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                // The port comes from the registry key built from MajorId and MinorId, so a port
                // saved with PrivateUdpPortSave(15, 0, ...) is the one written here when Enable's
                // pair is used.
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                var sResult3 = "WRC.Telemetry.TelemetryRate = 60;";
                var sResult4 = "WRC.Telemetry.TelemetryAdress = \"127.0.1.1\";";
                var sResult5 = "WRC.Telemetry.EnableTelemetry = true;";
                var sResult6 = "WRC.Telemetry.TelemetryPort = " + sUdpPort + ";";

                // The if/else order matters only when one line holds two keys: the first match, in
                // the order Rate, Adress, Enable, Port, decides the replacement.
                foreach (string s in sResult1List)
                {
                    if (s.Contains("WRC.Telemetry.TelemetryRate"))
                    {
                        lines.Add(sResult3);
                    }
                    else if (s.Contains("WRC.Telemetry.TelemetryAdress"))
                    {
                        lines.Add(sResult4);
                    }
                    else if (s.Contains("WRC.Telemetry.EnableTelemetry"))
                    {
                        lines.Add(sResult5);
                    }
                    else if (s.Contains("WRC.Telemetry.TelemetryPort"))
                    {
                        // Example: with a registry value of 20900 for this pair, the port line
                        // becomes WRC.Telemetry.TelemetryPort = 20900;. With no stored value, it
                        // becomes WRC.Telemetry.TelemetryPort = 20888;.
                        lines.Add(sResult6);
                    }
                    else
                    {
                        lines.Add(s);
                    }
                }

                // Joins the lines with '\n' only. A trailing newline in the original produced an
                // empty last element in the split, so it comes back as a final '\n'.
                sResult2 = lines.Aggregate((a, b) => a + "\n" + b);
                // A StreamWriter opened on a path truncates the file and writes UTF-8 without a
                // byte order mark. An exception before Close leaves the file partly written.
                System.IO.StreamWriter file = new System.IO.StreamWriter(path);
                file.Write(sResult2);
                file.Close();


                Message = GameNameShort + ": Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = GameNameShort + ": Config file setup failed! (CFG error: " + ex.Message.ToString() + ")";
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateWRCGenerationsSetup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Enable calls this three-argument overload for Major 4 Minor 3. It returns true without
        /// touching the file or Message; the XML edit for this id is in the four-argument overload
        /// further down. The same holds for the sibling short overloads for Minor 4 to 11.
        /// </summary>
        private static bool PrivateF12017Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }
        private static bool PrivateF12018Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }


        public static bool PrivateF12019Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        private static bool PrivateF12020Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        public static bool PrivateF12021Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        private static bool PrivateF12022Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        public static bool PrivateF12023Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }
        private static bool PrivateF12024Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        public static bool PrivateF12025Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        /// <summary>
        /// Edits the first motion/udp element, not motion_platform, setting only enabled, ip and
        /// port. The folder is fixed in the path string, so MajorId and MinorId matter only as the
        /// registry key for the port.
        /// </summary>
        private static bool PrivateF12014Setup(ref string Message, int MajorId, int MinorId)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string path = MyDocumentsPath + @"\My Games\F1 2014\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12014Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                // From Enable the key is "4_0", so a port saved with PrivateUdpPortSave(4, 0, ...)
                // is the one written into this file.
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                doc.Save(path);
                Message = "F1 2014: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2014: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12014Setup | " + ex.Message.ToString());
                return (false);
            }            
        }

        /// <summary>
        /// Same three-attribute edit as PrivateF12014Setup against its own folder; the registry key
        /// from Enable is "4_1".
        /// </summary>
        private static bool PrivateF12015Setup(ref string Message, int MajorId, int MinorId)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2015\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12015Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";

                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                doc.Save(path);
                Message = "F1 2015: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2015: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12015Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Unlike the neighbouring versions, this one looks up a udp0 element. A file that only has
        /// a udp element yields an empty list, so the routine returns false.
        /// </summary>
        private static bool PrivateF12016Setup(ref string Message, int MajorId, int MinorId)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2016\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp0");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12016Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                doc.Save(path);
                Message = "F1 2016: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2016: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12016Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Same three-attribute edit as the earlier versions, on the first motion/udp element.
        /// Enable does not call this overload, and the enable argument is not read.
        /// </summary>
        private static bool PrivateF12017Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2017\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12017Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                doc.Save(path);
                Message = "F1 2017: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2017: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12017Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Adds a format attribute set to the version year on top of the three-attribute edit. A
        /// file lacking that attribute fails through the catch before anything is saved.
        /// </summary>
        private static bool PrivateF12018Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2018\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12018Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                // The written format string matches the folder's year, so each four-argument
                // overload writes its own value rather than sharing one.
                nodes[0].Attributes.GetNamedItem("format").Value = "2018"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 2018: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2018: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12018Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        private static bool PrivateF12019Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string path = MyDocumentsPath + @"\My Games\F1 2019\hardwaresettings\hardware_settings_config.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12019Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2019"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 2019: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2019: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12019Setup | " + ex.Message.ToString());
                return (false);
            }            
        }

        /// <summary>
        /// Adds sendRate on top of format. This version writes a bare "20", while the later
        /// versions write "60hz", so the value is not interchangeable between overloads.
        /// </summary>
        private static bool PrivateF12020Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2020\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12020Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2020"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "20"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 2020: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2020: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12020Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Adds broadcast set to "false", making six attributes in total. All six must exist in the
        /// file or the catch reports failure.
        /// </summary>
        private static bool PrivateF12021Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 2021\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12021Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2021"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 2021: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 2021: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12021Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Same six-attribute edit as PrivateF12021Setup against its own folder, with the format
        /// set to "2022".
        /// </summary>
        private static bool PrivateF12022Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 22\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12022Setup | Node List is Empty!");
                    return (false);
                }

                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2022"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2022 > 60hz
                nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 22: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 22: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12022Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Same six-attribute edit as PrivateF12022Setup against its own folder, with the format
        /// set to "2023".
        /// </summary>
        private static bool PrivateF12023Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\F1 23\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12023Setup | Node List is Empty!");
                    return (false);
                }

                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2023"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2022 > 60hz
                nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 23: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 23: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12023Setup | " + ex.Message.ToString());
                return (false);
            }
        }
        /// <summary>
        /// Same six-attribute edit, with a fallback folder and an enable argument that controls the
        /// enabled attribute.
        /// </summary>
        private static bool PrivateF12024Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string path = MyDocumentsPath + @"\My Games\F1 24\hardwaresettings\hardware_settings_config.xml";
            string pathBeta = MyDocumentsPath + @"\My Games\F1 24 Beta\hardwaresettings\hardware_settings_config.xml";
            // The beta folder is used only when its file exists and the main file does not. When
            // both exist, the main one wins. When neither exists, Load on the main path throws
            // into the catch.
            if ((System.IO.File.Exists(pathBeta)) && (!System.IO.File.Exists(path)))
            {
                path = pathBeta;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12024Setup | Node List is Empty!");
                    return (false);
                }

                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                // The attribute is written inverted relative to the argument: enable true writes
                // enabled="false", and enable false writes enabled="true".
                if(enable)
                    nodes[0].Attributes.GetNamedItem("enabled").Value = "false";   // disable classic udp
                else
                    nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A

                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2024"; // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2022 > 60hz
                nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2022 > N/A
                doc.Save(path);
                Message = "F1 24: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 24: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12024Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Public overload with the same beta-folder fallback and six-attribute edit as
        /// PrivateF12024Setup.
        /// </summary>
        public static bool PrivateF12025Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string path = MyDocumentsPath + @"\My Games\F1 25\hardwaresettings\hardware_settings_config.xml";
            string pathBeta = MyDocumentsPath + @"\My Games\F1 25 Beta\hardwaresettings\hardware_settings_config.xml";
            // As in PrivateF12024Setup, the beta file is taken only when it exists and the main
            // one does not.
            if ((System.IO.File.Exists(pathBeta)) && (!System.IO.File.Exists(path)))
            {
                path = pathBeta;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12025Setup | Node List is Empty!");
                    return (false);
                }

                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                if(enable)
                    nodes[0].Attributes.GetNamedItem("enabled").Value = "false";   // disable classic udp
                else
                    nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2025 > N/A
                
                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";   // 2022 > N/A
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;  // 2022 > Port
                nodes[0].Attributes.GetNamedItem("format").Value = "2026"; // 2025 > N/A
                nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2025 > 60hz
                nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2025 > N/A
                doc.Save(path);
                // The success Message is picked from enable alone.
                if(enable)
                    Message = "F1 25: UDP Enabled";
                else
                    Message = "F1 25: UDP Disabled";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "F1 25: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF12025Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Edits the first motion_platform/udp element with the three-attribute set. From Enable
        /// the registry key is "14_0".
        /// </summary>
        private static bool PrivateGRID2019Setup(ref string Message, int MajorId, int MinorId)
        {

            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            string path = MyDocumentsPath + @"\My Games\GRID (2019)\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion_platform/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGRID2019Setup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";

                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                doc.Save(path);
                Message = "GRID 2019: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "GRID 2019: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGRID2019Setup | " + ex.Message.ToString());
                return (false);
            }
        }


        /// <summary>
        /// Reads the first motion/udp and led_display elements of the given XML and copies their
        /// boolean attributes into the ref flags. It returns false for a missing file, a missing
        /// element, a missing attribute or any load error; true means both elements were found.
        /// </summary>
        private static bool PrivateF1TelemetryStatusGet(string F1ConfigFile, ref bool IsGameTelemetryEnabled, ref bool IsJalnerioNativeSupportEnabled)
        {

            try
            {
                // Checking existence first returns false quietly, without logging, for games that
                // were never run; any other failure is logged through the catch.
                if (!System.IO.File.Exists(F1ConfigFile))
                    return (false);

                XmlDocument doc = new XmlDocument();
                doc.Load(F1ConfigFile);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion/udp");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF1TelemetryStatusGet | Node List <udp> is Empty!");
                    return (false);
                }
                // A path containing \F1 25\ takes a write path instead of a read: the udp
                // attributes are rewritten and saved, and IsGameTelemetryEnabled is not assigned,
                // so it keeps the caller's value.
                if (F1ConfigFile.Contains(@"\F1 25\"))
                {
                     if(IsGameTelemetryEnabled)
                         nodes[0].Attributes.GetNamedItem("enabled").Value = "false";
                     else
                        nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                     nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                    // These attributes must all exist in the file; a missing one throws after some
                    // have been set in memory, and because Save is not reached the file stays
                    // unchanged.
                    nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                    nodes[0].Attributes.GetNamedItem("format").Value = "2026"; // 2025 > N/A
                    nodes[0].Attributes.GetNamedItem("sendRate").Value = "60hz"; // 2025 > 60hz
                    nodes[0].Attributes.GetNamedItem("broadcast").Value = "false"; // 2025 > N/A
                    doc.Save(F1ConfigFile);
                }
                else
                    Boolean.TryParse(nodes[0].Attributes["enabled"].Value.ToString(), out IsGameTelemetryEnabled);

                // The node list is reused for the second query. A missing led_display returns
                // false even though IsGameTelemetryEnabled may already have been updated, so the
                // caller can see a changed flag alongside a false result.
                nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/led_display");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF1TelemetryStatusGet | Node List <led_display> is Empty!");
                    return (false);
                }
                // Parsed the same way as enabled: unparseable text gives false, and a missing
                // jalnerioNativeSupport attribute throws into the catch.
                Boolean.TryParse(nodes[0].Attributes["jalnerioNativeSupport"].Value.ToString(), out IsJalnerioNativeSupportEnabled);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateF1TelemetryStatusGet " + ex.Message.ToString());
                return (false);
            }
            return (true);
        }

        private static bool PrivateIRacingSetup(ref string Message)
        {
            Message = "iRacing: No Setup needed";
            return (true);
        }

        /// <summary>
        /// Returns false with manual steps. The port in the text is fixed in the message, not read
        /// from the registry, so a stored port for this pair has no effect here.
        /// </summary>
        private static bool PrivateKartKraftSetup(ref string Message)
        {
            Message = "Enable KartKraft telemetry:" + Environment.NewLine +
            "1. Start the game \"KartKraft\"\u200B" + Environment.NewLine +
            "2. Go to \"Preferences\"\u200B" + Environment.NewLine +
            "3. Go to \"Game\"\u200B" + Environment.NewLine +
            "4. Go to \"Telemetry\"\u200B Tab" + Environment.NewLine +
            "5. Set \"UDP OUTPUT\" to \"ON\"\u200B" + Environment.NewLine +
            "6. Set \"PORT\" to \"5000\"\u200B";
            return (false);
        }

        /// <summary>
        /// Enable does not call this routine. It selects the motion element itself, not a udp
        /// child, and sets enabled, ip and port as attributes directly on that element.
        /// </summary>
        private static bool PrivateGameGridSetup(ref string Message, int MajorId, int MinorId)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\GRID Autosport\hardwaresettings\hardware_settings_config.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                var nodes = doc.DocumentElement.SelectNodes("/hardware_settings_config/motion");
                if (nodes.Count <= 0)
                {
                    LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGameGridSetup | Node List is Empty!");
                    return (false);
                }
                string sUdpPort = "20888";
                string sudpPortForward = "20889";
                PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);

                nodes[0].Attributes.GetNamedItem("enabled").Value = "true";
                nodes[0].Attributes.GetNamedItem("ip").Value = "127.0.0.1";
                nodes[0].Attributes.GetNamedItem("port").Value = sUdpPort;
                doc.Save(path);
                Message = "Grid Autosport: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "Grid Autosport: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateGameGridSetup | " + ex.Message.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Returns false with manual steps; nothing on disk is read or changed.
        /// </summary>
        private static bool PrivateProjectCarsSetup(ref string Message)
        {
            Message = "Enable Project CARS telemetry:" + Environment.NewLine +
            "1. Start the game \"Project CARS\"\u200B" + Environment.NewLine +
            "2. Go to \"Options & Help\"\u200B" + Environment.NewLine +
            "3. Go to \"Visuals\"\u200B" + Environment.NewLine +
            "4. Go to \"Hardware\"\u200B" + Environment.NewLine +
            "5. Set \"Use Shared Memory\" to \"Yes\"\u200B";
            return (false);
        }
        /// <summary>
        /// Returns false with manual steps; nothing on disk is read or changed.
        /// </summary>
        private static bool PrivateProjectCars2Setup(ref string Message)
        {
            Message = "Enable Project CARS 2 telemetry:" + Environment.NewLine +
            "1. Start the game \"Project CARS 2\"\u200B" + Environment.NewLine +
            "2. Go to \"Options\"\u200B" + Environment.NewLine +
            "3. Go to \"System\"\u200B" + Environment.NewLine +
            "4. Set \"Shared Memory\" to \"Project CARS 2\"\u200B";
            return (false);
        }

        private static bool PrivateProjectMotorRacingSetup(ref string Message)
        {
            Message = "Assetto Corsa: No Setup needed";
            return (true);
        }


        /// <summary>
        /// Fixed message and success; nothing on disk is touched.
        /// </summary>
        private static bool PrivateRace07Setup(ref string Message)
        {
            Message = "Race 07: No Setup needed";
            return (true);
        }

        private static bool PrivateRaceroomExperienceSetup(ref string Message)
        {
            Message = "Raceroom Experience: No Setup needed";
            return (true);
        }

        /// <summary>
        /// Same flow as PrivateAutomobilistaSetup: two manifest lookups, then an overwriting copy
        /// of the same DLL into &lt;root&gt;\common\&lt;installdir&gt;\plugins. The failure Message
        /// here includes the exception text, and no folder is created first.
        /// </summary>
        private static bool PrivateRFactorSetup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message)
        {

            string appmanifestfilepath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref appmanifestfilepath))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactorSetup | GameSteamFiles.AppManifestFilePathGet Failed!");
                Message = "rFactor: Manifest file not found";
                return false;
            }

            string sinstalldir = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref sinstalldir))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactorSetup | GameSteamFiles.AppManifestFileValueGet Failed!");
                Message = "rFactor: installdir not found";
                return false;
            }

            string filepath1 = "plugin\\PodiumrFactorPlugin.dll";
            string filepath2 = appmanifestfilepath + @"\common\" + sinstalldir + @"\plugins\PodiumrFactorPlugin.dll";

            try
            {
                System.IO.File.Copy(filepath1, filepath2, true);
                Message = "rFactor: Plugin copy success";
            }
            catch (Exception ex)
            {
                Message = "rFactor: Plugin copy failed! (" + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactorSetup | " + ex.Message.ToString());
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Copies the 64-bit plugin into &lt;root&gt;\common\&lt;installdir&gt;\Bin64\plugins,
        /// creating that folder if needed so a fresh install does not fail on a missing directory.
        /// </summary>
        private static bool PrivateRFactor2Setup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message)
        {
            string appmanifestfilepath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref appmanifestfilepath))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactor2Setup | GameSteamFiles.AppManifestFilePathGet Failed!");
                Message = "rFactor 2: Manifest file not found";
                return false;
            }

            string sinstalldir = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref sinstalldir))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactor2Setup | GameSteamFiles.AppManifestFileValueGet Failed!");
                Message = "rFactor 2: installdir not found";
                return false;
            }
            
            string pluginsFolderPath = appmanifestfilepath + @"\common\" + sinstalldir + @"\Bin64\plugins";
            
            // CreateDirectory is outside the try, so an access-denied or invalid path throws out
            // of this method and out of Enable, rather than becoming a false result with a
            // Message.
            if (!System.IO.Directory.Exists(pluginsFolderPath))
            {
                System.IO.Directory.CreateDirectory(pluginsFolderPath);
            }

            string filepath1 = "plugin\\PodiumrFactor2Plugin64.dll";
            // This rebuilds the folder path by hand, so it must stay in step with
            // pluginsFolderPath above; if the two differ, the folder gets created in one place and
            // the copy targets another.
            string filepath2 = appmanifestfilepath + @"\common\" + sinstalldir + @"\Bin64\plugins\PodiumrFactor2Plugin64.dll";


            try
            {
                System.IO.File.Copy(filepath1, filepath2, true);
                Message = "rFactor 2: Plugin copy success";
            }
            catch (Exception ex)
            {
                Message = "rFactor 2: Plugin copy failed! (" + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateRFactor2Setup | " + ex.Message.ToString());
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Copies the same 64-bit DLL as PrivateRFactor2Setup, but into a plugins folder directly
        /// under the install folder rather than under Bin64.
        /// </summary>
        private static bool PrivateLMUSetup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message)
        {
            string appmanifestfilepath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref appmanifestfilepath))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateLMUSetup | GameSteamFiles.AppManifestFilePathGet Failed!");
                Message = "Le Mans Ultimate: Manifest file not found";
                return false;
            }

            string sinstalldir = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref sinstalldir))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateLMUSetup | GameSteamFiles.AppManifestFileValueGet Failed!");
                Message = "Le Mans Ultimate: installdir not found";
                return false;
            }

            string pluginsFolderPath = appmanifestfilepath + @"\common\" + sinstalldir + @"\" + @"\plugins";
            
            // CreateDirectory also creates any missing parent folders. As in PrivateRFactor2Setup,
            // it sits outside the try, so its exceptions leave the method.
            if (!System.IO.Directory.Exists(pluginsFolderPath))
            {
                System.IO.Directory.CreateDirectory(pluginsFolderPath);
            }

            string filepath1 = "plugin\\PodiumrFactor2Plugin64.dll";
            string filepath2 = appmanifestfilepath + @"\common\" + sinstalldir + @"\" + @"\plugins\PodiumrFactor2Plugin64.dll";


            try
            {
                System.IO.File.Copy(filepath1, filepath2, true);
                Message = "Le Mans Ultimate: Plugin copy success";
            }
            catch (Exception ex)
            {
                Message = "Le Mans Ultimate: Plugin copy failed! (" + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateLMUSetup | " + ex.Message.ToString());
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Enable routes Major 16 here; this overload returns true and leaves Message as passed,
        /// without touching Config.json.
        /// </summary>
        public static bool PrivateWRC23Setup(ref string Message, int MajorId, int MinorId)
        {
            return (true);
        }

        public static bool PrivateWRC23Setup(ref string Message, int MajorId, int MinorId, bool enable)
        {
            string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;

            string path = MyDocumentsPath + @"\My Games\WRC\telemetry\Config.json";

            bool configModified = false;
            String sUdpPort = "20888";
            String sudpPortForward = "20889";

            // This initial object is replaced by the deserialized one. If the file contains only
            // "null", Deserialize returns null and the packet loop throws into the catch.
            Root JsonData = new Root();

            try
            {
                string wrcfanalabFileSource = LogHelper.DIR.INSTALLATIONXMLFOLDER + @"\" + "wrc_fanalab.json";
                string wrcfanalabFileFinal = MyDocumentsPath + @"\My Games\WRC\telemetry\udp\" + "wrc_fanalab.json";
                // The copy runs before Config.json is opened, so it happens even when the config
                // later fails to load.
                PCUtilDirectoriesAndFiles.Copy( wrcfanalabFileSource, wrcfanalabFileFinal, true);
                using (StreamReader r = File.OpenText(path))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // Default serializer settings ignore JSON members that Root does not declare,
                    // so those members are dropped when the file is written back below.
                    JsonData = (Root)serializer.Deserialize(r, typeof(Root));
                }

                

                // Any packet whose structure contains "_fanalab" counts as already present. A
                // packet with a null structure throws into the catch, and a null udp or packets
                // member does the same.
                foreach (var packet in JsonData.udp.packets)
                {
                    if (packet.structure.Contains("_fanalab"))
                    {
                        configModified = true;
                    }

                }
                // At most one packet is added, and only when none matched, so repeated runs do not
                // grow the list.
                if (!configModified)
                {
                    PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref sUdpPort, ref sudpPortForward);
                    
                    Packet newPacket = new Packet();
                    newPacket.structure = "wrc_fanalab";
                    newPacket.packet = "session_update";
                    newPacket.ip = "127.0.0.1";
                    // Convert.ToInt32 throws FormatException for non-numeric text. Values coming
                    // from UdpPortDefaultLoad are integers formatted with ToString, so this holds
                    // unless the fallback literals are edited.
                    newPacket.port = Convert.ToInt32(sUdpPort);
                    newPacket.frequencyHz = -1;
                    newPacket.bEnabled = true;

                    JsonData.udp.packets.Add(newPacket);

                }

                // The second pass sets every matching packet's port to sUdpPort, which covers
                // entries added on earlier runs with a different port and entries added by hand.
                foreach (var packet in JsonData.udp.packets)
                {
                    if ((packet.structure.Contains("_fanalab")) && (packet.port != Convert.ToInt32(sUdpPort)))
                    {
                        packet.port = Convert.ToInt32(sUdpPort);
                    }

                }

                // CreateText truncates the file and writes UTF-8. The default serializer writes
                // compact JSON without indentation, so the original layout is not kept.
                using (StreamWriter w = File.CreateText(path))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(w, JsonData);
                }

                Message = "EA WRC: Config file setup success";
                return (true);
            }
            catch (Exception ex)
            {
                Message = "EA WRC: Config file setup failed! (XML error: " + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateWRC23Setup | " + ex.Message.ToString());
                return (false);
            }
        }

        private static bool PrivateForzaMotorsportSetup(ref string Message, int MajorId, int MinorId)
        {
            Message = "Enable Forza Motorsport telemetry:" + Environment.NewLine +
            "1. Start the game \"Forza Motorsport\"\u200B" + Environment.NewLine +
            "2. Go to \"Settings\"\u200B" + Environment.NewLine +
            "3. Go to \"Gameplay & HUD\"\u200B" + Environment.NewLine +
            "4. Go to \"UDP RACE TELEMETRY\"\u200B" + Environment.NewLine +
            "5. Enable \"Data Out\"\u200B" + Environment.NewLine +
            "6. Set \"Data Out IP Address\"\u200B to \"127.0.0.1\"\u200B" + Environment.NewLine +
            "7. Set \"Data Out IP Port\" to \"7000\u200B\"\u200B" + Environment.NewLine +
            "8. Set \"Data Out Packet Format\" to \"Dash\"\u200B";
            return (false);
        }

        /// <summary>
        /// The two manifest lookups only gate the copy: they check that the game is known to the
        /// manifest helper, but the destination comes from the roaming application-data folder, not
        /// from the install folder. MajorId and MinorId are not read.
        /// </summary>
        private static bool PrivateBeamNgSetup(string SteamId, PCGameSteamFiles GameSteamFiles, ref string Message, int MajorId, int MinorId)
        {
            ///===========================
            /// Check Steam App Presence
            ///===========================
            string appmanifestfilepath = "";
            if (!GameSteamFiles.AppManifestFilePathGet(SteamId, ref appmanifestfilepath))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateBeamNgSetup | GameSteamFiles.AppManifestFilePathGet Failed!");
                Message = "BeamNg: Manifest file not found";
                return false;
            }

            string sinstalldir = "";
            if (!GameSteamFiles.AppManifestFileValueGet(SteamId, "installdir", ref sinstalldir))
            {
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateBeamNgSetup | GameSteamFiles.AppManifestFileValueGet Failed!");
                Message = "BeamNg: installdir not found";
                return false;
            }
            ///===========================


            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string modFolderPath = System.IO.Path.Combine(appDataPath, @"BeamNG\BeamNG.drive\current\mods");
            string unpackedModFolderPath = System.IO.Path.Combine(appDataPath, @"BeamNG\BeamNG.drive\current\mods\unpacked\fanatectelemetry\lua\vehicle\protocols");


            // CreateDirectory sits outside the try, so a failure to create the mods folder throws
            // out of Enable instead of returning false.
            if (!System.IO.Directory.Exists(modFolderPath))
            {
                System.IO.Directory.CreateDirectory(modFolderPath);
            }

            string filepath1 = "plugin\\fanatectelemetry.zip";
            // The zip is copied under a different file name than the source, so the name existing
            // in the mods folder is the one on this line; overwrite true replaces it on repeat
            // runs.
            string filepath2 = System.IO.Path.Combine(modFolderPath, "jalneriotelemetry.zip");

            try
            {
                System.IO.File.Copy(filepath1, filepath2, true);
                Message = "BeanNg: Jalnerio Telemetry mod copy success";
            }
            catch (Exception ex)
            {
                Message = "BeanNg: Jalnerio Telemetry mod copy failed! (" + ex.Message.ToString() + ")";
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCGameFeatureTelemetry::PrivateBeamNgSetup | " + ex.Message.ToString());
                return (false);
            }
            return (true);
        }

        private static bool PrivateRennsportSetup(ref string Message, int MajorId, int MinorId)
        {
            Message = "Assetto Corsa: No Setup needed";
            return (true);
        }


        /// <summary>
        /// Stores the port as an integer under the current user's Settings\Port subkey, in a value
        /// named "&lt;MajorId&gt;_&lt;MinorId&gt;", the same name UdpPortDefaultLoad reads. Text
        /// that does not parse as an int, such as "" or "20888a", returns false and writes nothing.
        /// There is no range check, so "-1" or "70000" are stored as given, and the result is true
        /// regardless of what the registry helper does.
        /// </summary>
        public static bool PrivateUdpPortSave(int MajorId, int MinorId, string sUdpPort)
        {
            int udpPort = 0;
            if (!int.TryParse(sUdpPort, out udpPort))
                return false;

            // The key has no padding, so pair 4/10 gives "4_10" and pair 41/0 gives "41_0"; the
            // underscore keeps the two ids from running together.
            String key = MajorId.ToString() + "_" + MinorId.ToString();
            PCUtilRegistry.CreateRegistryValueCurrentUser(@"SOFTWARE\Welmenia\JalnerioService\Settings\Port", key, udpPort);
            return true;
        }

        /// <summary>
        /// Counterpart of PrivateUdpPortSave for the forward port, written under the PortForward
        /// subkey with the same "&lt;MajorId&gt;_&lt;MinorId&gt;" value name. The seed 666 is never
        /// stored, because TryParse always assigns the out value and the method returns before
        /// writing on failure.
        /// </summary>
        public static bool PrivateudpPortForwardSave(int MajorId, int MinorId, string sudpPortForward)
        {
            int udpPort = 666;
            if (!int.TryParse(sudpPortForward, out udpPort))
                return false;

            String key = MajorId.ToString() + "_" + MinorId.ToString();
            PCUtilRegistry.CreateRegistryValueCurrentUser(@"SOFTWARE\Welmenia\JalnerioService\Settings\PortForward", key, udpPort);
            return true;
        }

        /// <summary>
        /// Fills both refs on every path and always returns true. Each value is looked up
        /// independently, so a pair with only a saved port gets that port plus the 20889 fallback.
        /// Example: for Major 4, Minor 10, the key is "4_10"; a stored Port of 21000 gives sUdpPort
        /// "21000", and with no PortForward value sudpPortForward becomes "20889".
        /// </summary>
        public static bool UdpPortDefaultLoad(int MajorId, int MinorId, ref string sUdpPort, ref string sudpPortForward)
        {
            int Value_Port = 0;
            int Value_PortForward = 0;

            String key = MajorId.ToString() + "_" + MinorId.ToString();
            // The incoming ref values are ignored: the result is either the registry value or the
            // fixed fallback, so a caller cannot supply its own default through these parameters.
            if (PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\JalnerioService\Settings\Port", key, ref Value_Port))
                sUdpPort = Value_Port.ToString();
            else
                sUdpPort = "20888";
            if (PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\JalnerioService\Settings\PortForward", key, ref Value_PortForward))
                sudpPortForward = Value_PortForward.ToString();
            else
                sudpPortForward = "20889";
            return true;
        }
    }
}
