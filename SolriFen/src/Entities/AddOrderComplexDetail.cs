/*
 * Carries an order detail id and one OrderComplexDetail as JSON; the lower-case C# properties
 * serialize as OrderDetailID and ComplexArtChar.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class AddOrderComplexDetail : BaseEntity
    {
        [JsonProperty(PropertyName = "OrderDetailID")]
        public int orderDetailID { get; set; }

        [JsonProperty(PropertyName = "ComplexArtChar")]
        public OrderComplexDetail complexArtChar { get; set; }

    }
}
