using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// スキル対象の選択終了演出: the candidates stop floating and taps on them cancel again;
    /// those still in the hand go back to their place in it, with the acting card unless a
    /// transform skill replaced it. In a replay turn move, cards whose objects are gone are
    /// skipped.
    /// </summary>
    public class StopSkillSelectVfx : SequentialVfxPlayer
    {
        public StopSkillSelectVfx(List<BattleCardBase> selectCards, BattleCardBase actCard, HandViewBase handView, bool isTransformSkill, bool isNewReplayMoveTurn)
        {
            var cards = selectCards.ToList();
            Register(InstantVfx.Create(() =>
            {
                foreach (var card in cards)
                {
                    var view = card.BattleCardView;
                    if (view == null || view.GameObject == null)
                    {
                        continue;
                    }
                    view.SetNotCancelColliderEnable(false);
                    if (!card.IsInHand)
                    {
                        continue;
                    }
                    iTween.Stop(view.GameObject);
                    handView.GetHandControl().AttachCardView(view);
                    MotionUtils.SetLayerAll(view.GameObject, (int)Global.Layer.CARD_FRONT);
                    handView.UnhideCardFromView(view, 0.3f);
                }

                if (actCard != null && !isTransformSkill && actCard.IsInHand && !cards.Contains(actCard))
                {
                    var actView = actCard.BattleCardView;
                    if (actView != null && (!isNewReplayMoveTurn || actView.GameObject != null))
                    {
                        actView.GameObject.SetActive(true);
                        handView.UnhideCardFromView(actView, 0.3f);
                    }
                }
            }));
        }
    }
}
