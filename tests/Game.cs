using System;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// Does the game's part for the tests: starts the threads as it does at start, and runs the main
/// loop's events on the test thread as it does each frame.
/// </summary>
static class Game
{
    static readonly object s_lock = new object();
    static bool s_started;

    /// <summary>
    /// Creates the thread pool and starts the two serial threads, once per process.
    /// </summary>
    public static void Start()
    {
        lock (s_lock)
        {
            if (!s_started)
            {
                ThreadPool.Instance.InitSeriralThread();
                ThreadPool.Instance.InitVideoSeriralThread();
                s_started = true;
            }
        }
    }

    /// <summary>
    /// Runs the main loop until done() holds; false when it still does not after timeoutMs.
    /// </summary>
    public static bool PumpUntil(Func<bool> done, int timeoutMs = 5000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done())
        {
            if (sw.ElapsedMilliseconds > timeoutMs)
            {
                return false;
            }
            BaseEvent ev;
            while ((ev = ThreadPool.MainLoop.GetEvent()) != null)
            {
                ThreadPool.MainLoop.SendEvent(ev);
            }
            Thread.Sleep(5);
        }
        return true;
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
}
