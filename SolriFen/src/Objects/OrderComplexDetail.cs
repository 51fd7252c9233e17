/*
 * Holds a quantity of one nested ComplexArtChar under the OrderDetail given by OrderDetail_ID.
 */
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderComplexDetail
    {
        public int ID;
        public double Qty;
        public ComplexArtChar ComplexArtChar;
        public int OrderDetail_ID;
    }
}
