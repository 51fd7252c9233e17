/*
 * Carries an order refund id and a single OrderRefundDetail, under the plural key
 * OrderRefundDetails, plus DeviceSN.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddOrderRefundDetail : BaseEntity
    {
        [JsonProperty(PropertyName = "OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty(PropertyName = "OrderRefundDetails")]
        public OrderRefundDetail OrderRefundDetails { get; set; }

    }
}
