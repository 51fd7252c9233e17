/*
 * Carries a photo for a delivery refund as JSON: the refund id, the image as a Base64 string and a
 * name, plus DeviceSN.
 */
using System;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddDeliveryRefundPhoto : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryRefund_ID")]
        public int DeliveryRefund_ID { get; set; }

        [JsonProperty(PropertyName = "PhotoBase64")]
        public String PhotoBase64 { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public String Name { get; set; }
    }
}
