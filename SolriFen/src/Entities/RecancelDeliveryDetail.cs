/*
 * Adds one delivery detail ID, keyed DeliveryDetail_ID, to BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class RecancelDeliveryDetail : BaseEntity
    {
        [JsonProperty("DeliveryDetail_ID")]
        public int DeliveryDetail_ID { get; set; }
    }
}
