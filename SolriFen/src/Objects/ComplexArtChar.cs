/*
 * Links one ArtChar, by ArtChar_ID, to a Parent_ID value, with a delete flag.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class ComplexArtChar
    {
        public int ID;
        public int ArtChar_ID;
        public int Parent_ID;
        public Boolean IsDeleted;
    }
}
