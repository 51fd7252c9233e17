/*
 * Holds one Value text tying a Property to an ArtChar, each referenced by int id and string OutID,
 * with state flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class PropertyValue
    {
        public int ID;
        public String OutID;
        public String Value;
        public int Property_ID;
        public String Property_OutID;
        public int ArtChar_ID;
        public String ArtChar_OutID;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
