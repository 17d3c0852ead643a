/*
 * Process-wide registry of named EventLoop objects and the worker threads bound to them. The
 * private constructor runs on the first Instance read. It registers the main loop and creates the
 * simulator, rmrobotGate, uiNet and studentPC loops, each with its thread. The serial and
 * video-serial loops and threads exist only after InitSeriralThread or InitVideoSeriralThread is
 * called. Static accessors such as MainLoop look their loop up by name once and cache it, each
 * under its own lock. ExitAllSubThread asks every created thread to exit.
 */
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;

public class ThreadPool
{
    private static object m_lockNew = new object();
    private static ThreadPool m_ins = null;

    private object m_lockDic;
    private Dictionary<string, EventLoop> m_dic;

    //thread
    private WorkerThread m_portThread;
    private WorkerThread m_videoPortThread;
    private WorkerThread m_simulatorThread;
    private WorkerThread m_rmRobotGateThread;
    private WorkerThread m_uiNetThread;
    private WorkerThread m_studentPCThread;

    static EventLoop m_mainloop = null;
    static EventLoop m_portLoop = null;
    static EventLoop m_videoPortLoop = null;
    static EventLoop m_simulatorLoop = null;
    static EventLoop m_RMRobotGateLoop = null;
    static EventLoop m_uiNetLoop = null;
    static EventLoop m_studentPCLoop = null;

    static object m_lockMainLoop = new object();
    static object m_lockPortLoop = new object();
    static object m_lockVideoPortLoop = new object();
    static object m_lockSimulatorLoop = new object();
    static object m_lockRMRobotGateLoop = new object();
    static object m_lockUINetLoop = new object();
    static object m_lockStudentPCLoop = new object();

    /// <summary>
    /// Double-checked locking: the outer test skips the lock once the pool exists, and the inner
    /// test stops two threads that both passed the first check from building two pools.
    /// </summary>
    public static ThreadPool Instance
    {
        get
        {
            if (m_ins == null)
            {
                lock (m_lockNew)
                {
                    if (m_ins == null)
                    {
                        m_ins = new ThreadPool();
                    }
                }
            }
            return m_ins;
        }
    }

    /// <summary>
    /// The first read builds the pool if needed; the loop found is cached in a static, so later
    /// reads take no lock.
    /// </summary>
    public static EventLoop MainLoop
    {
        get {
            if (m_mainloop == null)
            {
                lock (m_lockMainLoop)
                {
                    if(m_mainloop == null)
                    {
                        m_mainloop = Instance.GetEventLoop("main");
                    }
                }
            }
            return m_mainloop;
        }
    }
    /// <summary>
    /// The "port" loop is registered only by InitSeriralThread. Reading this earlier makes
    /// GetEventLoop throw and caches nothing, so a read after initialisation still succeeds.
    /// </summary>
    public static EventLoop PortLoop
    {
        get {
            if (m_portLoop == null)
            {
                lock (m_lockPortLoop)
                {
                    if (m_portLoop == null)
                    {
                        m_portLoop = Instance.GetEventLoop("port");
                    }
                }
            }
            return m_portLoop;
        }
    }

    /// <summary>
    /// Same pattern for "videoPort", which needs InitVideoSeriralThread to have run first.
    /// </summary>
    public static EventLoop VideoPortLoop
    {
        get {
            if (m_videoPortLoop == null)
            {
                lock (m_lockVideoPortLoop)
                {
                    if (m_videoPortLoop == null)
                    {
                        m_videoPortLoop = Instance.GetEventLoop("videoPort");
                    }
                }
            }
            return m_videoPortLoop;
        }
    }
    public static EventLoop SimulatorLoop
    {
        get
        {
            if (m_simulatorLoop == null)
            {
                lock (m_lockSimulatorLoop)
                {
                    if (m_simulatorLoop == null)
                    {
                        m_simulatorLoop = Instance.GetEventLoop("simulator");
                    }
                }
            }
            return m_simulatorLoop;
        }
    }
    public static EventLoop RMRobotGateLoop
    {
        get
        {
            if (m_RMRobotGateLoop == null)
            {
                lock (m_lockRMRobotGateLoop)
                {
                    if (m_RMRobotGateLoop == null)
                    {
                        m_RMRobotGateLoop = Instance.GetEventLoop("rmrobotGate");
                    }
                }
            }
            return m_RMRobotGateLoop;
        }
    }
    public static EventLoop UINetLoop
    {
        get
        {
            if (m_uiNetLoop == null)
            {
                lock (m_lockUINetLoop)
                {
                    if (m_uiNetLoop == null)
                    {
                        m_uiNetLoop = Instance.GetEventLoop("uiNet");
                    }
                }
            }
            return m_uiNetLoop;
        }
    }
    public static EventLoop StudentPCLoop
    {
        get
        {
            if (m_studentPCLoop == null)
            {
                lock (m_lockStudentPCLoop)
                {
                    if (m_studentPCLoop == null)
                    {
                        m_studentPCLoop = Instance.GetEventLoop("studentPC");
                    }
                }
            }
            return m_studentPCLoop;
        }
    }

    private ThreadPool()
    {
        m_lockDic = new object();
        m_dic = new Dictionary<string, EventLoop>();

        InitThreadPool();
    }

    private void InitThreadPool()
    {
        UnityEngine.Debug.Log("InitThreadPool");

        // The main loop gets no WorkerThread here.
        EventLoop loop1 = CreateEventLoop("main");
        loop1.name = "main";

        EventLoop loop3 = CreateEventLoop("simulator");
        loop3.name = "simulator";
        m_simulatorThread = new SimulatorNetThread(loop3);

        EventLoop loop4 = CreateEventLoop("rmrobotGate");
        loop4.name = "rmrobotGate";
        m_rmRobotGateThread = new RMRobotGateThread(loop4);

        EventLoop loop5 = CreateEventLoop("uiNet");
        loop5.name = "uiNet";
        m_uiNetThread = new UINetThread(loop5);

        EventLoop loop6 = CreateEventLoop("studentPC");
        m_studentPCThread = new StudentPCThread(loop6);
    }

    /// <summary>
    /// A second call finds "port" already registered, gets null from CreateEventLoop and throws on
    /// the name assignment, leaving the first thread in place.
    /// </summary>
    public void InitSeriralThread()
    {
        EventLoop loop2 = CreateEventLoop("port");
        loop2.name = "port";
        m_portThread = new SerialPortThread(loop2);
    }

    public void InitVideoSeriralThread()
    {
        EventLoop loop7 = CreateEventLoop("videoPort");
        loop7.name = "videoPort";
        m_videoPortThread = new VideoSerialPortThread(loop7);
    }

    /// <summary>
    /// Names are unique keys; a duplicate yields null rather than the existing loop.
    /// </summary>
    public EventLoop CreateEventLoop(string _name)
    {
        lock(m_lockDic)
        {
            if(m_dic.ContainsKey(_name))
            {
                return null;
            }

            EventLoop newLoop = new EventLoop();
            m_dic.Add(_name, newLoop);
            return newLoop;
        }
    }

    public EventLoop GetEventLoop(string _name)
    {
        // There is no existence check; an unknown name throws.
        lock (m_lockDic)
        {
            return m_dic[_name];
        }
    }

    /// <summary>
    /// The four threads created in the constructor are always signalled, the serial ones only if
    /// their Init method ran. The caller then blocks for 200 ms.
    /// </summary>
    public void ExitAllSubThread()
    {
        UnityEngine.Debug.Log("Exist All SubThread");
        m_simulatorThread.ExitThreadAsync();
        m_rmRobotGateThread.ExitThreadAsync();
        m_uiNetThread.ExitThreadAsync();
        m_studentPCThread.ExitThreadAsync();

        if(m_portThread != null)
        {
            m_portThread.ExitThreadAsync();
        }

        if(m_videoPortThread != null)
        {
            m_videoPortThread.ExitThreadAsync();
        }

        Thread.Sleep(200);
    }
}
