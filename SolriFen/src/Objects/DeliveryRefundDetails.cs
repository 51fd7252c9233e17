/*
 * Wraps a List of DeliveryRefundDetail. List is null after the empty constructor, and the other
 * constructor stores the given list without copying it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefundDetails
    {
        public List<DeliveryRefundDetail> List;

        public DeliveryRefundDetails()
        {

        }

        public DeliveryRefundDetails(List<DeliveryRefundDetail> mList)
        {
            List = mList;
        }
    }
}
