/*
 * Pairs a delivery task ID with a finish date stored as plain text.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class FinishDeliveryTask : BaseEntity
    {
        [JsonProperty("DeliveryTask_ID")]
        public int DeliveryTask_ID { get; set; }

        [JsonProperty("DateFinish")]
        public string DateFinish { get; set; }
    }
}
