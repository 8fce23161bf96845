/*
 * Transforms a card in hand as three ordered steps: the supplied morph effect, then a step that
 * may blank the enemy card's labels, then a movability refresh so the displayed cost matches the
 * new card. The hide step runs only outside watch mode, only for opponent cards, and not for
 * fusion. When the card can no longer be found in its owner's hand, HideEnemyCardMesh also turns
 * off its attack and life labels.
 */
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// ハンドにあるカードをメタモルフォーゼするVfx
    /// </summary>
    public class MetamorphoseHandCardVfx : SequentialVfxPlayer
    {
        public MetamorphoseHandCardVfx(BattleCardBase morphedCard, VfxBase morphVfx, bool isFusion = false)
        {
            //モーフィングVFX
            Register(morphVfx);

            //非表示化
            Register(InstantVfx.Create(() =>
            {
                //観戦時，自フィールドのカードは変化を逐次更新する
                //自フィールドは非表示
                //敵ハンドは表示
                //敵フィールドは非表示
                if (!GameMgr.GetIns().IsWatchBattle && !morphedCard.IsPlayer && !isFusion)
                {
                    HideEnemyCardMesh(morphedCard);
                }
            }));

            //最新のコストにする
            Register(InstantVfx.Create(() =>
            {
                // Runs last, after the morph and the hide, so the refresh reads the transformed
                // card.
                morphedCard.BattleCardView.UpdateMovability();
            }));
        }

        /// <summary>
        /// 引数で指定したカードの画像を待機状態に置き換える
        /// </summary>
        /// <remarks>
        /// メタモルフォーゼのVFXが流れていないため
        /// 画像が置き換わって味方にも見えてしまうのを防止する
        /// </remarks>
        private void HideEnemyCardMesh(BattleCardBase morphedCard)
        {
            var cardTemplate = morphedCard.BattleCardView.CardTemplate;
            cardTemplate.SetNormalLabelEnable(false);
            morphedCard.BattleCardView.SetCostLabelEnable(false);

            //ハンドにあるかどうかチェックして対象がみつからない場合はここで画像をリセットする
            //ハンドにあるのであればcreateDataCardVfxに画像を変更があるので，ここでの介入（見えないバックの画像に置き換える）は不要なので
            var inHandCard = morphedCard.SelfBattlePlayer.HandCardList.SingleOrDefault(c => c.Index == morphedCard.Index);
            // SingleOrDefault matches on Index and throws if two hand cards share it; null means
            // the card has left the hand.
            if (inHandCard == null)
            {
                cardTemplate.NormalAtkLabelTemp.enabled = false;
                cardTemplate.NormalLifeLabelTemp.enabled = false;
            }
        }
    }
}
