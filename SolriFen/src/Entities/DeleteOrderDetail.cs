/*
 * Carries one ID whose JSON key keeps the lowercase orderDetail_ID spelling.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteOrderDetail : BaseEntity
    {
        [JsonProperty("orderDetail_ID")]
        public int orderDetail_ID { get; set; }
    }
}
