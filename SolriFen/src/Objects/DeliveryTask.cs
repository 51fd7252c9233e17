/*
 * Holds one delivery task document: date and number strings, barcode, description, comment,
 * phones, address, manager and client text, priority, nested DocStatus and User, and state flags.
 * Unlike Delivery, it has no PayStatus, TypePay, payment, detail or article arrays.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class DeliveryTask
    {
        public int ID;
        public String OutID;
        public String Date;
        public String DateStart;
        public String DateFrom;
        public String DateTo;
        public String Number;
        public String Barcode;
        public String Description;
        public Boolean IsUnloaded;
        public String Comment;
        public String Phones;
        public String Address;
        public String Manager;
        public String ClientName;
        public String DeviceSN;
        public int Priority;
        public DocStatus DocStatus;
        public User User;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
    }
}
