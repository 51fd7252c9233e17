/*
 * Holds one partner: ids, name, free-text information, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Partner
    {
        public int ID;
        public String OutID;
        public String Name;
        public String Information;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
