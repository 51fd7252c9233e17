/*
 * Holds five List<int> fields of document ids, with the same names as the list fields in
 * ReportDetails.
 */
using System.Collections.Generic;

namespace SolriFen.Objects
{
    public class ReportIDLists
    {
        public List<int> reportDeliveryIDs;
        public List<int> reportDeliveryRefundIDs;
        public List<int> reportDeliveryTaskIDs;
        public List<int> reportOrderIDs;
        public List<int> reportOrderRefundIDs;
    }
}
