/*
 * Wraps a List of Barcode. The empty constructor leaves List null, and the other keeps the
 * caller's list itself, not a copy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Barcodes
    {
        public List<Barcode> List;

        public Barcodes()
        {

        }

        public Barcodes(List<Barcode> mBarcodeItems)
        {
            List = mBarcodeItems;
        }
    }
}
