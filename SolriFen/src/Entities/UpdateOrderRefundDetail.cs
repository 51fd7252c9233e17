/*
 * Wraps one OrderRefundDetail object under the plural JSON key OrderRefundDetails.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundDetail : BaseEntity
    {
        [JsonProperty("OrderRefundDetails")]
        public OrderRefundDetail OrderRefundDetails { get; set; }
    }
}
