/*
 * Restores a card's normal unit look in one Play call. It hides the evolved field mesh, shows the
 * normal attack and life label groups and the skill icon, then marks itself ended.
 */
namespace Wizard.Battle.View.Vfx
{
	public class NormalUnitMaskCardInPlayVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;

		public NormalUnitMaskCardInPlayVfx(IBattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			CardTemplate cardTemplate = this._cardView.CardTemplate;
			cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(value: false);
			cardTemplate.NormalAtkLabelTemp.transform.parent.gameObject.SetActive(value: true);
			cardTemplate.NormalLifeLabelTemp.transform.parent.gameObject.SetActive(value: true);
			cardTemplate.SkillIconTemp.gameObject.SetActive(value: true);
			base.IsEnd = true;
		}
	}
}
