using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    /// <summary>
    /// Has no empty constructor.
    /// </summary>
    public class BuyerCards
    {
        public List<BuyerCard> List;

        public BuyerCards(List<BuyerCard> mBuyerCards)
        {
            List = mBuyerCards;
        }
    }
}
