using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The mulligan screen as a phase: Setup opens the screen and deals the first hands; the
    /// player's touches go through the operate control; once the mulligan manager has completed,
    /// the main phase follows.
    /// </summary>
    public abstract class MulliganPhaseBase : IPhase
    {
        public const string MULLIGAN_INFO_PREFAB = "Prefab/UI/MulliganInfo";

        protected readonly BattleManagerBase _battleMgr;
        protected MulliganMgrBase _mulliganMgr;
        protected MulliganOperateControl _mulliganOperateControl;
        private bool _isDealt;

        protected MulliganPhaseBase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public MulliganMgrBase MulliganMgr { get { return _mulliganMgr; } }

        public MulliganOperateControl OperateControl { get { return _mulliganOperateControl; } }

        protected void Initialize(MulliganMgrBase mulliganMgr)
        {
            _mulliganMgr = mulliganMgr;
        }

        protected abstract MulliganOperateControl CreateMulliganOperateControl();

        protected virtual void ShowMulliganInfo()
        {
            _mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Player);
            MulliganPhase.ShowDecideButton(_battleMgr);
        }

        public virtual VfxBase Setup()
        {
            var infoObject = GameMgr.GetIns().GetGameObjMgr().AddUIContainerChildPrefab(MULLIGAN_INFO_PREFAB);
            var info = infoObject != null ? infoObject.GetComponent<MulliganInfoControl>() : null;
            if (info == null && infoObject != null)
                info = infoObject.AddComponent<MulliganInfoControl>();
            var vfx = SequentialVfxPlayer.Create();
            vfx.Register(_mulliganMgr.InitMulligan(info, _battleMgr.BattlePlayer.PlayerBattleView));
            _mulliganOperateControl = CreateMulliganOperateControl();
            if (info != null)
                ShowMulliganInfo();
            if (IsDealOnSetup())
                vfx.Register(Deal());
            return vfx;
        }

        /// <summary>
        /// A replay is dealt when its record says so (StartDeal); the node deals nothing, so every
        /// other battle, a watched one too, deals its first hands from the shared seed on setup.
        /// </summary>
        protected virtual bool IsDealOnSetup()
        {
            return !(this is NewReplayMulliganPhase);
        }

        /// <summary>Deals the first hands once.</summary>
        protected VfxBase Deal()
        {
            if (_isDealt)
                return NullVfx.GetInstance();
            _isDealt = true;
            return _mulliganMgr.MulliganStartDraw(_battleMgr.IsFirst, _battleMgr.SkillProcessor);
        }

        /// <summary>The server's deal: both sides' first hands by card index; the cards are moved to the hands (a hand card not named goes back to the deck), the decks' counts follow.</summary>
        protected void StartDeal(List<int> playerCardIndexes, List<int> opponentCardIndexes)
        {
            TakeToHand(_battleMgr.BattlePlayer, playerCardIndexes);
            TakeToHand(_battleMgr.BattleEnemy, opponentCardIndexes);
            _battleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(Deal(), new DeckChangeVfx(_battleMgr.BattlePlayer), new DeckChangeVfx(_battleMgr.BattleEnemy)));
        }

        private static void TakeToHand(BattlePlayerBase player, List<int> cardIndexes)
        {
            if (cardIndexes == null || cardIndexes.Count == 0)
                return;
            player.HandCardList.Where(c => !cardIndexes.Contains(c.Index)).ToList().ForEach(c => { player.HandCardList.Remove(c); c.Place = BattleCardBase.CardPlace.Deck; player.DeckCardList.Add(c); });
            foreach (int cardIndex in cardIndexes)
            {
                var card = player.DeckCardList.Find(c => c.Index == cardIndex);
                if (card == null)
                    continue;
                player.DeckCardList.Remove(card);
                player.MoveToHand(card);
                // The dealt card shows its attack and life, as the battle's first hand does (the screen was made before the deal;
                // a watch, and a replay that runs as one, shows the opponent's hand open: OpponentDrawCardVfx); the player's its
                // cost too (SetupBattleViews).
                if (player.IsPlayer)
                    card.BattleCardView.UpdateCost(card.BattleCardView.GetUseCostList(card.Cost), true, false);
                card.BattleCardView.UpdateOffence(card.Atk);
                card.BattleCardView.UpdateLife(card.Life);
            }
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            // A retire during the mulligan ends the battle at once: no turn starts.
            if (_battleMgr.IsBattleEnd)
                return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateResultPhase());
            var info = _mulliganMgr.GetMulliganInfo();
            if (info != null)
                info.UpdateTimer(dt);
            if (!_mulliganMgr.IsSubmitted && _isDealt && _battleMgr.AutoDecidePlayerMulligan)
                _battleMgr.VfxMgr.RegisterSequentialVfx(_mulliganMgr.Submit(_battleMgr));
            if (!_mulliganMgr.IsComplete)
                return null;
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMainPhase());
        }

        public virtual VfxBase Teardown()
        {
            var info = _mulliganMgr.GetMulliganInfo();
            if (info != null)
            {
                info.StopTimer();
                // A battle ended in the mulligan: its screen goes, the keep zones with it (a decided one's goes at the end of its end effect).
                if (!_mulliganMgr.IsComplete)
                    info.gameObject.SetActive(false);
            }
            MulliganPhase.HideDecideButton(_battleMgr);
            return NullVfx.GetInstance();
        }

        public virtual void Pause()
        {
            var info = _mulliganMgr.GetMulliganInfo();
            if (info != null)
                info.StopTimer();
        }
    }

    /// <summary>
    /// The mulligan of a network battle: the player's submit goes to the server; the swaps and the
    /// end of the mulligan come back through OperateReceive.
    /// </summary>
    public class NetworkMulliganPhase : MulliganPhaseBase
    {
        protected readonly NetworkBattleManagerBase _networkBattleMgr;
        protected readonly NetworkBattleSender _networkBattleSender;
        private readonly NetworkMulliganMgr _networkMulliganMgr;
        private bool _isEventSet;
        private bool _isSubmitEventSet;

        public NetworkMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr)
        {
            _networkBattleMgr = networkBattleMgr;
            _networkBattleSender = networkBattleSender;
            _networkMulliganMgr = new NetworkMulliganMgr();
            Initialize(_networkMulliganMgr);
            networkBattleMgr.MulliganMgr = _networkMulliganMgr;
        }

        protected override MulliganOperateControl CreateMulliganOperateControl()
        {
            return new MulliganOperateControl(_mulliganMgr.PlayerMlgCtrl);
        }

        public override VfxBase Setup()
        {
            var vfx = base.Setup();
            MulliganEventSetting();
            // Recovery before the submit reports the end of recovery instead and arms the submit later.
            if (!(this is RecoveryNetworkBeforeSubmitMulliganPhase))
                SetUpSubmitEvent();
            // The timer's end decides the player's mulligan as the decide button does.
            if (_mulliganMgr.GetMulliganInfo() != null)
                _mulliganMgr.GetMulliganInfo().OnTimeUp += _networkBattleMgr.MulliganSubmit;
            return vfx;
        }

        /// <summary>Listens to the server's mulligan messages (once).</summary>
        public void MulliganEventSetting()
        {
            if (_isEventSet || _networkBattleMgr.OperateReceive == null)
                return;
            _isEventSet = true;
            _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += ReceivePlayerMulligan;
            _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += ReceiveOpponentMulligan;
            _networkBattleMgr.OperateReceive.OnEndMulligan += EndMulligan;
        }

        /// <summary>The player's submit is sent to the server (once).</summary>
        protected void SetUpSubmitEvent()
        {
            if (_isSubmitEventSet)
                return;
            _isSubmitEventSet = true;
            _mulliganMgr.OnSubmit += SendSubmit;
        }

        /// <summary>
        /// The node deals nothing: the player's swap is made at once, and the hand after it goes
        /// with the submit, for the other side to take as this side's mulligan.
        /// </summary>
        private void SendSubmit(List<BattleCardBase> abandonCards)
        {
            _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateReceive.ReceiveMulligan(true, null));
            _networkBattleSender.SendMulligan(abandonCards.ConvertAll(c => c.Index), new List<BattleCardBase>(_mulliganMgr.PlayerMlgCtrl.FirstDrawList).ConvertAll(c => c.Index));
        }

        private VfxBase ReceivePlayerMulligan(List<int> mulliganAfterCardIndexes)
        {
            _mulliganMgr.PlayerMlgCtrl.SetMulliganAfterCardIndexList(mulliganAfterCardIndexes);
            return _mulliganMgr.PlayerChangeCardVfx(_networkBattleMgr);
        }

        private VfxBase ReceiveOpponentMulligan(List<int> mulliganAfterCardIndexes)
        {
            var opponent = _mulliganMgr.OpponentMlgCtrl;
            opponent.SetMulliganAfterCardIndexList(mulliganAfterCardIndexes);
            // The cards of the first hand not named any more are the ones the opponent sent back.
            foreach (var card in opponent.FirstDrawList)
            {
                if (!mulliganAfterCardIndexes.Contains(card.Index))
                    opponent.RegisterAbandonCard(card);
            }
            return _mulliganMgr.EnemyChangeCardVfx(_networkBattleMgr);
        }

        private VfxBase EndMulligan()
        {
            var vfx = SequentialVfxPlayer.Create();
            vfx.Register(_mulliganMgr.CompleteMulligan(_networkBattleMgr));
            vfx.Register(_networkBattleMgr.StartBattle());
            return vfx;
        }

        public override VfxBase Teardown()
        {
            var vfx = base.Teardown();
            if (_isEventSet && _networkBattleMgr.OperateReceive != null)
            {
                _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= ReceivePlayerMulligan;
                _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= ReceiveOpponentMulligan;
                _networkBattleMgr.OperateReceive.OnEndMulligan -= EndMulligan;
                _isEventSet = false;
            }
            if (_isSubmitEventSet)
            {
                _mulliganMgr.OnSubmit -= SendSubmit;
                _isSubmitEventSet = false;
            }
            return vfx;
        }
    }
}
