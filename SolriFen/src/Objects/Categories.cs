/*
 * Wraps a List of Category. The empty constructor leaves it null; the other sets it to the given
 * list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Categories
    {
        public List<Category> List;

        public Categories()
        {

        }

        public Categories(List<Category> mList)
        {
            List = mList;
        }
    }
}
