/*
 * Carries an order refund id and one OrderRefundPayment as JSON, next to the DeviceSN inherited
 * from BaseEntity.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddOrderRefundPayment : BaseEntity
    {
        [JsonProperty(PropertyName = "OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty(PropertyName = "OrderRefundPayment")]
        public OrderRefundPayment OrderRefundPayment { get; set; }
    }
}
