/*
 * Holds one order refund line: quantity, price, ArtChar_ID and the owning OrderRefund_ID, plus
 * update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderRefundDetail
    {
        public int ID;
        public double Qty;
        public double Price;
        public int ArtChar_ID;
        public int OrderRefund_ID;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
    }
}
