using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the game's part for the tests: starts the threads as it does at start, and runs the main
/// loop's events on the test thread as it does each frame.
/// </summary>
static class Game
{
    static readonly object s_lock = new object();
    static bool s_started;

    /// <summary>
    /// Starts the game once per process as the scene does: its GameManager creates the thread pool
    /// and the two serial threads.
    /// </summary>
    public static void Start()
    {
        lock (s_lock)
        {
            if (!s_started)
            {
                new GameObject("GameManager").AddComponent<GameManager>();
                s_started = true;
            }
        }
    }

    /// <summary>
    /// Runs one engine frame of dt seconds after handing the main loop's events to their handlers.
    /// </summary>
    public static void Frame(float dt)
    {
        PumpUntil(() => true);
        EngineLoop.RunFrame(dt);
    }

    /// <summary>
    /// Runs the main loop until done() holds; false when it still does not after timeoutMs.
    /// </summary>
    public static bool PumpUntil(Func<bool> done, int timeoutMs = 5000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (true)
        {
            BaseEvent ev;
            while ((ev = ThreadPool.MainLoop.GetEvent()) != null)
            {
                ThreadPool.MainLoop.SendEvent(ev);
            }
            if (done())
            {
                return true;
            }
            if (sw.ElapsedMilliseconds > timeoutMs)
            {
                return false;
            }
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Runs the main loop until it dispatches an event of that id (one matching match, if given)
    /// and returns it; null on timeout.
    /// </summary>
    public static T Next<T>(int id, Func<T, bool> match = null, int timeoutMs = 5000) where T : BaseEvent
    {
        T got = null;
        Action<T> handler = ev =>
        {
            if (got == null && (match == null || match(ev)))
            {
                got = ev;
            }
        };
        ThreadPool.MainLoop.AddEvent(id, handler);
        try
        {
            PumpUntil(() => got != null, timeoutMs);
        }
        finally
        {
            ThreadPool.MainLoop.RemoveEvent(id, handler);
        }
        return got;
    }

    /// <summary>
    /// Builds the start's scene afresh (the canvas and its battle panel) and runs its first frame.
    /// </summary>
    public static BattlePanel BuildScene()
    {
        EngineLoop.Reset();
        DropDeadHandlers();
        BattlePanel panel = Scene.BuildBattlePanel(Scene.Build());
        Frame(0.01f);
        return panel;
    }

    /// <summary>
    /// Handlers of destroyed components (BattlePanel never removes its own) leave the main loop: one
    /// that throws would stop the live ones after it.
    /// </summary>
    public static void DropDeadHandlers()
    {
        Delegate[] handlers = (Delegate[])typeof(EventLoop).GetField("m_funArr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ThreadPool.MainLoop);
        foreach (int id in ThreadPool.MainLoop.GetAllEvents())
        {
            foreach (Delegate d in handlers[id].GetInvocationList().Where(d => d.Target is UnityEngine.Object o && o == null))
            {
                ThreadPool.MainLoop.RemoveEvent(id, d);
            }
        }
    }
}
