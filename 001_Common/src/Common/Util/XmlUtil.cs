/*
 * Converts objects to and from XML with XmlSerializer, using strings or files. Serialization
 * writes without the default namespace declarations; deserialization logs open or parse failures
 * at debug level and returns null instead of throwing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using log4net;
using System.Security;
using System.Reflection;

namespace Common.Util
{
    public class XmlUtil
    {
        private static readonly ILog logger;
        private static XmlSerializerNamespaces _namespace;

        public static string Serialize(object obj)
        {
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding its
            // default xmlns declarations to the root element; created once and shared by both
            // serialize methods.
            if (_namespace == null)
            {
                _namespace = new XmlSerializerNamespaces();
                _namespace.Add("", "");
            }
            var sr = new StringWriter();
            // Uses the runtime type of obj, so a derived object serializes as itself; obj must not
            // be null.
            var xmlser = new XmlSerializer(obj.GetType());
            xmlser.Serialize(sr, obj, _namespace);
            string str = sr.ToString();
            sr.Close();
            return str;
        }

        public static void SerializeFile(object obj, string file)
        {
            if (_namespace == null)
            {
                _namespace = new XmlSerializerNamespaces();
                _namespace.Add("","");
            }
            // Called before the writer opens the path; the writer replaces any existing file.
            FileUtil.CreateFolderByFile(file);
            var sr = new StreamWriter(file);
            var xmlser = new XmlSerializer(obj.GetType());
            xmlser.Serialize(sr, obj, _namespace);
            sr.Close();
        }

        public static object Deserialize(Type type, string xml)
        {
            var xmlr = new StringReader(xml);
            var xmlser = new XmlSerializer(type);
            object obj = null;
            try
            {
                // On malformed XML or a type mismatch the exception is logged and obj stays null,
                // so callers get null rather than an exception.
                obj = xmlser.Deserialize(xmlr);
            }
            catch (Exception ex)
            {
                logger.Debug(ex);
            }
            xmlr.Close();
            return obj;
        }

        public static object DeserializeFile(Type type, string file)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(file);
            }
            catch (Exception ex)
            {
                logger.Debug(ex);
                // A missing or unreadable file returns null before any parsing.
                return null;
            }
            var xmlser = new XmlSerializer(type);
            object obj = null;
            try
            {
                obj = xmlser.Deserialize(sr);
            }
            catch (Exception ex)
            {
                logger.Debug(ex);
            }
            sr.Close();
            return obj;
        }

        static XmlUtil()
        {
            logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        }
    }
}
