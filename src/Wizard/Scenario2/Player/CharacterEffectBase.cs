/*
 * Wraps a content prefab in a child Effect and controls its alpha visibility, its activation with
 * an optional fade-out, and its placement, facing and sorting layer. Init must run first: it
 * builds the Effect, applies defaults, then calls the subclass's DerivedInit hook. SetVisible
 * changes only alpha, while SetCustomizedActive switches the GameObject and fades it out first
 * when the effect is visible and fadeOutTime is positive. A followee id turns on three follow
 * flags that can each be cut, and each SetFollowee method acts only while its flag is on.
 */
using System ;
using UnityEngine ;
using Cute ;

namespace Wizard.Scenario2.Player
{
    public abstract class CharacterEffectBase : MonoBehaviour
    {
        /// <summary>
        /// Raised by SetFolloweeCharacter after the id and all three follow flags are updated, even
        /// when the id did not change.
        /// </summary>
        public event Action < CharacterEffectBase > OnChangeFollowee ;

        protected Effect _effect ;

        public bool IsLoop { get { return _effect.IsLoop ; } }

        public String FolloweeCharacterId { get ; private set ; }

        private float _fadeOutTime ;
        private bool _isVisible ;
        private Vector2 _scenarioPosition = Vector2.zero ;
        private bool _isFollowPosition ;
        private bool _isFollowHorizontalDirection ;
        private bool _isFollowSortingLayer ;

        public void Init ( float fadeOutTime, GameObject contentPrefab )
        {
            _fadeOutTime = fadeOutTime ;

            _effect = CreateEffect ( this.gameObject, contentPrefab ) ;

            // _isVisible starts false, so this call passes SetVisible's equality guard and calls
            // ResetAlpha.
            SetVisible ( true ) ;
            SetHorizontalDirection ( true ) ;
            SetScale ( 1f ) ;
            SetSortingLayer ( SortingLayerName.CHARACTER_BETWEEN_LAYER ) ;
            // Runs last so the subclass can override the defaults set above, such as the starting
            // position.
            DerivedInit ( ) ;
        }

        private static Effect CreateEffect ( GameObject parent, GameObject contentPrefab )
        {
            var effectObj = NGUITools.AddChild ( parent, contentPrefab ) ;
            var effect = effectObj.AddComponent < Effect > ( ) ;
            effect.Init ( effectObj ) ;
            return effect ;
        }

        protected abstract void DerivedInit ( ) ;

        public abstract void SetScale ( float scale ) ;

        public void SetCustomizedActive ( bool isActive )
        {
            var alphaController = _effect.AlphaController ;
            // A running fade-out means a deactivation is pending. A repeated deactivate is
            // ignored, while activate cancels the fade and falls through, so the object is
            // reactivated and, if visible, its alpha is restored.
            if ( alphaController.IsFadingOut )
            {
                if ( isActive )
                {
                    alphaController.StopFadeOut ( ) ;
                }
                else
                {
                    return ;
                }
            }
            else if ( this.gameObject.activeSelf == isActive )
            {
                return ;
            }

            if ( isActive )
            {
                this.gameObject.SetActive ( true ) ;
                // Only a visible effect gets its alpha restored; an invisible one keeps its
                // current alpha while active.
                if ( _isVisible )
                {
                    alphaController.ResetAlpha ( ) ;
                }
            }
            else
            {
                // An invisible effect or a fadeOutTime of 0 or less is switched off at once.
                // Otherwise the callback deactivates it when the fade ends, for example after 0.5
                // s when fadeOutTime is 0.5.
                if ( _isVisible && _fadeOutTime > 0 )
                {
                    alphaController.FadeOut ( _fadeOutTime,
                        ( ) =>
                        {
                            this.gameObject.SetActive ( false ) ;
                        });
                }
                else
                {
                    this.gameObject.SetActive ( false ) ;
                }
            }
        }

        public void SetVisible ( bool isVisible )
        {
            if ( _isVisible == isVisible )
                return ;

            var alphaController = _effect.AlphaController ;
            _isVisible = isVisible ;
            if ( isVisible )
            {
                alphaController.ResetAlpha ( ) ;
            }
            else if ( alphaController.IsFadingOut )
            {
                alphaController.StopFadeOut ( ) ;
                this.gameObject.SetActive ( false ) ;
            }
            else
            {
                alphaController.SetAlpha ( 0f ) ;
            }
        }

        public void SetLayer ( int layer )
        {
            this.gameObject.SetLayer ( layer, true ) ;
        }

        public void SetPosition ( float? x, float? y )
        {
            var pos = this.transform.localPosition ;
            if ( x.HasValue )
            {
                pos.x = x.Value ;
            }
            if ( y.HasValue )
            {
                pos.y = y.Value ;
            }
            // Depth is the world origin expressed in the parent's space. For a parent not rotated
            // out of the view plane, this places the effect at world z 0 whatever the parent's own
            // depth.
            pos.z = this.transform.parent.InverseTransformPoint ( Vector3.zero ).z ;
            this.transform.localPosition = pos ;
        }

        public void SetScenarioPosition ( float? x, float? y )
        {
            if ( x.HasValue )
            {
                _scenarioPosition.x = x.Value ;
            }
            if ( y.HasValue )
            {
                _scenarioPosition.y = y.Value ;
            }
            // Unlike SetPosition, both axes come from the stored scenario position mapped through
            // ScenarioSpace, not from the current local position.
            var pos = ScenarioSpace.ScenarioToLocalPoint ( _scenarioPosition ) ;
            var parentZ = this.transform.parent.InverseTransformPoint ( Vector3.zero ).z ;
            var localPos = new Vector3 ( pos.x, pos.y, parentZ ) ;
            this.transform.localPosition = localPos ;
        }

        public void SetHorizontalDirection ( bool isDefaultDir )
        {
            var angles = this.transform.localEulerAngles ;
            angles.y = isDefaultDir ? 0 : 180 ;
            this.transform.localEulerAngles = angles ;
        }

        public void SetSortingLayer ( string layerName )
        {
            _effect.SetSortingLayer ( layerName ) ;
        }

        public void SetFolloweeCharacter ( String characterId )
        {
            this.FolloweeCharacterId = characterId ;
            var isFollow = characterId != null ;
            // A non-null id re-enables all three flags and undoes earlier Cut calls; null clears
            // them all.
            _isFollowPosition = _isFollowHorizontalDirection = _isFollowSortingLayer = isFollow ;
            OnChangeFollowee.Call ( this ) ;
        }

        public void CutPositionFollow ( )
        {
            _isFollowPosition = false ;
        }

        public void CutHorizontalDirectionFollow ( )
        {
            _isFollowHorizontalDirection = false ;
        }

        public void CutSortingLayerFollow ( )
        {
            _isFollowSortingLayer = false ;
        }

        public void SetFolloweePosition ( Vector2 position )
        {
            if ( _isFollowPosition )
            {
                // Applies the followee's position as a local position and leaves _scenarioPosition
                // unchanged.
                SetPosition ( position.x, position.y ) ;
            }
        }

        public void SetFolloweeHorizontalDirection ( bool isDefaultDir )
        {
            if ( _isFollowHorizontalDirection )
            {
                SetHorizontalDirection ( isDefaultDir ) ;
            }
        }

        public void SetFolloweeSortingLayer ( String layerName )
        {
            if ( _isFollowSortingLayer )
            {
                SetSortingLayer ( layerName ) ;
            }
        }

        public void Play ( )
        {
            _effect.Play ( ) ;
        }

        public void PlayOnlyLoopPart ( )
        {
            _effect.PlayOnlyLoopPart ( ) ;
        }

        public void Stop ( )
        {
            _effect.Stop ( ) ;
        }
    }
}
