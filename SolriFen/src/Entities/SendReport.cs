/*
 * Nests a ReportDetails object and a Report object, each under its own JSON key.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class SendReport : BaseEntity
    {
        [JsonProperty("ReportDetails")]
        public ReportDetails ReportDetails { get; set; }

        [JsonProperty("Report")]
        public Report Report { get; set; }
    }
}
