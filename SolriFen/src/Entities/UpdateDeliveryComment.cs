/*
 * Pairs a delivery ID with a free-text comment under matching JSON keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryComment : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }
    }
}
