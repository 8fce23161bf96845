/*
 * Base class for scenario animations. A caller loads resources first, then calls Play, which runs
 * the subclass coroutine to its end and then invokes the end callback. UnloadResources releases
 * whatever loading created.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    public abstract class AnimationBase : MonoBehaviour
    {
        //------------------
        // 公開メソッド
        //------------------

        // アニメーションに必要なリソースを読み込む（読み込み完了を待たない）
        public abstract void LoadResources();

        // アニメーションに必要なリソースを解放する
        public abstract void UnloadResources();

        // アニメーションを再生する
        public void Play(Action endCallback)
        {
            StartCoroutine(this.PlayCoroutine(endCallback));
        }

        //------------------
        // 継承用メソッド
        //------------------

        // 派生クラス独自のアニメーションの再生用コルーチン
        protected abstract IEnumerator DerivedPlayCoroutine();

        //------------------
        // 内部メソッド
        //------------------

        // アニメーションの再生用コルーチン
        protected IEnumerator PlayCoroutine(Action endCallback)
        {
            // The callback runs only after every step of the subclass coroutine has finished. If
            // the GameObject is deactivated first, Unity stops the coroutine and the callback
            // never runs.
            yield return this.DerivedPlayCoroutine();
            endCallback.Call();
        }
    }
}
