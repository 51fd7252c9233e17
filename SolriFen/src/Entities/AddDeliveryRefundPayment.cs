/*
 * Carries a delivery refund id and one DeliveryRefundPayment as JSON, next to the DeviceSN
 * inherited from BaseEntity.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryRefundPayment : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty(PropertyName = "DeliveryRefundPayment")]
        public DeliveryRefundPayment DeliveryRefundPayment { get; set; }
    }
}
