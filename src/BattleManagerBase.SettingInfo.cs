/// <summary>
/// The special battle setting that the next battle reads (DataMgr.SpecialBattleSettingInfo).
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>
    /// After a start answer has cleared and set the battle setting info: a setting left null is
    /// cleared to the empty one, which the next battle's set-up reads.
    /// </summary>
    public void OnBattleSettingInfoClearIsNullClear()
    {
        DataMgr data = GameMgr.GetIns().GetDataMgr();
        if (data.SpecialBattleSettingInfo == null)
        {
            data.ClearSpecialBattleSettingInfo();
        }
    }
}
