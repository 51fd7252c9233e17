/*
 * Groups a delivery ID, a user ID, a date and fiscal tags for JSON. Date and FiscalTags are plain
 * strings, so their format is not checked here.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class CreateDeliveryRefund : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("Date")]
        public string Date { get; set; }

        [JsonProperty("FiscalTags")]
        public string FiscalTags { get; set; }
    }
}
