/*
 * Pairs a delivery refund ID with a payment type given as an integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundTypePay : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("TypePay")]
        public int TypePay { get; set; }
    }
}
