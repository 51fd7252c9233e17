/*
 * Carries one integer ID, OrderRefund_ID, on top of BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteOrderRefund : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }
    }
}
