/*
 * Holds GPSStack points in GPSStackItems, which stays null until set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class GPSStacks
    {
        public List<GPSStack> GPSStackItems;

        public GPSStacks()
        {

        }
    }
}
