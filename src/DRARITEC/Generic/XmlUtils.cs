/*
 * Writes objects of a reference type to XML files with XmlSerializer and reads them back, naming
 * each file path + "/" + filename + ".xml". SaveFile creates a missing directory and overwrites an
 * existing file. LoadFile logs a Unity error and returns null if the directory or the file is
 * missing. Otherwise it opens the file and passes the stream to ReadFromStream, which disposes it.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace DRARITEC.Generic
{
    public class XmlUtils
    {
        private const string XmlPostfix = ".xml";
        
        public static void SaveFile<T>(string path, string filename, T obj)
            where T : class
        {
            // For example, path "Saves" and filename "slot1" give "Saves/slot1.xml", and
            // FileMode.Create truncates that file if it already exists.
            var fullname = path + "/" + filename + XmlUtils.XmlPostfix;

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            using (var file = new FileStream(fullname, FileMode.Create))
            {
                var serializer = new XmlSerializer(typeof(T));
                var ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);
                serializer.Serialize(file, obj, ns);
                file.Flush();
                file.Close();
            }
        }

        public static T LoadFile<T>(string path, string filename)
            where T : class, new()
        {
            var fullname = path + "/" + filename + XmlUtils.XmlPostfix;
            if (!Directory.Exists(path) || !File.Exists(fullname))
            {
                Debug.LogError(string.Format("Couldn't find file \"{0}\" at \"{1}\"!", filename + XmlUtils.XmlPostfix, path));
                return null;
            }

            return ReadFromStream<T>(new FileStream(fullname, FileMode.Open));
        }
        
        public static T ReadFromStream<T>(Stream stream)
            where T : class, new()
        {
            using (stream)
            {
                var serializer = new XmlSerializer(typeof(T));
                var ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);
                // A document containing a DTD makes the reader throw instead of being parsed, and
                // with no resolver no external resource is loaded.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                T newRecord;
                using (var reader = XmlReader.Create(stream, settings))
                {
                    newRecord = (T)serializer.Deserialize(reader);
                }
                stream.Flush();
                stream.Dispose();
                return newRecord;
            }
        }
    }
}
