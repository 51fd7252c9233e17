/*
 * Pairs an order refund ID with a Date property whose JSON key is FinishDate, not Date.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class FinishOrderRefund : BaseEntity
    {
        [JsonProperty("OrderRefund_ID")]
        public int OrderRefund_ID { get; set; }

        [JsonProperty("FinishDate")]
        public string Date { get; set; }
    }
}
