/*
 * Pairs an order ID with a new address string under matching keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderAddress : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }
    }
}
