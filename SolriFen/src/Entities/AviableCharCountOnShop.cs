/*
 * Carries a user id, a shop id and an ArtChar id as JSON: the same fields as AviableCharCount plus
 * the shop, and DeviceSN.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AviableCharCountOnShop : BaseEntity
    {
        [JsonProperty(PropertyName = "User_ID")]
        public int User_ID { get; set; }

        [JsonProperty(PropertyName = "Shop_ID")]
        public int Shop_ID { get; set; }

        [JsonProperty(PropertyName = "ArtChar_ID")]
        public int ArtChar_ID { get; set; }
    }
}
