/*
 * Pairs a delivery refund ID with its finish date, kept as an unparsed string.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class FinishDeliveryRefund : BaseEntity
    {
        [JsonProperty("DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty("DateFinish")]
        public string DateFinish { get; set; }
    }
}
