/*
 * Holds one cancel reason: ID, Value text, OutID, a WithComment flag, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryReasonCancel
    {
        public int ID;
        public String Value;
        public String OutID;
        public Boolean WithComment;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
