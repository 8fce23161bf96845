/*
 * Builds the visual effect objects for one card's battle events. Each virtual Create method wraps
 * this card's view, the player-side flag and the resource manager into a concrete vfx, and
 * subclasses can override any of them. Several defaults return the shared null vfx, so those
 * events have no visual unless a subclass supplies one. Buff and debuff start and stop effects all
 * go through one helper that can append a short refresh wait.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class CardVfxCreatorBase : ICardVfxCreator
    {
        /// <summary>
        /// Chooses between the player and opponent draw reveal, and is passed on to AttackVfx.
        /// </summary>
        protected readonly bool _isPlayer;
        protected readonly BattleCardBase _card;
        /// <summary>
        /// Most effects act on this view; geton, fusion and attack also take other card views as
        /// arguments.
        /// </summary>
        protected readonly IBattleCardView _battleCardView;
        protected readonly IBattleResourceMgr _resourceMgr;

        /// <summary>
        /// Seconds appended after buff and debuff effects when useWait is true.
        /// </summary>
        private const float REFRESH_CARD_PARAMETER_WAIT_TIME = 0.2f;

        public CardVfxCreatorBase(bool isPlayer, BattleCardBase card, IBattleCardView battleCardView, IBattleResourceMgr resourceMgr)
        {
            _isPlayer = isPlayer;
            _card = card;
            _battleCardView = battleCardView;
            _resourceMgr = resourceMgr;
        }

        /// <summary>
        /// Picks the player or opponent reveal using the side flag; pos and the rarity flag are
        /// forwarded unchanged.
        /// </summary>
        public virtual VfxBase CreateDraw(Vector3 pos, bool isCardRare)
        {
            if (_isPlayer)
            {
                return new PlayerOpenCardVfx(_battleCardView, pos, isCardRare);
            }
            return new OpponentOpenCardVfx(_battleCardView, pos, isCardRare);
        }

        public virtual VfxBase CreatePick()
        {
            return new StartSummonCardVfx(_battleCardView, _resourceMgr, _card);
        }

        /// <summary>
        /// The default produces no visual for destroying a card in play; a subclass must override
        /// it to show one.
        /// </summary>
        public virtual VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Hand destruction, unlike destruction in play, has a concrete default effect.
        /// </summary>
        public virtual VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new DestroyHandCardVfx(_battleCardView, deathTypes, battlePlayerBase, _resourceMgr);
        }

        public virtual VfxBase CreateBanish(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new BanishVfx(_battleCardView, deathTypes, battlePlayerBase, _resourceMgr);
        }

        /// <summary>
        /// Returns a VfxWithLoading rather than a VfxBase, so callers get the loading-aware type
        /// back for hand banishes.
        /// </summary>
        public virtual VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new BanishHandVfx(_battleCardView, deathTypes, battlePlayerBase, _resourceMgr);
        }

        /// <summary>
        /// The geton effect is built on the vehicle's view, and two icon changes are added to its
        /// main phase in order: the "geton_after" icon is added, then the "geton" icon is removed.
        /// </summary>
        public virtual VfxBase CreateGeton(Transform vehicleCardTrans, IBattleCardView vehicleCardView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            GetonVfx getonVFX = new GetonVfx(vehicleCardView, vehicleCardTrans,
                                             _battleCardView, deathTypes, battlePlayerBase, _resourceMgr);
            getonVFX.RegisterToMainVfx(vehicleCardView.AddBattleCardIcon("geton_after", "battle_notice_status_10"));
            getonVFX.RegisterToMainVfx(vehicleCardView.DeleteBattleCardIcon("geton"));
            return getonVFX;
        }

        /// <summary>
        /// The fusion target's view and the metamorphose flag are passed straight through.
        /// </summary>
        public virtual VfxWithLoading CreateFusionHand(BattlePlayerBase battlePlayerBase, IBattleCardView fusionCardView, bool isFusionMetamorphose)
        {
            return new FusionHandVfx(_battleCardView, fusionCardView, battlePlayerBase, _resourceMgr, isFusionMetamorphose);
        }

        /// <summary>
        /// skipWait defaults to false, so callers that omit it get ParameterChangeVfx's normal
        /// wait.
        /// </summary>
        public virtual VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve, bool skipWait = false)
        {
            return new ParameterChangeVfx(_battleCardView, parameterChangeInfo, isDead, isEvolve, skipWait);
        }

        /// <summary>
        /// The start and stop methods for buffs and debuffs differ only in the vfx class they wrap;
        /// all share the optional refresh wait.
        /// </summary>
        public virtual VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartBuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StopBuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartDebuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StopDebuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        /// <summary>
        /// Hand buffs and hand debuffs use one vfx class, and isDebuff selects the debuff variant.
        /// </summary>
        public virtual VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true, bool isDebuff = false)
        {
            return CreateChangeBuffStatusVfx(new StartBuffInHandVfx(_battleCardView, parameterChangeInfo, isDebuff), useWait);
        }

        /// <summary>
        /// The effect is always wrapped in a sequential player. With useWait true the sequence is
        /// the effect and then a 0.2 s wait, so the whole takes the effect's length plus 0.2 s.
        /// With false it holds the effect alone.
        /// </summary>
        private VfxBase CreateChangeBuffStatusVfx(VfxBase originalVfx, bool useWait)
        {
            var playerVfx = SequentialVfxPlayer.Create(originalVfx);
            if (useWait)
            {
                playerVfx.Register(WaitVfx.Create(REFRESH_CARD_PARAMETER_WAIT_TIME));
            }
            return playerVfx;
        }

        public virtual VfxBase CreateGuardStart()
        {
            return new GuardStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateGuardStop()
        {
            return new GuardStopVfx(_battleCardView);
        }

        /// <summary>
        /// Killer and drain are shown as status icons rather than dedicated vfx classes. The stop
        /// methods delete by the same key ("killer", "drain") that the start methods added.
        /// </summary>
        public virtual VfxBase CreateKillerStart()
        {
            return _battleCardView.AddBattleCardIcon("killer", "battle_notice_status_01");
        }

        public virtual VfxBase CreateKillerStop()
        {
            return this._battleCardView.DeleteBattleCardIcon("killer");
        }

        public virtual VfxBase CreateProtectionStart(ProtectionColorType type)
        {
            return new ProtectionStartVfx(_battleCardView, type);
        }

        public virtual VfxBase CreateProtectionStop()
        {
            return new ProtectionStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateNotBeAttackedStart()
        {
            return new NotBeAttackedStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateNotBeAttackedStop()
        {
            return new NotBeAttackedStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateUntouchableStart()
        {
            return new UntouchableStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateUntouchableStop()
        {
            return new UntouchableStopVfx(_battleCardView);
        }

        /// <summary>
        /// Both flags are forwarded so QuickVfx can reflect whether the card can still attack and
        /// whether class targets are excluded.
        /// </summary>
        public virtual VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
        {
            return new QuickVfx(_battleCardView, hasAttacksRemaining, isCardUnableToAttackClass);
        }

        public virtual VfxBase CreateSneakStart()
        {
            return new SneakStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateSneakStop()
        {
            return new SneakStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateForceCantAttackStart()
        {
            return new ForceCantAttackPlay(_battleCardView);
        }

        public virtual VfxBase CreateForceCantAttackStop()
        {
            return new ForceCantAttackStop(_battleCardView);
        }

        public virtual VfxBase CreateDrainStart()
        {
            return _battleCardView.AddBattleCardIcon("drain", "battle_notice_status_07");
        }

        public virtual VfxBase CreateDrainStop()
        {
            return this._battleCardView.DeleteBattleCardIcon("drain");
        }

        /// <summary>
        /// Uses the views passed in rather than this card's view, so one creator can stage an
        /// attack between any two views.
        /// </summary>
        public virtual VfxBase CreateAttack(IBattleCardView attackCardView, IBattleCardView attackTargetCardView)
        {
            return new AttackVfx(attackCardView, attackTargetCardView, _isPlayer, _resourceMgr);
        }

        public virtual VfxBase CreateAttackFloatUp()
        {
            return new AttackFloatUpVfx(_battleCardView);
        }

        /// <summary>
        /// Only the attacker shows its remaining attack count; for example, an attacker with
        /// attackableCount 2 passes 2, while a defender passes 0 whatever the count.
        /// </summary>
        public virtual VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
        {
            int remainingAttack = isAttacker ? attackableCount : 0;
            return new AttackFloatDownVfx(_battleCardView, remainingAttack, isDead);
        }

        public virtual VfxBase CreateMoving(Vector3 pos)
        {
            return new CardMoveVfx(_battleCardView, pos);
        }

        /// <summary>
        /// The damage number and the health refresh play in parallel, so the bar updates while the
        /// number shows.
        /// </summary>
        public virtual VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            return ParallelVfxPlayer.Create(CreateDamageVfx(damage, isReflectedDamage),
                                            new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth));
        }

        /// <summary>
        /// A reflected hit uses the ReflectedDamageVfx subclass, and the return type stays
        /// DamageVfx either way.
        /// </summary>
        protected DamageVfx CreateDamageVfx(int damage, bool isReflectedDamage)
        {
            if (isReflectedDamage)
            {
                return new ReflectedDamageVfx(_battleCardView, damage);
            }
            return new DamageVfx(_battleCardView, damage);
        }

        /// <summary>
        /// The health refresh and the heal number play in parallel, as they do in CreateDamage.
        /// </summary>
        public virtual VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
        {
            return ParallelVfxPlayer.Create(new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth),
                                            new HealingVfx(_battleCardView, healAmount));
        }

        /// <summary>
        /// Masking, reflection and heavenly aegis all default to no visual.
        /// </summary>
        public virtual VfxBase CreateMaskCardInPlay()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateReflectionStart()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateReflectionStop()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateHeavenlyAegisStart()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateHeavenlyAegisStop()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// When showEffect is false, nothing is shown. The card argument, not this creator's card,
        /// is the one animated.
        /// </summary>
        public virtual VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, bool showEffect)
        {
            if (!showEffect)
            {
                return NullVfx.GetInstance();
            }
            return new ChangeAffiliationVfx(card, clan);
        }
    }
}
