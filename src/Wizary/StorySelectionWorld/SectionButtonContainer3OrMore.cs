/*
 * Lays out three or more section buttons in an NGUI grid inside a scroll view, and can scroll so
 * that a chosen section is visible. Init keeps the button list, moves the buttons into the grid
 * and resets the scroll view. FocusOn later looks up a button by section id in that list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    public sealed class SectionButtonContainer3OrMore : MonoBehaviour, ISectionButtonContainer
    {
        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private UIScrollView _scrollView;

        private IReadOnlyList<SectionButton> _buttons;

        public void Init(IReadOnlyList<SectionButton> buttons)
        {
            _buttons = buttons;
            MoveButtonsToGrid(buttons);
        }

        private void MoveButtonsToGrid(IReadOnlyList<SectionButton> buttons)
        {
            foreach (var button in buttons)
            {
                button.transform.parent = _grid.transform;
            }
            _grid.Reposition();
            _scrollView.ResetPosition();
        }

        public void ResetPosition()
        {
            _scrollView.ResetPosition();
        }

        public void FocusOn(int sectionId)
        {
            // Started on the UIManager instance, so the coroutine can begin while this view is
            // still inactive.
            UIManager.GetInstance().StartCoroutine(FocusOnCoroutine(sectionId));
        }

        private IEnumerator FocusOnCoroutine(int sectionId)
        {
            yield return new WaitUntil(() => _scrollView.isActiveAndEnabled);

            // First throws if no button has the given id.
            var section = _buttons.First(button => button.SectionData.Id == sectionId);
            // Example: a button at local y -300 in a view 700 high with clip softness 100 gives
            // 300 / 600 = 0.5. Values outside 0..1 are clamped.
            _scrollView.verticalScrollBar.value = Mathf.Clamp01(
                -section.transform.localPosition.y / (_scrollView.panel.GetViewSize().y - _scrollView.panel.clipSoftness.y));
        }
    }
}
