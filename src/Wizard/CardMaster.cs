using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard.Battle.Card;

namespace Wizard
{
    /// <summary>
    /// The card master: every card's parameters by card id, read from the game's resources
    /// (Master/battle_card_master, the list the battle reads too). A master is kept per
    /// CardMasterId; the battle reads the one that SetBattleCardMasterId chose.
    /// </summary>
    public class CardMaster
    {
        public enum CardMasterId
        {
            Default = 0,
        }

        private static readonly Dictionary<CardMasterId, CardMaster> _instances = new Dictionary<CardMasterId, CardMaster>();

        // Base card ids whose card shows as another type (mutation) and the choice-brave cards,
        // as the server's card master update info lists them.
        private static readonly HashSet<int> _mutationBaseCardIds = new HashSet<int>();
        private static readonly HashSet<int> _choiceBraveCardIds = new HashSet<int>();

        public static CardMasterId BatttleCardMasterId { get; private set; }

        private readonly Dictionary<int, CardParameter> _cards = new Dictionary<int, CardParameter>();

        private CardMaster(CardMasterId id)
        {
            foreach (KeyValuePair<int, CardBasePrm> card in CardBasePrm.LoadMaster())
            {
                _cards[card.Key] = card.Value;
                UserGoods.RegisterName(UserGoods.Type.Card, card.Key, card.Value.CardName);
            }
            // Each class's leader card, id 0 being the neutral one.
            if (!_cards.ContainsKey(0))
            {
                _cards[0] = CardBasePrm.CreateClassCard(CardBasePrm.ClanType.ALL, 20);
            }
        }

        public static CardMaster GetInstance(CardMasterId id = CardMasterId.Default)
        {
            CardMaster master;
            if (!_instances.TryGetValue(id, out master))
            {
                master = new CardMaster(id);
                _instances[id] = master;
            }
            return master;
        }

        public static CardMaster GetInstanceForBattle()
        {
            return GetInstance(BatttleCardMasterId);
        }

        public static void SetBattleCardMasterId(CardMasterId id)
        {
            BatttleCardMasterId = id;
        }

        public static void SetBattleCardMasterId(int id)
        {
            BatttleCardMasterId = Enum.IsDefined(typeof(CardMasterId), id) ? (CardMasterId)id : CardMasterId.Default;
        }

        /// <summary>
        /// Reads the masters again and takes the server's update info (the mutation and
        /// choice-brave card lists), then calls onFinish.
        /// </summary>
        public static void InitializeCardMaster(JsonData updateInfo, Action onFinish)
        {
            _instances.Clear();
            _mutationBaseCardIds.Clear();
            _choiceBraveCardIds.Clear();
            if (updateInfo != null && updateInfo.IsObject)
            {
                ReadIds(updateInfo, "mutation_card_ids", _mutationBaseCardIds);
                ReadIds(updateInfo, "choice_brave_card_ids", _choiceBraveCardIds);
            }
            GetInstance(CardMasterId.Default);
            if (onFinish != null)
            {
                onFinish();
            }
        }

        private static void ReadIds(JsonData info, string key, HashSet<int> ids)
        {
            if (!info.ContainsKey(key) || info[key] == null || !info[key].IsArray)
            {
                return;
            }
            for (int i = 0; i < info[key].Count; i++)
            {
                ids.Add(int.Parse(info[key][i].ToString()));
            }
        }

        public static bool IsMutationCardCheck(int baseCardId)
        {
            return _mutationBaseCardIds.Contains(baseCardId);
        }

        public static bool IsChoiceBraveCardCheck(int cardId)
        {
            return _choiceBraveCardIds.Contains(cardId);
        }

        /// <summary>
        /// The card of the id; a foil print missing from the master reads as its normal print.
        /// Null when the master has neither.
        /// </summary>
        public CardParameter GetCardParameterFromId(int cardId)
        {
            CardParameter param;
            if (_cards.TryGetValue(cardId, out param) || _cards.TryGetValue(cardId - cardId % 2, out param))
            {
                return param;
            }
            return null;
        }

        //! The card a deck code's hash names (null when the master has none).
        public CardParameter GetCardParamFromCardHashId(string hashId)
        {
            return GetCardParameterFromId(CardParameter.CardIdFromHashId(hashId));
        }

        public bool CardExists(int cardId)
        {
            return _cards.ContainsKey(cardId);
        }

        public List<int> GetAllCardIds()
        {
            return _cards.Keys.Where(id => id != 0).OrderBy(id => id).ToList();
        }

        public IEnumerable<CardParameter> GetAllParameters()
        {
            return _cards.Where(c => c.Key != 0).OrderBy(c => c.Key).Select(c => c.Value);
        }
    }
}
