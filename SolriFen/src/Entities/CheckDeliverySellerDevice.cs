/*
 * Holds four public string fields mapped to JSON keys of the same names. Unlike most entities
 * here, it does not extend BaseEntity.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SolriFen.Entities
{
    public class CheckDeliverySellerDevice
    {
        [JsonProperty("State")]
        public string State;

        [JsonProperty("Message")]
        public string Message;

        [JsonProperty("Guid")]
        public string Guid;

        [JsonProperty("DataBase")]
        public string DataBase;
    }
}
