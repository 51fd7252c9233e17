/*
 * Holds one barcode value and the ArtChar it belongs to, by numeric or string id, plus state
 * flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Barcode
    {
        public String Value;

        public string ArtChar_OutID;

        public int ArtChar_ID;

        public Boolean IsUpdated;

        public Boolean IsDeleted;
    }
}
