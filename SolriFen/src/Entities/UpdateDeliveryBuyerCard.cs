/*
 * Pairs a delivery ID with a buyer card ID, keyed BuyerCardID with no underscore.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryBuyerCard : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("BuyerCardID")]
        public int BuyerCardID { get; set; }
    }
}
