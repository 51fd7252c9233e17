/*
 * Carries one integer ID, DeliveryRefundDetail_ID, on top of BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteDeliveryRefundDetail : BaseEntity
    {
        [JsonProperty("DeliveryRefundDetail_ID")]
        public int DeliveryRefundDetail_ID { get; set; }
    }
}
