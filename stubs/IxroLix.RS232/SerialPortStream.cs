// Stand-in for the outside serial-port library behind IxroLix.RS232.IO.Ports, which is not served
// by any package registry. Only the members the amplifier code and the tray program call are here;
// the real work is handed on to System.IO.Ports.SerialPort. Mono never raises that class's
// DataReceived, so a reader thread raises this class's DataReceived itself.
// Port names: "COM<n>" opens the device node /dev/COM<n> (a link to a real tty or to a stand-in's
// pty), and GetPortNames lists those nodes; a name containing '/' is opened as given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace IxroLix.RS232.IO.Ports
{
    public enum Parity
    {
        None = 0
    }

    public enum StopBits
    {
        One = 1
    }

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPortStream : IDisposable
    {
        private const string DeviceFolder = "/dev/";

        private readonly System.IO.Ports.SerialPort _port = new System.IO.Ports.SerialPort();
        private readonly Queue<byte> _received = new Queue<byte>();
        /// <summary>
        /// Cleared by Close; each Open gives its reader thread a new one.
        /// </summary>
        private StrongBox<bool> _reading = new StrongBox<bool>(false);

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public SerialPortStream()
        {
        }

        public SerialPortStream(string port, int baud, int data, Parity parity, StopBits stopbits)
        {
            PortName = port;
            BaudRate = baud;
            DataBits = data;
            Parity = parity;
            StopBits = stopbits;
        }

        /// <summary>
        /// The names of the /dev/COM&lt;n&gt; device nodes, as "COM&lt;n&gt;".
        /// </summary>
        public static string[] GetPortNames()
        {
            if (!Directory.Exists(DeviceFolder))
                return new string[0];
            return Directory.GetFileSystemEntries(DeviceFolder, "COM*").Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public Parity Parity { get; set; } = Parity.None;
        public StopBits StopBits { get; set; } = StopBits.One;
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }

        public bool IsOpen
        {
            get { return _port.IsOpen; }
        }

        public int BytesToRead
        {
            get { lock (_received) return _received.Count; }
        }

        public void Open()
        {
            _port.PortName = PortName.Contains("/") ? PortName : DeviceFolder + PortName;
            _port.BaudRate = BaudRate;
            _port.DataBits = DataBits;
            _port.Parity = (System.IO.Ports.Parity)Parity;
            _port.StopBits = (System.IO.Ports.StopBits)StopBits;
            _port.DtrEnable = DtrEnable;
            _port.RtsEnable = RtsEnable;
            _port.ReadTimeout = 100;
            _port.Open();

            lock (_received) _received.Clear();
            _reading = new StrongBox<bool>(true);
            new Thread(ReadLoop) { IsBackground = true, Name = "SerialPortStream " + PortName }.Start(_reading);
        }

        /// <summary>
        /// Does not wait for the reader thread: its DataReceived handler may itself be waiting for
        /// the thread that closes the port.
        /// </summary>
        public void Close()
        {
            _reading.Value = false;
            if (_port.IsOpen)
                _port.Close();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_received)
            {
                int n = Math.Min(count, _received.Count);
                for (int i = 0; i < n; i++)
                    buffer[offset + i] = _received.Dequeue();
                return n;
            }
        }

        /// <summary>
        /// Writes from several threads (commands and acknowledgements) go out one at a time.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            lock (_port)
                _port.Write(buffer, offset, count);
        }

        /// <summary>
        /// Moves what the port delivers into the receive queue and raises DataReceived for each
        /// chunk, until Close.
        /// </summary>
        private void ReadLoop(object state)
        {
            StrongBox<bool> reading = (StrongBox<bool>)state;
            byte[] chunk = new byte[4096];
            while (reading.Value)
            {
                int n;
                try
                {
                    n = _port.BaseStream.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    // Closed under the reader, or the device went away: nothing more arrives.
                    break;
                }
                if (n <= 0 || !reading.Value)
                    continue;

                lock (_received)
                {
                    for (int i = 0; i < n; i++)
                        _received.Enqueue(chunk[i]);
                }
                DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
            }
        }

        public void Dispose()
        {
            Close();
            _port.Dispose();
        }
    }
}
