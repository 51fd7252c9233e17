/*
 * Despite the class name, List here is a single int, not a collection.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class IntegerList
    {
        public int List;

        public IntegerList()
        {

        }
    }
}
