/*
 * Runs two parts at the same time: the END label fade and the effect chain, each given its own
 * planner-tuned parameters. Start hands the parameters to both parts. LoadResources only starts
 * the effect loading and does not wait for it. The play coroutine finishes when the slower part
 * finishes.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    // ゲームオーバー演出
    public class BadEnding : AnimationBase
    {
        [SerializeField] private BadEndingEndLabel _endLabelAnimation;  // END文字のアニメーション
        [SerializeField] private BadEndingEffect _effectAnimation;      // エフェクトのアニメーション

        [Header("【プランナー調整項目：END文字】")]
        [SerializeField] private BadEndingEndLabelParameter _endLabelParameter;

        [Header("【プランナー調整項目：エフェクト】")]
        [SerializeField] private BadEndingEffectParameter _effectParameter;

        //------------------
        // 公開メソッド
        //------------------

        // アニメーションに必要なリソースを読み込む（読み込み完了を待たない）
        public override void LoadResources()
        {
            // Only the effect part needs loaded assets, because the label uses a UILabel that is
            // already serialized on the object.
            _effectAnimation.LoadResources();
        }

        // アニメーションに必要なリソースを解放する
        public override void UnloadResources()
        {
            _effectAnimation.UnloadResources();
        }

        //------------------
        // 内部メソッド
        //------------------

        private void Start()
        {
            // The parameters must be in place before Play, because both parts read them as soon as
            // their coroutines start.
            _endLabelAnimation.Initialize(_endLabelParameter);
            _effectAnimation.Initialize(_effectParameter);
        }

        // 派生クラス独自のアニメーションの再生用コルーチン
        protected override IEnumerator DerivedPlayCoroutine()
        {
            // Both coroutines run on this component, so disabling it stops them too.
            // StartCoroutine runs each one up to its first yield right away, which sets IsPlaying
            // before the loop below first checks it.
            StartCoroutine(_endLabelAnimation.PlayCoroutine());
            StartCoroutine(_effectAnimation.PlayCoroutine());

            // Example: if the label timings add up to 5 s and the effect chain takes 6.5 s, this
            // loop ends after about 6.5 s.
            while (_endLabelAnimation.IsPlaying || _effectAnimation.IsPlaying)
            {
                yield return null;
            }
        }
    }
}
