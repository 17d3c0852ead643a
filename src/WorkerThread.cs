using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Base of the worker threads: the constructor starts a background thread that runs WorkerProc,
/// which serves the thread's own event loop until it meets the quit event.
/// </summary>
public class WorkerThread
{
    protected EventLoop m_loop;

    public WorkerThread(EventLoop loop)
    {
        m_loop = loop;
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Name = GetType().Name;
        thread.Start();
    }

    void Run()
    {
        try
        {
            WorkerProc();
        }
        catch (Exception e)
        {
            Debug.LogError(GetType().Name + " ended: " + e);
        }
    }

    protected virtual void WorkerProc()
    {
    }

    public void ExitThreadAsync()
    {
        m_loop.PostEvent(new QuitAllThreadEvent());
    }
}
