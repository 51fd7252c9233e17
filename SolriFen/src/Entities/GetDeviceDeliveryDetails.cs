/*
 * Adds one delivery ID, with JSON key Delivery_ID, to BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class GetDeviceDeliveryDetails : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }
    }
}
