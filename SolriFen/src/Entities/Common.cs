/*
 * Subclass of BaseEntity that declares no members of its own.
 */
namespace SolriFen.Entities
{
    public class Common : BaseEntity
    {

    }
}
