/*
 * Carries a device name as JSON alongside the inherited DeviceSN.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDevice : BaseEntity
    {
        [JsonProperty(PropertyName = "DeviceName")]
        public string DeviceName { get; set; }
    }
}
