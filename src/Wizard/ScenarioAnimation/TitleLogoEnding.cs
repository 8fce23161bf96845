/*
 * Plays a logo ending through the global effect manager instead of preloaded effects, which is why
 * LoadResources and UnloadResources do nothing. The panel is hidden on wake, shown when play
 * starts, and hidden again at the end. In between, a background effect plays, then a logo effect
 * after 3 seconds. Next a back logo fades in while shrinking from double size and a fill sweeps
 * across the front logo. A typewriter label then appears with its effect, followed by a final fade
 * and flash.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    /// <summary>
    /// ロゴ演出エンディング.
    /// </summary>
    public class TitleLogoEnding : AnimationBase
    {
        [SerializeField]
        private UIPanel _mainPanel;
        [SerializeField]
        private UISprite _titleBack;
        [SerializeField]
        private UISprite _titleFront;
        [SerializeField]
        private UILabel _tobeLabel;
        [SerializeField]
        private TypewriterEffect _tobeTypewriter;

        private void Awake()
        {
            // The panel stays invisible until DerivedPlayCoroutine runs.
            _mainPanel.alpha = 0f;
        }

        public override void LoadResources()
        {
        }

        public override void UnloadResources()
        {
        }

        protected override IEnumerator DerivedPlayCoroutine()
        {
            _mainPanel.alpha = 1f;

            // Each element is reset at the start of every play, so repeated runs begin from the
            // same state.
            _titleBack.alpha = 0f;

            _titleFront.alpha = 1f;
            _titleFront.fillAmount = 0f;

            _tobeLabel.gameObject.SetActive(false);

            // モヤッと背景エフェクトの再生.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_IN_1, Vector3.zero, null);

            // Timeline: background at 0s, logo effect at 3s, back logo at 3.5s, front fill at 4s,
            // text at 5s, fades at 7s, flash at 7.3s, panel hidden at 9.3s.
            yield return new WaitForSeconds(3.0f);

            // アイコン背景エフェクトの再生.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_1, Vector3.zero, null);

            float delayTime = 0.5f;
            yield return new WaitForSeconds(delayTime);

            // フェードで表示
            TweenAlpha.Begin(_titleBack.gameObject, 0.5f, 1f);
            // Starts at double size and eases back to 1 over the same 0.5 seconds as the fade.
            _titleBack.transform.localScale = Vector3.one * 2.0f;
            iTween.ScaleTo(_titleBack.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutExpo));

            delayTime = 0.5f;
            yield return new WaitForSeconds(delayTime);

            // ゲージが満たされて待機
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.7f,
                "onupdate", "UpdateTitleAmount",
                "easetype", iTween.EaseType.easeInQuad));

            delayTime = 1f;
            yield return new WaitForSeconds(delayTime);

            // "to be continued"のアニメーション.
            GameMgr.GetIns().GetEffectMgr().Start(
                EffectMgr.EffectType.CMN_ENDING_TEXT_1, _tobeTypewriter.transform.position, null);

            // The label is shown and its typing restarted as the text effect starts at the
            // typewriter's position.
            _tobeLabel.gameObject.SetActive(true);
            _tobeTypewriter.ResetToBeginning();

            delayTime = 2f;
            yield return new WaitForSeconds(delayTime);

            // フェードでなくす
            TweenAlpha.Begin(_titleFront.gameObject, 0.5f, 0f);
            // The text fades together with the front logo over the same 0.5 seconds.
            TweenAlpha.Begin(_tobeTypewriter.gameObject, 0.5f, 0f);

            delayTime = 0.3f;
            yield return new WaitForSeconds(delayTime);

            // フラッシュエフェクトの再生.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_2, Vector3.zero, null);

            // The back logo is cut instantly when the flash starts rather than faded.
            _titleBack.alpha = 0f;

            delayTime = 2f;
            yield return new WaitForSeconds(delayTime);

            _mainPanel.alpha = 0f;
        }

        /// <summary>
        /// Receives each value from the ValueTo tween, which finds it by name through its onupdate
        /// key.
        /// </summary>
        private void UpdateTitleAmount(float value)
        {
            _titleFront.fillAmount = value;
        }
    }
}
