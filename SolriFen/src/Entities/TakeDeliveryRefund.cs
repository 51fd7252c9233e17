/*
 * Pairs a user ID with a delivery refund ID, and the JSON keys match the property names.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class TakeDeliveryRefund : BaseEntity
    {
        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }
    }
}
