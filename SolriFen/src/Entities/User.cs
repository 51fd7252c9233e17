/*
 * Plain user record with an ID, names, username and password. It has no JSON attributes and no
 * base class.
 */
namespace SolriFen.Entities
{
    public class User
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
