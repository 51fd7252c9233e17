/*
 * Wraps a List of Property. List is null after the empty constructor and is the passed list after
 * the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Properties
    {
        public List<Property> List;

        public Properties()
        {

        }

        public Properties(List<Property> mList)
        {
            List = mList;
        }
    }
}
