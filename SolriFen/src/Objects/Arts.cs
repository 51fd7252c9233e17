/*
 * Wraps a List of Art in ArtItems. Without an argument ArtItems stays null; otherwise it holds the
 * caller's list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Arts
    {
        public List<Art> ArtItems;

        public Arts()
        {

        }

        public Arts(List<Art> mArts)
        {
            ArtItems = mArts;
        }
    }
}
