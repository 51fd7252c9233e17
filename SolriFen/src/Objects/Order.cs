/*
 * Holds one order header: ids, date and number strings, email, phone, comment, FiscalTags, an
 * unloaded flag, and nested User, BuyerCard, PayStatus and DocStatus objects. It has no detail or
 * payment arrays.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Order
    {
        public int ID;
        public String OutID;
        public String Date;
        public String Number;
        public String Email;
        public String Phone;
        public String Comment;
        public String FiscalTags;
        public Boolean IsUnloaded;
        public User User;
        public BuyerCard BuyerCard;
        public PayStatus PayStatus;
        public DocStatus DocStatus;
    }
}
