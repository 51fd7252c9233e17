/*
 * Wraps a List of Image, which is null after the empty constructor and the given list otherwise.
 */
using System.Collections.Generic;

namespace SolriFen.Objects
{
    public class Images
    {
        public List<Image> List;

        public Images()
        {

        }

        public Images(List<Image> mList)
        {
            List = mList;
        }
    }
}
