/*
 * Settings of the ITM broadcast: on/off, the address and port it listens on, the folder of its web
 * files and the units the displays show. Read from the program's appSettings at each Start.
 */
using System.Configuration;

namespace DalviDex.ItmBroadcast;

public class ItmBroadcastSettings
{
    /// <summary>Off unless ItmBroadcastEnabled is true.</summary>
    public bool Enabled { get; set; }

    /// <summary>Host part of the listener prefix: "+" listens on every address of the machine.</summary>
    public string Host { get; set; } = "+";

    public int Port { get; set; } = 8420;

    /// <summary>Folder of the web files; a relative path is taken from the program's folder.</summary>
    public string WebRoot { get; set; } = "itm";

    public string Velocity { get; set; } = "kmh";
    public string Volume { get; set; } = "l";
    public string Temperature { get; set; } = "c";

    public static ItmBroadcastSettings Load()
    {
        var s = new ItmBroadcastSettings();
        var app = ConfigurationManager.AppSettings;
        s.Enabled = bool.TryParse(app["ItmBroadcastEnabled"], out var enabled) && enabled;
        s.Host = app["ItmBroadcastHost"] ?? s.Host;
        if (int.TryParse(app["ItmBroadcastPort"], out var port)) s.Port = port;
        s.WebRoot = Path.Combine(AppContext.BaseDirectory, app["ItmBroadcastWebRoot"] ?? s.WebRoot);
        s.Velocity = app["ItmBroadcastVelocity"] ?? s.Velocity;
        s.Volume = app["ItmBroadcastVolume"] ?? s.Volume;
        s.Temperature = app["ItmBroadcastTemperature"] ?? s.Temperature;
        return s;
    }
}
