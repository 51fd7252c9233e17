/*
 * An empty class with only a no-argument constructor and no members.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class BaseList
    {
        public BaseList()
        {

        }
    }
}
