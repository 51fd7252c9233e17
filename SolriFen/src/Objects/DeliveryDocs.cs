/*
 * Groups arrays of Delivery, DeliveryRefund and DeliveryTask in one object, and all three arrays
 * are null until assigned.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryDocs
    {
        public Delivery[] Deliveries;
        public DeliveryRefund[] DeliveryRefunds;
        public DeliveryTask[] DeliveryTasks;
        public DeliveryDocs()
        {

        }
    }
}
