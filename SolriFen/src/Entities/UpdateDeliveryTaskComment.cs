/*
 * Holds a refund ID and a comment whose JSON keys keep the m prefix, as mDeliveryRefund_ID and
 * mComment.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryTaskComment : BaseEntity
    {
        [JsonProperty("mDeliveryRefund_ID")]
        public int mDeliveryRefund_ID { get; set; }

        [JsonProperty("mComment")]
        public string mComment { get; set; }
    }
}
