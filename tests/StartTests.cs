/*
 * Starts a referee server, runs the built Host.dll through the dotnet command for seat 13 and
 * three seconds, and checks that the host exits with code 0, logs each startup and shutdown stage,
 * and leaves a Login.bin holding the seat.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The start as a user runs it: the referee server stand-in, then the host with a seat.
/// </summary>
public class StartTests
{
    [Fact]
    public void HostStartsLogsInRunsFramesAndStopsCleanly()
    {
        RefereeServer server = new RefereeServer(null);
        server.Start();
        // The host runs in this directory, so the Login.bin it writes lands here and is deleted
        // with it.
        string dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = dir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            foreach (string arg in new[] { "--seat", "13", "--seconds", "3" })
            {
                start.ArgumentList.Add(arg);
            }
            using Process host = Process.Start(start);
            // Reading all output before waiting keeps a full stdout pipe from blocking the host.
            string log = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(30000));
            Assert.Equal(0, host.ExitCode);
            Assert.Contains("InitThreadPool", log);
            Assert.Contains("Login : Success", log);
            Assert.Contains("Exist All SubThread", log);
            Assert.Contains("UINet Thread Exit", log);
            Assert.Equal(new byte[] { 13 }, File.ReadAllBytes(Path.Combine(dir, "Login.bin")));
        }
        finally
        {
            server.Stop();
            Directory.Delete(dir, true);
        }
    }
}
