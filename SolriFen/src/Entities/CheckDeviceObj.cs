/*
 * Adds a single device GUID string, keyed DeviceGUID, to BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class CheckDeviceObj : BaseEntity
    {
        [JsonProperty("DeviceGUID")]
        public string DeviceGUID { get; set; }
    }
}
