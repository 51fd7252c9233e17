/*
 * Bundles an order ID with a KKM number and session number, a cheque number, a cheque print date,
 * a fiscal number and a fiscal reason.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateOrderChequeData : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }

        [JsonProperty("KKMNumber")]
        public string KKMNumber { get; set; }

        [JsonProperty("KKMSessionNumber")]
        public int KKMSessionNumber { get; set; }

        /// <summary>
        /// Unlike in the delivery and refund cheque classes, the cheque number here is an int, so
        /// it serializes as a JSON number.
        /// </summary>
        [JsonProperty("ChequeNumber")]
        public int ChequeNumber { get; set; }

        [JsonProperty("ChequeDatePrint")]
        public string ChequeDatePrint { get; set; }

        [JsonProperty("FiscalNumber")]
        public string FiscalNumber { get; set; }

        [JsonProperty("FiscalReason")]
        public string FiscalReason { get; set; }
    }
}
