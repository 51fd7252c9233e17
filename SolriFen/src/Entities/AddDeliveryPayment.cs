/*
 * Carries a delivery id and one DeliveryPayment as JSON, next to the DeviceSN inherited from
 * BaseEntity.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryPayment : BaseEntity
    {
        [JsonProperty(PropertyName = "Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty(PropertyName = "DeliveryPayment")]
        public DeliveryPayment DeliveryPayment { get; set; }
    }
}
