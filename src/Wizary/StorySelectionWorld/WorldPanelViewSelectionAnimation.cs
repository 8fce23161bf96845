/*
 * Starts either the full or the short selection animation for a list of world panels. The panel
 * whose world id matches the selection moves to the world position of the serialized target
 * transform, and every other panel plays its non-selection animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    /// <summary>
    /// ワールド選択画面の選択アニメーションを操作するクラス
    /// </summary>
    public sealed class WorldPanelViewSelectionAnimation : MonoBehaviour
    {
        /// <summary>パネルの移動先</summary>
        [SerializeField]
        private Transform _moveEndPos = null;

        /// <summary>
        /// 選択アニメーションを行います。
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="selectedWorldId">選択されたワールドid</param>
        public void Play(IReadOnlyList<WorldPanel> panels, int selectedWorldId)
        {
            // Panels are matched by WorldData.Id. If no panel carries selectedWorldId, every panel
            // plays the non-selection animation and the target transform is never read.
            foreach (var panel in panels)
            {
                // 選択されたパネルの選択アニメーションとその他のパネルの非選択アニメーションを再生
                if (panel.WorldData.Id == selectedWorldId)
                {
                    panel.SelectionAnimation.Play(_moveEndPos.position);
                }
                else
                {
                    panel.NonSelectionAnimation.Play();
                }
            }
        }

        /// <summary>
        /// 短縮バージョンの選択アニメーションを行います。
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="selectedWorldId">選択されたワールドid</param>
        public void PlayShortVersion(IReadOnlyList<WorldPanel> panels, int selectedWorldId)
        {
            // Uses the same matching rule as Play, with the short versions of both animations.
            foreach (var panel in panels)
            {
                // 選択されたパネルの短縮バージョンの選択アニメーションとその他のパネルの短縮バージョンの非選択アニメーションを再生
                if (panel.WorldData.Id == selectedWorldId)
                {
                    panel.SelectionAnimation.PlayShortVersion(_moveEndPos.position);
                }
                else
                {
                    panel.NonSelectionAnimation.PlayShortVersion();
                }
            }
        }
    }
}
