/*
 * Pairs a user ID with a delivery ID, both integers, for JSON.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class TakeDelivery : BaseEntity
    {
        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }
    }
}
