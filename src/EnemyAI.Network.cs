using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The parts of the AI a battle over the network needs: its operations go through a queue (so a
/// timed-out turn can flush what is stacked), a thinking timer that falls back to the weak logic
/// when the AI has stalled, and the connection state the turn control watches.
/// </summary>
public partial class EnemyAI
{
    /// <summary>Seconds without the weak logic running after which ChangeWeakLogic takes over.</summary>
    protected const int WEAK_LOGIC_FALLBACK_SEC = 7;

    protected bool _isStackAction;
    protected bool _isConnectNetwork;

    protected float _elapsedThinkingTime;
    protected float _currentThinkingIntervalTime;
    protected bool _isRunTurnEndLimitTimer;
    protected float _turnStartVfxFinishTime;
    protected float _elapsedTurnTimeAfterTurnStartVfx;
    protected bool _enabledThinkingCounter;
    protected int _timeOverLogicSec;

    /// <summary>The running thinking timer (WeakLogicTimerCoroutine on BattleCoroutine), or null.</summary>
    protected IEnumerator weakLogicCoroutine;

    private readonly Queue<Action> _aiOperationQueue = new Queue<Action>();

    /// <summary>Set by the AI of a rank match played against the network flow.</summary>
    public bool IsRankMatchAI { get; protected set; }

    /// <summary>True while the weak logic is choosing and doing the AI's actions.</summary>
    public bool IsRunWeakLogic { get; protected set; }

    /// <summary>Stops the AI's thinking; its turn loop ends at the next action.</summary>
    public bool IsStopThinkingLogic
    {
        get { return _isStopped; }
        protected set { _isStopped = value; }
    }

    /// <summary>While positive, the AI waits between two thoughts.</summary>
    public bool IsThinkingInterval { get { return _currentThinkingIntervalTime > 0f; } }

    /// <summary>Operations the AI decided on and has not yet done.</summary>
    protected Queue<Action> AIOperationQueue { get { return _aiOperationQueue; } }

    protected BattleManagerBase battleMgr { get { return _self != null ? _self.BattleMgr : BattleManagerBase.GetIns(); } }

    protected bool IsBattleEnd { get { return battleMgr == null || battleMgr.IsBattleEnd; } }

    /// <summary>
    /// The emote the AI shows at a point of the battle; this AI has no emote table, so it shows
    /// nothing and holds nothing up.
    /// </summary>
    public virtual VfxBase GetEmote(AIEmoteCmdType cmdType, AISituationInfo situation = null, ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL, int emoteInput = -1)
    {
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// Takes the enemy's class, logic level and deck that DataMgr buffered when the AI battle was
    /// chosen.
    /// </summary>
    public void LoadBufferedBattleState()
    {
        var dataMgr = GameMgr.GetIns().GetDataMgr();
        SetUpBattleState(dataMgr.GetEnemyClassId(), (AI_LOGIC_LV)dataMgr.m_EnemyAILogicLevel, dataMgr.m_EnemyAIDeckId.ToString(),
            dataMgr.m_EnemyAIStyleId.ToString(), dataMgr.m_EnemyAIEmoteId.ToString(), dataMgr.m_EnemyAIId);
        _isConnectNetwork = true;
    }

    public virtual void RegistActionOperationQueue(Action action)
    {
        if (action != null)
            _aiOperationQueue.Enqueue(action);
    }

    /// <summary>Does every stacked operation, oldest first.</summary>
    public virtual void ExecuteActionOperationQueue()
    {
        while (_aiOperationQueue.Count > 0)
            _aiOperationQueue.Dequeue()();
    }

    /// <summary>
    /// The AI stalled: it drops to the weak logic and, if its turn is still on, acts again.
    /// </summary>
    protected void ChangeWeakLogic()
    {
        LogicLv = AI_LOGIC_LV.WEAK;
        _enabledThinkingCounter = true;
        if (_self != null && _self.IsSelfTurn && !IsAIExecution && !IsBattleEnd)
            ExecuteEnemyAI(true);
    }

    protected void StartWeakLogicTimer()
    {
        if (!IsRankMatchAI || weakLogicCoroutine != null)
            return;
        _enabledThinkingCounter = true;
        weakLogicCoroutine = WeakLogicTimerCoroutine();
        BattleCoroutine.GetInstance().StartCoroutine(weakLogicCoroutine);
    }

    protected void StopWeakLogicTimer()
    {
        if (weakLogicCoroutine == null)
            return;
        BattleCoroutine.GetInstance().StopCoroutine(weakLogicCoroutine);
        weakLogicCoroutine = null;
    }

    /// <summary>
    /// Counts the AI's thinking time while the battle's effects are idle, and falls back to the
    /// weak logic when nothing ran for longer than WEAK_LOGIC_FALLBACK_SEC.
    /// </summary>
    protected virtual IEnumerator WeakLogicTimerCoroutine()
    {
        _elapsedThinkingTime = 0f;
        _currentThinkingIntervalTime = 0f;
        float idle = 0f;
        while (!IsBattleEnd)
        {
            yield return null;
            float delta = Time.deltaTime;
            if (battleMgr.VfxMgr.IsEnd)
            {
                if (_enabledThinkingCounter)
                    _elapsedThinkingTime += delta;
                if (IsThinkingInterval)
                    _currentThinkingIntervalTime -= delta;
            }
            idle = IsRunWeakLogic ? 0f : idle + delta;
            _timeOverLogicSec = (int)idle;
            if (_timeOverLogicSec > WEAK_LOGIC_FALLBACK_SEC && AIOperationQueue.Count <= 0)
            {
                ChangeWeakLogic();
                idle = 0f;
            }
        }
    }

    /// <summary>Called just before the AI ends its turn.</summary>
    protected virtual void OnBeforeTurnEnd()
    {
        StopWeakLogicTimer();
    }

    /// <summary>Called when an attack the AI ordered is done.</summary>
    protected virtual void OnFinishOprAttack()
    {
        CheckIsStackAction();
    }

    /// <summary>Called when the AI has chosen the targets of a skill.</summary>
    protected virtual void OnFinishOprTargetSelect()
    {
        CheckIsStackAction();
    }

    protected virtual void CheckIsStackAction()
    {
        _isStackAction = _aiOperationQueue.Count > 0;
    }

    /// <summary>
    /// Waits between thoughts: the counter stops while the interval runs down.
    /// </summary>
    protected virtual void SetupThinkingInterval()
    {
        _enabledThinkingCounter = false;
        _currentThinkingIntervalTime = Mathf.Max(0f, 1f - _elapsedThinkingTime);
    }
}
