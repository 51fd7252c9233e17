/*
 * Holds one refund payment's amount, TypePay and card data for the OrderRefund given by
 * OrderRefund_ID.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderRefundPayment
    {
        public double Value;
        public int TypePay;
        public int OrderRefund_ID;
        public String CardValue;
        public String CardHolder;
        public String CardTransactionID;
    }
}
