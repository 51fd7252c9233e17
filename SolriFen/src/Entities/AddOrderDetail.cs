/*
 * Carries an order id and a single OrderDetail, under the plural key OrderDetails, plus DeviceSN.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddOrderDetail : BaseEntity
    {
        [JsonProperty(PropertyName = "Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty(PropertyName = "OrderDetails")]
        public OrderDetail OrderDetails { get; set; }

    }
}
