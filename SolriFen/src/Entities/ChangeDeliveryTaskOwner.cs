/*
 * Pairs a delivery task ID with a new user ID, and each JSON key matches its property name.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class ChangeDeliveryTaskOwner : BaseEntity
    {
        [JsonProperty("DeliveryTask_ID")]
        public int DeliveryTask_ID { get; set; }

        [JsonProperty("NewUser_ID")]
        public int NewUser_ID { get; set; }
    }
}
