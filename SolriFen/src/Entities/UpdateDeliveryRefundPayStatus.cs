/*
 * Pairs a delivery refund ID with a pay status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundPayStatus : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("PayStatus_ID")]
        public int PayStatus_ID { get; set; }
    }
}
