/*
 * Parses a room battle history response into own and opponent result maps and sets the shared
 * room-battle deck flag.
 */
using LitJson;
using System.Collections.Generic;
using Wizard;

/// <summary>
/// プレイヤーの履歴
/// </summary>
public class RoomBattleGetHistoryTaskBase : BaseTask
{
    /// <summary>
    /// 自分の対戦履歴のマップ
    /// </summary>
    public Dictionary<int, List<InitializeRoomBattle.Result>> OwnResultMap { get; private set; } = null;

    /// <summary>
    /// 相手の対戦履歴のマップ
    /// </summary>
    public Dictionary<int, List<InitializeRoomBattle.Result>> OppoResultMap { get; private set; } = null;

    protected override int Parse()
    {
        int retCode = base.Parse();

        JsonData data = ResponseData["data"];

        // dataがオブジェクトでない場合はそのまま返す
        if (!data.IsObject)
        {
            return retCode;
        }

        OwnResultMap = OpenRoomInitilizeRoomBattle.GetResultMap(data, "my_battle_result");
        OppoResultMap = OpenRoomInitilizeRoomBattle.GetResultMap(data, "opponent_battle_result");

        // キーが存在しない場合、または値が1でない場合にtrueとなる
        bool isUsedDeck = !data.Keys.Contains("owner_available_deck") || data["owner_available_deck"].ToInt() != 1;
        Wizard.Data.InitializeRoomBattle.IsUsedDeck = isUsedDeck;

        return retCode;
    }
}
