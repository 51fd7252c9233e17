/*
 * Holds one GPS point: a date string, latitude and longitude as doubles, a User_ID string, and int
 * ids of related delivery, refund, task and order documents.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class GPSStack
    {
        public String Date;
        public double Latitude;
        public double Longitude;
        public String User_ID;
        public int Delivery_ID;
        public int DeliveryRefund_ID;
        public int DeliveryTask_ID;
        public int Order_ID;
        public int OrderRefund_ID;
    }
}
