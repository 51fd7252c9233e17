
/*
 * Defines the GUIDState codes, numbered zero to three, nested in DMEnums.
 */
namespace SolriFen.Core
{
    public class DMEnums
    {
        public enum GUIDState
        {
            OK = 0,
            OK_GETTING_NEW = 1,
            ERROR_NOT_VALID_DELETE_ALL = 2,
            ERROR = 3
        }
    }
}
