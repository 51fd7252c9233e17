/*
 * Wraps a List of Shop. List is null after the empty constructor and is the given list otherwise.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Shops
    {
        public List<Shop> List;

        public Shops()
        {

        }

        public Shops(List<Shop> mList)
        {
            List = mList;
        }
    }
}
