/*
 * Pairs an order refund ID with a client notification type given as a bare integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundClientNotificationType : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("ClientNotificationType")]
        public int ClientNotificationType { get; set; }
    }
}
