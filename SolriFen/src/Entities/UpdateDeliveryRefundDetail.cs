/*
 * Wraps one DeliveryRefundDetail object from SolriFen.Objects under a key of that name.
 */
using SolriFen.Objects;
using Newtonsoft.Json;

namespace SolriFen.Entities
{
    public class UpdateDeliveryRefundDetail : BaseEntity
    {
        [JsonProperty("DeliveryRefundDetail")]
        public DeliveryRefundDetail DeliveryRefundDetail { get; set; }
    }
}
