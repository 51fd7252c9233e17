/*
 * Wraps one ZReports object as JSON, with the inherited DeviceSN.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddZReports : BaseEntity
    {
        [JsonProperty(PropertyName = "ZReports")]
        public ZReports ZReports { get; set; }
    }
}
