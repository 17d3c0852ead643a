// Part of the server stand-ins (referee and simulator server): their TCP side. Not a rebuilt server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Listens on a TCP port and reads each client on a thread of its own until it drops; m_clients
/// holds the connected ones (userId -1 until a client logs in).
/// </summary>
public abstract class StandInServer
{
    protected class Client
    {
        public TcpClient tcp;
        public int userId = -1;
    }

    protected readonly List<Client> m_clients = new List<Client>();
    TcpListener m_listener;

    /// <summary>Reads the client's stream until it ends.</summary>
    protected abstract void Read(Client c, NetworkStream stream);

    protected void Listen(int port)
    {
        m_listener = new TcpListener(IPAddress.Any, port);
        m_listener.Start();
        Thread accept = new Thread(Accept);
        accept.IsBackground = true;
        accept.Start();
    }

    public virtual void Stop()
    {
        m_listener.Stop();
        lock (m_clients)
        {
            foreach (Client c in m_clients)
            {
                c.tcp.Close();
            }
            m_clients.Clear();
        }
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                Client c = new Client();
                c.tcp = m_listener.AcceptTcpClient();
                lock (m_clients)
                {
                    m_clients.Add(c);
                }
                Thread serve = new Thread(() => Serve(c));
                serve.IsBackground = true;
                serve.Start();
            }
        }
        catch (SocketException)
        {
            // The listener was stopped.
        }
    }

    void Serve(Client c)
    {
        try
        {
            Read(c, c.tcp.GetStream());
        }
        catch (Exception)
        {
            // Dropped, or the server was stopped.
        }
        lock (m_clients)
        {
            m_clients.Remove(c);
        }
        c.tcp.Close();
    }

    protected static void Send(Client c, byte[] frame)
    {
        try
        {
            lock (c)
            {
                c.tcp.GetStream().Write(frame, 0, frame.Length);
            }
        }
        catch (Exception)
        {
            // The reading thread sees the drop.
        }
    }

    /// <summary>The stand-in's program: runs the server until Ctrl+C.</summary>
    public static void Run(string name, int port, Action start, Action stop)
    {
        start();
        Console.WriteLine(name + " stand-in listening on port " + port);
        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            quit.Set();
        };
        quit.WaitOne();
        stop();
    }
}
