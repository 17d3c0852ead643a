using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene and runs it at 30 frames a second until Ctrl+C (or, with
/// --seconds S, for S seconds). --seat N logs in seat N (1-6 red, 11-16 blue) as the login
/// widget's button does; without it, the seat saved in ./Login.bin logs in by itself.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        int seat = 0;
        double seconds = double.MaxValue;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seat")
            {
                seat = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--seconds")
            {
                seconds = double.Parse(args[i + 1]);
            }
        }

        bool stop = false;
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop = true;
        };

        GameObject canvas = Scene.Build();
        Scene.BuildBattlePanel(canvas);
        Stopwatch clock = Stopwatch.StartNew();
        EngineLoop.RunFrame(FrameTime);
        if (seat > 0)
        {
            Scene.LoginSeat(canvas, seat);
        }
        while (!stop && !Application.quitRequested && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.RunFrame(FrameTime);
            Thread.Sleep(TimeSpan.FromSeconds(FrameTime));
        }
        Application.Quit();
        EngineLoop.Reset();
        return 0;
    }
}
