// Stand-in of the game's simulator server: runs SimulatorServer until Ctrl+C.
// Usage: dotnet run --project stubs/SimulatorServer
public static class Program
{
    public static void Main(string[] args)
    {
        SimulatorServer server = new SimulatorServer();
        StandInServer.Run("Simulator server", SimulatorServer.Port, server.Start, server.Stop);
    }
}
