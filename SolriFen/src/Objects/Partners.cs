/*
 * Wraps a List of Partner. The empty constructor leaves List null, and the other assigns the given
 * list directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Partners
    {
        public List<Partner> List;

        public Partners()
        {

        }

        public Partners(List<Partner> mList)
        {
            List = mList;
        }
    }
}
