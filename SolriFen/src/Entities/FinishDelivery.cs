/*
 * Pairs a delivery ID with a finish date held as a string, not a DateTime.
 */
using Newtonsoft.Json;
using System;

namespace SolriFen.Entities
{
    public class FinishDelivery : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("DateFinish")]
        public String DateFinish { get; set; }
    }
}
