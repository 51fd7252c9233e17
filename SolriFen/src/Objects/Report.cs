/*
 * Holds cash and card totals as doubles for deliveries, delivery refunds, orders and order
 * refunds, plus a prepayment total and a User_ID string. Every field carries a Newtonsoft.Json
 * JsonProperty attribute with its own name, so renaming a field in C# leaves its JSON key
 * unchanged. Each pair of cash and card fields is independent, and nothing here sums them.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Report
    {
        [JsonProperty("ID")]
        public int ID;

        [JsonProperty("DeliverySumOfCash")]
        public double DeliverySumOfCash;

        [JsonProperty("DeliverySumOfCard")]
        public double DeliverySumOfCard;

        [JsonProperty("DeliveryRefundSumOfCash")]
        public double DeliveryRefundSumOfCash;

        [JsonProperty("DeliveryRefundSumOfCard")]
        public double DeliveryRefundSumOfCard;

        [JsonProperty("OrderSumOfCash")]
        public double OrderSumOfCash;

        [JsonProperty("OrderSumOfCard")]
        public double OrderSumOfCard;

        [JsonProperty("OrderRefundSumOfCash")]
        public double OrderRefundSumOfCash;

        [JsonProperty("OrderRefundSumOfCard")]
        public double OrderRefundSumOfCard;

        [JsonProperty("SumOfPrepayments")]
        public double SumOfPrepayments;
        
        [JsonProperty("User_ID")]
        public String User_ID;
    }
}
