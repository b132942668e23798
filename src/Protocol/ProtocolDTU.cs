/*
 * The DTU's setup protocol: every frame, both ways, is one line of UTF-8 text ending in "\r\n".
 * Into setup mode the tool sends "+++" and the device answers "OK"; read, write and function
 * requests and replies are the JsonDTU classes' JSON.
 */
using System.Collections.Generic;
using System.Text;
using DTU.JsonData;
using static DTU.JsonData.JsonDTU;

namespace DTU.Protocol
{
    public class ProtocolDTU : IProtocol
    {
        private const string LineEnd = "\r\n";
        private const string IntoSetupRequest = "+++";
        private const string IntoSetupResponse = "OK";

        public bool ReceiveEnd(ref List<byte> frame, ref string msg)
        {
            int count = frame.Count;
            return count >= 2 && frame[count - 2] == '\r' && frame[count - 1] == '\n';
        }

        public byte[] GetIntoSetupRequestFrame(ref string msg)
        {
            return GetFrame(IntoSetupRequest, ref msg);
        }

        public bool AnalysisIntoSetupResponse(byte[] data, ref string msg)
        {
            msg = Encoding.UTF8.GetString(data).Trim();
            return msg == IntoSetupResponse;
        }

        public byte[] GetReadRequestFrame(ref string msg)
        {
            return GetFrame(new ReadRequest().GetJsonStr(), ref msg);
        }

        public byte[] GetWriteRequestFrame(Dictionary<string, string> data, ref string msg)
        {
            return GetFrame(new WriteRequest { data = data }.GetJsonStr(), ref msg);
        }

        public byte[] GetFunctionRequestFrame(string code, ref string msg)
        {
            return GetFrame(new FunctionRequest(code).GetJsonStr(), ref msg);
        }

        /// <summary>
        /// Fills obj (a ReadResponse, WriteResponse or FunctionResponse) from the reply's JSON;
        /// false when nothing or no such JSON came back.
        /// </summary>
        public bool AnalysisReadResponse(byte[] data, ref JsonBase obj)
        {
            return data.Length > 0 && obj.LoadJson(Encoding.UTF8.GetString(data).Trim());
        }

        private static byte[] GetFrame(string text, ref string msg)
        {
            msg = text;
            return Encoding.UTF8.GetBytes(text + LineEnd);
        }
    }
}
