/*
 * Creates and runs every still animation for the ending. Init wraps each serialized StillParameter
 * in a pack, which creates an EndingStillHandle from the sprite name, and exposes those handles.
 * Play stops earlier coroutines and destroys earlier instances. It then adds one StillAnimation
 * child per parameter from the prefab, initializes each with its sprite and the shared
 * CommonParameter, and starts all their coroutines together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player.Section14Ending
{
    public class StillAnimationManager : MonoBehaviour
    {
        [SerializeField]
        private StillAnimation _animationPrefab;

        [SerializeField]
        private CommonParameter _commonParameter;

        [SerializeField]
        private StillParameter[] _stillParameters;

        //----------

        private IReadOnlyList<AnimationVariablePack> _animationVariablePacks;
        private IReadOnlyList<StillAnimation> _animations;

        /// <summary>
        /// Set in Init and null before it; Section14Ending reads it when gathering resource
        /// handles.
        /// </summary>
        public IReadOnlyList<IResourceHandle> ResourceHandles { get; private set; }

        //--------------------------------------------------
        // Variable
        //--------------------------------------------------

        private class AnimationVariablePack
        {
            public StillParameter StillParameter { get; }
            public EndingStillHandle Handle { get; }

            public AnimationVariablePack(StillParameter stillParameter)
            {
                StillParameter = stillParameter;
                Handle = new EndingStillHandle(stillParameter.SpriteName);
            }

            /// <summary>
            /// The sprite is fetched from the handle on each access, and only Play reads it.
            /// </summary>
            public Sprite Sprite => Handle.GetSprite();
        }

        //--------------------------------------------------
        // Init
        //--------------------------------------------------

        public void Init()
        {
            // Pack order follows the serialized _stillParameters array.
            _animationVariablePacks = _stillParameters.Select(x => new AnimationVariablePack(x)).ToArray();
            ResourceHandles = _animationVariablePacks.Select(x => x.Handle).ToArray();
        }

        //--------------------------------------------------
        // Play
        //--------------------------------------------------

        public void Play()
        {
            // Earlier PlayCoroutines run on this component, so they are stopped before the objects
            // they drive are destroyed.
            StopAllCoroutines();
            DestroyAnimations();
            _animations = CreateAnimations(gameObject, _animationPrefab, _commonParameter, _animationVariablePacks);
            foreach (var x in _animations)
            {
                // All stills start in the same frame; each is delayed only by its own
                // StartWaitTime.
                StartCoroutine(x.PlayCoroutine());
            }
        }

        //---------- Animation ----------

        private static StillAnimation[] CreateAnimations(GameObject parent, StillAnimation prefab, CommonParameter commonParameter, IReadOnlyList<AnimationVariablePack> variablePacks)
        {
            return variablePacks.Select(x => CreateAnimation(parent, prefab, commonParameter, x)).ToArray();
        }

        private static StillAnimation CreateAnimation(GameObject parent, StillAnimation prefab, CommonParameter commonParameter,  AnimationVariablePack variablePack)
        {
            // NGUITools.AddChild instantiates the prefab as a child of parent.
            var animation = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<StillAnimation>();
            // Each instance is named after its sprite name.
            animation.name = variablePack.StillParameter.SpriteName;
            animation.Init(variablePack.Sprite, commonParameter, variablePack.StillParameter);
            return animation;
        }

        private void DestroyAnimations()
        {
            // Null before the first Play, and again after each clear below.
            if (_animations != null)
            {
                foreach (var x in _animations)
                {
                    Destroy(x.gameObject);
                }

                _animations = null;
            }
        }
    }
}
