/*
 * Holds one refund line: quantity, price, sale sum and percent, NDS, and int links to its ArtChar
 * and DeliveryRefund. It has no string OutID links and no cancel fields.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefundDetail
    {
        public int ID;
        public double Qty;
        public double Price;
        public double SumOfSale;
        public double PercentOfSale;
        public int NDS;
        public int ArtChar_ID;
        public int DeliveryRefund_ID;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
        public String FiscalTags;
    }
}
