/*
 * Adds the last sync time, kept as a string, to BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeviceTimeLastSync : BaseEntity
    {
        [JsonProperty("TimeLastSync")]
        public string TimeLastSync { get; set; }
    }
}
