/*
 * Pairs an order refund ID with a free-text comment under matching keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundComment : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }
    }
}
