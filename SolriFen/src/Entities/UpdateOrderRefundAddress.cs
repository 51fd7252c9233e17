/*
 * Pairs an order refund ID with a replacement address string under matching keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundAddress : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }
    }
}
