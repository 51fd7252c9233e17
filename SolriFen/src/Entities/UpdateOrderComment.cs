/*
 * Pairs an order ID with a free-text comment under matching keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderComment : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }
    }
}
