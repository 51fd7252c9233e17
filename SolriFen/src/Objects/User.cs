/*
 * Holds one user: ids, barcode, name, a Password string, the role flags IsAdmin, IsSeller and
 * IsDelivery, a CanChangePrice flag, and update and delete flags.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class User
    {
        public int ID;
        public String OutID;
        public String Barcode;
        public String Name;
        public String Password;
        public Boolean IsAdmin;
        public Boolean IsSeller;
        public Boolean IsDelivery;
        public Boolean CanChangePrice;
        public Boolean IsUpdated;
        public Boolean IsDeleted;

    }
}
