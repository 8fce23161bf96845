/*
 * Drives the row of tab buttons at the bottom of the my-page screens. Start binds each button's
 * click to OnPushButton with its index. If the my page is already showing, OnPushButton switches
 * MyPageMenu's page in place; otherwise it asks UIManager to open the my page on that index.
 * UpdateCurrentIndex moves the current-tab mark, either from an index or by mapping a view scene
 * to its tab. The badge methods read Data.MyPageNotifications and show or hide their objects.
 * OverwriteLabelColors and CancelOverwriteLabelColors work as a pair: the first overwrite saves
 * the labels' own colours, and the cancel puts them back.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The footer menu under the my-page screens: one button per my-page tab, the mark of the
    /// current tab, and the badges and icons that tell the player something waits in a tab.
    /// </summary>
    public class Footer : MonoBehaviour
    {
        //! タブの並び (same as MyPageMenu's page indices).
        public enum Category
        {
            /// <summary>
            /// Category and Button share the values 0 to 6, so a Category cast to int indexes the
            /// same slot of the button, mark and label arrays.
            /// </summary>
            Home = 0,
            Story = 1,
            Battle = 2,
            Arena = 3,
            Deck = 4,
            Shop = 5,
            Other = 6,
        }

        //! ボタンの並び.
        public enum Button
        {
            HOME = 0,
            SINGLE_PLAY = 1,
            BATTLE = 2,
            ARENA = 3,
            CARD = 4,
            SHOP = 5,
            OTHER = 6,
        }

        /// <summary>
        /// Seven slots, one per Button value. The inspector can still give the serialized arrays
        /// other lengths, so the loops below use each array's own Length.
        /// </summary>
        private const int BUTTON_COUNT = (int)Button.OTHER + 1;

        //! タブごとのボタン.
        public UIButton[] _underButtons = new UIButton[BUTTON_COUNT];
        //! 選択中のタブに出す印 (one per button).
        [SerializeField]
        private GameObject[] _currentMarks = new GameObject[BUTTON_COUNT];
        //! ボタンの文字 (their colors can be overwritten per screen).
        [SerializeField]
        private UILabel[] _buttonLabels = new UILabel[BUTTON_COUNT];

        /// <summary>
        /// Any badge may be left unassigned; the private SetActive skips null objects, so the
        /// matching update method then changes nothing.
        /// </summary>
        [SerializeField]
        private GameObject _soloPlayBadge = null;
        [SerializeField]
        private GameObject _arenaBadge = null;
        [SerializeField]
        private GameObject _shopBadge = null;
        [SerializeField]
        private GameObject _otherBadge = null;
        //! 対戦タブの招待アイコン.
        [SerializeField]
        private GameObject _inviteIcon = null;

        /// <summary>
        /// Starts at -1, before any tab has been marked by UpdateCurrentIndex.
        /// </summary>
        private int _currentIndex = -1;
        /// <summary>
        /// Set by TurnOffStoryBadgeIcon; while true, the story notification no longer counts
        /// towards the solo play badge.
        /// </summary>
        private bool _isStoryBadgeTurnedOff = false;
        /// <summary>
        /// Saved label colours. They stay null until OverwriteLabelColors first runs and become
        /// null again after CancelOverwriteLabelColors, so being non-null means an overwrite is in
        /// force.
        /// </summary>
        private Color[] _defaultGradientTops;
        private Color[] _defaultGradientBottoms;
        private Color[] _defaultOutlines;

        private void Start()
        {
            for (int i = 0; i < _underButtons.Length; i++)
            {
                // Copies the loop variable so each lambda captures its own index. A C# for loop
                // shares one variable across iterations, so capturing i would give every handler
                // the final value 7.
                int index = i;
                if (_underButtons[i] != null)
                {
                    _underButtons[i].onClick.Add(new EventDelegate(() => OnPushButton(index)));
                }
            }
        }

        //! タブを押した: on the home its page shows (the current one again only when it has a
        //! menu open, to go back to the page's top); elsewhere the home opens on that page.
        private void OnPushButton(int index)
        {
            // Instance can be null while no my page exists; the check below then takes the
            // scene-change path.
            MyPageMenu myPage = MyPageMenu.Instance;
            UIManager uiManager = UIManager.GetInstance();
            if (uiManager.IsCurrentScene(UIManager.ViewScene.MyPage) && myPage != null)
            {
                // Ignores taps while the my page is still setting up. It also ignores a tap on the
                // tab already shown, unless IsEnableFooterCurrentMenu allows it. The decide sound
                // plays only for taps that act.
                if (!myPage.IsSetupComplete || (index == myPage.currentIndex && !myPage.IsEnableFooterCurrentMenu))
                {
                    return;
                }
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                myPage.ChangeMenu(index);
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // From any other scene, the my page opens with MyPageMenuIndex set to the tapped tab,
            // so index 4 asks for the Deck page.
            uiManager.ChangeViewScene(UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam { MyPageMenuIndex = index, IsUpdateFooterMenuTexture = true });
        }

        public void ShowFooterMenu(bool isVisible)
        {
            // Hiding the GameObject hides the buttons, marks and badges together.
            gameObject.SetActive(isVisible);
        }

        //! 選択中のタブの印を付け替える.
        public void UpdateCurrentIndex(int index)
        {
            _currentIndex = index;
            // At most one mark is shown. An index of -1, or one past the end, hides every mark.
            for (int i = 0; i < _currentMarks.Length; i++)
            {
                if (_currentMarks[i] != null)
                {
                    _currentMarks[i].SetActive(i == index);
                }
            }
        }

        //! 画面からタブを決める (screens outside the my page keep the current tab).
        public void UpdateCurrentIndex(UIManager.ViewScene scene)
        {
            // A scene not listed in GetCategoryIndex returns -1, and the mark stays where it was
            // rather than being cleared.
            int index = GetCategoryIndex(scene);
            if (index >= 0)
            {
                UpdateCurrentIndex(index);
            }
        }

        /// <summary>
        /// Maps each screen to the tab it belongs under: Mail counts as Home (0), Gathering as
        /// Arena (3) and Guild as Other (6). Any scene without a case returns -1.
        /// </summary>
        private static int GetCategoryIndex(UIManager.ViewScene scene)
        {
            switch (scene)
            {
                case UIManager.ViewScene.MyPage:
                case UIManager.ViewScene.LoginBonus:
                case UIManager.ViewScene.Mail:
                case UIManager.ViewScene.Mission:
                case UIManager.ViewScene.BeginnerMission:
                case UIManager.ViewScene.BattlePass:
                case UIManager.ViewScene.LotteryPage:
                case UIManager.ViewScene.Bingo:
                case UIManager.ViewScene.CrossoverPortal:
                    return (int)Category.Home;
                case UIManager.ViewScene.StorySelectionWorld:
                case UIManager.ViewScene.StorySelectPage:
                case UIManager.ViewScene.StoryChapterSelectionFlowChart:
                case UIManager.ViewScene.AreaSelect:
                case UIManager.ViewScene.QuestSelectionPage:
                case UIManager.ViewScene.PracticePuzzle:
                case UIManager.ViewScene.BossRushLobby:
                    return (int)Category.Story;
                case UIManager.ViewScene.RankMatch:
                case UIManager.ViewScene.Room:
                case UIManager.ViewScene.Lobby:
                    return (int)Category.Battle;
                case UIManager.ViewScene.Colosseum:
                case UIManager.ViewScene.TwoPick:
                case UIManager.ViewScene.Sealed:
                case UIManager.ViewScene.CompetitionLobby:
                case UIManager.ViewScene.CompetitionJoinStandard:
                case UIManager.ViewScene.CompetitionJoin2Pick:
                case UIManager.ViewScene.Competition2Pick:
                case UIManager.ViewScene.Gathering:
                case UIManager.ViewScene.GatheringMygate:
                    return (int)Category.Arena;
                case UIManager.ViewScene.DeckCardEdit:
                case UIManager.ViewScene.DeckList:
                case UIManager.ViewScene.CardAllList:
                case UIManager.ViewScene.CardDestruct:
                case UIManager.ViewScene.ClassSelectionPage:
                    return (int)Category.Deck;
                case UIManager.ViewScene.Gacha:
                case UIManager.ViewScene.BuildDeckPurchasePage:
                case UIManager.ViewScene.ClassSkinPurchasePage:
                case UIManager.ViewScene.CardSleevePurchasePage:
                case UIManager.ViewScene.FreePackCampaign:
                    return (int)Category.Shop;
                case UIManager.ViewScene.Profile:
                case UIManager.ViewScene.Ranking:
                case UIManager.ViewScene.Guild:
                case UIManager.ViewScene.Friend:
                    return (int)Category.Other;
            }
            return -1;
        }

        //! ボタンの押下可否 (the button greys out while disabled).
        public void SetButtonEnableColorChange(int index, bool isEnable)
        {
            // Out-of-range indices and unassigned buttons are ignored rather than throwing.
            if (!IsButtonIndex(index))
            {
                return;
            }
            _underButtons[index].isEnabled = isEnable;
            // Passes !isEnable, so enabling calls SetObjectToGrey with false.
            UIManager.SetObjectToGrey(_underButtons[index].gameObject, !isEnable);
        }

        //! ボタンの押下可否 (the colors stay as they are).
        public void SetButtonEnable(int index, bool isEnable)
        {
            if (!IsButtonIndex(index))
            {
                return;
            }
            _underButtons[index].isEnabled = isEnable;
        }

        private bool IsButtonIndex(int index)
        {
            // True only for an index inside the array whose button is assigned; both enable
            // setters rely on it.
            return _underButtons != null && index >= 0 && index < _underButtons.Length && _underButtons[index] != null;
        }

        //! ボタンの文字色をその画面の色に変える.
        public void OverwriteLabelColors(eColorCodeId gradientTop, eColorCodeId gradientBottom, eColorCodeId outline)
        {
            // Defaults are captured only on the first overwrite since the last cancel. A second
            // overwrite before cancelling therefore keeps the original colours instead of saving
            // the already overwritten ones.
            if (_defaultGradientTops == null)
            {
                _defaultGradientTops = new Color[_buttonLabels.Length];
                _defaultGradientBottoms = new Color[_buttonLabels.Length];
                _defaultOutlines = new Color[_buttonLabels.Length];
                // Null labels leave default Color entries in the saved arrays; the restore loop
                // skips them again.
                for (int i = 0; i < _buttonLabels.Length; i++)
                {
                    if (_buttonLabels[i] == null)
                    {
                        continue;
                    }
                    _defaultGradientTops[i] = _buttonLabels[i].gradientTop;
                    _defaultGradientBottoms[i] = _buttonLabels[i].gradientBottom;
                    _defaultOutlines[i] = _buttonLabels[i].effectColor;
                }
            }
            // Every label gets the same three colours, looked up from the ColorCode table.
            Color top = ColorCode.Get(gradientTop);
            Color bottom = ColorCode.Get(gradientBottom);
            Color outlineColor = ColorCode.Get(outline);
            foreach (UILabel label in _buttonLabels)
            {
                if (label == null)
                {
                    continue;
                }
                label.gradientTop = top;
                label.gradientBottom = bottom;
                label.effectColor = outlineColor;
            }
        }

        //! 文字色を元に戻す.
        public void CancelOverwriteLabelColors()
        {
            // Without a prior overwrite nothing was saved, so nothing is restored.
            if (_defaultGradientTops == null)
            {
                return;
            }
            for (int i = 0; i < _buttonLabels.Length; i++)
            {
                if (_buttonLabels[i] == null)
                {
                    continue;
                }
                _buttonLabels[i].gradientTop = _defaultGradientTops[i];
                _buttonLabels[i].gradientBottom = _defaultGradientBottoms[i];
                _buttonLabels[i].effectColor = _defaultOutlines[i];
            }
            // Clearing the arrays lets the next overwrite capture the defaults afresh.
            _defaultGradientTops = null;
            _defaultGradientBottoms = null;
            _defaultOutlines = null;
        }

        //! ソロプレイのバッジ (story, practice puzzles and quests).
        public void UpdateSoloPlayBadgeIcon()
        {
            MyPageNotificationsDetail notifications = Data.MyPageNotifications.data;
            // The badge shows if any of three sources asks for it, and the story source counts
            // only while not turned off. For example, a story notice that has been turned off,
            // with puzzles and quests quiet, hides the badge.
            bool isStoryBadge = !_isStoryBadgeTurnedOff && notifications.StoryNotification.IsDisplayBadge;
            SoloPlayIconDisp(isStoryBadge || notifications.IsPracticePuzzleBadgeEnable || notifications.QuestOpenInfo.IsDisplayBadge);
        }

        public void SoloPlayIconDisp(bool isVisible)
        {
            SetActive(_soloPlayBadge, isVisible);
        }

        //! ストーリーのバッジを見たので消す (the other solo play badges stay).
        public void TurnOffStoryBadgeIcon(bool isTurnOff)
        {
            // Recomputes at once, so passing false lets a pending story notice show the badge
            // again.
            _isStoryBadgeTurnedOff = isTurnOff;
            UpdateSoloPlayBadgeIcon();
        }

        //! アリーナのバッジ (a free competition entry or a gathering invite).
        public void UpdateArenaBadgeIcon()
        {
            MyPageNotificationsDetail notifications = Data.MyPageNotifications.data;
            // Either a competition notice or a gathering invite is enough to show the arena badge.
            SetActive(_arenaBadge, notifications.IsCompetitionBadge || notifications.IsInviteGathering);
        }

        //! ショップのバッジ (something new is on sale).
        public void UpdateShopBadgeIcon()
        {
            // Shown when the shop notification reports any appeal.
            SetShopBadgeIconVisible(Data.MyPageNotifications.data.ShopNotification.HasAnyAppeal);
        }

        public void SetShopBadgeIconVisible(bool isVisible)
        {
            SetActive(_shopBadge, isVisible);
        }

        //! その他のバッジ (friend applications and guild invites or join requests).
        public void UpdateOtherBadgeIcon()
        {
            MyPageNotificationsDetail notifications = Data.MyPageNotifications.data;
            GuildNotification guild = notifications.GuildNotification;
            // No friend applications and no guild invite or join request hides the badge; a single
            // application shows it.
            SetActive(_otherBadge, notifications.ReceiveFriendApplyCount > 0 || guild.IsInvited || guild.IsJoinRequest);
        }

        //! 対戦タブの招待アイコン.
        public void InviteIconDisp(bool isVisible)
        {
            // Unlike the badges, this icon is set directly by the caller rather than read from the
            // notifications.
            SetActive(_inviteIcon, isVisible);
        }

        private static void SetActive(GameObject target, bool isActive)
        {
            if (target != null)
            {
                target.SetActive(isActive);
            }
        }
    }
}
