/*
 * Turns a skill attached to a card into one battle-log phrase, with one subclass per kind of
 * attached effect, each overriding BuildTextAttachSkill. Most look up localized text by key
 * through SystemText. None of them read isBuffText or isNow.
 */
using Wizard.Battle.UI;
using static Wizard.Data;

/// <summary>
/// ログテキスト：プレイ不可
/// </summary>
public class BattleLogTextBuilderAttachCantPlay : BattleLogTextBuilderAttachSkill
{
    public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
    {
        // The period comes from the shared base helper and fills the placeholder in the looked-up
        // text.
        string period = BattleLogTextBuilderAttachSkill._GetSkillPeriod(attachedSkill, false);

        return SystemText.Get("BattleLog_0104", period);
    }
}

/// <summary>
/// ログテキスト：シールド
/// </summary>
public class BattleLogTextBuilderAttachShield : BattleLogTextBuilderAttachSkill
{
    public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
    {
        var osd = attachedSkill.OptionValue;
        // Only ShieldAll and ShieldSkill produce text; any other gain type falls to the default
        // and logs an empty string.
        switch (osd.GetShieldSkillGainType(SkillFilterCreator.ContentKeyword.type, null))
        {
            case SkillGainType.ShieldAll           : return SystemText.Get("BattleLog_0015");
            case SkillGainType.ShieldSkill         : return SystemText.Get("BattleLog_0016");
            default                                : return string.Empty;
        }
    }
}

/// <summary>
/// ログテキスト：変化
/// </summary>
public class BattleLogTextBuilderAttachMetamorphose : BattleLogTextBuilderAttachSkill
{
    public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
    {
        // Always empty, so this effect adds no phrase to the log.
        return string.Empty;
    }
}

/// <summary>
/// ログテキスト：進化
/// </summary>
public class BattleLogTextBuilderAttachEvolve : BattleLogTextBuilderAttachSkill
{
    public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
    {
        return SystemText.Get("BattleLog_0258");
    }
}

/// <summary>
/// ログテキスト：失う
/// </summary>
public class BattleLogTextBuilderAttachLose : BattleLogTextBuilderAttachSkill
{
    public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
    {
        // A fixed literal, not a SystemText lookup like the other builders.
        return "効果を全て失う";
    }
}
