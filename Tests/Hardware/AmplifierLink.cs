using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxroLix.Hardware;
using Xunit;

namespace VELDANIA.Tests.Hardware
{
    /// <summary>
    /// An AmplifierController on one side of a pty and the test, playing the amplifier, on the
    /// other; records the controller's events in the order they are raised.
    /// </summary>
    internal sealed class AmplifierLink : IDisposable
    {
        public readonly Pty Pty = new Pty();
        public readonly AmplifierController Controller;
        private readonly List<string> _events = new List<string>();

        public AmplifierLink(AmplifierType type)
        {
            Controller = new AmplifierController(type);
            Controller.Connecting += (s, e) => Record("Connecting");
            Controller.Connected += (s, e) => Record("Connected");
            Controller.ConnectionTimeout += (s, e) => Record("ConnectionTimeout");
            Controller.Disconnecting += (s, e) => Record("Disconnecting");
            Controller.Disconnected += (s, e) => Record("Disconnected");
            Controller.ModelChanged += (s, e) => Record("ModelChanged");
            Controller.StatusChanged += (s, e) => Record("StatusChanged");
            Controller.BandStatusChanged += (s, e) => Record("BandStatusChanged");
        }

        /// <summary>
        /// A 600S controller that has connected and had its PCB-versions request answered by a 600S
        /// (so no model change); the handshake frames are already read off the line.
        /// </summary>
        public static AmplifierLink Connected()
        {
            var link = new AmplifierLink(AmplifierType.VELDANIA600S);
            link.Controller.Connect(link.Pty.SlaveName);
            link.Pty.ReadAll();
            link.Pty.Write(Frame(0x11, 30, (3, 1)));
            Assert.True(link.WaitFor("Connected"));
            link.Pty.ReadAll();
            return link;
        }

        public string[] Events
        {
            get { lock (_events) return _events.ToArray(); }
        }

        private void Record(string name)
        {
            lock (_events)
            {
                _events.Add(name);
                Monitor.PulseAll(_events);
            }
        }

        /// <summary>
        /// Waits until the event has been raised at least count times.
        /// </summary>
        public bool WaitFor(string name, int timeoutMs = 3000, int count = 1)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (_events)
            {
                while (_events.Count(n => n == name) < count)
                {
                    var left = deadline - DateTime.Now;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_events, left))
                        return _events.Count(n => n == name) >= count;
                }
                return true;
            }
        }

        /// <summary>
        /// A frame as the amplifier sends it: 0x55, message number, total length, body, and the
        /// checksum that makes all bytes sum to 0 modulo 256. Each field is (offset, value), little
        /// endian; a value above 255 fills two bytes.
        /// </summary>
        public static byte[] Frame(byte number, int length, params (int at, int value)[] fields)
        {
            var f = new byte[length];
            f[0] = 0x55;
            f[1] = number;
            f[2] = (byte)length;
            foreach (var field in fields)
            {
                f[field.at] = (byte)field.value;
                if (field.value > 0xFF)
                    f[field.at + 1] = (byte)(field.value >> 8);
            }
            f[length - 1] = (byte)(-f.Take(length - 1).Sum(b => (int)b));
            return f;
        }

        public static string Hex(byte[] data)
        {
            return BitConverter.ToString(data);
        }

        public void Dispose()
        {
            Controller.Dispose();
            Pty.Dispose();
        }
    }
}
