/// <summary>
/// サーバーから来るデータとBattleAIManagerのすり合わせを行う
/// </summary>
public class AIBattleInfoReceivedData
{
    /// <summary>
    /// サーバーから来たデータを除くEffectAttachedInfoデータ
    /// </summary>
    public AttachedSkillInfoReceiveDataCollection AttachedInfoReceiveCollection { get; private set; }

    /// <summary>
    /// Creates the collection up front, and the setter is private, so ClearAll always empties this
    /// same instance instead of replacing it.
    /// </summary>
    public AIBattleInfoReceivedData()
    {
        AttachedInfoReceiveCollection = new AttachedSkillInfoReceiveDataCollection();
    }

    /// <summary>
    /// 全ての情報を消去する
    /// </summary>
    public void ClearAll()
    {
        AttachedInfoReceiveCollection.Clear();
    }
}
