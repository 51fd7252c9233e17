/*
 * Wraps a List of DeliveryRefund. List is null after the empty constructor and is the given list
 * after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefunds
    {
        public List<DeliveryRefund> List;

        public DeliveryRefunds()
        {

        }

        public DeliveryRefunds(List<DeliveryRefund> mList)
        {
            List = mList;
        }
    }
}
