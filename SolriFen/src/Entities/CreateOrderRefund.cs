/*
 * Names an order by ID together with a user ID, a date string and a fiscal-tags string, each under
 * its own property name.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class CreateOrderRefund : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("User_ID")]
        public int User_ID { get; set; }

        [JsonProperty("Date")]
        public string Date { get; set; }

        [JsonProperty("FiscalTags")]
        public string FiscalTags { get; set; }
    }
}
