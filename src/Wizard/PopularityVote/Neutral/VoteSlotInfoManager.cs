/*
 * Keeps a fixed number of VoteSlotInfo entries, with slot i having rank i. Cards go into the first
 * empty slot and come out of the slot that holds that same card object. Callers read SlotInfos to
 * draw and FocusedSlotIndex to place the cursor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 各Slotとの紐づき情報や挿入箇所の取得をするのみの担当
    /// </summary>
    public class VoteSlotInfoManager
    {
        private readonly VoteSlotInfo[] _slotInfos;
        
        public IReadOnlyList<VoteSlotInfo> SlotInfos => _slotInfos;
        public IEnumerable<CardInfo> SlotCardInfos => _slotInfos.Select(x => x.CardInfo);
        public bool IsFull => _slotInfos.All(x => x.HasCard);
        /// <summary>
        /// The lowest empty index. With three slots where 0 and 2 hold cards it is 1, and null when
        /// every slot holds a card.
        /// </summary>
        public int? FocusedSlotIndex => FindEmptySlotIndex();
        
        public VoteSlotInfoManager(int slotNum)
        {
            _slotInfos = CreateSlotInfos(slotNum);
        }

        private static VoteSlotInfo[] CreateSlotInfos(int slotNum)
        {
            var slotInfos = new VoteSlotInfo[slotNum];
            for (var i = 0; i < slotNum; i++)
            {
                slotInfos[i] = new VoteSlotInfo(i);
            }
            return slotInfos;
        }

        public bool HasCard(CardInfo cardInfo)
        {
            var index = FindSlotIndex(cardInfo);
            return index.HasValue;
        }
        
        public int InsertCard(CardInfo cardInfo)
        {
            // Throws if IsFull is true, because .Value is read on a null index; callers have to
            // check first.
            var index = FocusedSlotIndex.Value;
            _slotInfos[index].InsertCard(cardInfo);
            return index;
        }

        public int EjectCard(CardInfo cardInfo)
        {
            // Throws if the card is in no slot.
            var index = FindSlotIndex(cardInfo).Value;
            _slotInfos[index].EjectCard();
            return index;
        }

        private int? FindSlotIndex(CardInfo cardInfo)
        {
            // Slot数が少ないのでLoopでもコスト少ないと思われる
            for (var i = 0; i < _slotInfos.Length; i++)
            {
                // The cast to object makes this a reference comparison, ignoring any == overload
                // on CardInfo; passing null matches the first empty slot.
                if ((object)_slotInfos[i].CardInfo == cardInfo)
                    return i;
            }
            return null;
        }

        private int? FindEmptySlotIndex()
        {
            return FindSlotIndex(null);
        }
    }
}
