/*
 * Holds one document status: ID, OutID, Value text, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DocStatus
    {
        public int ID;
        public String Value;
        public String OutID;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
