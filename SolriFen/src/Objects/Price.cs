/*
 * Holds a price Value and Sale as doubles for one ArtChar. The ArtChar_ID here is a string, unlike
 * the int ArtChar_ID in most other classes.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Price
    {
        public int ID;
        public double Value;
        public double Sale;
        public String ArtChar_ID;
        public String ArtChar_OutID;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
