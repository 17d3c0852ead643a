using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// A pseudo-terminal pair standing in for a serial device: the slave is linked as ./NAME in the
/// working directory, where the serial code opens port NAME, and the test reads the master.
/// </summary>
sealed class Pty : IDisposable
{
    [StructLayout(LayoutKind.Sequential)]
    struct PollFd
    {
        public int fd;
        public short events;
        public short revents;
    }

    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int poll(PollFd[] fds, UIntPtr nfds, int timeout);
    [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, UIntPtr count);
    [DllImport("libc")] static extern int close(int fd);

    const int O_RDWR = 2;
    const int O_NOCTTY = 0x100;
    const short POLLIN = 1;

    readonly int m_master;
    readonly string m_link;

    public Pty(string name)
    {
        m_master = posix_openpt(O_RDWR | O_NOCTTY);
        if (m_master < 0 || grantpt(m_master) != 0 || unlockpt(m_master) != 0)
        {
            throw new IOException("no pseudo-terminal");
        }
        m_link = Path.Combine(Environment.CurrentDirectory, name);
        File.Delete(m_link);
        File.CreateSymbolicLink(m_link, Marshal.PtrToStringAnsi(ptsname(m_master)));
    }

    /// <summary>
    /// The next count bytes written to the port; fewer if they do not come within timeoutMs.
    /// </summary>
    public byte[] Read(int count, int timeoutMs = 5000)
    {
        byte[] data = new byte[count];
        int got = 0;
        Stopwatch sw = Stopwatch.StartNew();
        while (got < count && sw.ElapsedMilliseconds < timeoutMs)
        {
            PollFd[] fds = { new PollFd { fd = m_master, events = POLLIN } };
            byte[] buf = new byte[count - got];
            int n = poll(fds, (UIntPtr)1, 100) > 0 ? (int)read(m_master, buf, (UIntPtr)buf.Length) : 0;
            if (n > 0)
            {
                Array.Copy(buf, 0, data, got, n);
                got += n;
            }
            else
            {
                System.Threading.Thread.Sleep(10);
            }
        }
        Array.Resize(ref data, got);
        return data;
    }

    public void Dispose()
    {
        File.Delete(m_link);
        close(m_master);
    }
}
