using System;
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// Runs the mulligan of both sides: the first draw, the player's submit, each side's swap and
    /// the end of the mulligan (after which the battle starts).
    /// </summary>
    public abstract class MulliganMgrBase
    {
        protected OpponentMulliganCtrl _opponentMulliganControl;

        public PlayerMulliganCtrl PlayerMlgCtrl { get; protected set; }

        public OpponentMulliganCtrl OpponentMlgCtrl { get { return _opponentMulliganControl; } }

        /// <summary>The player's cards chosen to go back.</summary>
        public List<BattleCardBase> AbandonList { get { return PlayerMlgCtrl.AbandonList; } }

        public bool IsSubmitted { get; private set; }

        public bool IsComplete { get; private set; }

        /// <summary>Raised when the player submits, with the cards chosen to go back.</summary>
        public event Action<List<BattleCardBase>> OnSubmit;

        public abstract VfxBase InitMulligan(MulliganInfoControl mulliganInfo, IPlayerView view);

        public MulliganInfoControl GetMulliganInfo()
        {
            return PlayerMlgCtrl != null ? PlayerMlgCtrl.GetMulliganInfo() : null;
        }

        /// <summary>Both sides draw their first hand; the player's timer starts.</summary>
        public VfxBase MulliganStartDraw(bool isPlayerFirst, SkillProcessor skillProcessor)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(PlayerMlgCtrl.StartMulliganVfx(skillProcessor));
            if (_opponentMulliganControl != null)
                parent.Register(_opponentMulliganControl.StartMulliganVfx(skillProcessor));
            parent.Register(InstantVfx.Create(StartTimeout));
            return parent;
        }

        /// <summary>The player's choice is final: the timer stops and OnSubmit is raised once.</summary>
        public virtual VfxBase Submit(BattleManagerBase btlMgrIns)
        {
            if (IsSubmitted)
                return NullVfx.GetInstance();
            IsSubmitted = true;
            StopTimeout();
            if (OnSubmit != null)
                OnSubmit(new List<BattleCardBase>(AbandonList));
            return NullVfx.GetInstance();
        }

        public virtual VfxBase PlayerChangeCardVfx(BattleManagerBase btlMgrIns)
        {
            List<BattleCardBase> cards = null;
            List<int> indexes = null;
            PlayerMlgCtrl.GetAbandonCardList(btlMgrIns, ref cards, ref indexes);
            return PlayerMlgCtrl.SubmitMulliganVfx(cards);
        }

        public virtual VfxBase EnemyChangeCardVfx(BattleManagerBase btlMgrIns)
        {
            List<BattleCardBase> cards = null;
            List<int> indexes = null;
            _opponentMulliganControl.GetAbandonCardList(btlMgrIns, ref cards, ref indexes);
            return _opponentMulliganControl.SubmitMulliganVfx(cards);
        }

        /// <summary>Both sides are done: the mulligan screen closes (its keep zones go once the cards have gone to the hands).</summary>
        public virtual VfxBase CompleteMulligan(BattleManagerBase battleMgr)
        {
            IsComplete = true;
            StopTimeout();
            var info = GetMulliganInfo();
            if (info == null)
                return NullVfx.GetInstance();
            return SequentialVfxPlayer.Create(new MulliganEndVfx(info, battleMgr.BattlePlayer, battleMgr.BattleEnemy), InstantVfx.Create(() => info.gameObject.SetActive(false)));
        }

        /// <summary>
        /// Recovery: the mulligan goes on from where it was. Not submitted yet: the screen and the
        /// timer come back; submitted: the player waits for the other side.
        /// </summary>
        public VfxBase RecoverMulligan(bool isSubmitted, BattleManagerBase battleMgr)
        {
            var info = GetMulliganInfo();
            return InstantVfx.Create(() =>
            {
                if (info == null)
                    return;
                info.Show(MulliganInfoControl.ViewType.Player);
                info.ShowMulliganUI();
                if (isSubmitted || IsSubmitted)
                {
                    info.SetPlayerReady();
                }
                else
                {
                    info.ShowTimerUI();
                    StartTimeout();
                }
            });
        }

        protected virtual void StartTimeout()
        {
            var info = GetMulliganInfo();
            if (info != null)
                info.StartTimer();
        }

        protected virtual void StopTimeout()
        {
            var info = GetMulliganInfo();
            if (info != null)
                info.StopTimer();
        }
    }

    /// <summary>
    /// The mulligan of a battle on this device: on submit the AI picks the enemy's cards, both
    /// sides swap and the mulligan ends.
    /// </summary>
    public class SingleMulliganMgr : MulliganMgrBase
    {
        public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, IPlayerView view)
        {
            var battleMgr = BattleManagerBase.GetIns();
            PlayerMlgCtrl = new PlayerMulliganCtrl(battleMgr.BattlePlayer, mulliganInfo, view);
            _opponentMulliganControl = new OpponentMulliganCtrl(battleMgr.BattleEnemy, mulliganInfo, false);
            return NullVfx.GetInstance();
        }

        public override VfxBase Submit(BattleManagerBase btlMgrIns)
        {
            if (IsSubmitted)
                return NullVfx.GetInstance();
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(base.Submit(btlMgrIns));

            var enemySwap = new List<BattleCardBase>();
            if (btlMgrIns.EnemyAI != null)
                btlMgrIns.EnemyAI.Mulligan(enemySwap, btlMgrIns.BattleEnemy, btlMgrIns.BattlePlayer);
            foreach (var card in enemySwap)
                _opponentMulliganControl.RegisterAbandonCard(card);

            parent.Register(PlayerChangeCardVfx(btlMgrIns));
            parent.Register(EnemyChangeCardVfx(btlMgrIns));
            parent.Register(CompleteMulligan(btlMgrIns));
            return parent;
        }

        /// <summary>The mulligan over, the battle starts (its first turn), as a watched battle's does.</summary>
        public override VfxBase CompleteMulligan(BattleManagerBase battleMgr)
        {
            // A battle being rebuilt plays none of the mulligan's effects: its screen goes at once.
            if (battleMgr.IsPreRecovery && GetMulliganInfo() != null)
                GetMulliganInfo().gameObject.SetActive(false);
            return SequentialVfxPlayer.Create(base.CompleteMulligan(battleMgr), battleMgr.StartBattle());
        }
    }

    /// <summary>
    /// The mulligan of a network battle: the submit goes to the server (OnSubmit), and each side's
    /// swap and the end come back from it.
    /// </summary>
    public class NetworkMulliganMgr : MulliganMgrBase
    {
        public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, IPlayerView view)
        {
            var battleMgr = BattleManagerBase.GetIns();
            PlayerMlgCtrl = new NetworkPlayerMulliganCtrl(battleMgr.BattlePlayer, mulliganInfo, view);
            _opponentMulliganControl = new NetworkOpponentMulliganCtrl(battleMgr.BattleEnemy, mulliganInfo, true);
            return NullVfx.GetInstance();
        }
    }
}
