/*
 * Holds only a delivery ID, keyed Delivery_ID, beside whatever BaseEntity supplies.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class GetDeliveryPayments : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }
    }
}
