/*
 * Pairs an order ID with a buyer card ID, keyed BuyerCard_ID with an underscore.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderBuyerCard : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("BuyerCard_ID")]
        public int BuyerCard_ID { get; set; }
    }
}
