/*
 * Events carry an int id. Each EventLoop keeps a locked queue that any thread can post into, plus
 * a handler table indexed by that id. A consumer drains the queue, either in Run on a dedicated
 * thread or once per frame as GameManager.Update does, and SendEvent invokes the id's handlers on
 * the draining thread. Notifier wraps one loop and records each handler it adds, so that Clear can
 * remove exactly those.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

/*
 * 我们的游戏有很多不同的模块(战斗，网络，流媒体，串口),每个模块必须有一个线程
 */
public abstract class BaseEvent
{
    //事件ID
    public readonly int id;
    public BaseEvent(int _id)
    {
        id = _id;
    }
}

public class QuitAllThreadEvent : BaseEvent
{
    public readonly int protoid = EventDef.QuitAllThread;
    public QuitAllThreadEvent() : base(EventDef.QuitAllThread) { }
}

public class RecvProtoEvent : BaseEvent
{
    public object header;
    public object proto;

    public RecvProtoEvent(int _protoid) : base(_protoid) { }
}

// 事件和循环

// 每一个线程有一个消息队列和处理函数

public class EventLoop
{
    public string name;
    
    /// <summary>
    /// This is only a capacity hint and a logging threshold. PostEvent still enqueues beyond it, so
    /// the queue is not bounded.
    /// </summary>
    public const int MAX_QUE_EVENT_NUM = 5000;
    object m_lock = new object();
    public Queue<BaseEvent> queEvent = new Queue<BaseEvent>(MAX_QUE_EVENT_NUM);//消息队列
    
    //根据ID找事件
    protected Delegate[] m_funArr = new Delegate[EventDef.MaxEventID];

    public EventLoop()
    {
    }
    
    //增加指定事件处理函数。
    //数组中每个指针就是一个处理函数地址，事件来了的时候就往这个处理函数传入事件结构。
    public void AddEvent(int id, Delegate del)
    {
        // A later handler for the same id is chained with Delegate.Combine, and the handlers run
        // in registration order. Combine throws ArgumentException if the delegate types differ,
        // for example Action<A> and Action<B> under one id.
        if (m_funArr[id] == null)
        {
            m_funArr[id] = del;
        }
        else
        {
            m_funArr[id] = Delegate.Combine(m_funArr[id], del);
        }
    }

    public void RemoveEvent(int id, Delegate del)
    {
        if (m_funArr[id] != null)
        {
            // Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
            // the slot null.
            m_funArr[id] = Delegate.Remove(m_funArr[id], del);
        }
    }

    public void RemoveAllEvent(int id)
    {
        if (m_funArr[id] != null)
        {
            m_funArr[id] = null;
        }
    }

    //给线程提供的投递函数
    public void PostEvent(BaseEvent ev)
    {
        lock (m_lock)
        { 
            if(queEvent.Count >= MAX_QUE_EVENT_NUM)
            {
                Debug.LogError("Queue is Full");
            }
            queEvent.Enqueue(ev);
        }
    }
    //给线程提供的拿取函数
    public BaseEvent GetEvent()
    {
        // Returns null when the queue is empty instead of blocking, which is why both consumers
        // loop on null.
        lock(m_lock)
        { 
        if (queEvent.Count > 0)
            return queEvent.Dequeue();
        }
        return null;
    }

    // 给其他线程提供的函数
    public void SendEvent(BaseEvent ev)
    {
        try
        {
            // DynamicInvoke wraps handler exceptions, so the real cause is in InnerException (or the
            // exception itself when the event does not fit the handler); one
            // failing handler stops the remaining handlers in that chain.
            if (m_funArr[ev.id] != null)
                m_funArr[ev.id].DynamicInvoke(ev);
        }
        catch (Exception ex)
        {
            // If ev were null, the ev.id access in the try block would already have thrown
            // NullReferenceException. In that case only the reason is logged.
            if (ev != null)
            {
                Debug.LogError("事件ID : " + ev.id);
            }
            Debug.LogError("错误原因 : " + (ex.InnerException ?? ex).Message);
            Debug.LogError((ex.InnerException ?? ex).StackTrace);
        }
    }

    /// <summary>
    /// Returns the ids that have at least one handler, in ascending order.
    /// </summary>
    public int[] GetAllEvents()
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < m_funArr.Length; i++)
        {
            if (m_funArr[i] != null)
            {
                ids.Add(i);
            }
        }
        return ids.ToArray();
    }

    public void ClearEventQueue()
    {
        queEvent.Clear();
    }

    public void Run()
    {
        BaseEvent ev = null;
        // This loop has no exit condition, so Run occupies its calling thread for good.
        while (true)
        {
            ev = GetEvent();
            if (ev == null)
            {
                // Sleeping 10 ms on an empty queue keeps the idle loop from spinning. It adds at
                // most about 10 ms of latency to the next event.
                System.Threading.Thread.Sleep(10);
                continue;
            }
            // Events with id 0 are dropped without calling any handler.
            if (ev.id == 0)
                continue;
            SendEvent(ev);
        }
    }
}

//委托引用，模仿C++的那样删掉不需要的引用
public class DelegateRef
{
    public int id;
    public Delegate del;
    public DelegateRef(int _id, Delegate _del)
    {
        id = _id;
        del = _del;
    }
}

public class Notifier : INotifier
{
    EventLoop m_loop;
    /// <summary>
    /// Only this notifier's own registrations are recorded. Clear leaves other handlers on the same
    /// loop untouched.
    /// </summary>
    List<DelegateRef> m_delRefs = new List<DelegateRef>();

    public Notifier(EventLoop _loop)
    {
        m_loop = _loop;
    }

    public void AddEvent(int id, Delegate del)
    {
        m_loop.AddEvent(id, del);
        m_delRefs.Add(new DelegateRef(id, del));
    }

    public void RemoveEvent(int id, Delegate del)
    {
        m_loop.RemoveEvent(id, del);
        // Delegate equality compares the target and the method, so a freshly built delegate for
        // the same method matches. Only the first matching record is removed, one per RemoveEvent
        // call.
        for (int i = 0; i < m_delRefs.Count; i++)
        {
            if (m_delRefs[i].id == id && m_delRefs[i].del == del)
            {
                m_delRefs.RemoveAt(i);
                break;
            }
        }
    }

    public void SendEvent(BaseEvent ev)
    {
        m_loop.SendEvent(ev);
    }

    /// <summary>
    /// This posts to the given loop, not to m_loop; it is the hand-off to another thread's queue.
    /// </summary>
    public void PostEvent(EventLoop loop, BaseEvent ev)
    {
        loop.PostEvent(ev);
    }

    public void Clear()
    {
        // Each recorded pair is removed once, so a pair added twice is removed twice.
        for(int i = 0;i < m_delRefs.Count;i++)
        {
            m_loop.RemoveEvent(m_delRefs[i].id, m_delRefs[i].del);
        }
        if(m_delRefs.Count > 0)
        {
            m_delRefs.Clear();
        }
    }
}
