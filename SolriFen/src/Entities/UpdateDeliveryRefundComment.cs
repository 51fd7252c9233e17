/*
 * Pairs a delivery refund ID with a free-text comment under matching JSON keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundComment : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }
    }
}
