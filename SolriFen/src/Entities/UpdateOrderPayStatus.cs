/*
 * Pairs an order ID with a pay status ID, both plain integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderPayStatus : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("PayStatus_ID")]
        public int PayStatus_ID { get; set; }
    }
}
