/*
 * Wraps a List of Delivery. List stays null unless the list-taking constructor is used, which
 * stores that list directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Deliveries
    {
        public List<Delivery> List;

        public Deliveries()
        {

        }

        public Deliveries(List<Delivery> mList)
        {
            List = mList;
        }
    }
}
