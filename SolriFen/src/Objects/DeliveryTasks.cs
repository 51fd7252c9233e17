/*
 * Wraps a List of DeliveryTask. The empty constructor leaves it null, and the other keeps the
 * passed list itself.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryTasks
    {
        public List<DeliveryTask> List;

        public DeliveryTasks()
        {

        }

        public DeliveryTasks(List<DeliveryTask> mList)
        {
            List = mList;
        }
    }
}
