/*
 * Holds a quantity of one ArtChar at one Shop, both referenced by string id and OutID, with a
 * delete flag.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Rest
    {
        public int ID;
        public double Qty;
        public string ArtChar_ID;
        public string ArtChar_OutID;
        public string Shop_ID;
        public string Shop_OutID;
        public Boolean IsDeleted;
    }
}
