/*
 * Request payload sent when a battle ends: class, turn count, evolution counts for both sides,
 * result and retire flags, plus mission and timing data.
 */
using System.Collections.Generic;
using Wizard;

public class BattleFinishParam : BaseParam
{
	public int class_id;
	public int total_turn;
	public int evolve_count;
    public int enemy_evolve_count;
	public int battle_result;
	public int is_retire;
    public Dictionary<string, int> mission = null;
	public string recovery_data;

    /// <summary>
    /// 獲得魔晶数
    /// </summary>
    public int SDTRB;

    /// <summary>
    /// 処理時間
    /// </summary>
    public string[] prosessing_time_data;
}
