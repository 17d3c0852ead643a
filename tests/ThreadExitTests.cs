using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("ThreadExitLast", "Client.Tests")]

/// <summary>
/// Runs ThreadExitTests after every other test: the threads it stops stay stopped in the process.
/// </summary>
public class ThreadExitLast : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
    {
        return testCollections.OrderBy(c => c.DisplayName.EndsWith(nameof(ThreadExitTests)));
    }
}

public class ThreadExitTests
{
    // The worker threads as the system lists them, by name (cut to 15 characters).
    static readonly string[] s_workers = { "SerialPortThread", "VideoSerialPortThread", "SimulatorNetThread", "RMRobotGateThread", "UINetThread", "StudentPCThread" };

    static string[] RunningWorkers()
    {
        string[] running = Directory.GetDirectories("/proc/self/task").Select(t => File.ReadAllText(Path.Combine(t, "comm")).Trim()).ToArray();
        return s_workers.Where(w => running.Contains(w.Length > 15 ? w.Substring(0, 15) : w)).ToArray();
    }

    [Fact]
    public void ExitAllSubThreadStopsEveryThread()
    {
        Game.Start();
        Assert.True(Game.PumpUntil(() => RunningWorkers().Length == s_workers.Length));
        ThreadPool.Instance.ExitAllSubThread();
        Assert.True(Game.PumpUntil(() => RunningWorkers().Length == 0), string.Join(", ", RunningWorkers()));
    }
}
