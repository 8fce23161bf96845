/*
 * Builds the visual effects for card events in battle: drawing and picking up, destruction and
 * banishing from the field or the hand, token creation, fusion, stat and buff changes, status
 * keywords, attacks and movement, damage, healing and affiliation change. Each method hands back
 * an effect object built from the battle state passed in. Every method returns a VfxBase, except
 * the hand banish and hand fusion methods, which return VfxWithLoading instead.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Many status effects come as a Start and Stop pair: buff, debuff, guard, killer, protection,
    /// not-be-attacked, untouchable, sneak, forced no-attack, drain, reflection and heavenly aegis.
    /// CreateProtectionStart takes a ProtectionColorType, but CreateProtectionStop takes no colour.
    /// The buff and debuff methods default useWait to true, and CreateParameterChange defaults
    /// isDead, isEvolve and skipWait to false, so a call that omits them gets those values. Damage
    /// and healing take the amount together with current, max and base health, so the effect
    /// receives the full health state and not just the change.
    /// </summary>
    public interface ICardVfxCreator
    {
        // 引いた
        VfxBase CreateDraw(Vector3 pos, bool isCardRare);
        // 持った
        VfxBase CreatePick();
        // 捨て札
        VfxBase CreateDestroy( BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);
        // 手札から捨て札
        VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);
        // 除外
        VfxBase CreateBanish(
            BattleCardBase.DeathTypeInformation deathTypes,
            BattlePlayerBase battlePlayerBase);
        // 手札から除外
        VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);
        // ジェトン作成
        VfxBase CreateGeton(Transform vehicleCardPosition, IBattleCardView vehicleCardView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase);
        // 融合
        VfxWithLoading CreateFusionHand(BattlePlayerBase battlePlayerBase, IBattleCardView fusionCard, bool isFusionMetamorphose);
        // パラメーター
        VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead = false, bool isEvolve = false, bool skipWait = false);
        // バフ開始
        VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        // バフ終了
        VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        // デバフ開始
        VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        // デバフ終了
        VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true);
        // 手札のバフ開始
        VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true, bool isDebuff = false);
        // 守護効果開始
        VfxBase CreateGuardStart();
        // 守護効果終了
        VfxBase CreateGuardStop();
        // 必殺開始
        VfxBase CreateKillerStart();
        // 必殺終了
        VfxBase CreateKillerStop();
        // 防御効果開始
        VfxBase CreateProtectionStart(ProtectionColorType tyep);
        // 防御効果終了
        VfxBase CreateProtectionStop();
        // 攻撃無効開始
        VfxBase CreateNotBeAttackedStart();
        // 攻撃無効終了
        VfxBase CreateNotBeAttackedStop();
        // 不可触開始
        VfxBase CreateUntouchableStart();
        // 不可触終了
        VfxBase CreateUntouchableStop();
        // 疾走
        VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass);
        // 隠密開始
        VfxBase CreateSneakStart();
        // 隠密終了
        VfxBase CreateSneakStop();
        // 攻撃不可開始
        VfxBase CreateForceCantAttackStart();
        // 攻撃不可終了
        VfxBase CreateForceCantAttackStop();
        // ドレイン開始
        VfxBase CreateDrainStart();
        // ドレイン終了
        VfxBase CreateDrainStop();
        // 攻撃
        VfxBase CreateAttack(IBattleCardView attackCardView, IBattleCardView attackTargetCardView);
        // 攻撃時に浮く
        VfxBase CreateAttackFloatUp();
        // 攻撃後に降りる
        VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount);
        // 移動
        VfxBase CreateMoving(Vector3 pos);
        // ダメージ
        VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage ,bool IsSkillDamage);
        // 回復
        VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth);
        // 場の自身を囲む演出
        VfxBase CreateMaskCardInPlay();
        // ダメージ反射開始
        VfxBase CreateReflectionStart();
        // ダメージ反射終了
        VfxBase CreateReflectionStop();
        // 天意開始
        VfxBase CreateHeavenlyAegisStart();
        // 天意終了
        VfxBase CreateHeavenlyAegisStop();
        // 所属変更の演出
        VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, bool showEffect);
    }
}
