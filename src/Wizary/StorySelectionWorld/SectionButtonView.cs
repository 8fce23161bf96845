/*
 * Builds and controls the list of section buttons for one story world. Init creates a
 * SectionButton for each section from a prefab chosen by story type, using textures and an
 * optional effect from the ResourceManager. It hands the buttons to a grid or scroll container
 * depending on their count, collects all colliders, and starts hidden. The entrance coroutines
 * show the view with input off, play the slide-in, and then enable the colliders for selection.
 * The effect copies come from ResourceManager, so its LoadCoroutine should have run for the same
 * sections first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Wizard.Data;
using Wizard.Story;

namespace Wizary.StorySelectionWorld
{
    public sealed class SectionButtonView : MonoBehaviour
    {
        /// <summary>
        /// None hides the view; EntranceAnimation shows it with input off; SelectWait shows it with
        /// input on.
        /// </summary>
        private enum State
        {
            None,
            EntranceAnimation,
            SelectWait,
        }

        [SerializeField]
        private SectionButtonContainer2OrLess _2OrLessContainerPrefab;
        [SerializeField]
        private SectionButtonContainer3OrMore _3OrMoreContainerPrefab;
        [SerializeField]
        private SectionButton _mainSectionButtonCenterAlignPrefab;
        [SerializeField]
        private SectionButton _mainSectionButtonLeftAlignPrefab;
        [SerializeField]
        private SectionButton _limitedSectionButtonPrefab;
        [SerializeField]
        private SectionButton _eventSectionButtonPrefab;
        [SerializeField]
        private SectionButtonViewEntranceAnimation _entranceAnimation;

        /// <summary>
        /// Buttons kept in section data order; also used to restart the effects.
        /// </summary>
        private IReadOnlyList<SectionButton> _buttons;
        private ISectionButtonContainer _container;
        /// <summary>
        /// Collected once in Init, including inactive ones; colliders added later are not tracked.
        /// </summary>
        private IReadOnlyList<Collider> _colliders;

        public void Init(
            ResourceManager resourceManager,
            IReadOnlyList<StorySectionData> sectionDatas,
            Action<SectionButton> sectionButtonClickCallback)
        {
            _buttons = CreateSectionButtons(gameObject, resourceManager, sectionDatas, sectionButtonClickCallback);
            // Buttons are first created under this object and then reparented by the container
            // into its grid.
            _container = CreateContainer(gameObject, _buttons);
            // Gathered after the container exists, so the container's colliders are included along
            // with the buttons'.
            _colliders = transform.GetComponentsInChildren<Collider>(true);

            UIManager.GetInstance().AttachAtlas(gameObject, true);

            // Starts inactive with colliders off until an entrance animation runs.
            ChangeState(State.None);
        }

        private ISectionButtonContainer CreateContainer(
            GameObject parentObject,
            IReadOnlyList<SectionButton> buttons)
        {
            ISectionButtonContainer container;
            // For example, 3 buttons use the scroll container, while 2, 1 or 0 use the fixed grid.
            if (buttons.Count > 2)
            {
                container = NGUITools.AddChild(parentObject, _3OrMoreContainerPrefab.gameObject).GetComponent<SectionButtonContainer3OrMore>();
            }
            else
            {
                container = NGUITools.AddChild(parentObject, _2OrLessContainerPrefab.gameObject).GetComponent<SectionButtonContainer2OrLess>();
            }
            container.Init(buttons);
            return container;
        }

        private SectionButton[] CreateSectionButtons(
            GameObject parentObject,
            ResourceManager resourceManager,
            IReadOnlyList<StorySectionData> sectionDatas,
            Action<SectionButton> sectionButtonClickCallback)
        {
            return sectionDatas
                .Select(sectionData => CreateSectionButton(parentObject, resourceManager, sectionData, sectionButtonClickCallback))
                .ToArray();
        }

        private SectionButton CreateSectionButton(
            GameObject parentObject,
            ResourceManager resourceManager,
            StorySectionData sectionData,
            Action<SectionButton> sectionButtonClickCallback)
        {
            var prefab = GetSectionButtonPrefab(sectionData);
            var button = NGUITools.AddChild(parentObject, prefab.gameObject).GetComponent<SectionButton>();
            // Only flagged sections get a copy of the loaded effect; all others pass null.
            var anotherEndingAppearanceEffect = sectionData.IsPlayAnotherEndingAppearanceAnimation ? resourceManager.CreateAnotherEndingAppearanceEffect() : null;
            button.Init(
                sectionData,
                sectionButtonClickCallback,
                resourceManager.GetSectionButtonTexture(sectionData.OffStateButtonTextureName),
                resourceManager.GetSectionButtonTexture(sectionData.OnStateButtonTextureName),
                anotherEndingAppearanceEffect);
            return button;
        }

        private SectionButton GetSectionButtonPrefab(StorySectionData sectionData)
        {
            switch (sectionData.StoryApiType)
            {
                case StoryApiType.MainStory:
                    // Main story uses the left-aligned prefab when the localized alignment text is
                    // exactly "Left", and the centered one otherwise.
                    return SystemText.Get("Dialog_Text_Alignment") == "Left"
                        ? _mainSectionButtonLeftAlignPrefab
                        : _mainSectionButtonCenterAlignPrefab;
                case StoryApiType.LimitedStory:
                    return _limitedSectionButtonPrefab;
                case StoryApiType.EventStory:
                    return _eventSectionButtonPrefab;
                default:
                    // Any other story type throws, which stops Init partway through.
                    throw new NotImplementedException();
            }
        }

        private void ChangeState(State newState)
        {
            // Only SelectWait enables the colliders; the other states leave input off.
            gameObject.SetActive(newState != State.None);
            SetCollidersEnabled(newState == State.SelectWait);
        }

        private void SetCollidersEnabled(bool enabled)
        {
            foreach (var c in _colliders)
            {
                c.enabled = enabled;
            }
        }

        public void FocusOn(int? sectionId)
        {
            // A null id returns the list to its start position instead of focusing on a section.
            if (sectionId.HasValue)
            {
                _container.FocusOn(sectionId.Value);
            }
            else
            {
                _container.ResetPosition();
            }
        }

        public IEnumerator PlayEntranceAnimationCoroutine()
        {
            // Input stays off for the whole animation and is turned on only after the awaited
            // coroutine finishes.
            ChangeState(State.EntranceAnimation);
            yield return _entranceAnimation.PlayCoroutine();
            ChangeState(State.SelectWait);
        }

        public IEnumerator PlayEntranceAnimationShortVersionCoroutine()
        {
            ChangeState(State.EntranceAnimation);
            yield return _entranceAnimation.PlayShortVersionCoroutine();
            ChangeState(State.SelectWait);
        }

        public void PlayAnotherEndingAppearanceAnimation()
        {
            foreach (var button in _buttons)
            {
                // Buttons without an effect do nothing.
                button.PlayAnotherEndingAppearanceAnimation();
            }
        }
    }
}
