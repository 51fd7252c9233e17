/*
 * Wraps a List of User. List is null after the empty constructor and is the given list otherwise.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class Users
    {
        public List<User> List;

        public Users()
        {

        }

        public Users(List<User> mList)
        {
            List = mList;
        }
    }
}
