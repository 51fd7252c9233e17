/*
 * Carries database contents as one string under the key DatabaseData.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UploadDeviceDatabase : BaseEntity
    {
        [JsonProperty("DatabaseData")]
        public string DatabaseData { get; set; }
    }
}
