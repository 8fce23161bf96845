/*
 * Wraps one instantiated effect object and works out from its particle systems how long it takes
 * to play, so a caller can show it, wait that long and hide it.
 */
using System.Linq;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    // 再生対象のエフェクト
    public class Effect
    {
        private readonly ParticleSystem[] _particleSystems;

        public GameObject GameObject { get; }
        public Transform Transform { get; }
        public float LifeSpan { get; }      // 再生にかかる時間（秒）

        public Effect(GameObject gameObject)
        {
            this.GameObject = gameObject;
            this.Transform = gameObject.transform;
            // Called with no argument, this skips systems on inactive objects, and only the
            // constant values of delay and lifetime are read. Example: one system with delay 0.5
            // and lifetime 2 and another with delay 0 and lifetime 3 give a LifeSpan of 3. If
            // there is no system at all, Max throws.
            this._particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

            // 開始遅延と寿命の合計が最も長いパーティクルに合わせる
            this.LifeSpan = this._particleSystems.Select(x => x.main.startDelay.constant + x.main.startLifetime.constant).Max();
        }

        // 表示・非表示を切り替える
        public void SetActive(bool isActive)
        {
            this.GameObject.SetActive(isActive);
        }
    }
}
