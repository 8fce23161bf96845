/*
 * Sets up one boss-rush special skill row: it stores the skill, fills the label with converted,
 * wrap-adjusted description text, refits the touch collider to the new text size, and leaves the
 * row hidden.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class BossRushEnemySpecialSkillItem : MonoBehaviour
    {
        [SerializeField] private UILabel _desc = default;
        public UILabel DescLabel => _desc;
        public BossRushSpecialSkill BossRushSpecialSkill { get; private set; }
        public void Setup(BossRushSpecialSkill specialSkill)
        {
            BossRushSpecialSkill = specialSkill;
            _desc.text = Global.GetConvertWrapText(_desc, BattleCardBase.ConvertSkillDescriptionText(BossRushSpecialSkill.SkillDescText, null, false));

            // TextLabelの幅が変わるのでコライダーを再設定する
            NGUITools.UpdateWidgetCollider(DescLabel.gameObject);

            this.gameObject.SetActive(false);
        }
    }
}
