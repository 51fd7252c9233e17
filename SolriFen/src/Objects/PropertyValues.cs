/*
 * Wraps a List of PropertyValue. List is null after the empty constructor and is the caller's own
 * list after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class PropertyValues
    {
        public List<PropertyValue> List;

        public PropertyValues()
        {

        }

        public PropertyValues(List<PropertyValue> mList)
        {
            List = mList;
        }
    }
}
