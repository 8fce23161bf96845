using System;

namespace Wizard
{
    /// <summary>
    /// 削除を実行するタイプや条件の情報
    /// </summary>
    public interface IAITurnEndArgument
    {
        /// <summary>
        /// 自身のターン終了時タグで削除の実行ができるか
        /// </summary>
        bool IsAllyTurn { get; }

        /// <summary>
        /// 脅威値計算
        /// </summary>
        float CalculateThreaten(AIVirtualCard tagOwner, ref Tuple<int, int>[] allInplayStatusList);
    }
}
