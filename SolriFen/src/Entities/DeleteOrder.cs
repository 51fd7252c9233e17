/*
 * Carries one integer order ID, keyed Order_ID, on top of BaseEntity.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteOrder : BaseEntity
    {
        [JsonProperty("Order_ID")]
        public int Order_ID { get; set; }
    }
}
