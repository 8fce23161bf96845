/*
 * Shows a join confirmation for one gathering, loading the owner's assets before the dialog
 * appears. Joining sends an entry request with no decks, or first asks for decks when the rule
 * requires entry decks. Its public static methods chain deck selection, the entry request and the
 * move to the gathering scene. The assets loaded here are released when the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
// using Wizard.Sound;  (no such namespace; nothing here used it)

namespace Wizard
{
    using static Cute.Toolbox;
    public class GatheringEntryConfirm : MonoBehaviour
    {
        [SerializeField]
        private GatheringRuleView _ruleView;

        [SerializeField]
        private UserPlateBase _ownerPlate;

        private GatheringInfo _info;

        /// <summary>
        /// Holds the asset paths requested for the owner plate, so OnDestroy can release the same
        /// group.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();

        private void Start()
        {
        }

        void OnDestroy()
        {
            if (_loadedResourceList.Count > 0)
            {
                ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }

        public void StartConfirm(GatheringGetInfoTask task)
        {
            // 一瞬見えるので非表示状態で処理していく
            gameObject.SetActive(false);
            _info = task.Info;

            GatheringUserInfo ownerInfo = _info.OwnerInfo;
            _loadedResourceList.AddRange(ownerInfo.GetUserAssetPathList());
            // The coroutine runs on the UI manager, because this object has just been deactivated
            // and Unity cannot start a coroutine on an inactive object. The dialog is built only
            // after the assets finish loading.
            UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadedResourceList, () =>
             {
                 gameObject.SetActive(true);
                 DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                 _ruleView.SetGatheringInfo(task.Info);
                 dialog.SetObj(gameObject);
                 dialog.SetSize(DialogBase.Size.M);
                 dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                 dialog.SetButtonText(Data.SystemText.Get("Gathering_Join_0003"));
                 dialog.SetTitleLabel(Data.SystemText.Get("Gathering_Menu_0002"));
                 dialog.onPushButton1 = () =>
                 {
                     OnClickEntryButton();
                 };
                 _ownerPlate.InitializeSimplePlate(ownerInfo);
             }, true));
        }

        private void OnClickEntryButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Gatherings that require entry decks show an explanation first and only then open
            // deck selection. Otherwise the entry request is sent straight away with a null deck
            // list.
            if (_info.Rule.IsEntryDeckOnly)
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetTitleLabel(Data.SystemText.Get("Gathering_0025"));
                dialog.SetText(Data.SystemText.Get("Gathering_Join_0007"), false);
                dialog.SetButtonText(Data.SystemText.Get("Gathering_0022"));
                dialog.onPushButton1 = () =>
                {
                    ShowDeckListDialog(_info);
                };
            } else
            {
                GatheringEntryTask task = new GatheringEntryTask();
                task.SetParameter(_info.Id, null);
                UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (code) =>
                {
                    OnSuccessEntry();
                }));
            }
        }

        /// <summary>
        /// デッキを選択できるダイアログを生成する
        /// </summary>
        static public void ShowDeckListDialog(GatheringInfo info)
        {
            string isFriendMatch = Data.SystemText.Get("Gathering_0026");
            // The number of decks to pick comes from the battle rule, and the deck format limits
            // which decks can be chosen.
            MultiDeckSelectDialog.Create(RoomMatch.RoomConnectController.RuleSelectDeckCount(info.Rule.BattleParameterInstance.Rule), info.Rule.BattleParameterInstance.DeckFormat, isFriendMatch)
            .OnDecide = (List<DeckData> deckList) =>
            {
                EntryGathering(deckList, info);
            };
        }

        /// <summary>
        /// ギャザリングに加入通信
        /// </summary>
        static public void EntryGathering(List<DeckData> deckList, GatheringInfo info)
        {
            GatheringEntryTask task = new GatheringEntryTask();
            task.SetParameter(info.Id, deckList);
            // The result code is ignored, so any call of this callback is treated as a successful
            // entry.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (code) =>
            {
                OnSuccessEntry();
            }));
        }

        static public void OnSuccessEntry()
        {
            // 参加したら前回の既読状態をリセットする
            GatheringChat.ResetLatestReadChatMessageId();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
        }
    }
}
