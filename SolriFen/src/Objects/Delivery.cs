/*
 * Holds one delivery document: its header fields, nested PayStatus, DocStatus and User objects,
 * and arrays of Art, DeliveryDetail and DeliveryPayment records. Most fields carry a
 * Newtonsoft.Json JsonProperty attribute with exactly the field's own name, which fixes the JSON
 * key even if the field is renamed. The fields without the attribute are still public, so
 * Newtonsoft.Json serializes them under their current names; renaming one of those changes its
 * key.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Delivery
    {
        [JsonProperty("ID")]
        public int ID;

        public String OutID;

        /// <summary>
        /// Date and the other date fields are plain strings, so no date format is checked or
        /// enforced here.
        /// </summary>
        [JsonProperty("Date")]
        public String Date;

        [JsonProperty("DateStart")]
        public String DateStart;

        [JsonProperty("DateFrom")]
        public String DateFrom;

        [JsonProperty("DateTo")]
        public String DateTo;

        [JsonProperty("Number")]
        public String Number;

        [JsonProperty("Barcode")]
        public String Barcode;

        public int TypePay;

        [JsonProperty("IsUnloaded")]
        public Boolean IsUnloaded;

        [JsonProperty("Comment")]
        public String Comment;

        [JsonProperty("Phones")]
        public String Phones;

        [JsonProperty("Email")]
        public String Email;

        [JsonProperty("Address")]
        public String Address;

        [JsonProperty("ClientName")]
        public String ClientName;

        [JsonProperty("Manager")]
        public String Manager;

        [JsonProperty("FiscalTags")]
        public String FiscalTags;

        [JsonProperty("DeviceSN")]
        public String DeviceSN;

        [JsonProperty("Priority")]
        public int Priority;

        [JsonProperty("PayStatus")]
        public PayStatus PayStatus;

        [JsonProperty("DocStatus")]
        public DocStatus DocStatus;

        [JsonProperty("User")]
        public User User;

        public Boolean IsNeedClearDetails;

        [JsonProperty("IsDeleted")]
        public Boolean IsDeleted;

        [JsonProperty("IsUpdated")]
        public Boolean IsUpdated;

        public Art[] DeliveryArts;

        public DeliveryDetail[] DeliveryDetails;

        public DeliveryPayment[] DeliveryPayments;
        
        /// <summary>
        /// These three strings sit beside the nested PayStatus, DocStatus and User objects as a
        /// second form of reference, and nothing in this class keeps the two in step.
        /// </summary>
        public String PayStatus_OutID;
        
        public String DocStatus_OutID;
        
        public String User_OutID;
    }
}
