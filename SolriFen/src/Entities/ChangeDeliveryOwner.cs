/*
 * Carries a delivery id, the new user id and a Base64 photo as JSON, plus the inherited DeviceSN.
 */
using System;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class ChangeDeliveryOwner : BaseEntity
    {
        [JsonProperty(PropertyName = "PhotoBase64")]
        public String PhotoBase64 { get; set; }

        [JsonProperty(PropertyName = "Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty(PropertyName = "NewUser_ID")]
        public int NewUser_ID { get; set; }
    }
}
