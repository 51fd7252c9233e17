/*
 * Pairs a delivery task ID with a document status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryTaskDocStatus : BaseEntity
    {
        [JsonProperty("DeliveryTask_ID")]
        public int DeliveryTask_ID { get; set; }

        [JsonProperty("DocStatus_ID")]
        public int DocStatus_ID { get; set; }
    }
}
