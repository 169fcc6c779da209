/*
 * Persists overlay layouts as one JSON document in the app settings folder and answers JSON
 * requests. A Set request stores the Layouts node; a Get request only reads. Both then raise
 * Changed with a payload rebuilt from the file. _Lock serializes every read and write of that
 * file.
 */
namespace DalviDex;

using System;
using System.IO;
using LogHelper;

public static class HudLayoutsStore
{
    private static readonly object _Lock = new();

    private static string FilePath => Path.Combine(DIR.APPDATASETTINGSFOLDER, "hud_layouts.json");

    public static event EventHandler<string>? Changed;

    /// <summary>
    /// Expects a message such as {"Command":"Set","Layouts":[...]}. A Set without Layouts, or an
    /// unknown command, returns without raising Changed. Parse and IO errors are logged, not
    /// thrown.
    /// </summary>
    public static void Handle(string message)
    {
        try
        {
            var requestNode = System.Text.Json.Nodes.JsonNode.Parse(message);
            var command = requestNode?["Command"]?.GetValue<string>();

            if (command == "Set")
            {
                var layoutsNode = requestNode?["Layouts"];
                if (layoutsNode == null) return;
                lock (_Lock)
                {
                    Directory.CreateDirectory(DIR.APPDATASETTINGSFOLDER);
                    File.WriteAllText(FilePath, layoutsNode.ToJsonString());
                }
            }
            else if (command != "Get")
            {
                return;
            }

            Changed?.Invoke(null, PrivatePayloadGet());
        }
        catch (Exception ex)
        {
            LogHelper.Instance.LogAsync("HudLayoutsStore : Handle: " + ex.Message, true);
        }
    }

    /// <summary>
    /// Returns the stored file re-serialized compactly, or null when the file is missing or not
    /// valid JSON.
    /// </summary>
    public static string? CurrentLayoutsJson()
    {
        lock (_Lock)
        {
            if (!File.Exists(FilePath)) return null;
            try { return System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(FilePath))?.ToJsonString(); }
            catch (Exception) { return null; }
        }
    }

    /// <summary>
    /// Returns {"Layouts":null} when the file is missing or unreadable.
    /// </summary>
    private static string PrivatePayloadGet()
    {
        System.Text.Json.Nodes.JsonNode? layoutsNode = null;
        lock (_Lock)
        {
            if (File.Exists(FilePath))
            {
                try { layoutsNode = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(FilePath)); }
                catch (Exception) { layoutsNode = null; }
            }
        }
        return new System.Text.Json.Nodes.JsonObject { ["Layouts"] = layoutsNode }.ToJsonString();
    }
}
