/*
 * Groups user and shop IDs with an address, a date and fiscal tags. The date and the tags are raw
 * strings whose format this class does not check.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class CreateOrder : BaseEntity
    {
        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("Shop_ID")]
        public int Shop_ID { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }

        [JsonProperty("Date")]
        public string Date { get; set; }

        [JsonProperty("FiscalTags")]
        public string FiscalTags { get; set; }
    }
}
