/*
 * Holds one property with a parent referenced by int Parent_ID or string Parent_OutID, plus
 * IsSelectable, IsTitle, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Property
    {
        public int ID;
        public String OutID;
        public String Name;
        public int Parent_ID;
        public String Parent_OutID;
        public Boolean IsSelectable;
        public Boolean IsTitle;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
