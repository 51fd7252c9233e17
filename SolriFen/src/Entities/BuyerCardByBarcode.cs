/*
 * Carries a barcode string as JSON, together with the inherited DeviceSN.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class BuyerCardByBarcode : BaseEntity
    {
        [JsonProperty(PropertyName = "Barcode")]
        public string Barcode { get; set; }
    }
}
