/*
 * Wraps a List of DeliveryRefundPayment. List is null after the empty constructor and holds the
 * caller's own list after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefundPayments
    {
        public List<DeliveryRefundPayment> List;

        public DeliveryRefundPayments()
        {

        }

        public DeliveryRefundPayments(List<DeliveryRefundPayment> mList)
        {
            List = mList;
        }
    }
}
