/*
 * Carries a delivery refund id and a single DeliveryRefundDetail as JSON; the plural property name
 * still holds one object, not a list.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryRefundDetail : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty(PropertyName = "DeliveryRefundDetails")]
        public DeliveryRefundDetail DeliveryRefundDetails { get; set; }

    }
}
