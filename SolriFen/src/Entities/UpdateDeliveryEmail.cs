/*
 * Pairs an email with a Delivery_ID property that serializes under the Order_ID key.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryEmail : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }
    }
}
