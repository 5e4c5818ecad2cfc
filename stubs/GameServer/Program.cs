// Stand-in for the game's server: starts it on 127.0.0.1, port from the GAME_SERVER_PORT setting (default 8080),
// and serves until the process is stopped.
using System;
using System.Threading;

public static class Program
{
    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080";
        new GameServer().Start(int.Parse(port));
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
