/*
 * Pairs a delivery refund ID with an email string under matching JSON keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundEmail : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("Email")]
        public string Email{ get; set; }
    }
}
