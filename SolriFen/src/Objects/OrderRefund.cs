/*
 * Holds one order refund header: ids, date, number, barcode, TypePay, contact and client fields,
 * nested PayStatus, DocStatus and User, FiscalTags, and state flags. Order_ServerID links it to
 * its Order by integer id.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class OrderRefund
    {
        public int ID;
        public String OutID;
        public String Date;
        public String Number;
        public String Barcode;
        public int TypePay;
        public String Comment;
        public String Phones;
        public String Email;
        public String Address;
        public String ClientName;
        public String DeviceSN;
        public PayStatus PayStatus;
        public DocStatus DocStatus;
        public String FiscalTags;
        public User User;
        public Boolean IsDeleted;
        public Boolean IsUpdated;
        public int Order_ServerID;
    }
}
