/*
 * Stand-in for System.IO.Ports.SerialPort, built into DTU.exe only off Windows (see src/DTU.csproj).
 * Mono's own SerialPort cannot serve here: setting ParityReplace throws NotImplementedException,
 * Open on a pseudo-terminal fails on the DTR ioctl, and DataReceived is never raised. This one
 * holds only the members the tool calls. Open opens PortName as a file (such as the link made by
 * stubs/dtu_device.py); a background thread reads it and raises DataReceived with SerialData.Chars.
 * The line settings are kept but not applied: a pseudo-terminal has no baud rate or parity.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
        public SerialDataReceivedEventArgs(SerialData eventType)
        {
            EventType = eventType;
        }

        public SerialData EventType { get; }
    }

    public class SerialPort
    {
        private readonly object mLock = new object();
        private readonly Queue<byte> mReceived = new Queue<byte>();
        private int mFd = -1;
        private Thread mReader;

        public SerialPort(string portName)
        {
            PortName = portName;
        }

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; set; }
        public int BaudRate { get; set; } = 9600;
        public Parity Parity { get; set; }
        public int DataBits { get; set; } = 8;
        public StopBits StopBits { get; set; } = StopBits.One;
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public byte ParityReplace { get; set; }
        public bool IsOpen => mFd >= 0;

        public int BytesToRead
        {
            get { lock (mLock) return mReceived.Count; }
        }

        public static string[] GetPortNames()
        {
            return new[] { "ttyS*", "ttyUSB*", "ttyACM*" }
                .SelectMany(pattern => Directory.GetFiles("/dev", pattern)).ToArray();
        }

        public void Open()
        {
            if (IsOpen)
                throw new InvalidOperationException("The port is already open.");
            int fd = open(PortName, O_RDWR | O_NOCTTY);
            if (fd < 0)
                throw new IOException($"The port '{PortName}' does not exist or cannot be opened.");
            mFd = fd;
            mReader = new Thread(ReadLoop) { IsBackground = true };
            mReader.Start(fd);
        }

        public void Close()
        {
            int fd = mFd;
            if (fd < 0)
                return;
            mFd = -1;
            // The reader polls with a short time-out, so it sees mFd change and stops before the
            // descriptor is closed and its number can be given out again.
            if (mReader != null && mReader != Thread.CurrentThread)
                mReader.Join(1000);
            close(fd);
            DiscardInBuffer();
        }

        public void DiscardInBuffer()
        {
            lock (mLock) mReceived.Clear();
        }

        public void DiscardOutBuffer()
        {
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            byte[] data = buffer.Skip(offset).Take(count).ToArray();
            int done = 0;
            while (done < data.Length)
            {
                int n = write(mFd, data.Skip(done).ToArray(), (IntPtr)(data.Length - done));
                if (n < 0)
                    throw new IOException($"Writing to '{PortName}' failed.");
                done += n;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (mLock)
            {
                int n = Math.Min(count, mReceived.Count);
                for (int i = 0; i < n; i++)
                    buffer[offset + i] = mReceived.Dequeue();
                return n;
            }
        }

        private void ReadLoop(object state)
        {
            int fd = (int)state;
            byte[] chunk = new byte[4096];
            PollFd[] fds = { new PollFd { fd = fd, events = POLLIN } };
            while (mFd == fd)
            {
                fds[0].revents = 0;
                if (poll(fds, 1, 100) <= 0 || mFd != fd)
                    continue;
                int n = read(fd, chunk, (IntPtr)chunk.Length);
                if (n <= 0)
                {
                    // The other end has gone (EIO on a pseudo-terminal); wait for it to come back.
                    Thread.Sleep(100);
                    continue;
                }
                lock (mLock)
                {
                    for (int i = 0; i < n; i++)
                        mReceived.Enqueue(chunk[i]);
                }
                DataReceived?.Invoke(this, new SerialDataReceivedEventArgs(SerialData.Chars));
            }
        }

        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, uint count, int timeout);
    }
}
