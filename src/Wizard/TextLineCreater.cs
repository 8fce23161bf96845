/*
 * Shows a requested number of text lines in an NGUI grid, cloning a template row only when more
 * are needed and reusing earlier clones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
    /// <summary>
    /// Eventの行生成用Script
    /// </summary>
    public class TextLineCreater : MonoBehaviour {
        // UIGridの直下にあるテンプレート
        [SerializeField] private GameObject _originalLine;
        // 行のUIGrid
        [SerializeField] private UIGrid _lineGrid;

        // 生成した行一覧
        private List<GameObject> _lineList = new List<GameObject>();

        /// <summary>
        /// テキストの行を設定
        /// </summary>
        public void ShowLines(int lineNumber, bool isOriginalActive = false) {
            // A count of zero or less returns before anything changes, so lines shown earlier stay
            // visible.
            if(lineNumber <= 0) return;
            _originalLine.gameObject.SetActive(isOriginalActive);

            CreateLines(lineNumber);

            var count = _lineList.Count;
            for(int index = 0; index < count; index++) {
                // Only the first lineNumber pooled lines are shown. Extras from an earlier, larger
                // call are hidden, not destroyed, so calling with 5 and then 3 leaves 5 lines with
                // 3 active.
                if(index < lineNumber) {
                    _lineList[index].gameObject.SetActive(true);
                }
                else {
                    _lineList[index].gameObject.SetActive(false);
                }
            }

            _lineGrid.Reposition();
        }

        /// <summary>
        /// 行生成
        /// </summary>
        private void CreateLines(int lineNumber) {
            // Clones are added only for the missing count, starting from the current pool size.
            for(int index = _lineList.Count; index < lineNumber; index++)
                _lineList.Add(NGUITools.AddChild(_lineGrid.gameObject, _originalLine));
        }
    }
}
