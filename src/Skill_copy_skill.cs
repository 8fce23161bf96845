/*
 * Builds on SkillBaseCopy and overrides only IsRemain, which answers true unconditionally. All
 * other copy behaviour comes from the base class.
 */
using UnityEngine;

using App;
using Wizard.Battle;
using Wizard.Battle.Card;
using static Wizard.Battle.Card.CardBasePrm;

using Wizard.Battle.UI;
using Wizard.Battle.View;

using Wizard.Battle.View.Asset.Card;
using Wizard.Battle.Player;

using Wizard.Battle.Menu;

using Wizard.Battle.View.Vfx;

using Wizard.Battle.Collect;
using Wizard.Battle.Packet;

using static Wizard.Battle.Card.BattleCardBase.SkillApply;
using Wizard.Battle.View.Resource;

using Wizard.Battle.View.ProtocolViewController;
using Wizard.Battle.ViewModel.ProtocolViewController;

using Wizard.Battle.View.CursorInformation;
using Wizard.Battle.View.Jukebox;

using Wizard.Battle.View.AutoPlay;
using static Wizard.Battle.View.Vfx.VfxBase;
using Wizard.Battle.Listener;

using Wizard.Battle.View.ConfigView;
using static Wizard.Battle.Player.BattlePlayerBase;
using Wizard.Battle.UI.Emoticon;
using static Wizard.Battle.View.Vfx.SkillBreakCharacter;
using TMPro;

/// <summary>
/// カードをコピーするスキルを扱うクラス
/// </summary>
public class Skill_copy_skill : SkillBaseCopy
{
    // ==============================
    // Constructor
    // ==============================
    public Skill_copy_skill(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    // ==============================
    // Public function
    // ==============================
    public override bool IsRemain()
    {
        // The answer does not depend on skill state, targets or options, so every instance of this
        // skill reports true whenever IsRemain is asked.
        return true;
    }
}
