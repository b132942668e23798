/*
 * Defines the JSON message shapes, nested in one holder class: each request carries a cmd of read,
 * write or function, and each response names the same word in respond. Values travel as
 * string-to-string data dictionaries. All of them inherit JsonBase, so they are written with
 * GetJsonStr and parsed with LoadJson, and the property names become the JSON keys exactly as
 * written.
 */
using System.Collections.Generic;

namespace DTU.JsonData
{
    public class JsonDTU
    {
        public class ReadRequest : JsonBase
        {
            public string cmd { get; set; } = "read";
        }

        public class ReadResponse : JsonBase
        {
            public string respond { get; set; } = "read";
            public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
        }

        public class WriteRequest : JsonBase
        {
            public string cmd { get; set; } = "write";
            public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
        }

        public class WriteResponse : JsonBase
        {
            public string respond { get; set; } = "write";
            public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
        }

        public class FunctionRequest : JsonBase
        {
            public string cmd { get; set; } = "function";

            /// <summary>
            /// No parameterless constructor exists, so every FunctionRequest is built with its
            /// action string.
            /// </summary>
            public FunctionRequest(string actionStr)
            {
                this.action = actionStr;
            }
            public string action { get; set; }
        }

        public class FunctionResponse : JsonBase
        {
            public string action { get; set; }

            /// <summary>
            /// Set only from parsed JSON here; an absent key leaves zero.
            /// </summary>
            public int code { get; set; }

            public string respond { get; set; } = "function";

            public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
        }
    }
}
