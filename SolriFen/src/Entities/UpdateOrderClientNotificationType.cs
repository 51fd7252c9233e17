/*
 * Pairs an order ID with a client notification type given as a bare integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderClientNotificationType : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("ClientNotificationType")]
        public int ClientNotificationType { get; set; }
    }
}
