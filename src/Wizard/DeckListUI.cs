using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The deck list screen: the player's decks of a format, page by page. Tapping a deck opens
    /// it in the deck editor; the "create new" frame opens an empty deck of the format.
    /// </summary>
    public class DeckListUI : UIBase
    {
        /// <summary>What the screen is opened with.</summary>
        public class SceneParam
        {
            public Format Format;

            /// <summary>The convention whose entry deck is chosen (convention mode), or null.</summary>
            public ConventionInfo Convention;
        }

        [SerializeField] private DeckSelectUI _deckSelectUI;
        [SerializeField] private UILabel _formatLabel;

        private Format _format = Format.Rotation;
        private DeckGroupListData _deckGroupListData;
        private bool _isDeckSelectInitialized;

        public DeckGroupListData DeckGroupListData
        {
            get { return _deckGroupListData; }
        }

        /// <summary>Opens the deck list on the format's decks.</summary>
        public static void ChangeSceneToDeckList(Format format, UIManager.ChangeViewSceneParam param = null)
        {
            Data.CurrentFormat = format;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList, param, new SceneParam { Format = format });
        }

        /// <summary>Opens the deck list on the format's decks to choose a convention's entry deck.</summary>
        public static void ChangeSceneToDeckList(Format format, UIManager.ChangeViewSceneParam param, ConventionInfo convention)
        {
            Data.CurrentFormat = format;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList, param, new SceneParam { Format = format, Convention = convention });
        }

        /// <summary>
        /// Whether a format that is only offered for a time is open: pre-rotation while the
        /// prerelease runs, my-rotation while periods are offered. Others always are.
        /// </summary>
        public static bool CheckSpecialFormatPeriod(Format format)
        {
            switch (format)
            {
                case Format.PreRotation:
                    return Prerelease.Status != Prerelease.eStatus.NONE;
                case Format.MyRotation:
                    return Data.MyRotationAllInfo.IsMyRotationEnable;
                default:
                    return true;
            }
        }

        public override void onFirstStart()
        {
            IsShowFooterMenu = true;
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 4;
            param.IsCutCardMotion = true;
            UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("MyPage_0014"), UIManager.ViewScene.MyPage, false, param, false);
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            SceneParam param = UIManager.GetInstance().GetCurrentSceneParam<SceneParam>();
            _format = param != null ? param.Format : Data.CurrentFormat;
            if (_formatLabel != null)
            {
                _formatLabel.text = FormatBehaviorManager.GetFormatName(_format);
            }
            LoadDeckList();
        }

        private void LoadDeckList()
        {
            DeckInfoTask task = new DeckInfoTask(false);
            task.SetParameter(_format);
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
            {
                // The "create new" frame is the first free deck number of the format.
                EmptyDeckInfoTask emptyTask = new EmptyDeckInfoTask();
                emptyTask.SetParameter(_format);
                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(emptyTask, (Cute.NetworkTask.ResultCode emptyCode) =>
                {
                    _deckGroupListData = task.DeckGroupListData;
                    ShowDecks();
                    UIManager.GetInstance().OnReadyViewScene();
                }));
            }));
        }

        private void ShowDecks()
        {
            List<DeckGroup> groups = _deckGroupListData.DeckGroupList.Where(g => g.DeckFormat == _format && g.AttributeType == DeckAttributeType.CustomDeck).ToList();
            DeckData newDeck = new DeckData(_format, DeckAttributeType.CustomDeck);
            newDeck.SetDeckID(Data.EmptyDeckInfo.EmptyDeckID);
            if (groups.Count == 0)
            {
                groups.Add(new DeckGroup(new List<DeckData>(), _format, DeckAttributeType.CustomDeck));
            }
            groups[0].Add(newDeck);
            if (_deckSelectUI == null)
            {
                return;
            }
            // Initialize is called once per instance; later visits rebuild the same frames.
            if (_isDeckSelectInitialized)
            {
                _deckSelectUI.UpdateDeckView(groups, _format, true);
                return;
            }
            _isDeckSelectInitialized = true;
            _deckSelectUI.Initialize(groups, _format, true, OnSelectDeck, null, null);
        }

        /// <summary>Opens the deck (or the empty slot) in the deck editor.</summary>
        public void OnSelectDeck(DeckData deck)
        {
            if (deck == null)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DeckCardEdit.DeckCardEditUI.SetDeckEditParameter(deck);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
        }
    }
}
