/*
 * Shows or hides a card view's number labels within one Play call: attack and life labels only for
 * unit cards, then the normal labels and the cost label, and it finishes at once by setting IsEnd.
 */
namespace Wizard.Battle.View.Vfx {
    public class ShowCardNumberLabelVfx : VfxBase
    {
        private readonly IBattleCardView _view;

        private readonly bool _isShow;

        public ShowCardNumberLabelVfx(IBattleCardView view, bool isShow)
        {
            _view = view;
            _isShow = isShow;
        }

        public override void Play()
        {
            base.Play();
            CardTemplate cardTemplate = _view.CardTemplate;
            if (_view.CardInfo.IsUnit)
            {
                cardTemplate.NormalAtkLabelTemp.enabled = _isShow;
                cardTemplate.NormalLifeLabelTemp.enabled = _isShow;
            }
            cardTemplate.SetNormalLabelEnable(_isShow);
            _view.SetCostLabelEnable(_isShow);
            IsEnd = true;
        }
    }
}
