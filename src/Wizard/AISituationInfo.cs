namespace Wizard
{
    /// <summary>
    /// What the AI knows of the situation it judges in, handed along with an emote request
    /// (EnemyAI.GetEmote) and to the AI's tags. The AIs in the build take it only as an optional
    /// argument and read nothing from it; the members its tags use (RegisterOwnDrewCardList) come
    /// with the AI's virtual cards (AIVirtualCard), which are not in the build yet.
    /// </summary>
    public class AISituationInfo
    {
    }
}
