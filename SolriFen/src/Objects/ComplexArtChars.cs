/*
 * Wraps a List of ComplexArtChar. The empty constructor leaves List null, and the other stores the
 * given list without copying it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class ComplexArtChars
    {
        public List<ComplexArtChar> List;

        public ComplexArtChars()
        {

        }

        public ComplexArtChars(List<ComplexArtChar> mChars)
        {
            List = mChars;
        }
    }
}
