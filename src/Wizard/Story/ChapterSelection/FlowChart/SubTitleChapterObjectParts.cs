// using Storage;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class SubTitleChapterObjectParts : MonoBehaviour
    {
        public const string SUB_TITLE_TEXT_PREFIX = "Route_";

        [SerializeField]
        private UILabel _subTitleLabel;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetSubTitleText(int sectionId, int charaId, string chapterId)
        {
            // If chapterId yields no extracted part, the subtitle is hidden and the label keeps
            // its old text; a success never reactivates it, so callers must call SetActive(true)
            // themselves.
            var chapterNoAlphabet = UIUtil.ExtractStringAlphabet(chapterId);
            if (string.IsNullOrEmpty(chapterNoAlphabet))
            {
                SetActive(false);
                return;
            }

            // For sectionId 3, charaId 12 and an extracted part "B", the key becomes
            // "Route_3_12_B".
            var stringBuilder = UIUtil.GetTempStringBuilder();
            stringBuilder.Append(SUB_TITLE_TEXT_PREFIX);
            stringBuilder.Append(sectionId.ToString()).Append("_");
            stringBuilder.Append(charaId.ToString()).Append("_");
            stringBuilder.Append(chapterNoAlphabet);
            // The label shows the system text looked up under that key, not the key itself.
            _subTitleLabel.text = Data.SystemText.Get(stringBuilder.ToString());
        }
    }
}
