/*
 * Wraps a List of Price. List is null after the empty constructor and is the passed list after the
 * other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Prices
    {
        public List<Price> List;

        public Prices()
        {

        }

        public Prices(List<Price> mList)
        {
            List = mList;
        }
    }
}
