/*
 * Carries an order id and a single OrderPayment, under the plural key OrderPayments, plus
 * DeviceSN.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddOrderPayment : BaseEntity
    {
        [JsonProperty(PropertyName = "Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty(PropertyName = "OrderPayments")]
        public OrderPayment OrderPayments { get; set; }

    }
}
