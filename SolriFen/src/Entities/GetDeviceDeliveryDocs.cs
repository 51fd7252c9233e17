/*
 * Adds one user ID, with JSON key User_ID, to BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class GetDeviceDeliveryDocs : BaseEntity
    {
        [JsonProperty("User_ID")]
        public int User_ID { get; set; }
    }
}
