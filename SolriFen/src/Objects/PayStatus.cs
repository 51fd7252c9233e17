/*
 * Holds one payment status: ID, OutID, Value text, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class PayStatus
    {
        public int ID;
        public String OutID;
        public String Value;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
