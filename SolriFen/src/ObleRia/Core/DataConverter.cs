/*
 * Converts objects to and from XML strings with XmlSerializer, and reads an XML file chosen from a
 * name-to-file map by key suffix. readXMLFromFile gets a path from getFileFromHash, then readXML
 * loads and reparses that file and returns its markup. If no key matches, or any exception is
 * thrown, the result is null, and the exception is written to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;


namespace ObleRia.Core
{
    public class DataConverter
    {

        /// <summary>
        /// The XML root must match what the serializer for T expects; on a mismatch Deserialize
        /// throws InvalidOperationException.
        /// </summary>
        public static T XmlToObject<T>(string input) where T : class
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            using (StringReader sr = new StringReader(input))
                return (T)ser.Deserialize(sr);
        }

        public static string ObjectToXml<T>(T ObjectToSerialize)
        {
            // Uses the runtime type rather than T, so a derived instance is written with its own
            // members; a null argument throws here.
            XmlSerializer xmlSerializer = new XmlSerializer(ObjectToSerialize.GetType());
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, ObjectToSerialize);
                return textWriter.ToString();
            }
        }

        public static String readXMLFromFile(Dictionary<String, FileInfo> mMap, String mType)
        {
            try
            {
                var file = getFileFromHash(mMap, mType);
                if (file == null)
                    return null;
                return readXML(file);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }


        public static string getFileFromHash(Dictionary<String, FileInfo> mMap, String mType)
        {
            foreach (KeyValuePair<string, FileInfo> entry in mMap)
            {
                // Returns the file's full path. The first key ending in mType wins, in
                // dictionary enumeration order.
                if (entry.Key.EndsWith(mType))
                    return entry.Value.FullName;
            }
            return null;
        }

        /// <summary>
        /// The path is the file's full path from getFileFromHash; null here means no key matched.
        /// </summary>
        private static String readXML(String mFile)
        {
            try
            {
                if (mFile == null)
                    return null;

                var xmldoc = new System.Xml.XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                xmldoc.XmlResolver = null;

                xmldoc.Load(mFile);

                // Returns the document as reparsed, so insignificant whitespace from the file is
                // dropped, since PreserveWhitespace stays false.
                return xmldoc.OuterXml;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }
    }
}
