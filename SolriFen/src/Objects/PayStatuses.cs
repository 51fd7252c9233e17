/*
 * Wraps a List of PayStatus. List is null after the empty constructor and is the caller's list
 * after the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class PayStatuses
    {
        public List<PayStatus> List;

        public PayStatuses()
        {

        }

        public PayStatuses(List<PayStatus> mList)
        {
            List = mList;
        }
    }
}
