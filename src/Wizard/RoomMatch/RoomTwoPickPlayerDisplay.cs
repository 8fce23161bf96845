/*
 * Shows one player's side of a two-pick room: the created-deck count against TWO_PICK_MAX, the
 * chosen deck, the watcher-only root, the ready label and the stage-setting button. Initialize
 * sets up the base display and the optional deck view once. UpdateUI is then called with the
 * current Player to refresh each part in turn. SetInviteDisplay hides the count, and
 * SetDeckCreateNumberDisp toggles it and resizes the ready label to match.
 */
namespace Wizard.RoomMatch
{
    using System.Collections.Generic;
    using UnityEngine;

    public class RoomTwoPickPlayerDisplay : RoomPlayerDisplayBase
    {

        /// <summary>デッキ情報全体のオブジェクト</summary>
        [UnityEngine.SerializeField]
        private GameObject _deckNumberRoot = null;

        /// <summary>作ったデッキ数Label</summary>
        [UnityEngine.SerializeField]
        private UILabel _deckNumberLabel = null;

        /// <summary>作ったデッキ数Max Label</summary>
        [UnityEngine.SerializeField]
        private UILabel _deckNumberMaxLabel = null;

        /// <summary>選択済みのデッキ</summary>
        [UnityEngine.SerializeField]
        private RoomDeckDisplay _deckView = null;

        /// <summary>観戦者用表示がOKならばここを表示する</summary>
        [UnityEngine.SerializeField]
        private GameObject _watchRoot = null;

        // 「準備完了しましたPushボタンで〜」の表示部分の横幅。
        private const int               STATE_TEXT_WIDTH_DEFAULT = 217;

        // 招待中表示になったときの「準備完了しましたPushボタンで〜」の表示部分の横幅。
        private const int               STATE_TEXT_WIDTH_INVITE = 400;

        /// <summary>初回処理</summary>
        public void Initialize(RoomBase room, Player player)
        {
            InitializeBase(room, player);

            // The deck view may be absent from the prefab, so it is initialized only when
            // assigned.
            if (_deckView != null)
            {
                _deckView.Initialize(room, 0);
            }
        }

        ///// <summary>プレイヤー情報の更新</summary>
        public void UpdateUI(Player player)
        {
            // The count root is shown again on every update, which undoes the hide done by
            // SetInviteDisplay.
            if (_deckNumberRoot != null)
            {
                _deckNumberRoot.SetActive(true);
            }
            UpdateDisplayBase(player);
            UpdateDeckView(player);
            UpdateForWatch();
            UpdateStageSettingButton(player);
            UpdateDeckCreateNumber(player.DeckCreateNumber);
            UpdateReadyLabel(player);
        }
        ///// <summary>招待中の表示に切り替え</summary>
        public override void SetInviteDisplay(Player player)
        {
            base.SetInviteDisplay(player);

            if (_deckNumberRoot != null)
            {
                _deckNumberRoot.SetActive(false);
            }
        }

        /// <summary>Ready Labelのアップデート</summary>
        private void UpdateReadyLabel(Player player)
        {
            UpdateReadyLabelBase(player);
        }

        /// <summary>ステージ設定ボタンのアップデート</summary>
        private void UpdateStageSettingButton(Player player)
        {
            // The enemy side never shows the button, and watchers always see it. Otherwise it
            // appears only when the opponent is present and this player has a chosen deck.
            if (IsEnemy)
            {//敵はボタンなし
                return;
            }
            if (RoomBase.ConnectController.IsWatch)
            {//観戦時は見せる
                SetStageSettingButtonVisible(true);
                return;
            }

            if (!RoomBase.ConnectController.OppoCtrl.Target.IsValid)
            {
                SetStageSettingButtonVisible(false);
                return;
            }

            SetStageSettingButtonVisible(player.SelectedDeck != null);
        }

        private void UpdateForWatch()
        {
            // The watch root shows only when watching. On the own side, the ready label and line
            // follow the same flag; the enemy side's are not touched here.
            bool bIsWatch = RoomBase.ConnectController.IsWatch;

            if( _watchRoot != null )
            {
                _watchRoot.SetActive(bIsWatch);
            }

            if( false == IsEnemy )
            {
                SetReadyLabelDisp(bIsWatch);
                SetReadyLineDisp(bIsWatch);
            }
        }

        /// <summary>ロードが必要なリソースの名前の取得</summary>
        public override List<string> GetResourcePathList(Player player)
        {
            List<string> pathList = base.GetResourcePathList(player);

            if(player.IsValid && player.SelectedDeck != null)
            {
                pathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(player.SelectedDeck, true));
            }

            return pathList;
        }

        /// <summary>デッキ情報の更新</summary>
        private void UpdateDeckView(Player player)
        {
            // An invalid player leaves the view as it was. A valid player's deck shows only when
            // it is chosen and the opponent is present.
            if (_deckView == null || !player.IsValid)
            {
                return;
            }

            if(player.SelectedDeck == null || !RoomBase.ConnectController.OppoCtrl.Target.IsValid)
            {
                _deckView.gameObject.SetActive(false);
                return;
            }

            _deckView.gameObject.SetActive(true);
            _deckView.SetupWithoutLoad(player.SelectedDeck, true);
        }

        /// <summary>作成したデッキ数の更新</summary>
        private void UpdateDeckCreateNumber(int deckNumber)
        {
            if(_deckNumberLabel == null)
            {
                return;
            }

            // Example: with deckNumber 2 the labels read 2 and /TWO_PICK_MAX. The root greys only
            // when the count equals the max exactly. The max label is not null-checked, so it is
            // assumed to be assigned whenever the count label is.
            _deckNumberLabel.text = deckNumber.ToString();
            _deckNumberMaxLabel.text = "/" + FormatBehaviorManager.TWO_PICK_MAX.ToString();

            if (deckNumber == FormatBehaviorManager.TWO_PICK_MAX)
            {
                UIManager.SetObjectToGrey(_deckNumberRoot, true);
            }
            else
            {
                UIManager.SetObjectToGrey(_deckNumberRoot, false);
            }
        }

        /// <summary>作成数ラベルを表示するか</summary>
        public void SetDeckCreateNumberDisp(bool inDisp)
        {
            if( _deckNumberRoot != null )
            {
                _deckNumberRoot.SetActive(inDisp);
            }

            // The width follows the root's own active flag after the toggle: shown uses 217, and
            // hidden widens the state text to 400 for the invite layout.
            if( _readyLabel != null && _deckNumberRoot != null )
            {
                if( _deckNumberRoot.activeSelf )
                {
                    _readyLabel.width = STATE_TEXT_WIDTH_DEFAULT;
                }
                else
                {
                    _readyLabel.width = STATE_TEXT_WIDTH_INVITE;
                }
            }
        }
    }
}
