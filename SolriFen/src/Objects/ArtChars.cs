/*
 * Wraps a List of ArtChar. The empty constructor leaves List null, and the other stores the
 * caller's list itself rather than a copy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class ArtChars
    {
        public List<ArtChar> List;

        public ArtChars()
        {

        }

        public ArtChars(List<ArtChar> mChars)
        {
            List = mChars;
        }
    }
}
