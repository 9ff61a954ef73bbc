using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace VELDANIA.Tests
{
    /// <summary>
    /// The master side of a pseudo-terminal, so a test can play the serial device: the code under
    /// test opens SlaveName as its port (Mono needs the pty shim from stubs/ptyshim for that).
    /// </summary>
    public sealed class Pty : IDisposable
    {
        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll(PollFd[] fds, uint nfds, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int readlink(string path, byte[] buf, IntPtr size);

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        private const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1;
        private readonly int _fd;
        private readonly List<byte> _pending = new List<byte>();

        public string SlaveName { get; }

        public Pty()
        {
            _fd = posix_openpt(O_RDWR | O_NOCTTY);
            if (_fd < 0 || grantpt(_fd) != 0 || unlockpt(_fd) != 0)
                throw new InvalidOperationException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            SlaveName = Marshal.PtrToStringAnsi(ptsname(_fd));
        }

        public void Write(params byte[] data)
        {
            write(_fd, data, (IntPtr)data.Length);
        }

        /// <summary>
        /// Everything that arrives until the line has been quiet for quietMs (at most timeoutMs in all).
        /// </summary>
        public byte[] ReadAll(int timeoutMs = 2000, int quietMs = 150)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            var got = new List<byte>(_pending);
            _pending.Clear();
            var buf = new byte[4096];
            while (DateTime.Now < deadline)
            {
                var fds = new[] { new PollFd { fd = _fd, events = POLLIN } };
                if (poll(fds, 1, got.Count > 0 ? quietMs : 50) <= 0 || (fds[0].revents & POLLIN) == 0)
                {
                    if (got.Count > 0) break;
                    continue;
                }
                int n = read(_fd, buf, (IntPtr)buf.Length);
                if (n <= 0) { Thread.Sleep(20); continue; }
                for (int i = 0; i < n; i++) got.Add(buf[i]);
            }
            return got.ToArray();
        }

        /// <summary>
        /// Whether this process still holds SlaveName open, as a port that was never closed does
        /// (once the master is closed, the fd's link reads "SlaveName (deleted)").
        /// </summary>
        public bool SlaveIsOpenHere()
        {
            var buf = new byte[256];
            return Directory.GetFiles("/proc/self/fd").Any(fd =>
            {
                int n = readlink(fd, buf, (IntPtr)buf.Length);
                return n > 0 && Encoding.ASCII.GetString(buf, 0, n).Split(' ')[0] == SlaveName;
            });
        }

        public void Dispose()
        {
            close(_fd);
        }
    }
}
