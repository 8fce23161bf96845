/*
 * Shows one player's side of a two-pick draft room, adding draft controls to the shared player
 * display base. Initialize must run first, since it stores the room UI that UpdateCardSelectRoot
 * and both button handlers use. UpdateUI is the refresh entry. It takes this panel's player and
 * the opponent, then shows or hides each element from whether the opponent is valid and whether
 * either side has chosen a deck. Most draft elements describe the opponent: the deck view, the
 * card count and the deck textures added to the resource list. Start wires the deck-create button
 * into the room's RoomTwoPickDeckSelect and the re-create button into the room's confirmation
 * dialog.
 */
using RoomTwoPickDraftUI = Wizard.RoomMatch.RoomTwoPickUICommon;
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class RoomTwoPickDraftPlayerDisplay : RoomPlayerDisplayBase
    {
        [SerializeField] private UIButton _deckSelectButton;
        [SerializeField] private GameObject _cardCountRoot;
        /// <summary>
        /// Greyed once the displayed card count reaches TWO_PICK_MAX.
        /// </summary>
        [SerializeField] private GameObject _cardCountGreyRoot;
        [SerializeField] private UILabel _cardCountLabel;
        [SerializeField] private RoomDeckDisplay _deckView;
        /// <summary>
        /// Marker objects whose world positions are where the ready label goes in normal and
        /// inviting layouts.
        /// </summary>
        [SerializeField] private GameObject _readyLabelPositionNormal;
        [SerializeField] private GameObject _readyLabelPositionInviting;
        [SerializeField] private UIButton _deckReCreateButton;

        //ルーム本体
        private RoomTwoPickDraftUI _roomUI;

        /// <summary>
        /// Skips the move when either marker is unassigned.
        /// </summary>
        protected override void SetInvitingDisplay(bool inviting)
        {
            if (_readyLabelPositionNormal == null || _readyLabelPositionInviting == null)
            {
                return;
            }

            if (inviting)
            {
                SetReadyLabelPosition(_readyLabelPositionInviting.transform.position);
            }
            else
            {
                SetReadyLabelPosition(_readyLabelPositionNormal.transform.position);
            }
        }

        private void Awake()
        {
            
        }

        /// <summary>
        /// Button handlers are attached only for buttons assigned in the inspector.
        /// </summary>
        private void Start()
        {
            if (_deckSelectButton != null)
            {
                _deckSelectButton.onClick.Add(new EventDelegate(() => { OnClickDeckCreateStartButton(); }));
            }

            if (_deckReCreateButton != null)
            {
                _deckReCreateButton.onClick.Add(new EventDelegate(() => { OnClickDeckReCreateButton(); }));
            }
        }
        
        /// <summary>
        /// The card count root first follows whether the room has an opponent. On the own-side
        /// panel it is then narrowed to a valid opponent that has not yet chosen a deck. The count
        /// itself is the opponent's DeckCreateNumber.
        /// </summary>
        public void UpdateUI(Player player, Player enemy)
        {
            UpdateDisplayBase(player);
            UpdateCardSelectRoot();
            UpdateDeckView(enemy);
            if (!IsEnemy)
            {
                SetCardCountVisible(enemy.IsValid && enemy.SelectedDeck == null);
            }

            SetCardCount(enemy.DeckCreateNumber);
            UpdateDeckCreateButton(player, enemy);
            UpdateStageSelectButton(player, enemy);
            UpdateDeckReCreateButton(player, enemy);
            UpdateReadyLabel(player);
        }

        /// <summary>
        /// Adds hiding the re-create button and deck view to the base invite display.
        /// </summary>
        public override void SetInviteDisplay(Player player)
        {
            base.SetInviteDisplay(player);

            if (_deckReCreateButton != null)
            {
                _deckReCreateButton.gameObject.SetActive(false);
            }

            if (_deckView != null)
            {
                _deckView.gameObject.SetActive(false);
            }
        }

        private void UpdateReadyLabel(Player player)
        {
            UpdateReadyLabelBase(player);
        }

        /// <summary>
        /// Hidden unless both players are valid. Its visibility then comes from the opponent
        /// controller's deck-create state rather than the enemy argument, and it is greyed while
        /// the own controller's player is ready.
        /// </summary>
        private void UpdateDeckReCreateButton(Player player, Player enemy)
        {
            if (_deckReCreateButton == null)
            {
                return;
            }

            _deckReCreateButton.gameObject.SetActive(false);
            if (!player.IsValid || !enemy.IsValid)
            {
                return;
            }
            _deckReCreateButton.gameObject.SetActive(RoomBase.ConnectController.OppoCtrl.Target.IsTwoPickDeckCreateEnable);
            UIManager.SetObjectToGrey(_deckReCreateButton.gameObject, RoomBase.ConnectController.OwnCtrl.Target.IsReady);
        }

        /// <summary>
        /// Shown only when an opponent is present and this player has chosen a deck.
        /// </summary>
        private void UpdateStageSelectButton(Player player, Player enemy)
        {
            SetStageSettingButtonVisible(false);
            if (!enemy.IsValid)
            {
                return;
            }
            SetStageSettingButtonVisible(player.SelectedDeck != null);
        }
        
        /// <summary>
        /// Shown only when an opponent is present and this player has no deck yet.
        /// </summary>
        private void UpdateDeckCreateButton(Player player, Player enemy)
        {
            if (_deckSelectButton == null)
            {
                return;
            }

            _deckSelectButton.gameObject.SetActive(false);
            if (!enemy.IsValid)
            {
                return;
            }
            _deckSelectButton.gameObject.SetActive(player.SelectedDeck == null);
        }

        /// <summary>
        /// The own-side panel also lists the opponent controller's deck textures once that opponent
        /// has chosen a deck.
        /// </summary>
        public override System.Collections.Generic.List<string> GetResourcePathList(Player player)
        {
            var pathList = base.GetResourcePathList(player);

            if (!IsEnemy)
            {
                var enemyPlayer = RoomBase.ConnectController.OppoCtrl.Target;
                if (enemyPlayer.SelectedDeck != null)
                {
                    pathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(enemyPlayer.SelectedDeck, true));
                }
            }

            return pathList;
        }

        /// <summary>
        /// Visible only for a valid opponent with a chosen deck.
        /// </summary>
        private void UpdateDeckView(Player enemy)
        {
            if (_deckView == null)
            {
                return;
            }

            _deckView.gameObject.SetActive(false);
            if (!enemy.IsValid)
            {
                return;
            }
            _deckView.gameObject.SetActive(enemy.SelectedDeck != null);
            
            //読み込み時間が短いため、テクスチャ読み込みに時間をかけない
            if (enemy.SelectedDeck != null)
            {
                _deckView.SetupWithoutLoad(enemy.SelectedDeck, !IsEnemy); //使用カードを透かしで表示するようになったため表示をかかわらせる、かわらせないをここで行っている、実際の処理はRoomDeckDisplay
            }
        }

        /// <summary>
        /// Needs Initialize first, because it asks the stored room whether an opponent exists.
        /// </summary>
        public void UpdateCardSelectRoot()
        {
            if (_cardCountRoot == null)
            {
                return;
            }
            _cardCountRoot.SetActive(_roomUI.IsExistOppo);
        }

        private void OnClickDeckReCreateButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _roomUI.DeckCreateCheckDialog();
        }

        public void SetTwoPickDeckReCreateButtonToGrey(bool grey)
        {
            if (_deckReCreateButton != null)
            {
                UIManager.SetObjectToGrey(_deckReCreateButton.gameObject, grey);
            }
        }

        private void SetCardCountVisible(bool visible)
        {
            _cardCountRoot.SetActive(visible);
        }
        
        /// <summary>
        /// For example, a count equal to TWO_PICK_MAX greys the count's grey root; any lower count
        /// clears the grey.
        /// </summary>
        private void SetCardCount(int count)
        {
            if (_cardCountLabel == null)
            {
                return;
            }

            _cardCountLabel.text = count.ToString();
            
            var countIsMax = count == FormatBehaviorManager.TWO_PICK_MAX;
            UIManager.SetObjectToGrey(_cardCountGreyRoot, countIsMax);
        }

        /// <summary>
        /// Stores the room before the base initialisation, and also initialises the deck view when
        /// it is assigned.
        /// </summary>
        public void Initialize(RoomTwoPickDraftUI room)
        {
            _roomUI = room;
            InitializeBase(room);

            if (_deckView != null)
            {
                _deckView.Initialize(room);
            }
        }

        /// <summary>
        /// Plays the decide sound and enters deck creation through the room's deck select, with no
        /// recovery data.
        /// </summary>
        private void OnClickDeckCreateStartButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _roomUI.RoomTwoPickDeckSelect.MoveFromRoomToClassSelect();
        }
    }
}
