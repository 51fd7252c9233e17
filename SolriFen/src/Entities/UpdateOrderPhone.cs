/*
 * Pairs an order ID with a phone number kept as a string.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderPhone : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("Phone")]
        public string Phone { get; set; }
    }
}
