/*
 * Carries a photo for a delivery task as JSON: the task id, the image as a Base64 string and a
 * name, plus DeviceSN.
 */
using System;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryTaskPhoto : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryTask_ID")]
        public int DeliveryTask_ID { get; set; }

        [JsonProperty(PropertyName = "PhotoBase64")]
        public String PhotoBase64 { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public String Name { get; set; }
    }
}
