using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using VELDANIA.Terminal.Communicator;
using Xunit;

namespace VELDANIA.Tests.Terminal
{
    /// <summary>
    /// A connected terminal Port on one side of a pty and the test, playing the device with its
    /// bootloader, on the other; records the port's and its streams' events in order.
    /// </summary>
    internal sealed class TerminalLink : IDisposable
    {
        public readonly Pty Pty = new Pty();
        public readonly Port Port = new Port();
        private readonly List<string> _events = new List<string>();

        public TerminalLink()
        {
            Port.TextArrived += (s, e) => Record("Text:" + e.Text);
            Port.BLActivated += (s, e) => Record("BLActivated");
            Port.BLDeactivated += (s, e) => Record("BLDeactivated");
            Port.BLVersionChanged += (s, e) => Record("BLVersionChanged");
            Port.Reset += (s, e) => Record("Reset");

            var config = new ConfigManager();
            config.Values = new Configuration
            {
                SerialPort_Port = Pty.SlaveName, SerialPort_BaudRate = 38400, SerialPort_DataBits = 8,
                SerialPort_Parity = Parity.None, SerialPort_StopBits = StopBits.One,
                General_QueryVersionOnConnect = true
            };
            Port.Connect(config);
        }

        /// <summary>
        /// Records a stream's events: Progress as "Progress:done/total", the others by name.
        /// </summary>
        public void Watch(BinaryStream stream)
        {
            stream.Event += (s, e) => Record(e.EventType == BinaryStreamEventType.Progress
                ? "Progress:" + e.CompletedBytes + "/" + e.TotalBytes : e.EventType.ToString());
            stream.Stopped += (s, e) => Record("Stopped");
        }

        /// <summary>
        /// Answers the device's download request as the download dialog does: the watched stream
        /// writes to file.
        /// </summary>
        public void AcceptDownloadTo(string file)
        {
            Port.DownloadRequest += (s, e) =>
            {
                DownloadBinaryStream stream = Port.GetDownloadFileStream();
                Watch(stream);
                stream.Filename = file;
                stream.Start();
            };
        }

        public static byte[] Frame(MessageCommand command, params byte[] payload)
        {
            return new Message(command, payload).ToByteArray();
        }

        public void Send(MessageCommand command, params byte[] payload)
        {
            Pty.Write(Frame(command, payload));
        }

        /// <summary>
        /// Asserts the port's next bytes on the line are exactly this frame.
        /// </summary>
        public void Expect(MessageCommand command, params byte[] payload)
        {
            Assert.Equal(Frame(command, payload), Pty.ReadAll());
        }

        public string[] Events
        {
            get { lock (_events) return _events.ToArray(); }
        }

        public void Record(string name)
        {
            lock (_events)
            {
                _events.Add(name);
                Monitor.PulseAll(_events);
            }
        }

        public bool WaitFor(string name, int timeoutMs = 3000)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (_events)
            {
                while (!_events.Contains(name))
                {
                    var left = deadline - DateTime.Now;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_events, left))
                        return _events.Contains(name);
                }
                return true;
            }
        }

        public void Dispose()
        {
            Port.Disconnect();
            Pty.Dispose();
        }
    }
}
