/*
 * Wraps a List of DeliveryDetail. List is null after the empty constructor and is the caller's own
 * list after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryDetails
    {
        public List<DeliveryDetail> List;

        public DeliveryDetails()
        {

        }

        public DeliveryDetails(List<DeliveryDetail> mList)
        {
            List = mList;
        }
    }
}
