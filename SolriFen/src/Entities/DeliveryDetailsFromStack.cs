/*
 * Wraps a single delivery ID under the JSON key Delivery_ID.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeliveryDetailsFromStack : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }
    }
}
