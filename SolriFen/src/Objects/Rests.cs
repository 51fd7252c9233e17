/*
 * Wraps a List of Rest. List is null after the empty constructor and is the given list otherwise.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Rests
    {
        public List<Rest> List;

        public Rests()
        {

        }

        public Rests(List<Rest> mList)
        {
            List = mList;
        }
    }
}
