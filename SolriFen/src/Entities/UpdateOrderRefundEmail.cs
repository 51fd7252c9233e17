/*
 * Carries an email together with two IDs, a lowercase-keyed orderDetail_ID and an OrderRefund_ID,
 * all serialized under their own property names.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderRefundEmail : BaseEntity
    {
        [JsonProperty("orderDetail_ID")]
        public int orderDetail_ID { get; set; }

        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }
    }
}
