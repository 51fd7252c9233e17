/*
 * Carries one integer ID, DeliveryRefund_ID, on top of BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteDeliveryRefund : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }
    }
}
