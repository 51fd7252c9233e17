/*
 * Carries a photo for a delivery as JSON: the delivery id, the image as a Base64 string and a
 * name, plus DeviceSN.
 */
using System;
using Newtonsoft.Json;


namespace SolriFen.Entities
{
    public class AddDeliveryPhoto : BaseEntity
    {
        [JsonProperty(PropertyName = "Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty(PropertyName = "PhotoBase64")]
        public String PhotoBase64 { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public String Name { get; set; }
    }
}
