/// <summary>
/// Starts a battle once the opponent's loading effect has finished, and tears battle state down
/// afterward. Init gets the battle manager and starts a coroutine. For network battles the
/// coroutine reads who attacks first, then waits on the effect and calls StartOpening. Both
/// BattleEnd overloads do the same cleanup: dispose battle objects, destroy effect containers and
/// battle managers, clear the battle log, the cached effect and running tweens, then unload unused
/// assets and collect garbage. The first defers part of this to scene-change hooks and switches
/// view scene; the second runs it at once.
/// </summary>
public class BattleControl : UnityEngine.MonoBehaviour
{
    private BattleManagerBase m_BtlMgrIns;

    /// <summary>
    /// Stays 0 outside network battles, since only the network branch assigns it, and that value
    /// reaches StartOpening.
    /// </summary>
    private int FirstAttack;

    public void Init()
    {
        this.m_BtlMgrIns = BattleManagerBase.GetIns();
        GameMgr.GetIns().GetInputMgr().SetLayerMask(512);
        Wizard.LocalLog.AccumulateLastTraceLog("StartBattleCoroutine ");
        // LoadOpponentObjects is called here, before the coroutine starts, and the coroutine polls
        // the effect it returns.
        base.StartCoroutine(this.WaitLoadOpponentObjectToBattleStart(this.m_BtlMgrIns.LoadOpponentObjects()));
    }

    private System.Collections.IEnumerator WaitLoadOpponentObjectToBattleStart(Wizard.Battle.View.Vfx.VfxBase vfx)
    {
        if (GameMgr.GetIns().IsNetworkBattle)
        {
            this.FirstAttack = Wizard.ToolboxGame.RealTimeNetworkAgent.GetIsFirstPlayer();
        }
        // Polls once per frame; if the effect never ends, StartOpening is never called.
        while (!vfx.IsEnd)
        {
            yield return null;
        }
        Wizard.LocalLog.AccumulateLastTraceLog("DecideFirstUser End ");
        this.m_BtlMgrIns.StartOpening(this.FirstAttack);
        yield break;
    }

    public void BattleEnd(UIManager.ViewScene MoveTo, System.Action callback = null, System.Action<UIManager.ChangeViewSceneParam> paramCustomize = null, object sceneParam = null)
    {
        Wizard.ToolboxGame.UIManager.gameObject.SetActive(true);
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        // Disposal is deferred to the scene-change hooks, so battle objects live until UIManager
        // invokes them.
        param.OnBeforeChange = delegate
		{
			BattleManagerBase.GetIns().DisposeBattleGameObj();
		};
        param.OnChange = delegate
		{
			GameMgr.GetIns().GetEffectMgr().DestroyBattleEffectContainer();
			GameMgr.GetIns().GetDataMgr().ResetEnemyData();
			GameMgr.GetIns().DestroyBattleManagements();
			GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);
			if (callback != null)
			{
				callback();
			}
		};
        // Hands param to paramCustomize only after the default hooks are assigned, so any hook it
        // sets overrides them.
        Cute.EventExtension.Call(paramCustomize, param);
        // The callback argument is null here because the caller's callback already runs inside
        // OnChange.
        base.StartCoroutine(this.UnloadAllResources(MoveTo, param, null, sceneParam));
    }

    private System.Collections.IEnumerator UnloadAllResources(UIManager.ViewScene MoveTo = UIManager.ViewScene.None, UIManager.ChangeViewSceneParam param = null, System.Action callback = null, object sceneParam = null)
    {
        Wizard.Battle.UI.BattleLogManager.GetInstance().Clear();
        GameMgr.GetIns().GetEffectMgr().ClearLastCacheEffect();
        this.StopAllTweens();
        // Waits for the unload to finish before forcing collection, so assets released above can
        // be reclaimed.
        yield return UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (callback != null)
        {
            callback();
        }
        // With None, only cleanup happens and param's hooks never run.
        if (MoveTo != UIManager.ViewScene.None)
        {
            UIManager.GetInstance().ChangeViewScene(MoveTo, param, sceneParam);
        }
        yield break;
    }

    public System.Collections.IEnumerator BattleEnd(System.Action callback = null)
    {
        this.BattleRelease();
        yield return UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void BattleRelease()
    {
        Wizard.ToolboxGame.UIManager.gameObject.SetActive(true);
        GameMgr.GetIns().GetEffectMgr().DestroyBattleEffectContainer();
        GameMgr.GetIns().GetDataMgr().ResetEnemyData();
        // The null check lets release proceed when no battle manager exists.
        if (BattleManagerBase.GetIns() != null)
        {
            BattleManagerBase.GetIns().DisposeBattleGameObj();
        }
        GameMgr.GetIns().DestroyBattleManagements();
        GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);
        Wizard.Battle.UI.BattleLogManager.GetInstance().Clear();
        GameMgr.GetIns().GetEffectMgr().ClearLastCacheEffect();
        this.StopAllTweens();
    }

    private void StopAllTweens()
    {
        // A set stops each object once even when it has several tweens.
        System.Collections.Generic.HashSet<UnityEngine.GameObject> tweenTargets = new System.Collections.Generic.HashSet<UnityEngine.GameObject>();
        for (int i = 0; i < iTween.tweens.Count; i++)
        {
            if (iTween.tweens[i] != null)
            {
                UnityEngine.GameObject target = (UnityEngine.GameObject)iTween.tweens[i]["target"];
                if (target != null)
                {
                    tweenTargets.Add(target);
                }
            }
        }
        foreach (UnityEngine.GameObject target in tweenTargets)
        {
            if (target != null)
            {
                iTween.Stop(target);
            }
        }
        // Clearing afterward also drops entries whose target was null, which Stop never reached.
        iTween.tweens.Clear();
    }
}
