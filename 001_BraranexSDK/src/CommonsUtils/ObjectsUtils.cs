using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Helpers on objects.
    /// </summary>
    public static class ObjectsUtils
    {
        /// <summary>
        /// Returns a deep copy of a <c>[Serializable]</c> object, made by binary serialization.
        /// </summary>
        public static T CloneObject<T>(T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Returns the XmlSerializer text of <paramref name="obj"/>, optionally without the XML
        /// declaration and without the default namespaces.
        /// </summary>
        public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitNamespaces)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            XmlSerializerNamespaces namespaces = null;
            if (omitNamespaces)
            {
                namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, string.Empty);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Indent = true;
            using (StringWriter text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text, settings))
                {
                    serializer.Serialize(writer, obj, namespaces);
                }
                return text.ToString();
            }
        }
    }
}
