/*
 * Copies a value of type T into and out of an XmlNode's inner XML with DataContractSerializer,
 * using a MemoryStream as the bridge between the serializer and the node's text.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace SynchroStudioCore.Common.SupportClasses
{
    internal static class XMLHelper
    {
        public static void SaveDataToXMLNode<T>(T data, XmlNode xmlNode)
        {
            DataContractSerializer ser = new DataContractSerializer(typeof(T));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ser.WriteObject(memoryStream, data);
                // Rewind so the reader reads the serialized text from its start instead of at the
                // end of the stream.
                memoryStream.Position = 0;
                using (StreamReader reader = new StreamReader(memoryStream))
                    xmlNode.InnerXml = reader.ReadToEnd();
            }
        }

        public static bool LoadDataFromXMLNode<T>(out T data, XmlNode xmlNode)
        {
            data = default(T);
            if (xmlNode == null)
                return false;

            try
            {
                DataContractSerializer ser = new DataContractSerializer(typeof(T));
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    StreamWriter writer = new StreamWriter(memoryStream);
                    writer.Write(xmlNode.InnerXml);
                    // Flush pushes the buffered text into the stream before rewinding; without it
                    // ReadObject could find an empty stream.
                    writer.Flush();
                    memoryStream.Position = 0;
                    data = (T)ser.ReadObject(memoryStream);
                }
            }
            catch (SerializationException)
            {
                // Only SerializationException is caught here; data keeps its default(T) value.
                return false;
            }
            return true;
        }
    }
}
