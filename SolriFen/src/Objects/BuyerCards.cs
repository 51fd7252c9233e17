/*
 * Wraps a List of BuyerCard. List is null after the empty constructor and is the passed list after
 * the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolriFen.Objects
{
    public class BuyerCards
    {
        public List<BuyerCard> List;

        public BuyerCards()
        {

        }

        public BuyerCards(List<BuyerCard> mBuyerCards)
        {
            List = mBuyerCards;
        }
    }
}
