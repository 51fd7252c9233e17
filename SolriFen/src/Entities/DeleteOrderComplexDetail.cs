/*
 * Carries one ID whose JSON key keeps the lowercase orderComplexDetail_ID spelling.
 */
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class DeleteOrderComplexDetail : BaseEntity
    {
        [JsonProperty("orderComplexDetail_ID")]
        public int orderComplexDetail_ID { get; set; }
    }
}
