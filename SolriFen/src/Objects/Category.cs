/*
 * Holds one category, whose parent is referenced by the string Parent_ID or Parent_OutID rather
 * than by an int, plus state flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Category
    {
        public int ID;
        public String OutID;
        public String Name;
        public String Parent_ID;
        public String Parent_OutID;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
