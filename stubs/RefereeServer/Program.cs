// Stand-in of the game's server: runs RefereeServer until Ctrl+C.
// Usage: dotnet run --project stubs/RefereeServer [-- MESSAGES.json]
public static class Program
{
    public static void Main(string[] args)
    {
        RefereeServer server = new RefereeServer(args.Length > 0 ? args[0] : null);
        StandInServer.Run("Referee server", RefereeServer.Port, server.Start, server.Stop);
    }
}
