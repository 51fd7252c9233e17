/*
 * Holds one shop: ids, name, address, information text, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Shop
    {
        public int ID;
        public String OutID;
        public String Name;
        public String Address;
        public String Information;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
