/*
 * Pairs a user ID with a delivery task ID, and the JSON keys match the property names.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class TakeDeliveryTask : BaseEntity
    {
        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("DeliveryTask_ID")]
        public int DeliveryTask_ID { get; set; }
    }
}
