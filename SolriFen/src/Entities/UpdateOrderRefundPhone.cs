/*
 * Pairs an order refund ID with a phone number kept as a string.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundPhone : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("Phone")]
        public string Phone { get; set; }
    }
}
