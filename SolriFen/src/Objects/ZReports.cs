/*
 * Holds ZReport items in ZReportItems, which is null until set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class ZReports
    {
        public List<ZReport> ZReportItems;

        public ZReports()
        {

        }
    }
}
