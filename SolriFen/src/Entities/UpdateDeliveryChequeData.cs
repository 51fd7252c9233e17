/*
 * Bundles a delivery ID with a KKM number and session number, a cheque number, a cheque print
 * date, a fiscal number and a fiscal reason.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryChequeData : BaseEntity
    {
        [JsonProperty("Delivery_ID")]
        public int Delivery_ID { get; set; }

        [JsonProperty("KKMNumber")]
        public string KKMNumber { get; set; }

        /// <summary>
        /// Only the session number is an integer here, while the KKM and cheque numbers stay
        /// strings and serialize as JSON text.
        /// </summary>
        [JsonProperty("KKMSessionNumber")]
        public int KKMSessionNumber { get; set; }

        [JsonProperty("ChequeNumber")]
        public string ChequeNumber { get; set; }

        [JsonProperty("ChequeDatePrint")]
        public string ChequeDatePrint { get; set; }

        [JsonProperty("FiscalNumber")]
        public string FiscalNumber { get; set; }

        [JsonProperty("FiscalReason")]
        public string FiscalReason { get; set; }
    }
}
