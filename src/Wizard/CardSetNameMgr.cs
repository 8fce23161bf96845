using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The card set names of the master data, by card set id.
    /// </summary>
    public class CardSetNameMgr
    {
        private readonly Dictionary<int, CardSetName> _dict = new Dictionary<int, CardSetName>();

        //! マスター読み込み時に登録する (a later entry of the same id replaces the earlier).
        public void Add(CardSetName cardSetName)
        {
            _dict[cardSetName.Id] = cardSetName;
        }

        /// <summary>
        /// The names of the set. A set missing from the master is named by its id, so screens
        /// still show something.
        /// </summary>
        public CardSetName Get(int id)
        {
            CardSetName cardSetName;
            if (!_dict.TryGetValue(id, out cardSetName))
            {
                cardSetName = new CardSetName(id, id.ToString(), id.ToString());
            }
            return cardSetName;
        }

        public CardSetName Get(string id)
        {
            int setId;
            if (!int.TryParse(id, out setId))
            {
                return new CardSetName(0, id, id);
            }
            return Get(setId);
        }

        //! ベーシックとカードパックのセットを ID 順に.
        public List<CardSetName> GetListBasicAndPack()
        {
            return _dict.Values.Where(x => x.IsBasicOrPack).OrderBy(x => x.Id).ToList();
        }
    }
}
