using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Creates the scenario's animations from their prefabs when the commands are built, and plays
    /// one at a time, reporting its start and end to the player.
    /// </summary>
    public class AnimationManager : MonoBehaviour
    {
        private static readonly string PREFAB_PATH = "UI/LayoutParts/Scenario/Animation/";

        private readonly List<AnimationBase> _animations = new List<AnimationBase>();

        public event Action OnStartAnimation;

        public event Action OnEndAnimation;

        public AnimationBase Create(string prefabName)
        {
            var prefab = Resources.Load(PREFAB_PATH + prefabName) as GameObject;
            var animation = NGUITools.AddChild(gameObject, prefab).GetComponent<AnimationBase>();
            animation.gameObject.SetActive(false);
            animation.Init();
            _animations.Add(animation);
            return animation;
        }

        public void Play(AnimationBase animation)
        {
            OnStartAnimation.Call();
            animation.Play(() => OnEndAnimation.Call());
        }

        private void OnDestroy()
        {
            _animations.Clear();
        }
    }
}
