/*
 * Tests the DTU serial protocol. They check that ProtocolDTU frames requests as CR LF terminated
 * lines, finds where a reply frame ends and checks replies before use. They also drive a
 * Communicate link against a device started by the harness, to test a timeout and a YMODEM
 * upgrade. Each device test opens the port on device.Link and closes it inside a using block, so
 * the device is disposed after the port.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using DTU.JsonData;
using DTU.Protocol;
using Xunit;
using static DTU.Common.Helper;
using static DTU.JsonData.JsonDTU;
using static DTU.Tests.Harness;

namespace DTU.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own protocol
        /// object.
        /// </summary>
        readonly ProtocolDTU mProtocol = new ProtocolDTU();

        static byte[] Bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        [Fact]
        public void AFrameEndsWithItsLineEnd()
        {
            string msg = string.Empty;
            List<byte> frame = new List<byte>(Bytes("{\"respond\":\"read\""));
            Assert.False(mProtocol.ReceiveEnd(ref frame, ref msg));
            frame.AddRange(Bytes("}\r"));
            // A closing brace and a lone carriage return still do not end the frame; only the full
            // CR LF pair does.
            Assert.False(mProtocol.ReceiveEnd(ref frame, ref msg));
            frame.Add((byte)'\n');
            Assert.True(mProtocol.ReceiveEnd(ref frame, ref msg));
        }

        [Fact]
        public void RequestsAreLinesOfJson()
        {
            string msg = string.Empty;
            // The setup request is the bare "+++" line, not JSON, and msg gets its text without
            // the line end.
            Assert.Equal(Bytes("+++\r\n"), mProtocol.GetIntoSetupRequestFrame(ref msg));
            Assert.Equal("+++", msg);
            Assert.Equal(Bytes("{\"cmd\":\"write\",\"data\":{\"id\":\"1\"}}\r\n"),
                mProtocol.GetWriteRequestFrame(new Dictionary<string, string> { { "id", "1" } }, ref msg));
            Assert.Equal(Bytes("{\"cmd\":\"function\",\"action\":\"reboot\"}\r\n"), mProtocol.GetFunctionRequestFrame("reboot", ref msg));
        }

        [Fact]
        public void RepliesAreCheckedBeforeUse()
        {
            string msg = string.Empty;
            Assert.True(mProtocol.AnalysisIntoSetupResponse(Bytes("OK\r\n"), ref msg));
            Assert.False(mProtocol.AnalysisIntoSetupResponse(Bytes("ERROR\r\n"), ref msg));
            // An empty buffer fails, just as any text other than OK does.
            Assert.False(mProtocol.AnalysisIntoSetupResponse(new byte[0], ref msg));

            JsonBase reply = new FunctionResponse();
            Assert.False(mProtocol.AnalysisReadResponse(new byte[0], ref reply));
            Assert.False(mProtocol.AnalysisReadResponse(Bytes("OK\r\n"), ref reply));
            // The reply is replaced through ref by the parsed object, and a code of 404 still
            // passes, so the check is on form, not on success.
            Assert.True(mProtocol.AnalysisReadResponse(Bytes("{\"action\":\"x\",\"code\":404,\"respond\":\"function\",\"data\":{}}\r\n"), ref reply));
            Assert.Equal(404, ((FunctionResponse)reply).code);
        }

        [Fact]
        public void ASilentDeviceTimesOut()
        {
            using (Device device = StartDevice("--boot " + Path.GetTempFileName()))
            {
                Communicate.Communicate comm = new Communicate.Communicate(mProtocol) { OverTime = 300 };
                comm.SetPort(device.Link, 115200, Parity.None, 8, StopBits.One);
                string msg = string.Empty;
                // With no answer within the OverTime of 300, the request returns an empty result
                // and records OVER_TIME.
                Assert.Empty(comm.RequestWithChecking(mProtocol.GetReadRequestFrame(ref msg), true));
                Assert.Equal(ErrorMessage.OVER_TIME, comm.ErrorMessage);
                comm.Close();
            }
        }

        [Fact]
        public void AnUpgradeNeedsNoProgressListener()
        {
            string output = Path.GetTempFileName();
            List<string> log = new List<string>();
            using (Device device = StartDevice("--boot " + output))
            {
                ProtocolYMODEM ymodem = new ProtocolYMODEM { UpgradePacket = new byte[] { 1, 2, 3 }, UpgradePacketName = "fw.bin" };
                // Only MessageReceived is subscribed and no progress handler, so the upgrade must
                // run without one.
                ymodem.MessageReceived += (time, type, message) => log.Add(message);
                Communicate.Communicate comm = new Communicate.Communicate(ymodem);
                comm.SetPort(device.Link, 115200, Parity.None, 8, StopBits.One);
                // Communicate is built around ymodem, and ymodem is given the link back before
                // SendYmodem runs.
                ymodem.Comm = comm;
                ymodem.SendYmodem();
                Assert.Equal("Upgrade successfully!", log[log.Count - 1]);

                // Another thread sets StopUpgrade after 500 ms, so this second upgrade must end
                // with the failure message.
                new Thread(() => { Thread.Sleep(500); ymodem.StopUpgrade = true; }).Start();
                ymodem.SendYmodem();
                Assert.Equal("Upgrade failed!", log[log.Count - 1]);
                comm.Close();
            }
            // After disposal, the file given with --boot holds exactly the three payload bytes.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(output));
        }
    }
}
