using UnityEngine;

namespace Wizard.Battle.UI
{
/// <summary>
/// The rows the card detail shows beside the log: a card's buffs, the my-rotation bonuses, the
/// avatar battle's titles and bonuses, and the boss rush special skills. Each row comes from its
/// prefab, set up and hidden until the detail places it.
/// </summary>
public partial class BattleLogManager
{
    private const string MY_ROTATION_BONUS_ITEM_PREFAB = "Prefab/UI/Log/MyRotationBonusItem";
    private const string AVATAR_BATTLE_BUFF_TITLE_ITEM_PREFAB = "Prefab/UI/Log/AvatarBattleBuffTitleItem";
    private const string AVATAR_BATTLE_BONUS_TITLE_ITEM_PREFAB = "Prefab/UI/Log/AvatarBattleBonusTitleItem";
    private const string AVATAR_BATTLE_BONUS_ITEM_PREFAB = "Prefab/UI/Log/AvatarBattleBonusItem";
    private const string AVATAR_BATTLE_PASSIVE_BONUS_ITEM_PREFAB = "Prefab/UI/Log/AvatarBattlePassiveBonusItem";
    private const string BOSS_RUSH_ENEMY_SPECIAL_SKILL_ITEM_PREFAB = "Prefab/UI/Log/BossRushEnemySpecialSkillItem";

    /// <summary>A row component from its prefab (null when the prefab cannot be loaded).</summary>
    private static T CreateItem<T>(string prefabPath) where T : Component
    {
        var prefab = Resources.Load(prefabPath) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        var go = Object.Instantiate(prefab);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A row of a buff on a card: ownerCard is the card the row shows, detailCard the one its
    /// detail opens; isPlayer the side (null: the log item decides); buffMomentCardId is the card
    /// the buff came from (-1: none).
    /// </summary>
    public static BattleLogItem CreateBuffLogItem(BattleCardBase ownerCard, BattleCardBase detailCard, BuffInfo buff, bool? isPlayer, bool isReserveTokenDraw, BattleLogItem.CardTextureOption textureOption, int buffMomentCardId)
    {
        var item = CreateLogItem();
        if (item == null)
        {
            return null;
        }
        item.SetBuffRow();
        var battleMgr = BattleManagerBase.GetIns();
        item.Setup(ownerCard, battleMgr.BattlePlayer, battleMgr, GetInstance(), ownerCard.IsPlayer == battleMgr.BattlePlayer.IsPlayer,
            textureOption, detailCard, isPlayer, buff, isReserveTokenDraw ? -1 : buffMomentCardId);
        if (buff != null)
        {
            item.SetBuff(buff);
        }
        return item;
    }

    public static MyRotationBonusItem CreateMyRotationBonusItem(BattlePlayerBase.MyRotationBonusCondition myRotationBonusCondition, bool isPlayer, bool needSeparator)
    {
        var item = CreateItem<MyRotationBonusItem>(MY_ROTATION_BONUS_ITEM_PREFAB);
        if (item != null)
        {
            item.Setup(myRotationBonusCondition, isPlayer, needSeparator);
        }
        return item;
    }

    public static AvatarBattleTitleItem CreateAvatarBattleBuffTitleItem(string titleText, UIScrollView scrollView)
    {
        return CreateAvatarBattleTitleItem(AVATAR_BATTLE_BUFF_TITLE_ITEM_PREFAB, titleText, scrollView);
    }

    public static AvatarBattleTitleItem CreateAvatarBattleBonusTitleItem(string titleText, UIScrollView scrollView)
    {
        return CreateAvatarBattleTitleItem(AVATAR_BATTLE_BONUS_TITLE_ITEM_PREFAB, titleText, scrollView);
    }

    private static AvatarBattleTitleItem CreateAvatarBattleTitleItem(string prefabPath, string titleText, UIScrollView scrollView)
    {
        var item = CreateItem<AvatarBattleTitleItem>(prefabPath);
        if (item != null)
        {
            item.Setup(titleText, scrollView);
        }
        return item;
    }

    public static AvatarBattleBonusItem CreateAvatarBattleBonusItem(BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, UIScrollView scrollView, bool isNeedSeparator, BattleCardBase targetCard)
    {
        var item = CreateItem<AvatarBattleBonusItem>(AVATAR_BATTLE_BONUS_ITEM_PREFAB);
        if (item != null)
        {
            item.Setup(skillDescInfo, scrollView, isNeedSeparator, targetCard);
        }
        return item;
    }

    public static AvatarBattlePassiveBonusItem CreateAvatarBattlePassiveBonusItem(BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, BattleCardBase targetCard, UIScrollView scrollView)
    {
        var item = CreateItem<AvatarBattlePassiveBonusItem>(AVATAR_BATTLE_PASSIVE_BONUS_ITEM_PREFAB);
        if (item != null)
        {
            item.Setup(skillDescInfo, targetCard, scrollView);
        }
        return item;
    }

    /// <summary>A log row of the player's boss rush special skill, shown on the card that gave it.</summary>
    public static BattleLogItem CreateBossRushPlayerSpecialSkillLogItem(BattleCardBase ownerCard, BossRushSpecialSkill specialSkill)
    {
        var item = CreateLogItem();
        if (item == null)
        {
            return null;
        }
        item.SetBuffRow();
        var battleMgr = BattleManagerBase.GetIns();
        item.Setup(ownerCard, battleMgr.BattlePlayer, battleMgr, GetInstance(), ownerCard.IsPlayer,
            BattleLogItem.CardTextureOption.Null, ownerCard, ownerCard.IsPlayer, null, -1, specialSkill);
        return item;
    }

    public static BossRushEnemySpecialSkillItem CreateEnemyBossRushSpecialSkillLogItem(BattleCardBase ownerCard, BossRushSpecialSkill specialSkill)
    {
        var item = CreateItem<BossRushEnemySpecialSkillItem>(BOSS_RUSH_ENEMY_SPECIAL_SKILL_ITEM_PREFAB);
        if (item != null)
        {
            item.Setup(specialSkill);
        }
        return item;
    }
}
}
