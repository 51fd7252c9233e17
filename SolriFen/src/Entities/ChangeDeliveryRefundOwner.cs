/*
 * Carries a delivery refund id and the new user id as JSON, plus DeviceSN; unlike
 * ChangeDeliveryOwner it has no photo.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class ChangeDeliveryRefundOwner : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty(PropertyName = "NewUser_ID")]
        public int NewUser_ID { get; set; }
    }
}
