/*
 * Shared set-up of the update tests: PUBLIC points at a scratch folder, a copy of the update server
 * stand-in (stubs/updateserver) is served by python3 -m http.server on a free port of 127.0.0.1,
 * and the test host's appSettings point the update URLs at it.
 */
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Updates.Tests;

public sealed class UpdateServer : IDisposable
{
    public readonly string Public = Directory.CreateTempSubdirectory("updates-public").FullName + "/";
    public readonly string Root = Directory.CreateTempSubdirectory("updates-server").FullName;
    public readonly int Port = FreePort();
    private readonly Process server;

    public UpdateServer()
    {
        Environment.SetEnvironmentVariable("PUBLIC", Public);
        string source = Path.Combine(AppContext.BaseDirectory, "updateserver");
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(Root, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        foreach (var manifest in new[] { "release.json", "fw/release-fw.json" })
        {
            string path = Path.Combine(Root, manifest);
            File.WriteAllText(path, File.ReadAllText(path).Replace("127.0.0.1:8765", "127.0.0.1:" + Port));
        }
        server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {Port} --bind 127.0.0.1 --directory \"{Root}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        server.OutputDataReceived += (s, e) => { };
        server.ErrorDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        for (int i = 0; i < 100; i++)
        {
            try { using var c = new TcpClient("127.0.0.1", Port); break; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        SetConfig("SoftwareReleaseUrl", Url("release.json"));
        SetConfig("FirmwareReleaseUrl", Url("fw/"));
    }

    /// <summary>Removes the folder named and, on Linux, its tracker, which the code names by a
    /// string with backslashes and which therefore lies beside the folder.</summary>
    public void Clean(string folder)
    {
        foreach (var dir in Directory.GetDirectories(Public, folder + "*")) Directory.Delete(dir, true);
        foreach (var file in Directory.GetFiles(Public, folder + "*")) File.Delete(file);
    }

    public string Url(string path) => $"http://127.0.0.1:{Port}/{path}";

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Writes an appSettings value of this test host, as the program's settings hold it.</summary>
    public static void SetConfig(string key, string value)
    {
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        config.AppSettings.Settings.Remove(key);
        config.AppSettings.Settings.Add(key, value);
        config.Save(ConfigurationSaveMode.Modified);
        ConfigurationManager.RefreshSection("appSettings");
    }

    /// <summary>Waits until the list holds an item that matches.</summary>
    public static T WaitFor<T>(List<T> seen, Func<T, bool> match, int timeoutMs = 15000) where T : class
    {
        var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < until)
        {
            lock (seen)
            {
                var found = seen.FirstOrDefault(match);
                if (found != null) return found;
            }
            Thread.Sleep(50);
        }
        return null;
    }

    public void Dispose()
    {
        try { server.Kill(); server.WaitForExit(5000); } catch (Exception) { }
        try { Directory.Delete(Root, true); } catch (Exception) { }
        try { DeleteTree(Public); } catch (Exception) { }
    }

    /// <summary>Deletes the folder and all it holds, read-only files included.</summary>
    public static void DeleteTree(string folder)
    {
        foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            File.SetAttributes(f, FileAttributes.Normal);
        Directory.Delete(folder, true);
    }
}

[CollectionDefinition("updates")]
public class UpdatesCollection : ICollectionFixture<UpdateServer> { }
