/*
 * Holds only a DeliveryRefund array, which is null until set.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefundDocs
    {
        public DeliveryRefund[] DeliveryRefunds;
        public DeliveryRefundDocs()
        {

        }
    }
}
