/*
 * Shows the boss rush entry in the quest selection list. A decide press goes straight to the boss
 * rush lobby, or first through deck selection and server registration when no deck is registered.
 * Initialize copies the BossRushInfo into _buttonData, which the label setters, SelectChara and
 * OnDecideButtonClick read later, so Initialize must run before them. The deck path is a chain of
 * callbacks: ShowSelectDeck fetches the deck lists and opens the dialog,
 * CreateDeckSelectConfirmDialog confirms the picked deck, and DeckSetAndMoveToBossRush saves and
 * registers it before the scene changes.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.DeckSelect.FirstDisplayPageIndexGetter;

namespace Wizard
{
    using static Cute.Toolbox;
    public class QuestEventBossRushButton : QuestSelectionButtonBase
    {
        [SerializeField]
        UIButton _button;

        [SerializeField]
        UITexture _texture;

        [SerializeField]
        UILabel _rewardStatusLabel;

        [SerializeField]
        UILabel _nameLabel;

        [SerializeField]
        GameObject _questButtonRoot;

        [SerializeField]
        UILabel _questReleaseConditionLabel;

        [SerializeField]
        GameObject _maintenanceLabel;

        /// <summary>
        /// Null until Initialize runs; every method that reads it dereferences it without a check.
        /// </summary>
        BossRushInfo _buttonData;

        public const string BOSS_RUSH_TEXTURE_NAME = "boss_rush";

        public override void Initialize(QuestSelectionButtonData data, bool isOpenExtra,
            bool isLastDay, Action onClick = null)
        {
            _buttonData = data.BossRushData;
            InitializeBossRush(_buttonData, onClick);
            SetTexture(BOSS_RUSH_TEXTURE_NAME);
            SetRewardStatusLabel();
            SetNameLabel();
            // Maintenance both shows its label and greys the root, so a locked entry and one under
            // maintenance look alike apart from that label.
            bool isMaintenance = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.BOSS_RUSH);
            _maintenanceLabel.SetActive(isMaintenance);
            SetButtonRootToGrey(!_buttonData.IsBossRushUnlocked || isMaintenance);
            // The release condition label follows only the lock state, not maintenance.
            SetReleaseConditionLabel(!_buttonData.IsBossRushUnlocked);
        }

        private void InitializeBossRush(BossRushInfo bossRushInfo, Action onClick = null)
        {
            // With no callback the existing listener is left as it is; a non-null callback
            // replaces any earlier onClick rather than adding to it.
            if (onClick != null)
            {
                UIEventListener.Get(_button.gameObject).onClick = delegate { onClick(); };
            }
        }
        
        /// <summary>
        /// Loads synchronously from the class-character wide thumbnail path, keyed by the texture
        /// id.
        /// </summary>
        protected override void SetTexture(string textureId)
        {
            var assetPath = ResourcesManager.GetAssetTypePath(
                textureId,
                ResourcesManager.AssetLoadPathType.ClassCharaWideThumbnail);

            _texture.mainTexture = ResourcesManager.LoadObject<Texture>(assetPath);
        }
        
        protected override void SetButtonRootToGrey(bool isGrey)
        {
            UIManager.SetObjectToGrey(_questButtonRoot.gameObject, isGrey);
        }

        public override void SelectChara()
        {
            _questSelectionPage.SelectBossRushButton(_buttonData);
        }

        private void SetRewardStatusLabel()
        {
            // First-challenge is checked before the all-finished flag, so a button with both flags
            // set shows the first-challenge text.
            if (_buttonData.IsFirstChallenge)
            {
                _rewardStatusLabel.text = Data.SystemText.Get("BossRush_0013");
            }
            else if (!_buttonData.IsAllChallengeFinished)
            {
                _rewardStatusLabel.text = Data.SystemText.Get("BossRush_0014");
            }
            else
            {
                _rewardStatusLabel.text = Data.SystemText.Get("BossRush_0015");
            }
        }

        private void SetNameLabel()
        {
            _nameLabel.text = Data.SystemText.Get("BossRush_0016");
        }

        private void SetReleaseConditionLabel(bool isShow)
        {
             _questReleaseConditionLabel.gameObject.SetActive(isShow);
        }

        public override void OnDecideButtonClick()
        {
            var dataManager = GameMgr.GetIns().GetDataMgr();
            dataManager.SetQuestBattleData(null);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            
            // Whether a deck is registered on the server picks the path: without one, the player
            // picks a deck, which is registered before the lobby opens.
            if (!_buttonData.IsDeckRegistered)
            {
                ShowSelectDeck();
            }
            else
            {
                MoveToBossRush();
            }
        }

        private void ShowSelectDeck()
        {
            var deckSaveData = new BossRushLastUsedDeckSaveDataManager();
            var deck = deckSaveData.GetDeck();
            
            // A saved boss rush deck sets the dialog's starting format; otherwise the format last
            // stored in player prefs is used, cast from its stored integer.
            var format = deck != null
                ? deck.Format
                : (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT);
            
            var task = new DeckInfoTask(false);
            // Decks are requested for every format. The dialog is built inside the Connect
            // callback from task.DeckGroupListData, so it opens only once that callback runs. The
            // coroutine runs on the UIManager instance, not on this button.
            task.SetParameter(Format.All);
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                DeckSelectUIDialog.Create(Data.SystemText.Get("BossRush_0001"),
                    task.DeckGroupListData, format,
                    DeckSelectUIDialog.eFormatChangeUIType.UseOtherCategory, true,
                    CreateDeckSelectConfirmDialog, new DeckSelectUI.InitOptions()
                    {
                        FirstDisplayPageIndexGetter = new BossRushFirstDisplayPageIndexGetter()
                    });
            }));
        }
        
        private void CreateDeckSelectConfirmDialog(DialogBase dialogDeckList, DeckData deck)
        {
            // An unusable deck gets the incomplete-deck dialog with no decide callback, so nothing
            // is saved or registered on that branch.
            if (!deck.IsUsable(false))
            {
                InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null);
            }
            else
            {
                var deckDecision = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, true,
                    () =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                        DeckSetAndMoveToBossRush(deck);
                    });

                // The stock decision UI is hidden through alpha 0 and a boss-rush panel takes the
                // dialog's content slot. The decision UI is reparented only after SetObj, because
                // its new parent is wherever that call placed the panel.
                deckDecision.DecisionUI.gameObject.GetComponent<UIWidget>().alpha = 0;
                var deckDecisionQuestBossRush = UnityEngine.Object.Instantiate(
                    ResourcesManager.LoadObject<DeckDecisionQuestBossRush>("UI/DeckList/DeckDecisionQuestBossRush"));
                deckDecision.Dialog.SetObj(deckDecisionQuestBossRush.gameObject);
                deckDecisionQuestBossRush.Init(deck);
                deckDecision.DecisionUI.transform.SetParent(deckDecisionQuestBossRush.transform.parent.transform);
            }
        }

        private void MoveToBossRush()
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BossRushLobby);
        }

        private void DeckSetAndMoveToBossRush(DeckData inDeckData)
        {
            // The deck is saved locally before the network call, so the next ShowSelectDeck takes
            // its starting format from this deck.
            var deckSaveData = new BossRushLastUsedDeckSaveDataManager();
            deckSaveData.SaveDeck(inDeckData);
            var task = new QuestBossRushRegisterDeckTask();
            task.SetParameter(inDeckData);
            // This coroutine runs on this component, so the lobby change waits for the
            // registration callback and stops if the button's GameObject is deactivated or
            // destroyed first.
            StartCoroutine(NetworkManager.Connect(task, result => MoveToBossRush()));
        }
        
    }
}
