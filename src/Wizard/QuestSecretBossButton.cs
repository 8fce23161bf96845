/*
 * Drives one quest-selection button for the secret boss. Initialize stores the boss data, wires an
 * optional click callback, loads the character's wide thumbnail, and greys the button out when the
 * secret boss battle maintenance code is listed. The decide action clears stored quest battle
 * data, records boss rush as the first selection type, then requests the player's cleared boss
 * rush decks from the server. When that request returns, a single-format deck picker opens, and
 * picking a deck opens a confirmation dialog with that deck's abilities.
 */
using System;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

namespace Wizard
{
    using static Cute.Toolbox;
    public class QuestSecretBossButton : QuestSelectionButtonBase
    {
        /// <summary>
        /// Depth of the deck picker's dialog panel. The picker's own panel goes one above it, at
        /// 41, so it draws over its dialog.
        /// </summary>
        private const int DECK_SELECT_UI_DEPTH = 40;

        [SerializeField] private UIButton _button;
        [SerializeField] private UITexture _texture;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private GameObject _maintenanceLabel;
        [SerializeField] private GameObject _maintenanceGreyOutRoot;

        private SecretBossInfo _buttonData;

        public override void Initialize(QuestSelectionButtonData data, bool isOpenExtra, bool isLastDay,
            Action onClick = null)
        {
            // Kept so SelectChara can hand the same boss data to the selection page later.
            _buttonData = data.SecretBossData;
            InitializeButton(onClick);
            SetTexture(data.SecretBossData.CharaId.ToString());
            SetNameLabel();

            // Maintenance is checked once, at initialization. The label and the grey state stay as
            // set here until Initialize runs again.
            bool isMaintenance =
                Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SECRET_BOSS_BATTLE);
            _maintenanceLabel.SetActive(isMaintenance);
            SetButtonRootToGrey(isMaintenance);
        }

        private void InitializeButton(Action onClick = null)
        {
            // With no callback, no click handler is assigned here, so clicking does nothing
            // through this path.
            if (onClick != null)
            {
                UIEventListener.Get(_button.gameObject).onClick = delegate { onClick(); };
            }
        }

        protected override void SetTexture(string textureId)
        {
            _texture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureId, Cute.ResourcesManager.AssetLoadPathType.ClassCharaWideThumbnail));
        }

        protected override void SetButtonRootToGrey(bool isGrey)
        {
            UIManager.SetObjectToGrey(_maintenanceGreyOutRoot, isGrey);
        }

        public override void SelectChara()
        {
            _questSelectionPage.SelectSecretBossButton(_buttonData);
        }

        private void SetNameLabel()
        {
            // The label is one fixed system text rather than a per-boss name. It is styled with
            // the witch clan's class label settings.
            _nameLabel.text = Data.SystemText.Get("BossRush_0045");
            ClassCharaPrm.SetClassLabelSetting(_nameLabel, CardBasePrm.ClanType.WITCH);
        }

        public override void OnDecideButtonClick()
        {
            GameMgr.GetIns().GetDataMgr().SetQuestBattleData(null);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            GameMgr.GetIns().GetDataMgr().QuestFirstSelectType =
                QuestSelectionPage.FirstSelectType.BOSS_RUSH;

            var task = new BossRushClearDeckListTask();
            // The dialog is built inside the connection callback, so it opens only after the deck
            // list request returns.
            StartCoroutine(NetworkManager.Connect(task, resultCode =>
            {
                // Every deck in the group uses the Hof format, and the dialog is limited to that
                // single format.
                var format = Format.Hof;
                var deckGroup = new DeckGroup(task.DeckList, format, DeckAttributeType.QuestSecretBoss);
                var deckGroupListData = new DeckGroupListData(deckGroup);

                var initOptions = new DeckSelectUI.InitOptions();
                initOptions.OnClickInfoButton = OnClickInfoButton;

                var deckSelectUI = DeckSelectUIDialog.Create(
                    Data.SystemText.Get("BossRush_0032"),
                    deckGroupListData,
                    format,
                    DeckSelectUIDialog.eFormatChangeUIType.SingleFormat,
                    false,
                    (DialogBase dialog, DeckData deck) =>
                    {
                        // The ability list is looked up in the task's ability dictionary by the
                        // chosen deck's ID.
                        OnSelectDeck(deck, task.AbilityDictionary[deck.GetDeckID()]);
                    },
                    initOptions);
                
                // The dialog is moved to the MyPage layer before its depths are set.
                deckSelectUI.Dialog.SetLayer("MyPage");
                deckSelectUI.Dialog.SetPanelDepth(DECK_SELECT_UI_DEPTH, false);
                deckSelectUI.SetPanelDepth(DECK_SELECT_UI_DEPTH + 1);
            }));
        }

        private void OnClickInfoButton()
        {
            SecretBossInfoDialog.Create();
        }

        private void OnSelectDeck(DeckData deck, System.Collections.Generic.List<BossRushLobbyAbilityData> abilityList)
        {
            SecretBossDeckConfirmDialog.Create(deck, abilityList);
        }
    }
}
