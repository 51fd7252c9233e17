/*
 * Pairs an order ID with a partner ID, both plain integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderPartner : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("Partner_ID")]
        public int Partner_ID { get; set; }
    }
}
