/*
 * Sends an upgrade image over a Communicate link using the YMODEM file transfer protocol, driven
 * by a state machine in SendYmodem. A caller sets Comm, UpgradePacket and UpgradePacketName,
 * subscribes to MessageReceived and SetProgressStep, then calls SendYmodem; setting StopUpgrade
 * from elsewhere makes the next wait turn into a cancel. Every wait goes through WaitChar, which
 * polls Comm for a control byte and maps it to a small result code, while ReceiveEnd, the
 * IProtocol hook, cuts an incoming buffer down to the first such control byte. Status text passes
 * through LanguageService so it follows the chosen language.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using static DTU.Common.Helper;
using DTU.Communicate;
using DTU.Common;
using DTU.Language;

namespace DTU.Protocol
{
    public class ProtocolYMODEM : IProtocol
    {
        /// <summary>
        /// YMODEM control bytes: C is the receiver's request to start with CRC-16 blocks, SOH and
        /// STX open 128- and 1024-byte blocks, and CTRLZ pads the last data block.
        /// </summary>
        public enum MarkChars : byte
        {
            NUL = 0x00,
            SOH = 0x01,
            STX = 0x02,
            EOT = 0x04,
            ACK = 0x06,
            NAK = 0x15,
            CAN = 0x18,
            C = 0x43,
            CTRLZ = 0x1A
        }
        /// <summary>
        /// Finds the earliest ACK, NAK, CAN or C in the buffer and reduces the frame to that single
        /// byte; for example {0x41, 0x06, 0x15} becomes {0x06}. Without any of those bytes the
        /// frame is left as is and false is returned.
        /// </summary>
        bool IProtocol.ReceiveEnd(ref List<byte> frame, ref string msg)
        {
            try
            {
                if (frame.Count < 1)
                    return false;

                int pos = -1;
                int index = -1;
                for (int i = 0; i < mCheckingBytes.Length; i++)
                {
                    index = frame.IndexOf(mCheckingBytes[i]);
                    // Keeps the smallest non-negative index seen so far; while pos is still -1 it
                    // simply takes the new index, which may also be -1.
                    pos = (pos == -1) ? index : ((index != -1) && (index < pos)) ? index : pos;
                }
                if (pos > -1)
                {
                    frame.RemoveRange(0, pos);
                    frame.RemoveRange(1, frame.Count - 1);
                    return true;
                }
            }
            catch { }
            return false;
        }

        #region 自有方法
        /// <summary>
        /// Counts CAN bytes received in a row; WaitChar resets it on any other byte, and the states
        /// cancel once it reaches 2.
        /// </summary>
        private int m_nCANNum;
        /// <summary>
        /// The bytes ReceiveEnd treats as a complete reply.
        /// </summary>
        private byte[] mCheckingBytes = new byte[] { (byte)MarkChars.ACK, (byte)MarkChars.NAK, (byte)MarkChars.CAN, (byte)MarkChars.C };

        public byte[] UpgradePacket { get; set; } = new byte[0];
        public string UpgradePacketName { get; set; } = string.Empty;
        /// <summary>
        /// Result codes: 0 stop requested, 1 C, 2 CAN, 3 exception, 4 gave up, 5 ACK, 6 NAK. Only
        /// the first byte of each read is examined; any other byte resets the CAN count and waiting
        /// goes on. The attempt counter allows 4001 read passes with 10 ms sleeps between them
        /// before returning 4.
        /// </summary>
        private int WaitChar()
        {
            try
            {
                int nTryNum = 0;
                int nMaxTry = 4000;
                byte[] readbyte = new byte[0];
                while (true)
                {
                    if (StopUpgrade)
                        return 0;
                    readbyte = Comm.ReadWithChecking(2000);
                    if (readbyte.Length != 0)
                    {
                        switch ((MarkChars)readbyte[0])
                        {
                            case MarkChars.CAN:
                                ++m_nCANNum;
                                return 2;
                            case MarkChars.C:
                                m_nCANNum = 0;
                                return 1;
                            case MarkChars.ACK:
                                m_nCANNum = 0;
                                return 5;
                            case MarkChars.NAK:
                                m_nCANNum = 0;
                                return 6;
                            default:
                                m_nCANNum = 0;
                                break;
                        }
                    }
                    if (nTryNum++ >= nMaxTry)
                        return 4;
                    Thread.Sleep(10);
                }
            }
            catch
            {
                return 3;
            }
        }
        /// <summary>
        /// Copying the event to a local before the null check keeps a concurrent unsubscribe from
        /// nulling it between the check and the call.
        /// </summary>
        private void SendCustomMessage(CustomMessage pType, string pMessage)
        {
            DateTime time = DateTime.Now;
            MessageEventHandler statusEvent = this.MessageReceived;
            if (statusEvent != null)
                statusEvent(time, pType, pMessage);
        }
        private void SendProgressStep(int step, int max)
        {
            ProgressEventHandler progressEvent = this.SetProgressStep;
            if (progressEvent != null)
                progressEvent(step, max);
        }
        public bool StopUpgrade { get; set; }
        /// <summary>
        /// Write-only from outside; SendYmodem does nothing when it is unset.
        /// </summary>
        public Communicate.Communicate Comm
        {
            private get;
            set;
        }

        /// <summary>
        /// Normal path: WAIT_C, BULID_HDRPKT, SEND_HDRPKT, WAIT_HDRACT, WAIT_C2, then BULID_DATA,
        /// SEND_DATA and WAIT_DATA_ACK once per block, then PROC_FINISH and WAIT_FINISH_ACK.
        /// </summary>
        public enum ProcessStatus
        {
            WAIT_C,
            CANCEL,
            BULID_HDRPKT,
            SEND_HDRPKT,
            WAIT_HDRACT,
            WAIT_C2,
            BULID_DATA,
            PROC_FINISH,
            SEND_DATA,
            WAIT_DATA_ACK,
            WAIT_FINISH_ACK
        }
        #endregion

        #region 公共方法
        public event MessageEventHandler MessageReceived;
        public event ProgressEventHandler SetProgressStep;

        /// <summary>
        /// result ends as 1 on success, -3 when WaitChar throws, -4 after a cancel and -1
        /// otherwise; the finally reports the outcome even for the early return below, which is
        /// therefore announced as a failed upgrade.
        /// </summary>
        public void SendYmodem()
        {
            int result = -1;
            try
            {
                if ((UpgradePacket.Length == 0) || (Comm == null))
                    return;
                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Start upgrading with YMODEM..."));
                // Reset here, so a stop requested before the call is discarded.
                StopUpgrade = false;

                ProcessStatus sendstatus = ProcessStatus.WAIT_C;
                bool loop = true;
                m_nCANNum = 0;

                List<byte> sendbytes = new List<byte>();
                int nCounterNum = 0;
                // Number of 1024-byte blocks, rounded up; for 2500 bytes this is 2 + 1 = 3, used
                // as the progress maximum.
                int nSum = (UpgradePacket.Length % 1024 == 0) ? UpgradePacket.Length / 1024 : (UpgradePacket.Length / 1024) + 1;

                while (loop)
                {
                    switch (sendstatus)
                    {
                        case ProcessStatus.WAIT_C:
                            {
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Wait C..."));
                                int n = WaitChar();
                                // ACK and NAK are not handled in this state, so the state stays
                                // the same and the next pass waits again.
                                switch (n)
                                {
                                    case 0://用户取消
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;
                                    case 1:
                                        sendstatus = ProcessStatus.BULID_HDRPKT;
                                        break;
                                    case 2:
                                        // A single CAN leaves the state unchanged so the next pass
                                        // waits again; a second CAN in a row cancels.
                                        if (m_nCANNum == 2)
                                            sendstatus = ProcessStatus.CANCEL;
                                        break;
                                    case 3://error
                                        loop = false;
                                        result = -3;
                                        // The return skips the remaining states, but the finally
                                        // still reports the failure with result -3.
                                        return;
                                    case 4://超时
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;
                                }
                                break;
                            }
                        case ProcessStatus.CANCEL:
                            {
                                // Sends CAN four times, 200 ms apart, then ends the loop with
                                // result -4.
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Cancel..."));
                                byte[] CAN_SINGLE = { (byte)MarkChars.CAN };
                                for (int i = 0; i < 4; i++)
                                {
                                    Comm.WriteBytes(CAN_SINGLE);
                                    Thread.Sleep(200);
                                }
                                loop = false;
                                result = -4;
                            }
                            break;

                        case ProcessStatus.BULID_HDRPKT://第1包包括指令序号（SOH）($00)和($FF)，128字节存放文件名、文件长度和CRC校验（循环冗余校验）
                            #region
                            {
                                // nCounterNum is still 0 here, so the header goes out as block 0
                                // with complement 255.
                                sendbytes.Clear();

                                //1.Message type, block 0
                                sendbytes.Add((byte)MarkChars.SOH);

                                //2.Block number
                                sendbytes.Add((byte)nCounterNum);

                                //3.1's complement block number
                                sendbytes.Add((byte)(255 - nCounterNum));

                                //4.FileName
                                sendbytes.AddRange(Encoding.ASCII.GetBytes(this.UpgradePacketName));
                                // The NUL after the name separates it from the decimal size that
                                // follows.
                                sendbytes.Add((byte)MarkChars.NUL);

                                //5.FileSize
                                sendbytes.AddRange(Encoding.ASCII.GetBytes(UpgradePacket.Length.ToString()));
                                sendbytes.Add((byte)MarkChars.NUL);

                                //6.去除文件大小信息后的填充字节（NULL）
                                while (sendbytes.Count < 131) sendbytes.Add((byte)MarkChars.NUL);

                                //7.CRC bytes
                                ushort ICRC = CRC16.CRC16Update(sendbytes.ToArray(), 3, 128);
                                // The CRC is appended high byte first.
                                sendbytes.Add((byte)(ICRC >> 8));
                                sendbytes.Add((byte)(ICRC));

                                sendstatus = ProcessStatus.SEND_HDRPKT;
                            }
                            #endregion
                            break;

                        case ProcessStatus.SEND_HDRPKT:
                            {
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Send upgrading packet information..."));
                                // A failed write ends the loop with result -1, and failure is
                                // reported.
                                if (!Comm.WriteBytes(sendbytes.ToArray()))
                                    loop = false;
                                // Data blocks are numbered from 1.
                                nCounterNum = 1;
                                sendstatus = ProcessStatus.WAIT_HDRACT;
                            }
                            break;

                        case ProcessStatus.WAIT_HDRACT:
                            {
                                // A C received here is not handled, so the state stays and waiting
                                // repeats.
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Wait ACK..."));
                                int n = WaitChar();
                                switch (n)
                                {
                                    case 0://用户取消
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 2:
                                        if (m_nCANNum == 2)
                                            sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 3://error
                                        loop = false;
                                        result = -3;
                                        return;

                                    case 4://超时
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 5://ACK curNum:0 blockNum:0
                                        sendstatus = ProcessStatus.WAIT_C2;
                                        break;

                                    // NAK resends the header unchanged, since sendbytes still
                                    // holds it.
                                    case 6:
                                        sendstatus = ProcessStatus.SEND_HDRPKT;
                                        break;
                                }
                                break;
                            }

                        case ProcessStatus.WAIT_C2:
                            {
                                // The receiver sends C a second time, after acknowledging the
                                // header, to ask for the first data block.
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Wait C2..."));
                                int n = WaitChar();
                                switch (n)
                                {
                                    case 0://用户取消
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 1:
                                        sendstatus = ProcessStatus.BULID_DATA;
                                        break;

                                    case 2:
                                        if (m_nCANNum == 2)
                                            sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 3://error
                                        loop = false;
                                        result = -3;
                                        return;

                                    case 4://超时
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;
                                }
                                break;
                            }
                        case ProcessStatus.BULID_DATA:
                            #region
                            {
                                // Bytes still unsent from the start of this block; 128 or fewer
                                // gives a 128-byte SOH block, more gives a 1024-byte STX block.
                                // For 2100 bytes, block 3 has 52 left, so it becomes SOH with 52
                                // data bytes and 76 padding bytes.
                                int nRestSize = UpgradePacket.Length - (nCounterNum - 1) * 1024;
                                int nblockSize = nRestSize <= 128 ? 128 : 1024;
                                sendbytes.Clear();

                                //1.Message type
                                sendbytes.Add((nblockSize == 128) ? (byte)MarkChars.SOH : (byte)MarkChars.STX);

                                //2.Block number
                                sendbytes.Add((byte)nCounterNum);

                                //3.1's complement block number
                                sendbytes.Add((byte)(255 - nCounterNum));

                                // Equals (nCounterNum - 1) * 1024, the offset of this block in
                                // UpgradePacket.
                                int loopcur = UpgradePacket.Length - nRestSize;
                                // Copies whichever is smaller, the block size or the remaining
                                // bytes; for 2500 bytes, block 3 copies 452 bytes.
                                while ((loopcur - (nCounterNum - 1) * 1024 < nblockSize) && (loopcur - (nCounterNum - 1) * 1024 < nRestSize))
                                    sendbytes.Add(UpgradePacket[loopcur++]);
                                // Fills the block to its full size with CTRLZ; for 2500 bytes,
                                // block 3 gets 572 padding bytes.
                                while (sendbytes.Count < nblockSize + 3)
                                    sendbytes.Add((byte)MarkChars.CTRLZ);

                                // The CRC covers only the data part, not the three header bytes,
                                // and is appended high byte first.
                                ushort ICRC = CRC16.CRC16Update(sendbytes.ToArray(), 3, nblockSize);
                                sendbytes.Add((byte)(ICRC >> 8));
                                sendbytes.Add((byte)(ICRC));

                                sendstatus = ProcessStatus.SEND_DATA;
                            }
                            #endregion
                            break;

                        case ProcessStatus.SEND_DATA:
                            {
                                SendCustomMessage(CustomMessage.NOTE, String.Format(LanguageService.GetLanguageString("Send block: {0}..."), nCounterNum));
                                // Progress is reported before the write, so a block counts as
                                // reached even if it is then NAKed.
                                SendProgressStep(nCounterNum, nSum);
                                if (!Comm.WriteBytes(sendbytes.ToArray()))
                                    loop = false;
                                sendstatus = ProcessStatus.WAIT_DATA_ACK;
                            }
                            break;

                        case ProcessStatus.WAIT_DATA_ACK:
                            {
                                int n = WaitChar();
                                switch (n)
                                {
                                    case 0://用户取消
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 2:
                                        if (m_nCANNum == 2)
                                            sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 3://error
                                        loop = false;
                                        result = -3;
                                        return;

                                    case 4://超时
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 5:
                                        // Done once the blocks sent cover the whole image; for
                                        // 2500 bytes, 3 * 1024 = 3072 reaches it after block 3.
                                        if (nCounterNum * 1024 >= UpgradePacket.Length)
                                            sendstatus = ProcessStatus.PROC_FINISH;
                                        else
                                        {
                                            ++nCounterNum;
                                            sendstatus = ProcessStatus.BULID_DATA;
                                        }
                                        break;

                                    // NAK resends the same block bytes; they are rebuilt only
                                    // after an ACK.
                                    case 6:
                                        sendstatus = ProcessStatus.SEND_DATA;
                                        break;
                                }
                                break;
                            }

                        case ProcessStatus.PROC_FINISH:
                            {
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("EOT..."));
                                // A failed EOT write ends the loop with result -1.
                                if (!Comm.WriteBytes(new byte[] { (byte)MarkChars.EOT }))
                                    loop = false;
                                sendstatus = ProcessStatus.WAIT_FINISH_ACK;
                            }
                            break;

                        case ProcessStatus.WAIT_FINISH_ACK:
                            {
                                // NAK sends EOT again; ACK or C ends the transfer as a success
                                // without sending anything further.
                                SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Wait finish ACK..."));
                                int n = WaitChar();
                                switch (n)
                                {
                                    case 0://用户取消
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 2:
                                        if (m_nCANNum == 2)
                                            sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 3://error
                                        loop = false;
                                        result = -3;
                                        return;

                                    case 6:
                                        sendstatus = ProcessStatus.PROC_FINISH;
                                        break;

                                    case 5:
                                        loop = false;
                                        result = 1;
                                        break;

                                    case 4://超时
                                        sendstatus = ProcessStatus.CANCEL;
                                        break;

                                    case 1:
                                        loop = false;
                                        result = 1;
                                        break;
                                }
                                break;
                            }
                    }
                }
            }
            catch
            {
                // Any exception, including from Comm or the event handlers, counts as a failure.
                result = -1;
            }
            finally
            {
                if (result == 1)
                    SendCustomMessage(CustomMessage.NOTE, LanguageService.GetLanguageString("Upgrade successfully!"));
                else
                {
                    SendCustomMessage(CustomMessage.ERROR, LanguageService.GetLanguageString("Upgrade failed!"));
                    // On failure the progress is reset to zero out of one.
                    SendProgressStep(0, 1);
                }
            }
        }
        #endregion
    }
}
