using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Runs one battle: the two players, the turn order, the skill processor, the effects and the
/// phases (loading, opening, mulligan, main, result). The battle in progress is the one GetIns
/// returns. The battle ends when a class reaches 0 life, a player draws from an empty deck or
/// retires.
/// </summary>
public abstract partial class BattleManagerBase
{
    public enum BATTLE_RESULT_TYPE
    {
        NONE,
        WIN,
        LOSE,
        DRAW,
        CONSISTENCY,
    }

    public enum FINISH_TYPE
    {
        NORMAL,
        RETIRE,
        DISCONNECT,
    }

    private static BattleManagerBase _instance;

    /// <summary>
    /// Battle controls by mouse clicks (the settings' mouse control) rather than touch drags.
    /// </summary>
    public static bool UseCustomMouse { get { return InputMgr.MouseControl; } }

    /// <summary>
    /// Set while the AI or a preview plays out an action in advance; skills then skip logs.
    /// </summary>
    public static bool IsForecast { get; set; }

    public static BattleManagerBase GetIns()
    {
        return _instance;
    }

    private IPhase _currentPhase;

    public System.Random Random { get; private set; }

    public int RandomSeed { get; private set; }

    public BattlePlayer BattlePlayer { get; protected set; }

    public BattleEnemy BattleEnemy { get; protected set; }

    public SkillProcessor SkillProcessor { get; private set; }

    public VfxMgr VfxMgr { get; protected set; }

    public OperateMgr OperateMgr { get; protected set; }

    public EnemyAI EnemyAI { get; protected set; }

    public IPhaseCreator PhaseCreator { get; protected set; }

    /// <summary>
    /// The AI that plays the player's side when auto play is on (null: the player operates).
    /// </summary>
    public EnemyAI PlayerAI { get; private set; }

    /// <summary>The player's side is played by the auto play AI.</summary>
    public bool IsPlayerAI { get { return PlayerAI != null; } }

    /// <summary>
    /// Set when the opponent's side, which a person plays in this kind of battle, is played by a
    /// machine (an unattended run); the solo battle's own AI opponent does not count: its plays
    /// are shown.
    /// </summary>
    public bool IsEnemyAI { get; set; }

    /// <summary>Set while a machine plays battles through unattended (no one watches the effects).</summary>
    public bool IsBrainsMachine { get; set; }

    /// <summary>
    /// Keep the player's first hand without waiting for a mulligan choice.
    /// </summary>
    public bool AutoDecidePlayerMulligan { get; set; }

    /// <summary>
    /// Lets an AI play the player's side too (auto play), or gives the side back to the player.
    /// </summary>
    public void SetAutoPlay(bool isAutoPlay)
    {
        if (isAutoPlay)
        {
            PlayerAI = new EnemyAI();
            PlayerAI.InitOnGame(BattlePlayer, BattleEnemy);
        }
        else
        {
            PlayerAI = null;
            BattlePlayer.SelectTargetsFunc = null;
        }
    }

    /// <summary>
    /// Whether the player (not the enemy) takes the first turn.
    /// </summary>
    public bool IsFirst { get; private set; }

    /// <summary>
    /// Turns played by both sides together (1 for the first player's first turn).
    /// </summary>
    public int CurrentTurn { get; private set; }

    public bool IsBattleEnd { get; private set; }

    /// <summary>The ended battle's result screen may start (a judged network battle waits for its finish's answer).</summary>
    public virtual bool IsResultReady { get { return true; } }

    public BATTLE_RESULT_TYPE BattleResult { get; private set; }

    public FINISH_TYPE FinishType { get; private set; }

    public int AllPublishedDamageModifierCount { get; set; }

    /// <summary>Whether the battle in progress is a scripted tutorial played as the tutorial (not replayed from the story).</summary>
    public static bool IsTutorial { get { return _instance != null && _instance.IsTutorialBattle && !(Wizard.Data.SelectedStoryInfo != null && Wizard.Data.SelectedStoryInfo.IsTutorialReplay); } }

    protected virtual bool IsTutorialBattle { get { return false; } }

    public virtual bool IsPuzzleMgr { get { return false; } }

    /// <summary>Set while the battle is rebuilt from its record (after a reconnect or a restart).</summary>
    public bool IsRecovery { get; set; }

    /// <summary>Set while the recorded mulligan is replayed, before the rest of the record.</summary>
    public bool IsPreRecovery { get; set; }

    /// <summary>
    /// Set for the battles the AI plays out in its head; real battles are not virtual.
    /// </summary>
    public virtual bool IsVirtualBattle { get { return false; } }

    public event Action<BATTLE_RESULT_TYPE> OnBattleEnd;

    protected BattleManagerBase(int randomSeed)
    {
        RandomSeed = randomSeed;
        Random = new System.Random(randomSeed);
        SkillProcessor = new SkillProcessor();
        VfxMgr = new VfxMgr();
        OperateMgr = new OperateMgr(this);
        // The player's touches (a watched or network battle replaces them with its own).
        TouchControl = new TouchControl(this, _battleCamera, _backGround);
        OperateMgr.SetTouchControl(TouchControl);
        _instance = this;
        // The sides exist with the battle (a replay waits on its player's view from its
        // construction); SetupBattle gives them their classes and decks.
        CreateSides();
    }

    private void CreateSides()
    {
        BattlePlayer = CreateBattlePlayer();
        BattleEnemy = CreateBattleEnemy();
        OnBattlePlayersCreated();
    }

    /// <summary>
    /// Leaves the battle: drops its effects, unloads its field and stops being the battle GetIns returns.
    /// </summary>
    public virtual void DisposeBattleGameObj()
    {
        VfxMgr.Clear();
        if (BackGround != null)
            BackGround.Release();
        if (EnemyAI != null)
            EnemyAI.StopEnemyAI();
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// The card of a list with the given index (null when none has it).
    /// </summary>
    public BattleCardBase GetBattleCardIdx(IEnumerable<BattleCardBase> cards, int index)
    {
        return cards.FirstOrDefault(c => c != null && c.Index == index);
    }

    public BattlePlayerBase GetBattlePlayer(bool isPlayer)
    {
        return isPlayer ? (BattlePlayerBase) BattlePlayer : BattleEnemy;
    }

    public BattlePlayerPair GetBattlePlayerPair(bool isPlayer)
    {
        return isPlayer ? new BattlePlayerPair(BattlePlayer, BattleEnemy) : new BattlePlayerPair(BattleEnemy, BattlePlayer);
    }

    public BattlePlayerReadOnlyInfoPair GetBattlePlayerInfoPair(bool isPlayer)
    {
        return GetBattlePlayerPair(isPlayer).ToReadOnly();
    }

    public BattlePlayerBase TurnPlayer
    {
        get { return BattlePlayer.IsSelfTurn ? (BattlePlayerBase) BattlePlayer : BattleEnemy; }
    }

    /// <summary>
    /// Sets both sides up with their classes and decks. isFirst decides who starts; both
    /// players draw their first hand.
    /// </summary>
    public virtual void SetupBattle(CardBasePrm.ClanType playerClan, IEnumerable<CardBasePrm> playerDeck,
        CardBasePrm.ClanType enemyClan, IEnumerable<CardBasePrm> enemyDeck, bool isFirst)
    {
        IsFirst = isFirst;
        // A battle laid out again (a puzzle's retry) starts from new sides.
        if (BattlePlayer.Class != null)
            CreateSides();
        BattlePlayer.Setup(BattleEnemy, playerClan, playerDeck, isFirst);
        BattleEnemy.Setup(BattlePlayer, enemyClan, enemyDeck, !isFirst);
        BattlePlayer.SetupCards();
        BattleEnemy.SetupCards();
        BattlePlayer.Draw(BattlePlayerBase.FIRST_HAND_COUNT);
        BattleEnemy.Draw(BattlePlayerBase.FIRST_HAND_COUNT);
        if (EnemyAI != null)
            EnemyAI.InitOnGame(BattleEnemy, BattlePlayer);
        CurrentTurn = 0;
        IsBattleEnd = false;
        BattleResult = BATTLE_RESULT_TYPE.NONE;
        OnSetupBattle();
    }

    /// <summary>
    /// Both sides exist (made with the battle, before their decks are built); kinds of battle hook their events here.
    /// </summary>
    protected virtual void OnBattlePlayersCreated()
    {
    }

    /// <summary>
    /// Both sides are ready; kinds of battle start their recorders here.
    /// </summary>
    protected virtual void OnSetupBattle()
    {
    }

    /// <summary>
    /// Gives the enemy side its AI; the AI learns the two sides when the battle is set up.
    /// </summary>
    public virtual void SetupEnemyAI()
    {
        EnemyAI = new EnemyAI();
        if (BattleEnemy != null)
            EnemyAI.InitOnGame(BattleEnemy, BattlePlayer);
    }

    protected virtual BattlePlayer CreateBattlePlayer()
    {
        return new BattlePlayer(this, null);
    }

    protected virtual BattleEnemy CreateBattleEnemy()
    {
        return new BattleEnemy(this, null);
    }

    // =============================
    // Turns
    // =============================

    /// <summary>
    /// Starts the first turn (once: a battle already started is left as it is).
    /// </summary>
    public virtual VfxBase StartBattle()
    {
        if (CurrentTurn > 0)
            return NullVfx.GetInstance();
        var first = IsFirst ? (BattlePlayerBase) BattlePlayer : BattleEnemy;
        StartTurn(first);
        return NullVfx.GetInstance();
    }

    private void StartTurn(BattlePlayerBase player)
    {
        CurrentTurn++;
        player.TurnStart(SkillProcessor);
        SkillProcessor.Run();
        player.CheckDestroyAll(SkillProcessor);
        if (!CheckBattleEnd())
            player.TurnStartEffectEnd();
    }

    /// <summary>
    /// Ends the turn of the player whose turn it is and starts the other's.
    /// </summary>
    public void TurnEnd()
    {
        if (IsBattleEnd)
            return;
        var player = TurnPlayer;
        player.TurnEnd(SkillProcessor);
        SkillProcessor.Run();
        player.CheckDestroyAll(SkillProcessor);
        if (CheckBattleEnd())
            return;
        StartTurn(player.Opponent);
    }

    /// <summary>
    /// Ends the battle when a side has lost. Both losing at once is a draw.
    /// </summary>
    public bool CheckBattleEnd()
    {
        if (IsBattleEnd)
            return true;
        if (BattlePlayer.Class == null || BattleEnemy.Class == null)
            return false;
        if (BattlePlayer.Class.Life <= 0)
            BattlePlayer.SetLose(BattlePlayerBase.LoseReason.Life);
        if (BattleEnemy.Class.Life <= 0)
            BattleEnemy.SetLose(BattlePlayerBase.LoseReason.Life);
        bool playerLost = BattlePlayer.Lose != BattlePlayerBase.LoseReason.None;
        bool enemyLost = BattleEnemy.Lose != BattlePlayerBase.LoseReason.None;
        if (!playerLost && !enemyLost)
            return false;
        var result = playerLost && enemyLost ? BATTLE_RESULT_TYPE.DRAW : playerLost ? BATTLE_RESULT_TYPE.LOSE : BATTLE_RESULT_TYPE.WIN;
        FinishBattle(result, BattlePlayer.Lose == BattlePlayerBase.LoseReason.Retire ? FINISH_TYPE.RETIRE : FINISH_TYPE.NORMAL);
        return true;
    }

    public void Retire()
    {
        BattlePlayer.SetLose(BattlePlayerBase.LoseReason.Retire);
        CheckBattleEnd();
        // The battle menu's hand lock (its retire button closes it without releasing the lock) goes with the battle, so the
        // effects end and the result phase comes.
        VfxMgr.ResetCanNotTouchCardVfx();
    }

    protected virtual void FinishBattle(BATTLE_RESULT_TYPE result, FINISH_TYPE finishType)
    {
        IsBattleEnd = true;
        BattleResult = result;
        FinishType = finishType;
        // The screens that may be open in the battle (its menu, a retire's dialog, a card's or leader's detail) close as it ends.
        BattleUIContainer?.ButtonControl?.HideAllMenu(true);
        TouchControl?.ResetDetail();
        if (OnBattleEnd != null)
            OnBattleEnd(result);
    }

    /// <summary>
    /// The winning side ends the battle at once by a skill.
    /// </summary>
    public VfxBase PlaySpecialWin(BattlePlayerBase winner)
    {
        winner.Opponent.SetLose(BattlePlayerBase.LoseReason.Special);
        OperateMgr.CallOnSpecialResult(winner);
        CheckBattleEnd();
        return NullVfx.GetInstance();
    }

    // =============================
    // Phases
    // =============================

    public IPhase GetCurrentPhase()
    {
        return _currentPhase;
    }

    /// <summary>
    /// Leaves the current phase and enters the next; returns the effects of both.
    /// </summary>
    public virtual VfxBase ChangePhase(IPhase next)
    {
        var vfxs = new List<VfxBase>();
        if (_currentPhase != null)
            vfxs.Add(_currentPhase.Teardown());
        _currentPhase = next;
        if (next != null)
            vfxs.Add(next.Setup());
        return VfxChain.Of(vfxs);
    }

    /// <summary>
    /// Starts the phases from the phase creator's first phase.
    /// </summary>
    public void StartPhases()
    {
        VfxMgr.RegisterSequentialVfx(ChangePhase(PhaseCreator.CreateFirstPhase()));
    }

    /// <summary>
    /// One frame: effects play; when none is playing the current phase runs and may hand over
    /// to the next.
    /// </summary>
    public virtual void Update(float dt)
    {
        if (IsPaused)
            return;
        VfxMgr.Update(dt);
        if (!VfxMgr.IsEnd || _currentPhase == null)
            return;
        var result = _currentPhase.Update(dt);
        if (result == null)
            return;
        VfxMgr.RegisterSequentialVfx(result.Vfx);
        if (result.Value != null && result.Value != _currentPhase)
            VfxMgr.RegisterSequentialVfx(ChangePhase(result.Value));
    }
}
