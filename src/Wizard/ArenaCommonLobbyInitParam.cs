/*
 * Plain settable properties that carry the starting state and button callbacks for a shared arena
 * lobby. Counts default to 0, and the results array and callbacks default to null.
 */
using System;

namespace Wizard
{
    public class ArenaCommonLobbyInitParam
    {
        // クラスID：闘技場設定.CSVを参照、またはマスタデータを参照
        public int ClassId
        {
            get;
            set;
        } = 0;

        // 闘技場の現在の最大対戦回数
        public int BattleMaxNum
        {
            get;
            set;
        } = 0;

        // 闘技場の現在の勝利回数
        public int BattleWinNum
        {
            get;
            set;
        } = 0;

        // 闘技場の結果リスト：左から対戦順で先頭は要素1
        public bool[] BattleResultList
        {
            // Nothing here ties the array's length to BattleMaxNum or to BattleWinNum; callers
            // must keep them consistent.
            get;
            set;
        } = null;

        // 対戦ボタン選択時のコールバック
        public Action BattleButtonClickCallback
        {
            get;
            set;
        } = null;

        // 報酬受け取りボタン選択時のコールバック
        public Action RewardReceiveButtonClickCallback
        {
            get;
            set;
        } = null;

        // メンテの種類
        public NetworkDefine.MAINTENANCE_TYPE? BattleMaintenanceType { get; set; } = null;
    }
}
