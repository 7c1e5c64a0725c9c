using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace EvriRen.Modules.LanraVexnews.FrameworkHelpers
{
    // XML of a value through DataContractSerializer, as the date cost matrix is kept in its hidden field
    public static class DataContractHelper
    {
        public static string Serialize<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    serializer.WriteObject(xml, value);
                return writer.ToString();
            }
        }

        // the default value for an empty text
        public static T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return default(T);
            var serializer = new DataContractSerializer(typeof(T));
            using (var reader = XmlReader.Create(new StringReader(xml)))
                return (T)serializer.ReadObject(reader);
        }
    }
}
