/*
 * Carries a delivery detail cancellation as JSON: the detail id, the quantity canceled as a
 * double, a reason id and a free-text comment, plus DeviceSN.
 */
using System;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class CancelDeliveryDetail : BaseEntity
    {
        [JsonProperty(PropertyName = "DeliveryDetail_ID")]
        public int DeliveryDetail_ID { get; set; }

        [JsonProperty(PropertyName = "QtyCanceled")]
        public Double QtyCanceled { get; set; }

        [JsonProperty(PropertyName = "DeliveryReasonCancel_ID")]
        public int DeliveryReasonCancel_ID { get; set; }

        [JsonProperty(PropertyName = "CommentCancel")]
        public String CommentCancel { get; set; }

    }
}
