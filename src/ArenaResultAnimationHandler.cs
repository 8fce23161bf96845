/// <summary>
/// ArenaResultAnimationHandler
/// バトル勝利アニメーションパネルを管理するクラス
/// </summary>

using UnityEngine;

/// <summary>
/// バトル勝利アニメーションパネルを管理するクラス
/// </summary>
public class ArenaResultAnimationHandler : IResultAnimationHandler
{
    /// <summary>
    /// バトル勝利アニメーションエージェントオブジェクト
    /// </summary>
    private readonly GameObject m_resultAnimationAgentObj;
    
    /// <summary>
    /// バトル勝利アニメーションエージェント
    /// </summary>
    private readonly ArenaResultAnimationAgent m_resultAnimationAgentIns;

    /// <summary>
    /// 共通インターフェイス
    /// </summary>
    public ResultAnimationAgent m_resultAnimationAgent { get { return m_resultAnimationAgentIns;} }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleCamera"></param>
    public ArenaResultAnimationHandler( BattleCamera battleCamera )
    {
        // エージェントの生成と参照の取得
        m_resultAnimationAgentObj = new GameObject();
        // The empty GameObject is kept in a field so Destroy can remove the whole object, not only
        // the component.
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<ArenaResultAnimationAgent>();
        // GetComponent resolves to the component just added, which receives the battle camera
        // straight away.
        m_resultAnimationAgentIns.GetComponent<ArenaResultAnimationAgent>().SetBattleCamera( battleCamera );
    }

    public void Destroy()
    {
        // Destroying the object also removes the agent component; Unity performs the destruction
        // at the end of the frame.
        Object.Destroy( m_resultAnimationAgentObj );
    }
}
