/*
 * Pairs a delivery ID with a document status ID, and both are sent as integers.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryDocStatus : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }
        
        [JsonProperty("DocStatus_ID")]
        public int DocStatus_ID { get; set; }
    }
}
