/*
 * Creates the slot views, hands them to a drumroll scroller that starts at initSlotIndex and
 * reports clicked indexes, and later redraws slots from VoteSlotInfo data, either one slot or
 * several.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class VoteSlotView : MonoBehaviour
    {
        [SerializeField]
        private DrumrollScrollManager _drumroll = null;

        [SerializeField]
        private VoteSlot _slotPrefab = null;

        private VoteSlot[] _slots = null;

        public IEnumerator InitCoroutine(int slotNum, int initSlotIndex, System.Action<int> slotClickCallback)
        {
            _slots = CreateSlots(gameObject, _slotPrefab, slotNum);

            yield return _drumroll.CreateDrumrollScroll_Coroutine(
                _slots.Select(x => x.gameObject).ToList(),
                initSlotIndex,
                clickCallback: (index) => { slotClickCallback.Call(index); });
        }

        /// <summary>
        /// Slots are created in order, so array position i is the view for SlotIndex i.
        /// </summary>
        private static VoteSlot[] CreateSlots(GameObject parent, VoteSlot prefab, int slotNum)
        {
            var slots = new VoteSlot[slotNum];
            
            for (var i = 0; i < slotNum; i++)
            {
                slots[i] = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<VoteSlot>();
            }

            return slots;
        }


        public void UpdateView(IEnumerable<VoteSlotInfo> slotInfos)
        {
            UpdateSlots(slotInfos);
        }

        public void UpdateView(VoteSlotInfo slotInfo)
        {
            UpdateSlot(slotInfo);
        }

        private void UpdateSlots(IEnumerable<VoteSlotInfo> slotInfos)
        {
            foreach (var slotInfo in slotInfos)
            {
                UpdateSlot(slotInfo);
            }
        }

        private void UpdateSlot(VoteSlotInfo slotInfo)
        {
            // Looks up the view by SlotIndex, so every info's index must be below the slot count
            // given to InitCoroutine.
            _slots[slotInfo.SlotIndex].UpdateSlot(slotInfo);
        }
    }
}
