/*
 * Holds one buyer card: ids, a PercentSale stored as double, its barcode text, and update and
 * delete flags.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class BuyerCard
    {
        public int ID;
        public String OutID;
        public double PercentSale;
        public String Barcode;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
