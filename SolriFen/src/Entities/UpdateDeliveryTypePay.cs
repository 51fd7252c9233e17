/*
 * Pairs a delivery ID with a payment type given as an integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryTypePay : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("TypePay")]
        public int TypePay { get; set; }
    }
}
