/*
 * Pairs an order refund ID with a partner ID under matching JSON keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundPartner : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("Partner_ID")]
        public int Partner_ID { get; set; }
    }
}
