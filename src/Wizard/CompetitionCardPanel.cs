/*
 * Drives the competition card on the my page: it picks its prefab path by deck format and keeps an
 * info line of a title, a caption and a countdown up to date. PanelImageUpdate works out the
 * present server time from a server snapshot plus the real time elapsed since then. It chooses
 * texts from entry state, cost type and freebie status, formats the remaining time as minutes,
 * hours or days, and schedules itself to run again at the next whole minute through a coroutine.
 * It also runs when the panel is enabled and when the app resumes. Every frame, Update recolors a
 * line sprite that is still default white and shows or hides the badge.
 */
using UnityEngine;
using System.Collections;
using Cute;

namespace Wizard
{
    public class CompetitionCardPanel : MyPageCardPanel
    {
        [SerializeField]
        private UILabel _infoNextTimeLabel = null;
        [SerializeField]
        private UILabel _infoTitleLabel = null;
        [SerializeField]
        private UILabel _infoTimeLabel = null;
        [SerializeField]
        private CompetitionEntry _competitionEntry = null;
        [SerializeField]
        private GameObject _competitionEntryRoot = null;
        [SerializeField]
        private GameObject _competitionBadge = null;
        [SerializeField]
        private UISprite _panelLineSprite = null;
        [SerializeField]
        private string _competitionCardPanelPath = null;
        [SerializeField]
        private string _competition2PickCardPanelPath = null;

        /// <summary>
        /// Makes IsEntryTimeEnd copy the competition's value only on the first PanelImageUpdate;
        /// after that it changes only through its setter or when the entry countdown runs out.
        /// </summary>
        private bool _firstInitialize = false;
        private string _cardPanelPath;
        /// <summary>
        /// Handle of the pending refresh timer, kept so that at most one timer is running; any
        /// existing timer is stopped before a new one starts.
        /// </summary>
        private Coroutine _panelImageUpdateCoroutine;
        private const int SECONDS_PER_MINUTE = 60;
        private static readonly Color PanelLineColor = new Color(192f / 255f, 34f / 255f, 34f / 255f);

        public bool IsEntry { get; set; }
        public bool IsEntryTimeEnd { get; set; } // 今大会は参加時間が過ぎているか

        //他のパネルに移動した時、パネル画像を最新に
        //ドロップした時にprefabが壊れるので注意
        void OnEnable()
        {
            PanelImageUpdate();
        }

        public override string GetResourcePath(bool isfetch)
        {
            // TwoPick competitions use the 2Pick panel path and every other format uses the
            // default path; the choice is also kept in _cardPanelPath.
            _cardPanelPath = Data.ArenaData.CompetitionData.DeckFormat == Format.TwoPick
                ? _competition2PickCardPanelPath
                : _competitionCardPanelPath;
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                _cardPanelPath, ResourcesManager.AssetLoadPathType.CardMenu, isfetch);
        }

        public void Update()
        {
            SetPanelLineColor();

            // 大会のデータが作られていたら
            if (Data.ArenaData.CompetitionData != null)
            {
                // 大会詳細画面に遷移していたらバッジを非表示にする
                if (_competitionEntryRoot.gameObject.activeSelf)
                {
                    // While the entry details are open the badge is hidden and the method returns,
                    // so the notification flag cannot show it again.
                    _competitionBadge.SetActive(false);
                    return;
                }

                _competitionBadge.SetActive(Data.MyPageNotifications.data.IsCompetitionBadge);
            }
        }

        public void PanelImageUpdate(bool callEntryMenuUpdate = true)
        {
            var competition = Data.ArenaData.CompetitionData;
            var systemText = Data.SystemText;

            if (!_firstInitialize)
            {
                _firstInitialize = true;
                IsEntryTimeEnd = competition.IsEntryTimeEnd;
            }

            TitleLabel.text = competition.CompetitionName;

            string timeText = null;
            // Worked example for now: if the server snapshot said 1000 when realtimeSinceStartup
            // was 50, and it is 80 now, nowUnixTime is 1000 + 80 - 50 = 1030.
            double nextUnixTime = 0.0;// 　参照する時刻(エントリー時間 or 終了時間)
            // サーバーからの残り時間と現在時刻の差を足して今の時間を計算する
            var nowUnixTime = competition.RemainingServerUnixTime
                              + Time.realtimeSinceStartup - competition.RemainingSinceTime;

            // A reward counts as received only when no entries remain and the flag is set.
            var isRewardReceived =
                Data.ArenaData.CompetitionData.RestEntryCount == 0 &&
                Data.ArenaData.CompetitionData.IsRewardReceived;

            // エントリーしていなくて時間終わってない(開始前)
            var beforeStartNotEntry = !IsEntry && !IsEntryTimeEnd && !isRewardReceived;
            // Before the start without an entry, the countdown runs to the entry deadline; in
            // every other case it runs to RemainingUnixTime.
            if (beforeStartNotEntry)
            {
                // エントリー参加費がクリスタルで、開始してない時に出る文字が違うので調整
                if (competition.CostType == ArenaCompetition.CostTypes.CRYSTAL)
                {
                    _infoTitleLabel.text = systemText.Get("Competition_0064");
                }
                else
                {
                    _infoTitleLabel.text = systemText.Get("Competition_0009");
                }

                nextUnixTime = competition.EntryRemainingUnixTime - nowUnixTime;
                _infoNextTimeLabel.text = systemText.Get("Competition_0070");
            }
            //エントリーか開始後
            else
            {
                // 「エントリーしている」かつ「参加費タイプがクリスタル（無料期間が存在する）」の場合
                if(IsEntry && competition.CostType == ArenaCompetition.CostTypes.CRYSTAL)
                {
                    // With a crystal-cost entry the texts follow the freebie phase: before it,
                    // during the free permanent entry, or after it.
                    if (competition.FreebieStatus == ArenaCompetition.FreebieStatusType.Before)
                    {
                        _infoTitleLabel.text = systemText.Get("Competition_0071");
                        _infoNextTimeLabel.text = systemText.Get("Competition_0070");
                    }
                    else if (competition.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry)
                    {
                        _infoTitleLabel.text = systemText.Get("Competition_0009");
                        _infoNextTimeLabel.text = systemText.Get("Competition_0048");
                    }
                    else
                    {
                        _infoTitleLabel.text = systemText.Get("Competition_0010");
                        _infoNextTimeLabel.text = systemText.Get("Competition_0049");
                    }
                }
                else
                {
                    _infoTitleLabel.text = systemText.Get("Competition_0010");
                    _infoNextTimeLabel.text = systemText.Get("Competition_0049");
                }
                // After entry or start, the remaining time is measured against RemainingUnixTime.
                nextUnixTime = competition.RemainingUnixTime - nowUnixTime;
            }

            // 表示時間
            if (nextUnixTime <= 0)
            {
                // At zero or less the minutes text shows 0. If it was the entry countdown,
                // IsEntryTimeEnd flips and the method calls itself once; that call takes the other
                // branch because beforeStartNotEntry is now false, and it also refreshes the entry
                // menu.
                timeText = systemText.Get("Colosseum_0058", new[] { 0.ToString() });

                if (beforeStartNotEntry)
                {
                    IsEntryTimeEnd = true;
                    // これ一回しか出ないからメニュー更新したい
                    PanelImageUpdate();// 再帰
                    return;
                }
            }
            // 1時間以内
            else if (nextUnixTime < (SECONDS_PER_MINUTE * 60))
            {
                // Minutes round up: 150 seconds gives 150/60 = 2, plus 1 = 3, and 59 seconds shows
                // 1, never 0.
                timeText = systemText.Get("Colosseum_0058", new[] { ((int)(nextUnixTime / SECONDS_PER_MINUTE) + 1).ToString() });
            }
            // 24時間以内
            else if (nextUnixTime < (SECONDS_PER_MINUTE * 60 * 24))
            {
                // Hours are truncated: 5400 seconds gives 5400/3600 = 1.
                timeText = systemText.Get("Colosseum_0057", new[] { ((int)(nextUnixTime / (SECONDS_PER_MINUTE * 60))).ToString() });
            }
            // それより以上
            else
            {
                // Days are truncated: 200000 seconds gives 200000/86400 = 2.
                timeText = systemText.Get("Colosseum_0044", new[] { ((int)(nextUnixTime / (SECONDS_PER_MINUTE * 60 * 24))).ToString() });
            }

            // テキスト更新のタイマー設定
            float updateCardTextTime = (float)(SECONDS_PER_MINUTE - nowUnixTime % SECONDS_PER_MINUTE);
            // The delay runs to the next whole minute of server time: with now at 1030, 1030 % 60
            // = 10, so the next refresh comes in 50 seconds.
            if (_panelImageUpdateCoroutine != null) StopCoroutine(_panelImageUpdateCoroutine);
            _panelImageUpdateCoroutine = StartCoroutine(PanelImageUpdateTimer(updateCardTextTime));

            // When callEntryMenuUpdate is true, the entry menu receives the possibly updated
            // IsEntryTimeEnd after the label is written.
            _infoTimeLabel.text = timeText;

            // 大会ボタンの情報更新
            if (callEntryMenuUpdate) _competitionEntry.EntryMenuUpdate(IsEntryTimeEnd);
        }

        /// <summary>
        /// Waits out the delay and clears the handle, because this timer is finishing. The refresh
        /// then starts the next timer, so the countdown keeps ticking while the object is active.
        /// </summary>
        private IEnumerator PanelImageUpdateTimer(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            _panelImageUpdateCoroutine = null;
            PanelImageUpdate();
        }

        /// <summary>
        /// Runs a refresh only on resume, so the countdown and its timer are worked out again from
        /// the present time.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                PanelImageUpdate();
            }
        }

        /// <summary>
        /// panelの線の色を着ける(色デフォルト時だけ)
        /// 最初はloginで色付けているが全対応しきれないので、初めにこのクラスが動いた時、忘れられたものを付ける
        /// </summary>
        private void SetPanelLineColor()
        {
            // The color changes only while it is still exactly white, so a color set somewhere
            // else is kept.
            if (_panelLineSprite.color == Color.white)
            {
                _panelLineSprite.color = PanelLineColor;
            }
        }
    }
}
