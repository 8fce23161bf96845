/*
 * Supplies an ICardVfxCreator whose factory methods ignore all their arguments and each return an
 * instance from a static GetInstance call. Most return NullVfx's instance. The banish-hand, geton
 * and fusion-hand methods return NullVfxWithLoading's instance, and CreateDamage returns
 * NotEmptyNullVfx's instance. Because the arguments are never read, null or any other values are
 * accepted. One instance of this creator is made lazily and handed out through GetInstance.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class NullCardVfxCreator : ICardVfxCreator
	{
		/// <summary>
		/// Stays null until the first GetInstance call.
		/// </summary>
		private static NullCardVfxCreator m_instance = null;

		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// No locking is done.
		/// </summary>
		public static NullCardVfxCreator GetInstance()
		{
			if (m_instance == null)
			{
				m_instance = new NullCardVfxCreator();
			}
			return m_instance;
		}

		/// <summary>
		/// Private, so GetInstance is the only way to get an instance.
		/// </summary>
		private NullCardVfxCreator()
		{
		}

		/// <summary>
		/// Position and rarity are ignored.
		/// </summary>
		public VfxBase CreateDraw(Vector3 pos, bool isCardRare)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreatePick()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The death type information and the player are not read.
		/// </summary>
		public VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBanish(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Declared as VfxWithLoading, so it returns the loading-capable placeholder rather than
		/// NullVfx.
		/// </summary>
		public VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfxWithLoading.GetInstance();
		}

		/// <summary>
		/// Declared as VfxBase but returns the NullVfxWithLoading instance, as the banish-hand and
		/// fusion-hand methods do.
		/// </summary>
		public VfxBase CreateGeton(Transform vehicleCardTrans, IBattleCardView vehicleCardView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfxWithLoading.GetInstance();
		}

		/// <summary>
		/// The fusion card view and the metamorphose flag are ignored.
		/// </summary>
		public VfxWithLoading CreateFusionHand(BattlePlayerBase battlePlayerBase, IBattleCardView fusionCard, bool isFusionMetamorphose)
		{
			return NullVfxWithLoading.GetInstance();
		}

		/// <summary>
		/// All four arguments, including skipWait, are ignored.
		/// </summary>
		public VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve, bool skipWait)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The useWait and isDebuff defaults have no effect here.
		/// </summary>
		public VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true, bool isDebuff = false)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateGuardStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateGuardStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStop()
		{
			return NullVfx.GetInstance();
		}
		
		/// <summary>
		/// The tyep argument is not read.
		/// </summary>
		public VfxBase CreateProtectionStart(ProtectionColorType tyep)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateProtectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateNotBeAttackedStart()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase CreateNotBeAttackedStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateUntouchableStart()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase CreateUntouchableStop()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The attack flags are ignored.
		/// </summary>
		public VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStop()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Neither card view is read.
		/// </summary>
		public VfxBase CreateAttack(IBattleCardView attackCardView, IBattleCardView attackTargetCardView)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttackFloatUp()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The attacker, death and attack count arguments are ignored.
		/// </summary>
		public VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMoving(Vector3 pos)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Unlike the other methods, this one returns NotEmptyNullVfx's instance. The damage and
		/// health numbers are not read.
		/// </summary>
		public VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool IsSkillDamage)
		{
			return NotEmptyNullVfx.GetInstance();
		}

		/// <summary>
		/// The heal amount and health values are ignored.
		/// </summary>
		public VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMaskCardInPlay()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateReflectionStart()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase CreateReflectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHeavenlyAegisStart()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase CreateHeavenlyAegisStop()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The card, clan and showEffect are ignored; even with showEffect true, the same
		/// placeholder is returned.
		/// </summary>
		public VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, bool showEffect)
		{
			return NullVfx.GetInstance();
		}
	}
}
