/*
 * Each count starts at its default and is handed through its modifier list in list order; the
 * three Give methods only append to those lists, skipping null, and every one of them returns the
 * shared empty effect from Done.
 */
using Wizard.Battle.View.Vfx;

/// <summary>
/// The counts union bursts and skybound arts wait for: the default count changed by the
/// modifiers skills gave, in order.
/// </summary>
public partial class SkillApplyInformation
{
    public int UnionBurstCount
    {
        get
        {
            // Each modifier gets the count the previous one returned, so a later modifier works on
            // earlier results; with an empty list the default comes back unchanged.
            int count = Skill_change_union_burst_count.DEFAULT_UNION_BURST_COUNT;
            foreach (var m in UnionBurstCountModifierList)
                count = m.CalcUnionBurstCount(count);
            return count;
        }
    }

    public int SkyboundArtCount
    {
        get
        {
            int count = Skill_change_skybound_art_count.DEFAULT_SKYBOUND_ART_COUNT;
            foreach (var m in SkyboundArtCountModifierList)
                count = m.CalcSkyboundArtCount(count);
            return count;
        }
    }

    public int SuperSkyboundArtCount
    {
        get
        {
            int count = Skill_change_super_skybound_art_count.DEFAULT_SUPER_SKYBOUND_ART_COUNT;
            foreach (var m in SuperSkyboundArtCountModifierList)
                count = m.CalcSuperSkyboundArtCount(count);
            return count;
        }
    }

    public VfxBase GiveUnionBurstCount(ICardUnionBurstCountModifier modifier)
    {
        // A null modifier is not stored, so the Calc loops never meet one, but the call still
        // returns the empty effect.
        if (modifier != null)
            UnionBurstCountModifierList.Add(modifier);
        return Done();
    }

    public VfxBase GiveSkyboundArtCount(ICardSkyboundArtCountModifier modifier)
    {
        if (modifier != null)
            SkyboundArtCountModifierList.Add(modifier);
        return Done();
    }

    public VfxBase GiveSuperSkyboundArtCount(ICardSuperSkyboundArtCountModifier modifier)
    {
        if (modifier != null)
            SuperSkyboundArtCountModifierList.Add(modifier);
        return Done();
    }
}
