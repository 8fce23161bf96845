using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The first-time guide of a screen: a few pages of pictures and text shown the first time
    /// the player opens the screen (or on demand from a tips button). Closing it records the guide
    /// as seen.
    /// </summary>
    public class FirstTips : MonoBehaviour
    {
        public enum TipsType
        {
            MyPage,
            Battle,
            BattleBeforeFormatUser,
            Card,
            CardCreate,
            CardDestruct,
            DeckBeforeFormatUser,
            DeckAfterFormatUser,
            SoroPlay2,
            HeroesFreeMatch,
            HeroesGrandPrix,
            Colosseum,
            ColosseumInfo,
            ColosseumWindFall,
            Colosseum2PickChaos,
            Challenge,
            ChallengeTwoPick,
            ChallengeTwoPickChaos,
            ChallengeTwoPickCube,
            CompetitionVer2,
            CompetitionTwoPick,
            Crossover,
            ShopCardPack,
            GachaPointExchange,
            TimeslipResurgentCard,
            BattlePassTutorial_1,
            Bingo,
            RedEtherCampaign,
            LeaderPopularityVote,
            NeutralPopularityVote,
            VideoSharing,
            Max,
        }

        private const string SAVE_KEY_PREFIX = "FIRST_TIPS_FINISHED_";
        private const string TEXT_KEY_FORMAT = "FirstTips_{0}_{1}";
        private const int PAGE_NUM_MAX = 5;

        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UILabel _textLabel;
        [SerializeField] private UILabel _pageLabel;
        [SerializeField] private UIButton _nextButton;
        [SerializeField] private UIButton _prevButton;
        [SerializeField] private UIButton _closeButton;

        private readonly List<string> _pageTexts = new List<string>();
        private int _page;
        private Action _onClose;

        public TipsType Type { get; private set; } = TipsType.Max;

        /// <summary>Whether the back key may close the guide.</summary>
        public bool IsEnableBackKeyChange { get; set; } = true;

        /// <summary>The guide has not been seen yet, so it opens on the screen's first visit.</summary>
        public static bool IsFirstTipsOpen(TipsType type)
        {
            return type != TipsType.Max && PlayerPrefs.GetInt(SAVE_KEY_PREFIX + type, 0) == 0;
        }

        public static void SaveFinishFirstTips(TipsType type)
        {
            PlayerPrefs.SetInt(SAVE_KEY_PREFIX + type, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Shows the guide of the type from the page given. textParam fills the pages' texts
        /// where a count varies (as the chaos two-pick number). onClose runs when it is closed.
        /// </summary>
        public void Setup(TipsType type, Action onClose = null, int startPage = 0, int textParam = 0)
        {
            Type = type;
            _onClose = onClose;
            _pageTexts.Clear();
            for (int i = 0; i < PAGE_NUM_MAX; i++)
            {
                string key = string.Format(TEXT_KEY_FORMAT, type, i + 1);
                string pageText = Data.SystemText.Get(key, textParam.ToString());
                if (string.IsNullOrEmpty(pageText) || pageText == key)
                {
                    break;
                }
                _pageTexts.Add(pageText);
            }
            if (_titleLabel != null)
            {
                _titleLabel.text = Data.SystemText.Get("FirstTips_Title_" + type);
            }
            if (_nextButton != null)
            {
                UIEventListener.Get(_nextButton.gameObject).onClick = go => ShowPage(_page + 1);
            }
            if (_prevButton != null)
            {
                UIEventListener.Get(_prevButton.gameObject).onClick = go => ShowPage(_page - 1);
            }
            if (_closeButton != null)
            {
                UIEventListener.Get(_closeButton.gameObject).onClick = go => Close();
            }
            ShowPage(Mathf.Clamp(startPage, 0, Mathf.Max(0, _pageTexts.Count - 1)));
        }

        public void ShowPage(int page)
        {
            if (_pageTexts.Count == 0)
            {
                _page = 0;
                SetText(_textLabel, string.Empty);
                SetText(_pageLabel, string.Empty);
                return;
            }
            _page = Mathf.Clamp(page, 0, _pageTexts.Count - 1);
            SetText(_textLabel, _pageTexts[_page]);
            SetText(_pageLabel, (_page + 1) + "/" + _pageTexts.Count);
            if (_prevButton != null)
            {
                _prevButton.isEnabled = _page > 0;
            }
            if (_nextButton != null)
            {
                _nextButton.isEnabled = _page < _pageTexts.Count - 1;
            }
        }

        /// <summary>Records the guide as seen, removes it and tells the caller.</summary>
        public void Close()
        {
            if (Type != TipsType.Max)
            {
                SaveFinishFirstTips(Type);
            }
            Action onClose = _onClose;
            _onClose = null;
            Destroy(gameObject);
            if (onClose != null)
            {
                onClose();
            }
        }

        private static void SetText(UILabel label, string text)
        {
            if (label != null)
            {
                label.text = text;
            }
        }
    }
}

/// <summary>
/// The same guide as Wizard.FirstTips, for the code that names it from the global namespace.
/// </summary>
public class FirstTips : Wizard.FirstTips
{
}
