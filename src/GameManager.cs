using UnityEngine;

/// <summary>
/// The scene's first object: it starts the thread pool and the serial threads, hands the events
/// the threads post to the main loop's handlers every frame, and stops the threads on quit.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// Whether the operator's keys and mouse drive the robot; off while a panel takes the input.
    /// </summary>
    public bool bReadUserInput = true;

    void Awake()
    {
        Instance = this;
        ThreadPool.Instance.InitSeriralThread();
        ThreadPool.Instance.InitVideoSeriralThread();
    }

    void Update()
    {
        BaseEvent ev;
        while ((ev = ThreadPool.MainLoop.GetEvent()) != null)
        {
            ThreadPool.MainLoop.SendEvent(ev);
        }
    }

    void OnApplicationQuit()
    {
        ThreadPool.Instance.ExitAllSubThread();
    }
}
