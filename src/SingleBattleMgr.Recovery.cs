/// <summary>
/// The end of a solo battle's recovery: a class left at 0 life by the replayed record gets its
/// life-zero skills run and the battle is judged.
/// </summary>
public partial class SingleBattleMgr
{
    public void LifeZeroActivateLeonSkillIfNeeded()
    {
        if (BattlePlayer.Class == null || BattleEnemy.Class == null)
            return;
        if (BattlePlayer.Class.Life > 0 && BattleEnemy.Class.Life > 0)
            return;
        SkillProcessor.Run();
        CheckBattleEnd();
    }
}
