/*
 * Static helpers for gathering rules: listing every rule variant, mapping a rule to its display
 * text, the member cap for each rule type, and a coroutine that joins an existing room.
 * RuleTypeInfo bundles one variant with its name and cap, both computed once in its constructor
 * from these helpers.
 */
using System.Collections.Generic;
using Wizard.RoomMatch;
using System.Collections;
using Cute;

namespace Wizard
{
    public partial class GatheringUtility : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// ゲーム内で用いる全ての集会ルールを返す
        /// 自分で作成可能な集会ルールからマッチングを含む
        /// 所属ギルド間貢献ランキングは非対応
        /// </summary>
        public static List<RuleTypeInfo> GetAllGatheringRule()
        {
            List<RuleTypeInfo> ruleList = new List<RuleTypeInfo>();
            // Entries follow the order Enum.GetValues returns, which is ascending underlying
            // value. TOURNAMENT expands into one entry per tournament type except NONE; every
            // other eType gives one entry with TournamentType NONE.
            foreach (GatheringRule.eType ruleType in System.Enum.GetValues(typeof(GatheringRule.eType)))
            {
                if (ruleType == GatheringRule.eType.TOURNAMENT)
                {
                    foreach (GatheringRule.eTournamentType tournamentType in System.Enum.GetValues(typeof(GatheringRule.eTournamentType)))
                    {
                        if (tournamentType != GatheringRule.eTournamentType.NONE)
                        {
                            if (tournamentType == GatheringRule.eTournamentType.DOUBLE_ELIMINATION)
                            {
                                // Double elimination gets two entries, with reset first and
                                // without reset second; other tournament types get one.
                                ruleList.Add(new RuleTypeInfo(ruleType, tournamentType, true));
                                ruleList.Add(new RuleTypeInfo(ruleType, tournamentType));
                            }
                            else
                            {
                                ruleList.Add(new RuleTypeInfo(ruleType, tournamentType));
                            }
                        }
                    }
                }
                else
                {
                    ruleList.Add(new RuleTypeInfo(ruleType));
                }
            }
            return ruleList;
        }

        /// <summary>
        /// GatheringInfoから作成可能な集会ルールの文字列を返す
        /// </summary>
        public static string GetGatheringTypeString(GatheringInfo gatheringInfo)
        {
            return GetGatheringTypeString(gatheringInfo.Rule.Type, gatheringInfo.Rule.TournamentType, gatheringInfo.Rule.IsReset);
        }

        /// <summary>
        /// パラメーターから作成可能な集会ルールの文字列を返す
        /// </summary>
        public static string GetGatheringTypeString(
            GatheringRule.eType _eType,
            GatheringRule.eTournamentType _eTournamentType = GatheringRule.eTournamentType.NONE,
            bool isReset = false)
        {
            var systemText = Data.SystemText;
            // Only FREE_BATTLE and TOURNAMENT have names. Any other eType logs an error and
            // returns an empty string, which then becomes that RuleTypeInfo's Name.
            switch (_eType)
            {
                case GatheringRule.eType.FREE_BATTLE:
                    return systemText.Get("Gathering_0033");
                case GatheringRule.eType.TOURNAMENT:
                    if(_eTournamentType == GatheringRule.eTournamentType.SINGLE_ELIMINATION)
                    {
                        return systemText.Get("Gathering_0030");
                    }
                    else if(_eTournamentType == GatheringRule.eTournamentType.DOUBLE_ELIMINATION)
                    {
                        // isReset changes the text only for double elimination and is ignored for
                        // every other combination.
                        if (!isReset)
                        {
                            return systemText.Get("Gathering_0035");
                        }
                        else
                        {
                            return systemText.Get("Gathering_0031");
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("未知のトーナメントタイプが追加されています:" + _eTournamentType);
                        return "";
                    }
                default:
                    UnityEngine.Debug.LogError("未知のタイプが追加されています:" + _eType);
                    return "";
            }
        }

        /// <summary>
        /// 集会に参加可能な最大人数を返す
        /// </summary>
        public static int GetMaxMemberNumber(GatheringRule.eType _eType)
        {
            // Tournaments are capped at 64 members and every other type at 128.
            if (_eType == GatheringRule.eType.TOURNAMENT)
            {
                return 64;
            }
            return 128;
        }

        /// <summary>
        /// 集会ルール情報
        /// </summary>
        public class RuleTypeInfo
        {
            public string Name { get; private set; }
            public GatheringRule.eType Type { get; private set; }
            public GatheringRule.eTournamentType TournamentType { get; private set; }
            public int MaxMember { get; private set; }
            public bool IsReset { get; private set; }

            public RuleTypeInfo(GatheringRule.eType _eType, GatheringRule.eTournamentType _eTournamentType = GatheringRule.eTournamentType.NONE, bool _isReset = false)
            {
                Type = _eType;
                TournamentType = _eTournamentType;
                // Name and MaxMember are computed once here and never recalculated.
                Name = GetGatheringTypeString(Type, TournamentType, _isReset);
                MaxMember = GetMaxMemberNumber(Type);
                IsReset = _isReset;
            }
        }

        /// <summary>
        /// 部屋への入室処理
        /// 所属人数が多いギルドの集会では起こりえないが、ルームがない場合は失敗する
        /// </summary>
        public static IEnumerator JoinRoom(RoomConnectController.InitializeParameter param, string battleId)
        {
            // The loading overlay opened here is closed at the end whatever the connection result.
            UIManager.GetInstance().createInSceneCenterLoading(true, false, true, null);

            // The battle type is set before connecting, so it stays RoomBattle even when the
            // connection does not succeed.
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;

            RoomConnectController room = new RoomConnectController(param);

            // The connect coroutine runs on UIManager, and this coroutine waits for it to finish
            // before reading the result.
            yield return UIManager.GetInstance().StartCoroutine(room.StartConnect(battleId));

            // NONE is the only result that moves to the room scene; for any other result the
            // player stays on the current screen.
            if (room.ConnectRoomResultType == RoomConnectController.ResultRoomType.NONE)
            {
                UIManager.GetInstance()._Footer.InviteIconDisp(false);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
            }

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }
    }
}
