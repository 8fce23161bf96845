using System;
using System.Collections.Generic;
using System.Linq;

public partial class NetworkBattleReceiver
{
    public const string KEY_IDX_LIST_SELF = "selfIdxList";
    public const string KEY_IDX_LIST_OPPO = "oppoIdxList";
    public const string KEY_ACTIVE_SELECT_SKILLS = "activeSelectSkillIndex";
    public const string KEY_MUTATION_AFTER_CARD_ID = "mutationAfterCardId";
    public const string KEY_CARD_LIST = "cardList";
    public const string KEY_ATTACH_TARGET = "attachTarget";

    /// <summary>
    /// One message of the opponent as the battle reads it: the operation and the card it was done
    /// with, the card indexes of a deal or mulligan (the receiver's own and the opponent's), the
    /// select skills of the card that are active, the card a mutation turned it into, and the
    /// cards the message reveals (with the numbers of the skills attached to each).
    /// </summary>
    public class ReceiveData
    {
        private readonly List<CardDataModel> _cardList = new List<CardDataModel>();

        public NetworkBattleDefine.NetworkBattleURI Uri { get; private set; }

        public int playCardIndex = -1;

        /// <summary>The operation ("play", "evolve", "attack"; empty for other messages).</summary>
        public string actionType = string.Empty;

        public int mutationAfterCardId;

        public List<int> selfIdxList;

        public List<int> oppoIdxList;

        public List<int> ActiveSelectSkillIndexList = new List<int>();

        public ReceiveData()
        {
        }

        public ReceiveData(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
        {
            Uri = uri;
            if (data == null)
                return;
            object value;
            if (data.TryGetValue(NetworkBattleSender.KEY_OPERATION, out value) && value != null)
                actionType = value.ToString();
            if (data.TryGetValue(NetworkBattleSender.KEY_CARD_INDEX, out value) && value != null)
                playCardIndex = Convert.ToInt32(value);
            if (data.TryGetValue(KEY_MUTATION_AFTER_CARD_ID, out value) && value != null)
                mutationAfterCardId = Convert.ToInt32(value);
            selfIdxList = ReadIntList(data, KEY_IDX_LIST_SELF);
            oppoIdxList = ReadIntList(data, KEY_IDX_LIST_OPPO);
            ActiveSelectSkillIndexList = ReadIntList(data, KEY_ACTIVE_SELECT_SKILLS) ?? new List<int>();
            if (data.TryGetValue(KEY_CARD_LIST, out value) && value is IEnumerable<object>)
            {
                int position = 0;
                foreach (var entry in (IEnumerable<object>) value)
                {
                    var card = entry as Dictionary<string, object>;
                    if (card != null && card.ContainsKey("cardId"))
                        _cardList.Add(new CardDataModel(Convert.ToInt32(card["cardId"]), card.ContainsKey("idx") ? Convert.ToInt32(card["idx"]) : position)
                            { AttachTarget = card.ContainsKey(KEY_ATTACH_TARGET) ? Convert.ToString(card[KEY_ATTACH_TARGET]) : string.Empty });
                    position++;
                }
            }
        }

        /// <summary>The cards the message reveals (id and battle index).</summary>
        public List<CardDataModel> GetReceiveCardList()
        {
            return _cardList;
        }

        internal static List<int> ReadIntList(Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value) || !(value is IEnumerable<object>))
                return null;
            return ((IEnumerable<object>) value).Select(Convert.ToInt32).ToList();
        }
    }
}
