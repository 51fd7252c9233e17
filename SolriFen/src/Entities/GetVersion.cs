/*
 * Adds a version value, kept as a string, to BaseEntity.
 */
using Newtonsoft.Json;
using System;

namespace SolriFen.Entities
{
    public class GetVersion : BaseEntity
    {
        [JsonProperty("Version")]
        public string Version { get; set; }
    }
}
