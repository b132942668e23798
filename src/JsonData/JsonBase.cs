/*
 * Gives each JSON message type a way to fill itself in place from a JSON string and to write
 * itself out as JSON, using Newtonsoft.Json and reflection over its own public properties.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace DTU.JsonData
{
    public class JsonBase
    {
        public bool LoadJson(string jsonStr)
        {
            bool ret = false;
            try
            {
                JsonBase info = JsonConvert.DeserializeObject(jsonStr, this.GetType()) as JsonBase;
                if (this.GetType() != info.GetType())
                    return ret;
                // Copies each public property from the deserialized copy onto this instance, so
                // the caller keeps its own reference; any exception leaves false.
                foreach (PropertyInfo pInfo in this.GetType().GetProperties())
                    pInfo.SetValue(this, pInfo.GetValue(info, null), null);
                ret = true;
            }
            catch { };
            return ret;
        }

        public string GetJsonStr()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
