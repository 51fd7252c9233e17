/*
 * Holds a DeviceSN and two sets of boolean flags: one Get flag and one Clear flag for each kind of
 * reference data, such as arts, barcodes, prices, users and images. Every flag starts false on a
 * new instance until set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Stack
    {
        public String DeviceSN;
        public Boolean GetArts;
        public Boolean GetComplexArtChars;
        public Boolean GetBarcodes;
        public Boolean GetCategories;
        public Boolean GetDocStatuses;
        public Boolean GetPayStatuses;
        public Boolean GetPrices;
        public Boolean GetProperties;
        public Boolean GetPropertyValues;
        public Boolean GetShops;
        public Boolean GetPartners;
        public Boolean GetUsers;
        public Boolean GetDeliveryReasonsCancel;
        public Boolean GetImages;
        /// <summary>
        /// The fourteen Clear flags match the fourteen Get flags name for name, but Partners and
        /// Prices appear in a different order, so pair them by name rather than by position.
        /// </summary>
        public Boolean ClearArts;
        public Boolean ClearComplexArtChars;
        public Boolean ClearBarcodes;
        public Boolean ClearCategories;
        public Boolean ClearDocStatuses;
        public Boolean ClearPayStatuses;
        public Boolean ClearPartners;
        public Boolean ClearPrices;
        public Boolean ClearProperties;
        public Boolean ClearPropertyValues;
        public Boolean ClearShops;
        public Boolean ClearUsers;
        public Boolean ClearDeliveryReasonsCancel;
        public Boolean ClearImages;
    }
}
