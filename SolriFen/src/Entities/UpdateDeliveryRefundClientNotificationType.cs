/*
 * Pairs a delivery refund ID with a client notification type given as a bare integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundClientNotificationType : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("ClientNotificationType")]
        public int ClientNotificationType { get; set; }

    }
}
