/*
 * Carries a user id and a numeric prepayment value as JSON, together with the inherited DeviceSN.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryPrepayment : BaseEntity
    {
        [JsonProperty(PropertyName = "User_ID")]
        public int User_ID { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public double Value { get; set; }
    }
}
