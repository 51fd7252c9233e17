/*
 * Holds only a Delivery array, null until assigned, plus an empty constructor.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryDocsTest
    {
        public Delivery[] Deliveries;
        public DeliveryDocsTest()
        {

        }
    }
}
