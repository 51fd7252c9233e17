/*
 * Holds one delivery refund document with most of Delivery's header fields, nested PayStatus,
 * DocStatus and User objects, and arrays of Art, DeliveryRefundDetail and DeliveryRefundPayment.
 * Unlike Delivery, it has no JsonProperty attributes, no IsUnloaded field and no _OutID strings.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryRefund
    {
        public int ID;
        public String OutID;
        public String Date;
        public String DateStart;
        public String DateFrom;
        public String DateTo;
        public String Number;
        public String Barcode;
        public int TypePay;
        public String Comment;
        public String Phones;
        public String Email;
        public String Address;
        public String Manager;
        public String FiscalTags;
        public String ClientName;
        public String DeviceSN;
        public int Priority;
        public PayStatus PayStatus;
        public DocStatus DocStatus;
        public User User;
        public Boolean IsNeedClearDetails;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
        public Art[] DeliveryRefundArts;
        public DeliveryRefundDetail[] DeliveryRefundDetails;
        public DeliveryRefundPayment[] DeliveryRefundPayments;
        /// <summary>
        /// This integer id is the only field in this class that points back to a Delivery.
        /// </summary>
        public int Delivery_ServerID;
    }
}
