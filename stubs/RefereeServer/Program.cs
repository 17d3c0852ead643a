// Stand-in of the game's server: runs RefereeServer until Ctrl+C.
// Usage: dotnet run --project stubs/RefereeServer [-- MESSAGES.json]
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        RefereeServer server = new RefereeServer(args.Length > 0 ? args[0] : null);
        server.Start();
        Console.WriteLine("Referee server stand-in listening on port " + RefereeServer.Port);
        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            quit.Set();
        };
        quit.WaitOne();
        server.Stop();
    }
}
