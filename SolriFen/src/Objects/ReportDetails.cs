/*
 * Carries document ids for a report in two forms: five JsonProperty strings, and five List<int>
 * fields whose names differ only by a lowercase first letter. Nothing in this class converts
 * between the two forms, so each side must be filled separately.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SolriFen.Objects
{
    public class ReportDetails
    {
        [JsonProperty("ReportDeliveryIDs")]
        public String ReportDeliveryIDs;
        [JsonProperty("ReportDeliveryRefundIDs")]
        public String ReportDeliveryRefundIDs;
        [JsonProperty("ReportDeliveryTaskIDs")]
        public String ReportDeliveryTaskIDs;
        [JsonProperty("ReportOrderIDs")]
        public String ReportOrderIDs;
        [JsonProperty("ReportOrderRefundIDs")]
        public String ReportOrderRefundIDs;
        public List<int> reportDeliveryIDs;
        public List<int> reportDeliveryRefundIDs;
        public List<int> reportDeliveryTaskIDs;
        public List<int> reportOrderIDs;
        public List<int> reportOrderRefundIDs;
    }
}
