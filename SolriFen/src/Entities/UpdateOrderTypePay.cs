/*
 * Pairs an order ID with a payment type given as an integer code.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderTypePay : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("TypePay")]
        public int TypePay { get; set; }
    }
}
