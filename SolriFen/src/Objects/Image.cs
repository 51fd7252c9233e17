/*
 * Holds one image as Base64 text, with its name, extension and ArtChar_ID.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Image
    {
        public String ImageBase64;
        public int ArtChar_ID;
        public String Name;
        public String Extension;
    }
}
