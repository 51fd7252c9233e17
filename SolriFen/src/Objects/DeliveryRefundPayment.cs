/*
 * Holds one refund payment: the amount, TypePay, card data and a prepayment flag. It links to its
 * DeliveryRefund by int id only, with no update or delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefundPayment
    {
        public int ID;
        public double Value;
        public int TypePay;
        public int DeliveryRefund_ID;
        public String CardValue;
        public String CardHolder;
        public String CardTransactionID;
        public Boolean IsPrepayed;
    }
}
