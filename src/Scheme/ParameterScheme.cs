/*
 * A parameter file (.pms): every parameter's code and value, written and read by XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace DTU.Scheme
{
    /// <summary>
    /// Parameters maps each parameter code to its value and is written as Item/Key/Value elements.
    /// </summary>
    public class ParameterScheme
    {
        public SerializableDictionary<string, string> Parameters { get; set; } = new SerializableDictionary<string, string>();

        public void LoadScheme(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                // Only Parameters is taken from the file, and it replaces the whole dictionary. If
                // opening or parsing fails, the exception propagates and the old dictionary stays.
                Parameters = ((ParameterScheme)new XmlSerializer(typeof(ParameterScheme)).Deserialize(stream)).Parameters;
            }
        }

        public void SaveScheme(string path)
        {
            // File.Create overwrites a file that is already there.
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(ParameterScheme)).Serialize(stream, this);
            }
        }
    }
}
