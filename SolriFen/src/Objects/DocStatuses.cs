/*
 * Wraps a List of DocStatus. List is null after the empty constructor and is the caller's list
 * after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DocStatuses
    {
        public List<DocStatus> List;

        public DocStatuses()
        {

        }

        public DocStatuses(List<DocStatus> mList)
        {
            List = mList;
        }
    }
}
