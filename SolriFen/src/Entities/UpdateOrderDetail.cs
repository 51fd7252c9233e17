/*
 * Sets the quantity and price of one order detail. Both are doubles, so a quantity may be
 * fractional.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderDetail : BaseEntity
    {
        [JsonProperty("OrderDetail_ID")]
        public int OrderDetail_ID { get; set; }

        [JsonProperty("Qty")]
        public double Qty { get; set; }

        [JsonProperty("Price")]
        public double Price { get; set; }
    }
}
