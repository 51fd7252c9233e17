/*
 * Pairs a delivery ID with a pay status ID, both plain integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryPayStatus : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("PayStatus_ID")]
        public int PayStatus_ID { get; set; }
    }
}
