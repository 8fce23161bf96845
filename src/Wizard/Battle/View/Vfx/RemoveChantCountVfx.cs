/*
 * Hides the chant count icon of a card on the field; any other card view is stored as null and
 * Play just finishes.
 */
namespace Wizard.Battle.View.Vfx
{
    public class RemoveChantCountVfx : VfxBase
    {
        public FieldBattleCardView m_fieldView;

        public RemoveChantCountVfx(IBattleCardView cardView) : base()
        {
            // Views that are not FieldBattleCardView become null here, which Play checks before
            // touching the icon.
            m_fieldView = cardView as FieldBattleCardView;
        }

        public override void Play()
        {
            if (this.m_fieldView != null && this.m_fieldView.ChantCountIcon != null)
            {
                this.m_fieldView.ChantCountIcon.SetActive(false);
            }
            IsEnd = true;
        }
    }
}
