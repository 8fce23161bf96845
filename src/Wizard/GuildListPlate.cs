/*
 * One row of a guild list. It fills the emblem, name, member count, activity and join-condition
 * labels from the guild info, and configures one or two action buttons. `SetLayout` decides
 * whether the left button shows and which button the member-count and join-condition labels anchor
 * to. `SetRightButton` and `SetLeftButton` set each button's label, click handler and grey state.
 */
using System;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GuildListPlate : MonoBehaviour
    {
        public enum PlateLayout
        {
            ONE_BUTTON,
            TWO_BUTTON
        }

        [SerializeField]
        private UITexture _textureEmblem;

        [SerializeField]
        private UILabel _labelGuildName;
        [SerializeField]
        private UILabel _labelMemberNum;
        [SerializeField]
        private UILabel _labelActivityType;
        [SerializeField]
        private UILabel _labelJoinCondition;

        [SerializeField]
        private UIButton _btnRight;
        [SerializeField]
        private UILabel _labelRightButton;

        [SerializeField]
        private UIButton _btnLeft;
        [SerializeField]
        private UILabel _labelLeftButton;

        #region public method

        public void SetLayout(PlateLayout layout)
        {
            // `ONE_BUTTON` hides the left button, blanks its label and anchors both labels' sides
            // to the right button. `TWO_BUTTON` shows the left button and anchors the labels to
            // it. Other values change nothing.
            switch (layout)
            {
                case PlateLayout.ONE_BUTTON:
                    _btnLeft.gameObject.SetActive(false);
                    _labelLeftButton.text = string.Empty;
                    
                    _labelMemberNum.leftAnchor.target = _btnRight.transform;
                    _labelMemberNum.rightAnchor.target = _btnRight.transform;
                    // Applies the changed anchor targets right away instead of keeping the
                    // previous anchoring.
                    _labelMemberNum.ResetAndUpdateAnchors();

                    _labelJoinCondition.leftAnchor.target = _btnRight.transform;
                    _labelJoinCondition.rightAnchor.target = _btnRight.transform;
                    _labelJoinCondition.ResetAndUpdateAnchors();
                    break;
                case PlateLayout.TWO_BUTTON:
                    _btnLeft.gameObject.SetActive(true);

                    _labelMemberNum.leftAnchor.target = _btnLeft.transform;
                    _labelMemberNum.rightAnchor.target = _btnLeft.transform;
                    _labelMemberNum.ResetAndUpdateAnchors();

                    _labelJoinCondition.leftAnchor.target = _btnLeft.transform;
                    _labelJoinCondition.rightAnchor.target = _btnLeft.transform;
                    _labelJoinCondition.ResetAndUpdateAnchors();
                    break;
            }
        }

        public void SetRightButton(string labelText, Action onClick, bool isDisable = false)
        {
            // Cleared before adding, so a reused plate holds only the latest handler.
            _btnRight.onClick.Clear();
            _labelRightButton.text = labelText;
            _btnRight.onClick.Add(new EventDelegate(() => { onClick.Call(); }));
            // `isDisable` only greys the button through `UIManager`. The click handler is still
            // added above.
            UIManager.SetObjectToGrey(_btnRight.gameObject, isDisable);
        }

        public void SetLeftButton(string labelText, Action onClick, bool isDisable = false)
        {
            _btnLeft.onClick.Clear();
            _labelLeftButton.text = labelText;
            _btnLeft.onClick.Add(new EventDelegate(() => { onClick.Call(); }));
            // Same pattern as the right button: clear, relabel, add handler, then apply grey
            // state.
            UIManager.SetObjectToGrey(_btnLeft.gameObject, isDisable);
        }
        #endregion

        public void SetGuildInfoText(GuildDetailInfo guildInfo, GuildInfo.GuildCommon guildCommon)
        {
            // The small-emblem path is built from the emblem id, and the texture is loaded on the
            // spot instead of through an async group.
            string emuPath = ResourcesManager.GetAssetTypePath(guildInfo.GuildEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S);
            _textureEmblem.mainTexture = ResourcesManager.LoadObject(emuPath, true, false) as Texture;
            _labelGuildName.text = guildInfo.GuildName;
            // The text is formatted from the guild's current count and the common maximum, for
            // example 12 and 30.
            _labelMemberNum.text = Data.SystemText.Get("Guild_0005", guildInfo.MemberNum.ToString(), guildCommon.MaxMemberNum.ToString());
            _labelActivityType.text = guildInfo.GetActivityText();
            _labelJoinCondition.text = guildInfo.GetJoinConditionText();
        }
    }
}
