/*
 * Holds one ArtChar as public fields, tied to its Art through ArtID or ArtOutID, plus NDS,
 * SubjectType, FiscalTags and update and delete flags.
 */
using System;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class ArtChar
    {
        public int ID;
        public String OutID;
        public String Name;
        public int ArtID;
        public String ArtOutID;
        public double NDS;
        public int SubjectType;
        public String FiscalTags;
        public Boolean IsUpdated;
        public Boolean IsDeleted;
    }
}
