/*
 * Runs the Windows netsh tool to replace or remove one inbound TCP allow rule, identified by
 * RuleName and scoped to the given port, the given program and the private profile.
 */
using System.Diagnostics;

namespace DalviDex.ItmBroadcast;

/// <summary>
/// Adds an inbound firewall rule for the broadcast port so devices on the local network can
/// reach it. Failures are logged and otherwise ignored.
/// </summary>
public static class ItmBroadcastFirewall
{
    public const string RuleName = "Jalnerio ITM Broadcast";

    public static string AddArguments(int port, string program) =>
        $"advfirewall firewall add rule name=\"{RuleName}\" dir=in action=allow protocol=TCP " +
        $"localport={port} program=\"{program}\" profile=private enable=yes";

    /// <summary>
    /// Deletes every rule with this name, which is how Allow clears earlier copies before it adds
    /// the new one.
    /// </summary>
    public static string DeleteArguments() =>
        $"advfirewall firewall delete rule name=\"{RuleName}\"";

    public static void Allow(int port, string program)
    {
        // Replace the rule from a previous run instead of stacking duplicates.
        Run(DeleteArguments());
        Run(AddArguments(port, program));
    }

    public static void Remove() => Run(DeleteArguments());

    private static void Run(string arguments)
    {
        try
        {
            using var process = Process.Start(new ProcessStartInfo
            {
                FileName = "netsh",
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Never wait for netsh indefinitely.
            if (process != null && !process.WaitForExit(10000))
            {
                // After 10000 ms the process is killed, and Run returns without checking whether
                // netsh succeeded.
                process.Kill();
            }
        }
        catch (Exception e)
        {
            // The logging task is discarded, so Run never waits on logging.
            _ = LogHelper.LogHelper.Instance.LogAsync($"ItmBroadcastFirewall: {e.Message}", true);
        }
    }
}
