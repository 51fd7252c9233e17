/*
 * Holds one payment on a delivery: the amount, a TypePay code, card details, the owning Delivery
 * by numeric and string id, a prepayment flag, and state flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryPayment
    {
        public int ID;
        public double Value;
        public int TypePay;
        public int Delivery_ID;
        public String Delivery_OutID;
        public String CardValue;
        public String CardHolder;
        public String CardTransactionID;
        public Boolean IsPrepayed;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
