/*
 * Wraps one GPSStacks object plus DeviceSN as JSON; AddGPSDeliveryStack and AddGPSStacks have the
 * same shape.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddGPSSellerStack : BaseEntity
    {
        [JsonProperty(PropertyName = "GPSStacks")]
        public GPSStacks GPSStacks { get; set; }
    }
}
