/*
 * Stores per-wheel boolean preferences as top-level properties of one JSON object on disk, keyed
 * by the public name constants. Get and Set each take the shared lock and re-read the whole file
 * through PrivateRead, so every call sees the current disk contents. Set rewrites the full object,
 * and only when the value actually changes. Resolve merges a saved value with the device's own
 * flag.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using LogHelper;

namespace DalviDex
{
    // Persists named per-wheel preferences (hardware modifications) as booleans in a JSON file.
    public static class WheelSettingsStore
    {
        /// <summary>
        /// Location of the settings file; Set creates its folder on the first write.
        /// </summary>
        internal static string FilePath = Path.Combine(DIR.APPDATASETTINGSFOLDER, "wheel_settings.json");

        public const string CombinedPedals = "CombinedPedals";
        public const string ShifterPaddlesAsShifterSQ = "ShifterPaddlesAsShifterSQ";
        public const string SteeringWheelRevStripe = "SteeringWheelRevStripe";

        public static bool? Get(string name)
        {
            lock (_Lock)
            {
                try
                {
                    // A missing file, unparsable text or a JSON root that is not an object all
                    // give null, so such a file reads as having no saved preferences.
                    JsonObject root = PrivateRead();
                    if (root == null)
                    {
                        return null;
                    }
                    JsonNode node = root[name];
                    if (node == null)
                    {
                        return null;
                    }
                    // A stored value that is not a JSON boolean throws here, is logged, and yields
                    // null just like a missing key.
                    return node.GetValue<bool>();
                }
                catch (Exception ex)
                {
                    LogHelper.LogHelper.Instance.LogAsync("WheelSettingsStore::Get " + name + " failed! " + ex.Message, true);
                    return null;
                }
            }
        }

        public static void Set(string name, bool value)
        {
            lock (_Lock)
            {
                try
                {
                    // A missing or corrupt file starts a fresh object, so the next write replaces
                    // the corrupt content.
                    JsonObject root = PrivateRead() ?? new JsonObject();
                    JsonNode node = root[name];
                    // An unchanged value returns early without rewriting the file; a non-boolean
                    // stored value throws here, so the set is logged and dropped.
                    if (node != null && node.GetValue<bool>() == value)
                    {
                        return;
                    }
                    root[name] = value;
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.WriteAllText(FilePath, root.ToJsonString());
                }
                catch (Exception ex)
                {
                    LogHelper.LogHelper.Instance.LogAsync("WheelSettingsStore::Set " + name + " failed! " + ex.Message, true);
                }
            }
        }

        // A saved preference overrides the device flag; otherwise the device flag is used.
        public static bool Resolve(bool? saved, bool deviceValue)
        {
            // Example: saved null with deviceValue true gives true, while saved false gives false
            // whatever the device reports.
            return saved.GetValueOrDefault(deviceValue);
        }

        private static JsonObject PrivateRead()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            try
            {
                return JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Serialises Set's read-modify-write against Get for all callers in this process.
        /// </summary>
        private static readonly object _Lock = new object();
    }
}
