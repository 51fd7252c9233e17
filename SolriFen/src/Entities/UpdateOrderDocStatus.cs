/*
 * Pairs an order ID with a document status ID, both plain integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderDocStatus : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("DocStatus_ID")]
        public int DocStatus_ID { get; set; }
    }
}
