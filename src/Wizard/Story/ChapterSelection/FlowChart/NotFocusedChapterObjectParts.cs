// using Storage;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    /// <summary>
    /// Chapter node parts for the unfocused state: callers toggle the node, its collider and its
    /// chapter number text through these methods.
    /// </summary>
    public class NotFocusedChapterObjectParts : MonoBehaviour
    {
        [SerializeField]
        private BoxCollider _collider;
        [SerializeField]
        private UILabel _chapterNumberLabel;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Toggles the collider's whole GameObject rather than the component's enabled flag,
        /// independent of this object's own active state.
        /// </summary>
        public void SetColliderActive(bool isActive)
        {
            _collider.gameObject.SetActive(isActive);
        }

        public void SetChapterNumberText(string text)
        {
            _chapterNumberLabel.text = text;
        }
    }
}
