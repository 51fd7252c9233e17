/*
 * Pairs a delivery refund ID with a replacement address string under matching JSON keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundAddress : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }
    }
}
