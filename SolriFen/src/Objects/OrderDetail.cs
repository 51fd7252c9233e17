/*
 * Holds one order line: quantity, price and the ArtChar id.
 */
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderDetail
    {
        public int ID;
        public double Qty;
        public double Price;
        public int ArtChar_ID;
    }
}
