/*
 * Pairs an order refund ID with a pay status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundPayStatus :BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("PayStatus_ID")]
        public int PayStatus_ID { get; set; }
    }
}
