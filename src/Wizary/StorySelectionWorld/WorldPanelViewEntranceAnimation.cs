/*
 * Runs the entrance animation for a row of world panels by starting two coroutines together. One
 * coroutine drives the per-panel slide animations and invokes the finish callback once every panel
 * has reported completion. The other hides panel effects and turns them back on after a fixed
 * wait. Only a window of at most four or five panels around the focused index slides in from an x
 * offset, and each later panel in that window gets a longer duration and delay. Panels outside the
 * window play a zero-length animation that completes after the window's largest delay plus
 * duration. Each panel also gets a UI panel depth that increases with its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    /// <summary>
    /// ワールド選択画面の入場アニメーションを操作するクラス
    /// </summary>
    public sealed class WorldPanelViewEntranceAnimation : MonoBehaviour
    {
        /// <summary>パネル移動のアニメーション時間の基準値</summary>
        private static readonly float TIME_BASE = 0.3f;
        /// <summary>入場順ごとに加算されるアニメーション時間</summary>
        private static readonly float TIME_ADDED_BY_ENTRANCE_ORDER = 0.03f;
        /// <summary>パネル移動のディレイの基準値</summary>
        private static readonly float DELAY_BASE = 0.06f;
        /// <summary>入場順ごとに加算されるディレイ量</summary>
        private static readonly float DELAY_ADDED_BY_ENTRANCE_ORDER = 0.04f;
        /// <summary>パネルの移動開始位置</summary>
        private static readonly float MOVE_START_POS_X = -1000f;
        /// <summary>移動アニメーションを行うパネルの数(端の時)</summary>
        private static readonly int EDGE_FOCUS_ANIMATION_PANEL_NUM = 4;
        /// <summary>移動アニメーションを行うパネルの数(中心の時)</summary>
        private static readonly int CENTER_FOCUS_ANIMATION_PANEL_NUM = 5;
        /// <summary>エントランスアニメーション時のベースとなる UI Panel の Depth</summary>
        private static readonly int BASE_UI_PANEL_DEPTH = 2;
        /// <summary>パネルのエフェクトのActiveを戻すまでの時間</summary>
        private static readonly float PANEL_EFFECT_ACTIVE_WAIT_TIME = 0.4f;

        /// <summary>
        /// 入場アニメーションを行います。
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="focusPanelIndex">フォーカスしているパネルのインデックス</param>
        /// <param name="finishCallback">再生終了時に実行されるコールバック</param>
        public void Play(IReadOnlyList<WorldPanel> panels, int focusPanelIndex, Action finishCallback)
        {
            // The two coroutines run concurrently, and the finish callback does not wait for the
            // effects coroutine.
            StartCoroutine(PlayCoroutine(panels, focusPanelIndex, finishCallback));
            StartCoroutine(ControlPanelEffectsActiveCoroutine(panels));
        }

        /// <summary>
        /// エントランスアニメーションを再生します
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="focusPanelIndex">フォーカスしているパネルのインデックス</param>
        /// <param name="finishCallback">再生終了時に実行されるコールバック</param>
        /// <returns>再生中のコルーチン</returns>
        private IEnumerator PlayCoroutine(IReadOnlyList<WorldPanel> panels, int focusPanelIndex, Action finishCallback)
        {
            // Each panel's completion callback decrements this count, so the finish callback runs
            // only after every panel has called back, including those outside the window. With an
            // empty list the count starts at 0.
            var waitCount   = panels.Count;                                     // 再生終了を待機する数
            var startIndex  = GetAnimationPanelStartIndex(panels, focusPanelIndex); // 移動アニメーションを行う開始パネルのインデックス
            var endIndex    = GetAnimationPanelEndIndex(panels, focusPanelIndex);   // 移動アニメーションを行う終了パネルのインデックス
            var entranceOrderMax = endIndex - startIndex;   // 移動のアニメーション時間/ディレイが取りうる最大の値 (= 移動させる Panel の数 -1)
            // Example with 10 panels and focus 5: the window is 3 to 7, so entranceOrderMax is 4.
            // GetDelay(4) is 0.22 and GetTime(4) is 0.42, giving 0.64, which is when the last
            // sliding panel ends.
            var staticDelay = GetDelay(entranceOrderMax) + GetTime(entranceOrderMax);

            for (var i = 0; i < panels.Count; ++i)
            {
                var panel = panels[i];
                // Panelのアニメーションが他のPanelに隠れないように適切な値に更新しておく
                panel.SetUiPanelDepth(BASE_UI_PANEL_DEPTH + i);

                // 中心から移動させる Panel であれば中心の Panel に近いほど移動アニメーション & ディレイを小さくする
                if (startIndex <= i && i <= endIndex)
                {
                    // The order runs left to right across the window. For a window starting at 3,
                    // panel 3 gets 0.3 s with a 0.06 s delay, and panel 7 gets 0.42 s with a 0.22
                    // s delay.
                    var entranceOrder = i - startIndex;         // 移動させる Panel のうちで何番目に入場するか(中心から外側に移動させていくのでフォーカスのパネルが 0)
                    var animationTime = GetTime(entranceOrder); // 移動アニメーションを再生する秒数
                    var delayTime = GetDelay(entranceOrder);    // アニメーションが再生を開始するまでの秒数
                    panel.EntranceAnimation.Play(animationTime, delayTime, MOVE_START_POS_X, () => waitCount--);
                }
                else
                {
                    // Zero duration and a start offset of 0 instead of MOVE_START_POS_X; the panel
                    // only completes after staticDelay.
                    panel.EntranceAnimation.Play(0f, staticDelay, 0f, () => waitCount--);
                }
            }

            yield return new WaitUntil(() => waitCount == 0);
            finishCallback.Call();
        }

        /// <summary>
        /// 移動アニメーションを行う開始パネルのインデックスを取得します
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="focusPanelIndex">フォーカスしているパネルのインデックス</param>
        /// <returns>移動アニメーションを行う開始パネルのインデックス</returns>
        private static int GetAnimationPanelStartIndex(IReadOnlyList<WorldPanel> panels, int focusPanelIndex)
        {
            var min = 0;

            // Examples with 10 panels: focus 0 gives 0, and focus 9 gives 6. Focus 5 gives 5 - 5/2
            // = 3, using integer division. Focus 1 gives -1, which is clamped to 0.
            if (focusPanelIndex == 0)
            {
                return min;
            }

            var length = panels.Count;
            if (focusPanelIndex == length - 1)
            {
                return Mathf.Max(length - EDGE_FOCUS_ANIMATION_PANEL_NUM, min);
            }
            return Mathf.Max(focusPanelIndex - CENTER_FOCUS_ANIMATION_PANEL_NUM / 2, min);
        }

        /// <summary>
        /// 移動アニメーションを行う終了パネルのインデックスを取得します
        /// </summary>
        /// <param name="panels">パネルのリスト</param>
        /// <param name="focusPanelIndex">フォーカスしているパネルのインデックス</param>
        /// <returns>移動アニメーションを行う終了パネルのインデックス</returns>
        private static int GetAnimationPanelEndIndex(IReadOnlyList<WorldPanel> panels, int focusPanelIndex)
        {
            var maxValue = panels.Count - 1;

            // Examples with 10 panels: focus 0 gives 3, focus 9 gives 9, focus 5 gives 7, and
            // focus 8 gives 10, which is clamped to 9. With 3 panels and focus 0 the result is
            // min(3, 2) = 2.
            if (focusPanelIndex == 0)
            {
                return Mathf.Min(EDGE_FOCUS_ANIMATION_PANEL_NUM - 1, maxValue);
            }
            if(focusPanelIndex == maxValue)
            {
                return maxValue;
            }
            return Mathf.Min(focusPanelIndex + CENTER_FOCUS_ANIMATION_PANEL_NUM / 2, maxValue);
        }

        /// <summary>
        /// 再生時間を取得します
        /// </summary>
        /// <param name="entranceOrder">移動させる Panel のうちで何番目に入場するか(中心から外側に移動させていくのでフォーカスのパネルが 0)</param>
        /// <returns>再生時間</returns>
        private static float GetTime(int entranceOrder)
        {
            // Grows linearly with the order: order 0 gives 0.3 s and order 4 gives 0.42 s.
            return TIME_BASE + entranceOrder * TIME_ADDED_BY_ENTRANCE_ORDER;
        }

        /// <summary>
        /// ディレイ時間を取得します
        /// </summary>
        /// <param name="entranceOrder">移動させる Panel のうちで何番目に入場するか(中心から外側に移動させていくのでフォーカスのパネルが 0)</param>
        /// <returns>ディレイ時間</returns>
        private static float GetDelay(int entranceOrder)
        {
            // Order 0 gives 0.06 s and order 4 gives 0.22 s.
            return DELAY_BASE + entranceOrder * DELAY_ADDED_BY_ENTRANCE_ORDER;
        }

        /// <summary>
        /// エントランスアニメーション開始から少し待ってパネルのエフェクトを再生させます
        /// </summary>
        /// <param name="panels"></param>
        /// <returns></returns>
        private IEnumerator ControlPanelEffectsActiveCoroutine(IReadOnlyList<WorldPanel> panels)
        {
            // Effects come back after a fixed 0.4 s, whatever the animation lengths; in the
            // 10-panel example that is before the 0.64 s finish.
            SetPanelEffectsActive(panels, false);
            yield return new WaitForSeconds(PANEL_EFFECT_ACTIVE_WAIT_TIME);
            SetPanelEffectsActive(panels, true);
        }

        /// <summary>
        /// 各パネルが持つエフェクトのActiveを変更します
        /// </summary>
        /// <param name="panels"></param>
        /// <param name="isActive"></param>
        private static void SetPanelEffectsActive(IReadOnlyList<WorldPanel> panels, bool isActive)
        {
            foreach (var panel in panels)
            {
                panel.SetEffectActive(isActive);
            }
        }
    }
}
