/*
 * Drives a serial port for request/reply traffic with a device. The public request methods open
 * the port on demand and pass bytes to WritePort, which sends them whole or in BlockSize chunks;
 * when a reply is expected they block in ReadPort. Replies arrive on the SerialPort event thread
 * in PortDataReceived, which appends bytes to a shared buffer, asks CommProtocol whether the frame
 * is complete, and signals the event that ReadPort waits on. mCheckingMode, set by each public
 * request, decides whether incoming bytes are buffered and logged as hex or only logged as ASCII.
 * All traffic and failures go out through MessageReceived, and the latest failure is kept in
 * ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using DTU.Common;
using static DTU.Common.Helper;
using DTU.Language;
using DTU.Protocol;

namespace DTU.Communicate
{
    public class Communicate
    {
        #region Fields
        /// <summary>
        /// Set by PortDataReceived when the protocol reports a complete reply, and read by ReadPort
        /// as the success condition; WritePort and ReadWithChecking clear it before each exchange.
        /// </summary>
        private bool mEndReceived;
        /// <summary>
        /// Starts on COM1 with default settings until SetPort replaces them.
        /// </summary>
        readonly SerialPort mrPort = new SerialPort("COM1");
        /// <summary>
        /// Starts signalled, but ReadPort resets it before every wait, so only data that arrives
        /// during a wait can wake it.
        /// </summary>
        readonly ManualResetEvent mrReceiveEvent = new ManualResetEvent(true);
        /// <summary>
        /// True makes received bytes count toward a reply and be logged as hex; false only logs
        /// them as ASCII text and never completes a reply.
        /// </summary>
        private bool mCheckingMode = true;
        #endregion
        #region Properties
        public bool StopFlag { get; set; }
        /// <summary>
        /// Must be set before any checking-mode reception: PortDataReceived calls it for every
        /// chunk, and a missing protocol ends up recorded as PORT_EXCEPTION.
        /// </summary>
        public IProtocol CommProtocol { private get; set; }

        public ErrorMessage ErrorMessage { get; set; }

        //Set the number of bytes sent at a time.The default is -1 (send all at once)
        public int BlockSize { get; set; } = -1;

        //Set the timeout for reception
        public int OverTime { get; set; } = 6000;
        #endregion

        private List<byte> mReceiveBuffer = new List<byte>();
        public event MessageEventHandler MessageReceived;
        public Communicate()
        {
            // Without this subscription no reply is ever buffered, so every checked request would
            // time out.
            mrPort.DataReceived += PortDataReceived;
        }

        public Communicate(IProtocol protocol)
        {
            CommProtocol = protocol;
            mrPort.DataReceived += PortDataReceived;
        }

        /// <summary>
        /// Finalizer, closes the port
        /// </summary>
        ~Communicate()
        {
            Close();
        }

        /// <summary>
        /// Set Port Communication Parameters
        /// </summary>
        public void SetPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // An open port is closed first, as its name can't change while it is open; the
            // settings take effect when the next request opens it again.
            Close();
            mrPort.PortName = portName;
            mrPort.BaudRate = baudRate;
            mrPort.Parity = parity;
            mrPort.DataBits = dataBits;
            mrPort.StopBits = stopBits;
            mrPort.DtrEnable = true;
            mrPort.RtsEnable = true;
            // A value of 0 turns parity-error byte replacement off, so received bytes reach the
            // buffer unchanged.
            mrPort.ParityReplace = 0;
            ErrorMessage = ErrorMessage.NONE;
        }


        /// <summary>
        /// Open Port
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            if (!mrPort.IsOpen)
            {
                try
                {
                    mrPort.Open();
                    StopFlag = false;
                    // The pause followed by the discards drops any bytes the device or driver
                    // produced while the port was opening, so they can't be mistaken for the first
                    // reply.
                    Thread.Sleep(500);
                    mrPort.DiscardInBuffer();
                    mrPort.DiscardOutBuffer();
                    SendCustomMessage(CustomMessage.PORT, $"Port({mrPort.PortName}) opened");
                }
                catch
                {
                    ErrorMessage = ErrorMessage.OPEN_PORT_ERROR;
                    SendCustomMessage(CustomMessage.ERROR, "Open port error");
                    return false;
                }
            }
            // Returns true without any action when the port is already open, so callers can invoke
            // Open before every request.
            return true;
        }

        /// <summary>
        /// Close port
        /// </summary>
        public void Close()
        {
            //Signal stop
            if (mrPort.IsOpen)
            {
                // StopFlag makes a pending ReadPort or RequestCyclicity loop return false the next
                // time its wait ends; the short sleep gives them a moment before the port closes.
                StopFlag = true;
                Thread.Sleep(50);
                mrPort.Close();
                SendCustomMessage(CustomMessage.PORT, $"Port({mrPort.PortName}) closed");
            }
        }

        /// <summary>
        /// Verify the mechanism for transmitting data
        /// </summary>
        /// <param name="pBytes"></param>
        /// <param name="pResponse"></param>
        /// <returns></returns>
        public byte[] RequestWithChecking(byte[] pBytes, bool pResponse)
        {
            mCheckingMode = true;
            // An empty array, never null, is the result when the port can't open or no complete
            // reply arrives within the gap timeout.
            byte[] result = new byte[0];

            if (Open())
            {
                List<byte> sendlist = new List<byte>();
                sendlist.AddRange(pBytes);
                WritePort(sendlist);

                if (pResponse)//when port sends data and then receives data 
                {
                    //wait for response
                    if (ReadPort(OverTime))
                    {
                        result = mReceiveBuffer.ToArray();
                    }
                    else
                    {
                        SendCustomMessage(CustomMessage.ERROR, LanguageService.GetLanguageString("Communicate over time!"));
                    }
                }
                else // only sends data
                {
                    // With no reply expected, the fixed pause gives the device time to take in the
                    // frame before the caller sends again.
                    Thread.Sleep(200);
                }
            }

            return result;
        }

        /// <summary>
        /// Do not verify the mechanism for transmitting data
        /// </summary>
        /// <param name="pBytes"></param>
        public void RequestWithoutChecking(byte[] pBytes)
        {
            // In this mode replies are only logged as ASCII text, and nothing waits for them or
            // returns them.
            mCheckingMode = false;
            Open();
            if (mrPort.IsOpen)
            {
                var sendlist = new List<byte>();
                sendlist.AddRange(pBytes);
                WritePort(sendlist);
            }
        }

        /// <summary>
        /// Loop transmit data
        /// </summary>
        /// <param name="pBytes"></param>
        /// <returns></returns>
        public byte[] RequestCyclicity(byte[] pBytes)
        {
            mCheckingMode = true;
            byte[] result = new byte[0];

            Open();
            if (mrPort.IsOpen)
            {
                var sendlist = new List<byte>();
                sendlist.AddRange(pBytes);
                // Resends the same frame each time a full second passes with no data, so the loop
                // ends only on a complete reply or when StopFlag is set; there is no retry limit.
                do
                {
                    //Loop sends data until the receive packet is correct or the app exits
                    if (StopFlag) return result;

                    //send data
                    WritePort(sendlist);
                }
                while (!ReadPort(1000));
                result = mReceiveBuffer.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Write Bytes Data
        /// </summary>
        /// <param name="pBytes"></param>
        /// <returns></returns>
        public bool WriteBytes(byte[] pBytes)
        {
            if (Open())
            {
                List<byte> sendlist = new List<byte>();
                sendlist.AddRange(pBytes);
                WritePort(sendlist);
                return ErrorMessage != ErrorMessage.WRITE_FAILED;
            }
            return false;
        }

        /// <summary>
        ///  Read data from the port and verify them
        /// </summary>
        /// <param name="overTime"></param>
        /// <returns></returns>
        public byte[] ReadWithChecking(int overTime)
        {
            mCheckingMode = true;
            // Nothing is written here, so the buffer and end flag are cleared directly, which
            // WritePort would otherwise do, to wait for a frame the device sends on its own.
            mReceiveBuffer.Clear();
            mEndReceived = false;
            if (Open() && ReadPort(overTime))
            {
                return mReceiveBuffer.ToArray();
            }

            return new byte[0];
        }

        private void SendCustomMessage(CustomMessage pType, string pMessage)
        {
            var time = DateTime.Now;
            // Listeners run asynchronously, so the timestamp is taken at the call, not when a
            // handler runs, and the caller never blocks on logging. BeginInvoke takes one target
            // at a time, so each listener is started on its own.
            if (MessageReceived != null)
                foreach (MessageEventHandler handler in MessageReceived.GetInvocationList())
                    handler.BeginInvoke(time, pType, pMessage, null, null);
        }


        //Write data to port
        private void WritePort(List<byte> pByteList)
        {
            if (mrPort.IsOpen)
            {
                // Clearing the buffers, the reply buffer and the end flag before sending makes
                // sure the next reply holds only bytes that arrive after this write.
                mrPort.DiscardOutBuffer();
                mrPort.DiscardInBuffer();
                ErrorMessage = ErrorMessage.NONE;
                mReceiveBuffer.Clear();
                mEndReceived = false;

                if (BlockSize == -1)
                {
                    mrPort.Write(pByteList.ToArray(), 0, pByteList.Count);
                    SendCustomMessage(CustomMessage.SEND,
                        mCheckingMode
                            ? BitConverter.ToString(pByteList.ToArray()).Replace("-", " ")
                            : Encoding.ASCII.GetString(pByteList.ToArray()));
                }
                else
                {
                    //Calculate the number of sends
                    var lTimes = pByteList.Count % BlockSize == 0
                        ? pByteList.Count / BlockSize
                        : pByteList.Count / BlockSize + 1;
                    for (int i = 0; i < lTimes; i++)
                    {
                        int lLength = BlockSize;
                        // Only the last chunk can be short: for i = 2 in the example, 3 * 4 = 12 >
                        // 10, so it sends 10 - 8 = 2 bytes.
                        if ((i + 1) * BlockSize > pByteList.Count)
                        {
                            lLength = pByteList.Count - BlockSize * i;
                        }
                        var lSendBytes = pByteList.GetRange(BlockSize * i, lLength);
                        try
                        {
                            mrPort.Write(lSendBytes.ToArray(), 0, lSendBytes.Count);
                            SendCustomMessage(CustomMessage.SEND, BitConverter.ToString(lSendBytes.ToArray()).Replace("-", " "));
                        }
                        catch (Exception)
                        {
                            // A failed chunk is recorded, but the loop goes on to send the
                            // remaining chunks.
                            ErrorMessage = ErrorMessage.WRITE_FAILED;
                        }
                    }
                }

            }
        }

        //Read response data from port
        private bool ReadPort(int overTime)
        {
            // The timeout applies to each gap between received chunks, not to the whole reply:
            // every chunk sets the event and restarts the wait, so a reply that keeps arriving can
            // take longer than overTime overall.
            bool bResult;
            do
            {
                mrReceiveEvent.Reset();
                bool bFlag = mrReceiveEvent.WaitOne(overTime, false);
                // The loop goes on only when data arrived but the reply is not yet complete; it
                // ends on completion or on a wait that timed out.
                bResult = !mEndReceived && bFlag;
                // StopFlag is checked only after the wait returns, so a stop request can take up
                // to overTime to be noticed here.
                if (StopFlag) return false;
            } while (bResult);

            if (!mEndReceived)
            {
                ErrorMessage = ErrorMessage.OVER_TIME;
            }
            return mEndReceived;
        }

        //Port Receive Data event
        private void PortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (e.EventType == SerialData.Chars)
            {
                try
                {
                    // Reads everything available in one go; the protocol, not this handler,
                    // decides where a frame ends.
                    var i = mrPort.BytesToRead;
                    var lReceived = new byte[i];
                    mrPort.Read(lReceived, 0, i);

                    if (mCheckingMode)//check mode
                    {
                        SendCustomMessage(CustomMessage.RECEIVE, BitConverter.ToString(lReceived).Replace("-", " "));
                        //Package data
                        mReceiveBuffer.AddRange(lReceived);
                        //Receive complete
                        var lMessage = string.Empty;

                        // The buffer is passed by reference, so the protocol may trim or replace
                        // it, and whatever it leaves is what the request methods return.
                        mEndReceived = CommProtocol.ReceiveEnd(ref mReceiveBuffer, ref lMessage);

                        // Signals after every chunk, complete or not, so ReadPort wakes up,
                        // rechecks mEndReceived and restarts its gap timeout.
                        mrReceiveEvent.Set();
                    }
                    else
                    {

                        SendCustomMessage(CustomMessage.RECEIVE, Encoding.ASCII.GetString(lReceived));
                    }

                }
                catch (Exception)
                {
                    // Read or protocol failures are only recorded here; ReadPort then runs into
                    // its timeout and reports OVER_TIME.
                    ErrorMessage = ErrorMessage.PORT_EXCEPTION;
                }
            }
        }
    }
}
