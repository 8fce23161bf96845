/*
 * Draws the vote slots and the cursor for the vote slot infos. Init creates one VoteSlot per info
 * in order, so _slots[i] belongs to slotInfos[i]. It then lays out the grid and records the
 * cursor's first parent. UpdateView redraws every slot from its info and then moves the cursor to
 * the focused index. A null index unlinks and hides the cursor, for example when every slot is
 * filled.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteSlotView : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _slotGrid;
        [SerializeField]
        private VoteSlot _slotPrefab;
        [SerializeField]
        private VoteSlotCursor _cursor;

        private VoteSlot[] _slots;
        
        public void Init(IReadOnlyList<VoteSlotInfo> slotInfos, Action<VoteSlot> slotClickCallback)
        {
            _slots = CreateSlots(_slotGrid.gameObject, _slotPrefab, slotInfos, slotClickCallback);
            // Runs after every slot is added, so the grid places all of them.
            _slotGrid.Reposition();
            // Called after the slots exist so that the cursor records its place in the prefab as
            // the parent to return to.
            _cursor.Init();
        }

        private static VoteSlot[] CreateSlots(GameObject parent, VoteSlot prefab, IReadOnlyList<VoteSlotInfo> slotInfos, Action<VoteSlot> slotClickCallback)
        {
            var slotCount = slotInfos.Count;
            var createdSlots = new VoteSlot[slotCount];
            for (var i = 0; i < slotCount; i++)
            {
                var child = NGUITools.AddChild(parent, prefab.gameObject);
                var slot = child.GetComponent<VoteSlot>();
                slot.Init(slotInfos[i], slotClickCallback);
                createdSlots[i] = slot;
            }
            return createdSlots;
        }

        /// <summary>
        /// VoteSlotViewの見た目を更新する
        /// </summary>
        /// <param name="focusedIndex">フォーカスするSlotのindex</param>
        public void UpdateView(int? focusedIndex)
        {
            UpdateSlots();
            UpdateCursor(focusedIndex);
        }
        
        private void UpdateSlots()
        {
            foreach (var slot in _slots)
            {
                slot.UpdateSlot();
            }
        }

        private void UpdateCursor(int? focusedIndex)
        {
            if (focusedIndex.HasValue)
            {
                // The index has to be a valid index into the slots given to Init.
                _cursor.LinkSlot(_slots[focusedIndex.Value]);
                _cursor.gameObject.SetActive(true);
            }
            else
            {
                _cursor.UnlinkSlot();
                _cursor.gameObject.SetActive(false);
            }
        }
    }
}
