/*
 * Switches a card's view from its hand look to its on-field look in a single step. It resets the
 * view to the card's base parameters, hides the hand template and shows the field mesh. For units,
 * it also swaps the hand attack and life labels for the field ones. It ends as soon as Play runs.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ChangeInPlayViewVfx : VfxBase
    {
        private readonly IBattleCardView _view;


        public ChangeInPlayViewVfx(IBattleCardView view)
        {
            _view = view;
        }

        public override void Play()
        {
            base.Play();

            _view.ResetCardView(_view.CardInfo.BaseParameter);

            var template = _view.GameObject.GetComponent<CardTemplate>();
            template.CardNormalTemp.gameObject.SetActive(false);
            template.FieldNormalMeshTemp.gameObject.SetActive(true);
            _view.InPlayModelActive = true;

            if (_view.CardInfo.IsUnit)
            {
                // Relies on every view whose card is a unit being a UnitBattleCardView; any other
                // view type would make this cast throw.
                var unitView = (UnitBattleCardView)_view;
                if(unitView._handParameterInfo != null)
                {
                    unitView._handParameterInfo.SetActive(false);
                }

                template.NormalAtkLabelTemp.gameObject.SetActive(false);
                template.NormalLifeLabelTemp.gameObject.SetActive(false);
                
                template.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
                template.LifeLabelTemp.transform.parent.gameObject.SetActive(true);
            }
            

            IsEnd = true;
        }
    }
}
