/*
 * Holds a DeliveryTask array in a field also named DeliveryTask, which is null until set.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryTaskDocs
    {
        public DeliveryTask[] DeliveryTask;
        public DeliveryTaskDocs()
        {

        }
    }
}
