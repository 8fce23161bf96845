/*
 * Lays out two or fewer section buttons in a fixed NGUI grid with no scrolling. Init reparents
 * each button under the grid and repositions the grid once. ResetPosition and FocusOn are empty
 * because there is nothing to scroll.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    public sealed class SectionButtonContainer2OrLess : MonoBehaviour, ISectionButtonContainer
    {
        [SerializeField]
        private UIGrid _grid;

        public void Init(IReadOnlyList<SectionButton> buttons)
        {
            MoveButtonsToGrid(buttons);
        }

        private void MoveButtonsToGrid(IReadOnlyList<SectionButton> buttons)
        {
            foreach (var button in buttons)
            {
                button.transform.parent = _grid.transform;
            }
            _grid.Reposition();
        }

        public void ResetPosition()
        {
            // Do nothing.
        }

        public void FocusOn(int sectionId)
        {
            // Do nothing.
        }
    }
}
