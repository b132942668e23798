/*
 * Static helpers that turn hex text into bytes and combine string dictionaries, plus the enums and
 * delegate types used to classify and report port messages, errors, progress and button states.
 * The two methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DTU.Common
{
    public class Helper
    {
        /// <summary>
        /// Reads the string two characters at a time, each pair as one hex byte. Null or empty
        /// input gives an empty array, and any pair that does not parse throws.
        /// </summary>
        public static byte[] HexToBytes(string pString)
        {
            byte[] result = new byte[0];
            if (!string.IsNullOrEmpty(pString))
            {
                // An odd length is rounded up and the last digit is padded with '0' on the right,
                // so "ABC" becomes "ABC0" and yields 0xAB, 0xC0.
                int len = (pString.Length % 2 == 0) ? (pString.Length / 2) : (pString.Length / 2 + 1);
                pString = pString.PadRight(len * 2, '0');
                result = new byte[len];
                for (int i = 0; i < len; i++)
                {
                    byte outByte;
                    if (byte.TryParse(pString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out outByte))
                    {
                        result[i] = outByte;
                    }
                    else
                    {
                        throw new Exception("Hex string error.");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds to first every key from second that first lacks, then returns first itself. The
        /// caller's dictionary is therefore changed, and on a duplicate key the value already in
        /// first wins. A null first is replaced by a new dictionary.
        /// </summary>
        public static Dictionary<string, string> MergeDictionary(Dictionary<string, string> first, Dictionary<string, string> second)
        {
            if (first == null)
            {
                first = new Dictionary<string, string>();
            }
            if (second == null)
            {
                return first;
            }
            foreach (string key in second.Keys)
            {
                if (!first.ContainsKey(key))
                {
                    first.Add(key, second[key]);
                }
            }
            return first;
        }

        //操作相关常数定义
        public enum ButtonPermissionGroup
        {
            Normal,
            AfterOpenPort,
            AfterIntoSetup,
            AfterReadAll
        }

        //自定义消息类型定义
        public enum CustomMessage
        {
            PORT,
            SEND,
            RECEIVE,
            NOTE,
            ERROR,
            OTHER
        }

        //错误信息分类定义
        public enum ErrorMessage
        {
            NONE,
            PORT_EXCEPTION,
            OPEN_PORT_ERROR,
            WRITE_FAILED,
            OVER_TIME,
            CRC_ERROR,
            DATA_ERROR
        }

        /// <summary>
        /// Callback signatures for raising a timestamped message tagged with a CustomMessage kind,
        /// and for reporting progress as a step out of a max.
        /// </summary>
        public delegate void MessageEventHandler(DateTime time, CustomMessage pType, string pMessage);
        public delegate void ProgressEventHandler(int step, int max);

        public delegate void TestCmdEventHandler(string cmdStr);
        public delegate void FunctionCmdEventHandler(string name, string code);
    }
}
