/*
 * Holds one line of a delivery: quantity, price, sale sum and percent, an int NDS, the ArtChar and
 * Delivery it belongs to by numeric and string id, and its cancel reason, comment and flag.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryDetail
    {
        public int ID;
        public double Qty;
        public double Price;
        public double SumOfSale;
        public double PercentOfSale;
        public int NDS;
        public int ArtChar_ID;
        public String ArtChar_OutID;
        public int Delivery_ID;
        public String Delivery_OutID;
        public int DeliveryReasonCancel_ID;
        public String DeliveryReasonCancel_OutID;
        public String CommentCancel;
        public Boolean IsCanceled;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
        public String FiscalTags;
    }
}
