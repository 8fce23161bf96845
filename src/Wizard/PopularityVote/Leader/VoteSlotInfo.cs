/*
 * Models the vote slots. Each VoteSlotInfo ties a slot index and a class id to an optional chosen
 * card, and VoteSlotInfoManager builds one slot per class id, finds a slot by class id and reports
 * whether every slot is filled.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.PopularityVote.Leader
{
    public class VoteSlotInfo
    {
        public int SlotIndex { get; }
        public CardBasePrm.ClanType ClassId { get; }
        public CardInfo CardInfo { get; private set; }
        public bool HasCard => CardInfo != null;


        public VoteSlotInfo(int slotIndex, CardBasePrm.ClanType classId)
        {
            SlotIndex = slotIndex;
            ClassId = classId;
        }


        public void SetCard(CardInfo cardInfo)
        {
            CardInfo = cardInfo;
        }
    }

    public class VoteSlotInfoManager
    {
        private readonly VoteSlotInfo[] _slotInfos = null;

        public IReadOnlyList<VoteSlotInfo> SlotInfos => _slotInfos;
        public IEnumerable<CardInfoWithClassId> SlotCardInfos => _slotInfos.Select(x => new CardInfoWithClassId(x.ClassId, x.CardInfo));
        /// <summary>
        /// All returns true on no slots, so an empty manager counts as full.
        /// </summary>
        public bool IsFull => _slotInfos.All(x => x.HasCard);


        public VoteSlotInfoManager(IEnumerable<CardBasePrm.ClanType> classIds)
        {
            _slotInfos = CreateSlotInfos(classIds);
        }


        private static VoteSlotInfo[] CreateSlotInfos(IEnumerable<CardBasePrm.ClanType> classIds)
        {
            // The slot index is the class id's position in the input, so the first class id gets
            // slot 0.
            return classIds.Select((x, index) => new VoteSlotInfo(index, x)).ToArray();
        }

        public VoteSlotInfo FindSlot(CardBasePrm.ClanType classId)
        {
            // Returns null when no slot has the class id, and throws if two slots share it.
            return _slotInfos.SingleOrDefault(x => x.ClassId == classId);
        }
    }
}
