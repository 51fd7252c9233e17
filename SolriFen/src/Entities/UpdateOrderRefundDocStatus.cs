/*
 * Pairs an order refund ID with a document status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundDocStatus : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("DocStatus_ID")]
        public int DocStatus_ID { get; set; }
    }
}
