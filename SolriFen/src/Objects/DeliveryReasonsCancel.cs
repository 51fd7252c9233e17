/*
 * Wraps a List of DeliveryReasonCancel. The no-argument constructor leaves List null, and the
 * other assigns the passed list as it is.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryReasonsCancel
    {
        public List<DeliveryReasonCancel> List;

        public DeliveryReasonsCancel()
        {

        }

        public DeliveryReasonsCancel(List<DeliveryReasonCancel> mList)
        {
            List = mList;
        }
    }
}
