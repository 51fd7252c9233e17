/*
 * Pairs an order ID with a finish date stored as a string.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class FinishOrder : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("DateFinish")]
        public string DateFinish { get; set; }
    }
}
