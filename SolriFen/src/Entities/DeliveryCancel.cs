/*
 * Combines a delivery ID, a cancel flag and a free-text reason. The flag stays false when the JSON
 * omits it.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeliveryCancel : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("IsCanceled")]
        public bool IsCanceled { get; set; }

        [JsonProperty("ReasonCancel")]
        public string ReasonCancel { get; set; }
    }
}
