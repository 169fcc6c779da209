using System.Collections.Concurrent;
using DalviDex;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One JalnerioMain for all tests, started as the service starts it: it finds the simulated device
/// set (SDK and HID stand-ins) through its own discovery. Published events are recorded by name.
/// </summary>
public sealed class DeviceFixture : IDisposable
{
    public JalnerioMain Main { get; }
    public ConcurrentQueue<(string Name, object Payload)> Events { get; } = new();

    public DeviceFixture()
    {
        string pub = Path.Combine(Path.GetTempPath(), "dalvidex-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(pub);
        Environment.SetEnvironmentVariable("PUBLIC", pub);
        Main = new JalnerioMain();
        foreach (var ev in typeof(JalnerioMain).GetEvents())
        {
            if (ev.EventHandlerType != typeof(EventHandler<object>) || ev.AddMethod.IsStatic) continue;
            string name = ev.Name;
            ev.AddEventHandler(Main, new EventHandler<object>((s, e) => Events.Enqueue((name, e))));
        }
    }

    public void Clear() => Events.Clear();

    /// <summary>Waits for an event of that name whose payload matches.</summary>
    public T WaitFor<T>(string name, Func<T, bool> match = null, int timeoutMs = 5000) where T : class
    {
        var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < until)
        {
            foreach (var (n, p) in Events)
            {
                if (n == name && p is T t && (match == null || match(t))) return t;
            }
            Thread.Sleep(20);
        }
        return null;
    }

    public void Dispose() => Main.Dispose();
}

[CollectionDefinition("devices")]
public class DeviceCollection : ICollectionFixture<DeviceFixture> { }

/// <summary>Runs a class's tests in name order (the USB adapter switches unplug a device, so they come last).</summary>
public class AlphabeticalOrderer : ITestCaseOrderer
{
    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase =>
        testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
}
