/*
 * Configures one quest opponent button from a QuestSelectionButtonData. Initialize stores its
 * QuestOpponentData and passes it through helpers for the name, thumbnail, mission stars,
 * extra-quest layout, bonus icons and notice labels, then greys the button when the quest is not
 * playable and binds the click. Star, format and class icons are cloned from hidden originals only
 * when the existing list is too short and are never destroyed, so a later Initialize reuses them
 * and hides the surplus. SelectChara and OnDecideButtonClick hand the stored quest data to
 * _questSelectionPage.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
    public class QuestClassSelectionButton : QuestSelectionButtonBase
    {
        #region constant
        /// <summary>
        /// Sprite names for unreached and reached mission stars, used by SetStars.
        /// </summary>
        protected const string NOT_ACHIEAVEMENT_STAR_SPRITE = "achievement_star_01";
        protected const string ACHIEVEMENT_STAR_SPRITE = "achievement_star_02";
        /// <summary>
        /// Background alpha written by SetButtonRootToGrey whether or not the button is greyed.
        /// </summary>
        protected const float BONUS_BG_ALPHA = 0.74f;
        #endregion

        #region private member
        [SerializeField]
        private GameObject _bonusRoot;
        [SerializeField]
        private UITable _formatTable;
        [SerializeField]
        private UITable _classTable;
        [SerializeField]
        private UILabel _extraRetryLabel;
        [SerializeField]
        private UILabel _noticeLabel;
        [SerializeField]
        private GameObject _winBonusObj;
        [SerializeField]
        private UISprite _bgSprite;
        [SerializeField]
        private UITable _bonusInfoTable;
        [SerializeField]
        private UILabel _pointUpLabel;
        [SerializeField]
        private UILabel _formatLabel;
        [SerializeField]
        private UILabel _classLabel;
        [SerializeField]
        private UILabel _separateLabel;
        [SerializeField]
        private UISprite _formatSpriteOriginal;
        [SerializeField]
        private UISprite _classSpriteOriginal;
        [SerializeField]
        private UISprite _starOriginal;

        [SerializeField]
        private UILabel _playFactorLabel;
        [SerializeField]
        private UITable _starTable;
        [SerializeField]
        private UILabel _difficultyLabel;
        [SerializeField]
        private UITexture _texture;
        [SerializeField]
        private UIButton _button;
        [SerializeField]
        private UILabel _charaNameLabel;
        [SerializeField]
        private UILabel _clearLabel;
        [SerializeField]
        private UILabel _missionLabel;
        [SerializeField]
        private UILabel _mockBattleLabel;
        [SerializeField]
        private GameObject _questButtonRoot;

        /// <summary>
        /// Pools of cloned icons that are reused across Initialize calls; entries past the current
        /// count are hidden, not removed.
        /// </summary>
        protected List<UISprite> _startSpriteList = new List<UISprite>();
        protected List<UISprite> _formatSpriteList = new List<UISprite>();
        protected List<UISprite> _classSpriteList = new List<UISprite>();
        private QuestOpponentData _buttonData;
        #endregion

        /// <summary>
        /// The bonus title labels get their fonts and fixed text once here, independent of the
        /// quest data given later.
        /// </summary>
        private void Awake()
        {
            _formatLabel.InitializeFont();
            _pointUpLabel.InitializeFont();
            _classLabel.InitializeFont();

            _pointUpLabel.text = Data.SystemText.Get("Quest_0029");
            _formatLabel.text = Data.SystemText.Get("Quest_0030");
            _classLabel.text = Data.SystemText.Get("Quest_0031");

            _formatLabel.ProcessText();
            _pointUpLabel.ProcessText();
            _classLabel.ProcessText();
        }

        public override void Initialize(QuestSelectionButtonData data, bool isOpenExtra, bool isLastDay, System.Action onClick = null)
        {
            _buttonData = data.QuestData;

            SetStageInfoText(_buttonData);
            SetTexture(_buttonData.BattleData.CharaId.ToString());
            SetStars(_buttonData.QuestNum, _buttonData.ClearNum, _buttonData.BattleData.IsMockBattle);
            SetExtraLayout(_buttonData, isOpenExtra, isLastDay);
            SetBonus(_buttonData);
            SetMockBattleLabel(_buttonData);
            SetNoticeLabel(_buttonData);

            // Runs after SetExtraLayout, so an unplayable quest ends greyed even when
            // SetExtraLayout cleared the grey, and PlayFactor is shown; a playable quest keeps
            // SetExtraLayout's grey state and an empty factor label.
            if (!_buttonData.IsPlayable)
            {
                SetButtonRootToGrey(true);
                _playFactorLabel.text = _buttonData.PlayFactor;
            }
            else
            {
                _playFactorLabel.text = string.Empty;
            }

            // Replaces any earlier click handler; each click invokes onClick directly.
            UIEventListener.Get(_button.gameObject).onClick = delegate(GameObject g)
            {
                onClick();
            };
        }

        private void SetBonus(QuestOpponentData questData)
        {
            var formatList = questData.BonusFormatList;
            var classList = questData.BonusClassList;

            // マイバトル(フリーバトル)
            if (questData.BattleData.IsMockBattle)
            {
                _bonusRoot.gameObject.SetActive(false);
                return;
            }

            // フォーマット補正もクラス補正もなし
            if (formatList.Count == 0 && classList.Count == 0)
            {
                _bonusRoot.gameObject.SetActive(false);
                return;
            }

            _bonusRoot.gameObject.SetActive(true);

            // activeSpriteを設定してactiveにする。
            if (formatList.Count > 0)
            {
                _formatTable.gameObject.SetActive(true);

                // Zero or negative when the pool is already large enough, so nothing is cloned.
                // Example: 2 formats with 3 pooled sprites gives -1; sprites 0 and 1 get format
                // names and sprite 2 is hidden.
                var missingSpriteCount = formatList.Count - _formatSpriteList.Count;
                for (var i = 0; i < missingSpriteCount; i++)
                {
                    var sprite = NGUITools.AddChild(_formatTable.gameObject, _formatSpriteOriginal.gameObject)
                        .GetComponent<UISprite>();
                    _formatSpriteList.Add(sprite);
                }

                for (var i = 0; i < _formatSpriteList.Count; i++)
                {
                    if (i < formatList.Count)
                    {
                        _formatSpriteList[i].spriteName = UIUtil.GetFormatSmallSpriteName(formatList[i]);
                        _formatSpriteList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        _formatSpriteList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                _formatTable.gameObject.SetActive(false);
            }

            if (classList.Count > 0)
            {
                _classTable.gameObject.SetActive(true);

                // Same grow-then-fill pattern as the format icons, with icon names from
                // ClassCharaPrm.
                var missingSpriteCount = classList.Count - _classSpriteList.Count;
                for (var i = 0; i < missingSpriteCount; i++)
                {
                    var sprite = NGUITools.AddChild(_classTable.gameObject, _classSpriteOriginal.gameObject)
                        .GetComponent<UISprite>();
                    _classSpriteList.Add(sprite);
                }

                for (var i = 0; i < _classSpriteList.Count; i++)
                {
                    if (i < classList.Count)
                    {
                        _classSpriteList[i].spriteName = ClassCharaPrm.GetIconSpriteName(classList[i]);
                        _classSpriteList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        _classSpriteList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                _classTable.gameObject.SetActive(false);
            }

            // The separator shows only when both a format row and a class row are visible.
            _separateLabel.gameObject.SetActive(formatList.Count > 0 && classList.Count > 0);

            // The inner tables are repositioned first, then the table that holds them.
            _formatTable.Reposition();
            _classTable.Reposition();

            _bonusInfoTable.Reposition();
        }

        private void SetExtraLayout(QuestOpponentData questData, bool isOpenExtra, bool isLastDay)
        {
            // For non-extra quests and mock battles there is no retry label and no grey here, and
            // the win bonus object shows only when WinCountForWinBonusPoint is above 0 and
            // IsEnableWinBonusPoint is true.
            if (!questData.BattleData.IsExtra || questData.BattleData.IsMockBattle)
            {
                _extraRetryLabel.gameObject.SetActive(false);
                _winBonusObj.SetActive(questData.WinCountForWinBonusPoint > 0 && questData.IsEnableWinBonusPoint);
                SetButtonRootToGrey(false);
                return;
            }

            // For extra quests the retry label needs both flags false, and the button greys
            // whenever the extra is not open. Example: isOpenExtra false and isLastDay true leave
            // the retry label hidden but grey the button.
            _extraRetryLabel.gameObject.SetActive(!isOpenExtra && !isLastDay);
            _winBonusObj.SetActive(false);
            SetButtonRootToGrey(!isOpenExtra);
        }

        private void SetStageInfoText(QuestOpponentData questData)
        {
            _charaNameLabel.text = questData.Name;
            // The enemy class value is cast to ClanType to style the name label.
            ClassCharaPrm.SetClassLabelSetting(_charaNameLabel, (CardBasePrm.ClanType)questData.BattleData.EnemyClass);
            _difficultyLabel.text = questData.Difficulty;
        }

        private void SetStars(int max, int reached, bool isMockBattle)
        {
            _missionLabel.text = Data.SystemText.Get("Quest_0004");

            // Three outcomes: no missions or a mock battle hides all mission UI; all missions
            // reached shows the clear label instead of stars; otherwise the stars are drawn.
            if (max <= 0 | isMockBattle)
            {
                _missionLabel.gameObject.SetActive(false);
                _clearLabel.gameObject.SetActive(false);
                _starTable.gameObject.SetActive(false);
                return;
            }

            if (reached >= max)
            {
                _missionLabel.gameObject.SetActive(true);
                _clearLabel.gameObject.SetActive(true);
                _starTable.gameObject.SetActive(false);
                return;
            }

            _missionLabel.gameObject.SetActive(true);
            _clearLabel.gameObject.SetActive(false);
            _starTable.gameObject.SetActive(true);

            // Example: max 3 and reached 1 with an empty pool clones 3 stars; star 0 gets the
            // reached sprite and stars 1 and 2 the unreached one. A later call with max 2 reuses
            // the pool and hides star 2.
            var missingSpriteCount = max - _startSpriteList.Count;
            for (var i = 0; i < missingSpriteCount; i++)
            {
                var sprite = NGUITools.AddChild(_starTable.gameObject, _starOriginal.gameObject).GetComponent<UISprite>();
                _startSpriteList.Add(sprite);
            }

            for (var i = 0; i < _startSpriteList.Count; i++)
            {
                var sprite = _startSpriteList[i];

                if (i < reached)
                {
                    sprite.spriteName = ACHIEVEMENT_STAR_SPRITE;
                    sprite.gameObject.SetActive(true);
                }
                else if (i < max)
                {
                    sprite.spriteName = NOT_ACHIEAVEMENT_STAR_SPRITE;
                    sprite.gameObject.SetActive(true);
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }

            // Flags the table to lay out its children on its next update rather than at once.
            _starTable.repositionNow = true;
        }

        private void SetNoticeLabel(QuestOpponentData data)
        {
            // Shown only for playable quests with a non-null notice text; otherwise the label is
            // hidden and its old text is left as it was.
            var alerted = data != null && data.IsPlayable && data.NoticeLabel != null;
            _noticeLabel.gameObject.SetActive(alerted);
            if (alerted)
            {
                _noticeLabel.text = data.NoticeLabel;
            }
        }

        private void SetMockBattleLabel(QuestOpponentData data)
        {
            // Same rule as SetNoticeLabel, applied to the mock battle text.
            var alerted = data != null && data.IsPlayable && data.MockBattleLabel != null;
            _mockBattleLabel.gameObject.SetActive(alerted);
            if (alerted)
            {
                _mockBattleLabel.text = data.MockBattleLabel;
            }
        }

        protected override void SetTexture(string textureId)
        {
            // Loads the wide class-chara thumbnail synchronously by the id string; Initialize
            // passes BattleData.CharaId.
            _texture.mainTexture =
                Cute.Toolbox.ResourcesManager.LoadObject<Texture>(
                    Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureId,
                        Cute.ResourcesManager.AssetLoadPathType.ClassCharaWideThumbnail, true), true, false);
        }

        protected override void SetButtonRootToGrey(bool isGrey)
        {
            // The alpha is written after the grey change, so the background ends at BONUS_BG_ALPHA
            // in both states.
            UIManager.SetObjectToGrey(_questButtonRoot.gameObject, isGrey, null, AllLabelColorChanger.COLOR_TABLE_QUEST_BUTTON);
            _bgSprite.alpha = BONUS_BG_ALPHA;
        }

        public override void SelectChara()
        {
            // _questSelectionPage comes from QuestSelectionButtonBase; both overrides forward the
            // data stored by Initialize, so Initialize must have run first.
            _questSelectionPage.SelectCharaQuestButton(_buttonData);
        }

        public override void OnDecideButtonClick()
        {
            _questSelectionPage.OnClassDecideButtonClick(_buttonData);
        }
    }
}
