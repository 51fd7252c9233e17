/*
 * Pairs an order refund ID with a payment type given as an integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundTypePay : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("TypePay")]
        public int TypePay { get; set; }
    }
}
