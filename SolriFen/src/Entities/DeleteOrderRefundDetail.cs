/*
 * Carries one integer ID, OrderRefundDetail_ID, on top of BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteOrderRefundDetail : BaseEntity
    {
        [JsonProperty("OrderRefundDetail_ID")]
        public int OrderRefundDetail_ID { get; set; }
    }
}
