/*
 * Gives each derived entity a DeviceSN property serialized under that same JSON name.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class BaseEntity
    {
        [JsonProperty(PropertyName = "DeviceSN")]
        public string DeviceSN { get; set; }
    }
}
