/*
 * Carries an ArtChar id and a user id as JSON, together with the inherited DeviceSN.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AviableCharCount : BaseEntity
    {
        [JsonProperty(PropertyName = "ArtChar_ID")]
        public int ArtChar_ID { get; set; }

        [JsonProperty(PropertyName = "User_ID")]
        public int User_ID { get; set; }
    }
}
