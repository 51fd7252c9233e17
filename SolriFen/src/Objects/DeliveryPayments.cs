/*
 * Wraps a List of DeliveryPayment. List is null after the empty constructor and is the passed
 * list, uncopied, after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryPayments
    {
        public List<DeliveryPayment> List;

        public DeliveryPayments()
        {

        }

        public DeliveryPayments(List<DeliveryPayment> mList)
        {
            List = mList;
        }
    }
}
