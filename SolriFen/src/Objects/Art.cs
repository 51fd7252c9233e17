/*
 * Holds one article as public fields: identifiers, name, description, category links, its ArtChar
 * array, and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Art
    {
        public int ID;

        public String OutID;

        public String Name;

        public String Description;

        public String CategoryID;

        public String Category_OutID;

        public ArtChar[] ArtChars;

        public Boolean IsDeleted;

        public Boolean IsUpdated;
    }
}
