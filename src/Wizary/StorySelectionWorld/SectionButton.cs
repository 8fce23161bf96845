/*
 * Drives one section button on the story selection screen from a StorySectionData. Init names the
 * object after the section id, wires the click and press handlers, and swaps between the off and
 * on textures while the button is pressed. It also fills the title, the leader clear count and the
 * summary button, shows the complete and new marks, and applies the maintenance look. An optional
 * effect object passed in by the caller is attached under the button and restarted by
 * PlayAnotherEndingAppearanceAnimation. The number label, leader info label and summary button are
 * null-checked, so one script serves prefabs that lack them.
 */
using System;
using UnityEngine;
using Wizard;
// using Wizard.Data;  (Data is a class: SystemText here is Wizard.SystemText's static Get)
using Cute;

namespace Wizary.StorySelectionWorld
{
    public sealed class SectionButton : MonoBehaviour
    {
        [SerializeField]
        private UIButton _button;
        [SerializeField]
        private UITexture _buttonUiTexture;
        [SerializeField]
        private Transform _infoRootTransform;
        [SerializeField]
        private UILabel _sectionNoLabel;
        [SerializeField]
        private UILabel _sectionNameLabel;
        [SerializeField]
        private UILabel _leaderClearInfoLabel;
        [SerializeField]
        private UIButton _summaryButton;
        [SerializeField]
        private GameObject _completeObject;
        [SerializeField]
        private GameObject _newObject;
        [SerializeField]
        private GameObject _maintenancePlatePrefab;

        /// <summary>
        /// Read by SectionButtonContainer3OrMore to find the button for a given section id.
        /// </summary>
        public StorySectionData SectionData { get; private set; }
        private Texture _offStateButtonTexture;
        private Texture _onStateButtonTexture;
        private GameObject _anotherEndingAppearanceEffect;

        public void Init(
            StorySectionData sectionData,
            Action<SectionButton> sectionButtonClickCallback,
            Texture offStateButtonTexture,
            Texture onStateButtonTexture,
            GameObject anotherEndingAppearanceEffect)
        {
            name = $"section_{sectionData.Id}";
            SectionData = sectionData;

            EventDelegate.Set(_button.onClick, () =>
            {
                sectionButtonClickCallback.Call(this);
            });
            // The press state is true while held, which shows the on texture, and false on
            // release, which shows the off texture. Assigning onPress replaces any earlier handler
            // on this listener.
            UIEventListener.Get(_button.gameObject).onPress =
                (_, state) => SetButtonTexture(state);

            // Both textures must be stored before the first SetButtonTexture call, which shows the
            // off state.
            _offStateButtonTexture = offStateButtonTexture;
            _onStateButtonTexture = onStateButtonTexture;
            SetButtonTexture(isOnState: false);

            SetTitle(sectionData);
            SetLeaderClearInfo(sectionData);
            SetSummaryButton(sectionData);
            _completeObject.SetActive(sectionData.IsFinish);
            // A section under maintenance never shows the new mark, even when it is flagged as
            // new.
            _newObject.SetActive(sectionData.IsNew && !sectionData.IsUnderMaintenance);
            SetMaintenance(sectionData);

            _anotherEndingAppearanceEffect = anotherEndingAppearanceEffect;
            // InitEffect accepts null, which leaves the button without an effect.
            InitEffect(anotherEndingAppearanceEffect, gameObject);
        }

        private void SetButtonTexture(bool isOnState)
        {
            _buttonUiTexture.mainTexture = isOnState ? _onStateButtonTexture : _offStateButtonTexture;
        }

        private void SetTitle(StorySectionData sectionData)
        {
            // Prefabs with a separate number label show the number and the name apart. Otherwise
            // both go into the name label, NameNo followed directly by Name with no separator.
            if (_sectionNoLabel != null)
            {
                _sectionNoLabel.text = sectionData.NameNo;
                _sectionNameLabel.text = sectionData.Name;
            }
            else
            {
                _sectionNameLabel.text = sectionData.NameNo + sectionData.Name;
            }
        }

        private void SetLeaderClearInfo(StorySectionData sectionData)
        {
            if (_leaderClearInfoLabel == null)
            {
                return;
            }
            // Shown only when some leaders are released and the section is not finished. For
            // example, 2 finished of 5 released passes "2" and "5" as the text's arguments.
            if (sectionData.ReleasedCharaCount > 0 && !sectionData.IsFinish)
            {
                _leaderClearInfoLabel.gameObject.SetActive(true);
                _leaderClearInfoLabel.text = SystemText.Get(
                    "Story_0063",
                    sectionData.FinishedCharaCount.ToString(),
                    sectionData.ReleasedCharaCount.ToString());
            }
            else
            {
                _leaderClearInfoLabel.gameObject.SetActive(false);
                // With the line hidden, the info block's local y is set to 0 while x and z are
                // kept.
                var position = _infoRootTransform.localPosition;
                _infoRootTransform.localPosition = new Vector3(position.x, 0, position.z);
            }
        }

        private void SetSummaryButton(StorySectionData sectionData)
        {
            if (_summaryButton == null)
            {
                return;
            }
            // The tutorial section gets no summary button.
            if (sectionData.Id != StorySection.TUTORIAL_SECTION_ID)
            {
                _summaryButton.gameObject.SetActive(true);
                // The lambda captures this sectionData, so the dialog opens for the section given
                // to Init.
                EventDelegate.Set(
                    _summaryButton.onClick, () => OnClickSummaryButton(sectionData));
            }
            else
            {
                _summaryButton.gameObject.SetActive(false);
            }
        }

        private static void OnClickSummaryButton(StorySectionData sectionData)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            StorySectionSummaryDialog.Create(sectionData.Id);
        }

        private void SetMaintenance(StorySectionData sectionData)
        {
            if (sectionData.IsUnderMaintenance == false)
            {
                return;
            }

            // DestroyImmediate removes the colliders at once. This means they are already gone
            // when SectionButtonView.Init gathers colliders right after creating the buttons, so
            // its select state cannot turn them back on.
            DestroyImmediateColliders();
            UIManager.SetObjectToGrey(gameObject, true);
            NGUITools.AddChild(gameObject, _maintenancePlatePrefab);
        }

        private void DestroyImmediateColliders()
        {
            // Passing true includes colliders on inactive children.
            foreach (var c in transform.GetComponentsInChildren<Collider>(true))
            {
                DestroyImmediate(c);
            }
        }

        private static void InitEffect(GameObject effect, GameObject parent)
        {
            if (effect != null)
            {
                var effectTransform = effect.transform;
                var uiScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
                effectTransform.parent = parent.transform;
                effectTransform.localPosition = Vector3.zero;
                effectTransform.localRotation = Quaternion.identity;
                // Dividing by the UI root scale offsets it, so the effect is not shrunk or grown
                // with the UI. For example, a root scale of 0.5 gives a local scale of 2.
                effectTransform.localScale = new Vector3(1.0f / uiScale.x, 1.0f / uiScale.y, 1.0f / uiScale.z);
                // Puts the effect and its children on the button's layer.
                UIManager.GetInstance().SetLayerRecursive(effectTransform, parent.layer);
            }
        }

        public void PlayAnotherEndingAppearanceAnimation()
        {
            if (_anotherEndingAppearanceEffect != null)
            {
                // Turning the effect off and on again restarts whatever it runs when enabled, so
                // repeated calls replay it.
                _anotherEndingAppearanceEffect.SetActive(false);
                _anotherEndingAppearanceEffect.SetActive(true);
            }
        }
    }
}
