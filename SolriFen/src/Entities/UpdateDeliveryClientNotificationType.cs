/*
 * Pairs a delivery ID with a client notification type given as a bare integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryClientNotificationType : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("ClientNotificationType")]
        public int ClientNotificationType { get; set; }
    }
}
