/*
 * Pairs an order ID with an email string under matching keys.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderEmail : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }
    }
}
