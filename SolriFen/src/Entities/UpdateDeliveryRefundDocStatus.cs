/*
 * Pairs a delivery refund ID with a document status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundDocStatus : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("DocStatus_ID")]
        public int DocStatus_ID { get; set; }
    }
}
