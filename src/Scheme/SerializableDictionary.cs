/*
 * A Dictionary that XmlSerializer can write and read: each entry is an Item element holding a Key
 * and a Value element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DTU.Scheme
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the Item elements inside the element the serializer is on, as WriteXml writes
        /// them. Entries go in through the indexer, so a duplicate key keeps its last value instead
        /// of throwing, and entries already present are kept.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // IsEmptyElement must be read before ReadStartElement moves past the element. The
            // early return skips ReadEndElement because an empty element such as <Parameters />
            // has no end tag.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
                return;
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement("Item");
                reader.ReadStartElement("Key");
                // Each key and value sits inside its serializer's own root element, for example
                // <Key><string>baud</string></Key>.
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                this[key] = value;
                // MoveToContent skips whitespace, so the loop ends at the wrapper's end tag rather
                // than on a text node.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes no wrapper element, because XmlSerializer writes the enclosing property element
        /// itself. Each Item's layout must match what ReadXml expects.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("Item");
                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
