using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// A staged animation of the scenario (an ending sequence and the like). Init lists the
    /// resources it needs; Play runs the derived coroutine and reports its end.
    /// </summary>
    public abstract class AnimationBase : MonoBehaviour
    {
        public List<IResourceHandle> ResourceHandles { get; } = new List<IResourceHandle>();

        public bool IsPlaying { get; private set; }

        public abstract void Init();

        protected abstract IEnumerator DerivedPlayCoroutine();

        public void Play(Action endCallback)
        {
            gameObject.SetActive(true);
            StartCoroutine(PlayCoroutine(endCallback));
        }

        private IEnumerator PlayCoroutine(Action endCallback)
        {
            IsPlaying = true;
            yield return DerivedPlayCoroutine();
            IsPlaying = false;
            endCallback.Call();
        }

        /// <summary>
        /// Places an inactive copy of the loaded effect under parent; it starts when activated.
        /// </summary>
        public static GameObject CreateEffect(GameObject parent, EffectHandle handle)
        {
            var effect = NGUITools.AddChild(parent, handle.GetPrefab());
            effect.SetActive(false);
            return effect;
        }
    }
}
