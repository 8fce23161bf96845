/*
 * Describes each kind of ranking screen through one abstract contract: its format and display
 * layout, the text IDs for its menu, notice, header and unit, the network task that fetches its
 * data, and where the fetched ranking and its period list are read back from Data.
 * RankingMasterInfo and RankingRankMatchClassInfo are built with a Format and branch on it, with
 * Crossover getting its own texts and period lists. RankingSealedInfo and RankingTwoPickInfo
 * return fixed values. RankingChallengeInfo holds one two-pick and one sealed instance and
 * forwards each per-ranking call to whichever one SetIsTwoPick selected, using two-pick until
 * then.
 */
using Cute;
using System;
using System.Collections.Generic;
using static Wizard.Data;

namespace Wizard
{
    /// <summary>
    /// ランキング情報定義
    /// </summary>
    public abstract class RankingInfo
    {
        /// <summary>
        /// Picks the layout of the ranking list. Master, sealed and two-pick rankings report
        /// Normal, the rank-match class-win ranking reports Class, and only RankingChallengeInfo
        /// reports Challenge.
        /// </summary>
        public enum eDisplayFormat
        {
            Normal, // 総合順位表示
            Class, // クラス別順位表示
            Challenge, // Challenge
        }

        /// <summary>
        /// Format the ranking belongs to. Subclasses without a match format of their own, the
        /// two-pick and challenge ones, return Format.Max.
        /// </summary>
        public abstract Format Format { get; }

        public abstract eDisplayFormat DisplayFormat { get; }

        public abstract string MenuTextId { get; }
        public abstract string NoticeTextId { get; }

        /// <summary>
        /// isAfter460 is an int flag that defaults to 0. Among the subclasses here only
        /// RankingTwoPickInfo reads it, and only the value 1 changes the result. The others ignore
        /// both arguments or branch on their own format.
        /// </summary>
        public abstract string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0);
        public abstract string GetUnitTextId(int rankingDetailType);

        /// <summary>
        /// Builds the task that fetches one period's ranking. Each subclass decides which arguments
        /// it passes on: only the class-win ranking uses classId, and the sealed and two-pick
        /// rankings pass periodId alone.
        /// </summary>
        public abstract BaseTask GetRankingDataTask(int periodId, int classId);

        /// <summary>
        /// Ranking result that the task returned, read back from the shared Data store. It is not
        /// cached on the info object, so each read reflects the current contents of Data.
        /// </summary>
        public abstract Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData { get; }
        public abstract List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList { get; }
    }

    /// <summary>
    /// Challengeランク情報
    /// </summary>
    public class RankingChallengeInfo : RankingInfo
    {
        /// <summary>
        /// Both child infos are created up front and reused, so switching tabs with SetIsTwoPick
        /// never allocates. ReferenceEquals in IsTwoPickSelected depends on these staying the same
        /// instances.
        /// </summary>
        RankingTwoPickInfo _twoPickInfo = new RankingTwoPickInfo();
        RankingSealedInfo _sealedInfo = new RankingSealedInfo();
        /// <summary>
        /// Stays null until SetIsTwoPick is called. ActiveInfo treats null as the two-pick
        /// selection.
        /// </summary>
        RankingInfo _activeInfo;
        private RankingInfo ActiveInfo
        {
            get
            {
                if (_activeInfo == null)
                    return _twoPickInfo;

                return _activeInfo;
            }
        }

        /// <summary>
        /// True both before any selection (null) and after SetIsTwoPick(true), which keeps it
        /// consistent with the default that ActiveInfo falls back to.
        /// </summary>
        public bool IsTwoPickSelected
        {
            get
            {
                return (_activeInfo == null || ReferenceEquals(_activeInfo, _twoPickInfo));
            }
        }

        // 有効なフォーマットのリスト
        private List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> _periodList;

        public RankingChallengeInfo()
        {
            // Builds one combined list: all two-pick periods first, then any sealed period that
            // does not match one already in the list.
            _periodList = new List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod>();
            _periodList.AddRange(Data.RankingPeriodList.TwoPick);

            // シールドのリストを、ID順で追加する
            var list = Data.RankingPeriodList.Sealed;
            foreach (var period in list)
            {
                // IsSamePeriod is checked against every entry added so far, including two-pick
                // periods and earlier sealed ones. A sealed period that matches any of them is
                // dropped, so each matching period appears once.
                var index = _periodList.FindIndex((p) => { return period.IsSamePeriod(p); });
                if (index < 0)
                    _periodList.Add(period);
            }
            // 開始日時でソートする
            _periodList.Sort((a, b) => (int)(b.beginTime.ToUnixTime() - a.beginTime.ToUnixTime()));
        }

        public override Format Format
        {
            // Returns Format.Max like RankingTwoPickInfo, so the combined tab reports the same
            // format regardless of which child is active.
            get { return Format.Max; }
        }

        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Challenge; }
        }

        public override string MenuTextId
        {
            get { return "Ranking_0004_Menu"; }
        }
        public override string NoticeTextId
        {
            get { return "Ranking_0201"; }
        }

        /// <summary>
        /// Selects which child every forwarded member uses. Callers should set this before fetching
        /// data, because GetRankingDataTask, RankingData and PeriodList all follow the current
        /// selection.
        /// </summary>
        public void SetIsTwoPick(bool isTwoPick)
        {
            if (isTwoPick)
                _activeInfo = _twoPickInfo;
            else
                _activeInfo = _sealedInfo;
        }

        /// <summary>
        /// Forwards to the active child, so header and unit texts follow the selected tab and not
        /// this class's own Challenge display format.
        /// </summary>
        public override string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0)
        {
            return ActiveInfo.GetHeaderTextId(rankingDetailType, isAfter460);
        }

        public override string GetUnitTextId(int rankingDetailType)
        {
            return ActiveInfo.GetUnitTextId(rankingDetailType);
        }

        public override BaseTask GetRankingDataTask(int periodId, int classId)
        {
            return ActiveInfo.GetRankingDataTask(periodId, classId);
        }

        public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
        {
            get { return ActiveInfo.RankingData; }
        }
        /// <summary>
        /// Only the active child's periods. AllPeriodList returns the merged list built in the
        /// constructor, whatever the selection.
        /// </summary>
        public override List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList
        {
            get { return ActiveInfo.PeriodList; }
        }
        /// <summary>
        /// バトショ + シール戦の全てのリストを公開する
        /// </summary>
        public List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> AllPeriodList
        {
            get { return _periodList; }
        }
    }

    /// <summary>
    /// マスター/アンリミ/クロスオーバーランキング情報
    /// </summary>
    public class RankingMasterInfo : RankingInfo
    {
        /// <summary>
        /// Fixed for the object's lifetime and used to pick the menu text, the task, the Data entry
        /// and the period list.
        /// </summary>
        private Format _currentFormat;

        public RankingMasterInfo(Format inFormat)
        {
            _currentFormat = inFormat;
        }

        public override Format Format
        {
            get { return _currentFormat; }
        }

        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Normal; }
        }

        public override string MenuTextId
        {
            get
            {
                // Only Rotation, Unlimited and Crossover have a menu text. Any other format logs
                // an error and returns an empty ID, so the caller gets no text and no exception.
                switch (_currentFormat)
                {
                    case Format.Rotation: return "Ranking_0002_Menu"; // マスターランキング(バトショ/シールド)
                    case Format.Unlimited: return "Ranking_0305"; // マスターランキング(アンリミ)
                    case Format.Crossover: return "Ranking_0307"; // マスターランキング(クロシーズン)
                    default:
                        Debug.LogError(string.Format("unsupported format : {0}", _currentFormat));
                        return string.Empty;
                }
            }
        }
        public override string NoticeTextId
        {
            get { return "Ranking_0201"; }
        }

        public override string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0)
        {
            return "Ranking_0002_Header"; // 総合順位
        }

        public override string GetUnitTextId(int rankingDetailType)
        {
            return "Ranking_0102"; // マスター
        }

        public override BaseTask GetRankingDataTask(int periodId, int classId)
        {
            // classId is ignored because the master ranking is an overall ranking and not split by
            // class.
            return new RankingMasterInfoTask(_currentFormat, periodId);
        }

        public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
        {
            // Indexed by the same format the task was built with, so the entry read here is the
            // one that task's format keys.
            get { return Data.RankingMasterInfo[_currentFormat]; }
        }
        public override List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList
        {
            get
            {
                // Crossover keeps its own master-point period list. Every other format, including
                // ones MenuTextId rejects, falls back to the shared master list.
                if (_currentFormat == Format.Crossover)
                {
                    return Data.RankingPeriodList.CrossoverMasterPoint;
                }
                return Data.RankingPeriodList.Master;
            }
        }
    }

    /// <summary>
    /// ランクマッチファビュラスクラス勝利数情報
    /// </summary>
    public class RankingRankMatchClassInfo : RankingInfo
    {
        /// <summary>
        /// Set once in the constructor. Crossover switches the notice, header and period list, and
        /// all three formats choose the menu text.
        /// </summary>
        Format _currentFormat;

        public RankingRankMatchClassInfo(Format inFormat)
        {
            _currentFormat = inFormat;
        }

        public override Format Format
        {
            get { return _currentFormat; }
        }

        /// <summary>
        /// The only subclass here that reports Class, matching the class-based list whose data task
        /// is the only one given classId.
        /// </summary>
        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Class; }
        }

        public override string MenuTextId
        {
            get
            {
                switch (_currentFormat)
                {
                    case Format.Rotation: return "Ranking_0003_Menu"; // ランクマッチ勝利数
                    case Format.Unlimited: return "Ranking_0306"; // ランクマッチ勝利数(アンリミ)
                    case Format.Crossover: return "Ranking_0308"; // ランクマッチ勝利数(クロシーズン)
                    default:
                        Debug.LogError(string.Format("unsupported format : {0}", _currentFormat));
                        return string.Empty;
                }
            }
        }
        public override string NoticeTextId
        {
            get
            {
                // Crossover gets its own notice text. Every other format shares the notice used by
                // the other rankings.
                if (_currentFormat == Format.Crossover)
                {
                    return "Ranking_0309";
                }
                return "Ranking_0201";
            }
        }
        public override string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0)
        {
            // Crossover uses its own header regardless of rankingDetailType. Other formats always
            // use the class-ranking header.
            if (_currentFormat == Format.Crossover)
            {
                return "Ranking_0310";
            }
            return "Ranking_0003_Header"; // クラス別順位
        }

        public override string GetUnitTextId(int rankingDetailType)
        {
            return "Ranking_0101"; // 勝利数
        }

        public override BaseTask GetRankingDataTask(int periodId, int classId)
        {

            // The only task here that takes classId, so the result is one class's win ranking for
            // the chosen format and period.
            return new RankingRankMatchClassInfoTask(_currentFormat, periodId, classId);
        }

        public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
        {
            // Indexed by format in the same way as the master ranking, but in the class-win store
            // that RankingRankMatchClassInfoTask's results are read from.
            get { return Data.RankingRankMatchClassInfo[_currentFormat]; }
        }
        public override List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList
        {
            get
            {
                // Crossover reads the crossover class-win periods. Every other format reads the
                // rank-match class list.
                if (_currentFormat == Format.Crossover)
                {
                    return Data.RankingPeriodList.CrossoverClassWin;
                }
                return Data.RankingPeriodList.RankMatchClass;
            }
        }
    }

    /// <summary>
    /// シールド幻煌杯ランキング情報
    /// </summary>
    public class RankingSealedInfo : RankingInfo
    {
        /// <summary>
        /// Unlike two-pick, this ranking has a real format value, Format.Sealed.
        /// </summary>
        public override Format Format
        {
            get { return Format.Sealed; }
        }

        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Normal; }
        }

        public override string MenuTextId
        {
            get { return "Ranking_Sealed_Menu"; } // シールド幻煌杯ランキング
        }
        public override string NoticeTextId
        {
            get { return "Ranking_0201"; }
        }

        /// <summary>
        /// Both arguments are ignored, so the sealed header never changes between period types.
        /// </summary>
        public override string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0)
        {
            return "Ranking_Sealed_Header";  // 総合順位
        }

        public override string GetUnitTextId(int rankingDetailType)
        {
            return "Ranking_0103"; // 入賞回数
        }

        public override BaseTask GetRankingDataTask(int periodId, int classId)
        {
            // シールド幻煌杯はpriod_id=0
            return new RankingSealedInfoTask(periodId);
        }

        public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
        {
            // Not indexed by format, since sealed has one ranking store.
            get { return Data.RankingSealedInfo; }
        }
        public override List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList
        {
            get { return Data.RankingPeriodList.Sealed; }
        }
    }

    /// <summary>
    /// TwoPick情熱杯ランキング情報
    /// </summary>
    public class RankingTwoPickInfo : RankingInfo
    {
        /// <summary>
        /// Values of rankingDetailType as sent for two-pick periods. Only New is compared against;
        /// any other value, including unknown ones, is treated like Old.
        /// </summary>
        private enum DetailType
        {
            // 旧ロジック
            Old = 1,
            // 新ロジック
            New = 2,
        }

        public override Format Format
        {
            get { return Format.Max; }
        }

        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Normal; }
        }

        public override string MenuTextId
        {
            get { return "Ranking_0004_Menu"; } // TwoPick情熱杯ランキング
        }
        public override string NoticeTextId
        {
            get { return "Ranking_0201"; }
        }

        public override string GetHeaderTextId(int rankingDetailType, int isAfter460 = 0)
        {
            // The isAfter460 flag takes priority over the detail type. (2, 1) yields the Challenge
            // header, (2, 0) yields the New header, and (1, 0) or (5, 0) yield the Old header.
            if (isAfter460 == 1)
            {
                return "Ranking_0004_Header_Challenge"; // Challenge 460以降
            }
            else
            {
                if (rankingDetailType != (int)DetailType.New)
                {
                    return "Ranking_0004_Header_Old"; // チャレンジチャンピオン
                }
                else
                {
                    return "Ranking_0004_Header_New"; // TwoPick情熱杯
                }
            }

        }

        public override string GetUnitTextId(int rankingDetailType)
        {
            // The unit depends only on detail type and ignores isAfter460. New periods count prize
            // placements; every other value counts wins.
            if (rankingDetailType != (int)DetailType.New)
            {
                return "Ranking_0101"; // 勝利数
            }
            else
            {
                return "Ranking_0103"; // 入賞回数
            }

        }

        public override BaseTask GetRankingDataTask(int periodId, int classId)
        {
            // TwoPick情熱杯はID指定
            return new RankingTwoPickInfoTask(periodId);
        }

        /// <summary>
        /// Single store not indexed by format, which matches this class reporting Format.Max.
        /// </summary>
        public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
        {
            get { return Data.RankingTwoPickInfo; }
        }
        public override List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod> PeriodList
        {
            get { return Data.RankingPeriodList.TwoPick; }
        }
    }
}
