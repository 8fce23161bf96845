/*
 * Builds a health-label refresh for one card view that covers three display spots: the in-field
 * life label (scaled and coloured), the in-hand life label, and the collapsed hand detail label.
 * Both constructors feed CreateRefresh, which fills _refresh with one entry per RefreshTarget
 * slot. Play runs every entry's Exec and marks the effect ended in the same call, so it never
 * waits on later frames. InitAnim forwards to each entry so their animations can be reset apart
 * from Play.
 */
using UnityEngine;

using System;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View.Vfx
{
    public partial class RefreshHealthVfx : VfxBase
    {
        public RefreshHealthVfx(IBattleCardView _targetCardView,int _currentHealth,int _maxHealth, int _baseHealth, bool isNewReplayMoveTurn = false)
        {
            this.CreateRefresh(_targetCardView, _currentHealth, _maxHealth, _baseHealth, isNewReplayMoveTurn);
        }

        /// <summary>
        /// Reads current, maximum and base maximum life from the player's class card and refreshes
        /// that card's view.
        /// </summary>
        public RefreshHealthVfx(BattlePlayerBase battlePlayer, bool isNewReplayMoveTurn = false)
        {
            var card = battlePlayer.Class;
            this.CreateRefresh(card.BattleCardView, card.Life, card.MaxLife, card.BaseMaxLife, isNewReplayMoveTurn);
        }

        private void CreateRefresh(IBattleCardView view, int newLife, int maxLife, int baseLife, bool isNewReplayMoveTurn)
        {
            // The array is sized by the Max sentinel, and Play and InitAnim index every slot below
            // it. Any new RefreshTarget value needs an entry filled here, or those loops will hit
            // a null element.
            _refresh = new RefreshCardParamBase[(int)RefreshTarget.Max];

            //フィールド上
            _refresh[(int)RefreshTarget.InField] = new RefreshCardParamScaleColor(
                () => (view.CardTemplate != null) ? view.CardTemplate.LifeLabelTemp : null,
                newLife,
                maxLife,
                baseLife,
                false,isNewReplayMoveTurn,
                RefreshAttackVfx.GetParameterTextColor,
                GetParameterHealthFrameColor
            );

            //手札
            _refresh[(int)RefreshTarget.InHand] = new RefreshCardParamScale(
                () => (view.CardTemplate != null) ? view.CardTemplate.NormalLifeLabelTemp : null,
                newLife,
                false,isNewReplayMoveTurn
            );

            //手札詳細
            _refresh[(int)RefreshTarget.InHandParam] = new RefreshCardParamScale(
                () => (view.HandParam != null) ? view.HandParam._lifeLabel : null,
                newLife,
                false, isNewReplayMoveTurn
            );

        }

        public override void Play()
        {
            for (int i = 0; i < (int)RefreshTarget.Max; ++i)
            {
                _refresh[i].Exec();
            }
            IsEnd = true;
        }

        public void InitAnim()
        {
            for (int i = 0; i < (int)RefreshTarget.Max; ++i)
            {
                _refresh[i].InitAnim();
            }
        }

        /// <summary>
        /// The order of the checks matters, because being below the maximum wins over being below
        /// the base. With base 5, max 4 and current 3, the result is the less-than-max colour. With
        /// 5, 5, 5 it is the plain health colour. The below-base branch is reached only when
        /// current is at least max but under base: for example max 3, current 3, base 5.
        /// </summary>
        public static Color GetParameterHealthFrameColor(int baseValue, int currentValue, int maxValue)
        {
            if (currentValue < maxValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
            }
            else if (currentValue < baseValue)
            {
                return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
            }
            else
            {
                return Global.CARD_LABEL_FRAME_HEALTH_COLOR;
            }
        }

        //表示対象
        private enum RefreshTarget
        {
            InField,//フィールド上
            InHand,//手札カード上
            InHandParam,//詳細表示未拡大時
            /// <summary>
            /// A count sentinel, not a real target; it sizes the _refresh array and bounds its
            /// loops.
            /// </summary>
            Max,
        }
        private RefreshCardParamBase[] _refresh;
    }
}
