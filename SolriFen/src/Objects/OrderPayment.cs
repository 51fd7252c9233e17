/*
 * Holds one order payment's amount, TypePay and card data, with no field linking it to an order.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderPayment
    {
        public double Value;
        public int TypePay;
        public String CardValue;
        public String CardHolder;
        public String CardTransactionID;
    }
}
