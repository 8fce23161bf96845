/*
 * Builds the effects that bring drawn tokens into the hand. The DrawTokenVfx constructor stages
 * the cards, plays the spawn effect and flips the last one, hiding the name labels of hidden
 * tokens; it then spreads the list out and moves it to the hand. CreateAddTokensToHandVfx attaches
 * the views of cards already in the hand, rearranges and shuffles the hand, plays enter effects
 * and activates each token, all alongside a given destroy effect. The two dummy-deck effects
 * toggle the deck's holder objects to match a card count and finish within their Play call.
 */
using UnityEngine;
using Coffee.UIExtensions;
using TMPro;
using System.Collections.Generic;
using System;
using Wizard.Game.Utility;
using Cute;
using UnityEngine.UI;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    public class DrawTokenVfx : SpreadOutVfx
    {
        const float HAND_REARRANGE_TIME = 0.3f;

        protected float GetRotationYLastToken
        {
            get
            {
                // Hidden tokens get a y rotation of 0, visible ones -180.
                if (!_isVisible)
                {
                    return 0;
                }

                return -180;
            }
        }

        public DrawTokenVfx(List<BattleCardBase> drawList, VfxBase spawnEffectVfx, BattlePlayerBase selfBattlePlayer, bool isVisible)
        {
            // In recovery only the spread and the move to hand are registered, so no staging or
            // flip plays.
            if (!selfBattlePlayer.BattleMgr.IsRecovery)
            {
                // Last() throws on an empty list, so drawList must not be empty outside recovery.
                var lastToken = drawList.Last();
                var spawnVfxs = SequentialVfxPlayer.Create();

                //初期配置に設定
                _isVisible = isVisible;
                spawnVfxs.Register(InstantVfx.Create(() =>
                {
                    var max = drawList.Count - 1;
                    for (var i = max; i >= 0; --i)
                    {
                        var card = drawList[i];
                        //初期位置に設定
                        card.BattleCardView.GameObject.transform.localPosition = new Vector3(0f, -50f, -330f + (max - i) * 5);
                        card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(-10f, GetRotationY, 1.5f);

                        // Admin watch keeps the name labels of hidden tokens.
                        if (!_isVisible && !GameMgr.GetIns().IsAdminWatch)
                        {
                            // 隠しトークンの名前ラベル削除
                            card.BattleCardView.CardTemplate.HideNameLabel();
                        }
                    }
                }));

                spawnVfxs.Register(spawnEffectVfx);

                spawnVfxs.Register(InstantVfx.Create(() =>
                {
                    // The last token starts turned 180 degrees and flips to the stack's rotation
                    // over 0.2 seconds; the wait below covers that tween.
                    lastToken.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(10f, -180f, 1.5f);
                    lastToken.BattleCardView.GameObject.SetActive(true);
                    iTween.RotateTo(
                        lastToken.BattleCardView.GameObject,
                        iTween.Hash(
                            "x", -10f,
                            "y", GetRotationY,
                            "time", 0.2f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutExpo)
                    );
                }));
                spawnVfxs.Register(WaitVfx.Create(0.2f));

                Register(spawnVfxs);
            }

            Register(CreateSpreadOutVfx(drawList, false));
            Register(selfBattlePlayer.MoveToHand(drawList));
        }

        /// <summary>
        /// Only cards whose IsInHand is true are handled, and the rest of drawList is skipped. The
        /// returned sequence runs the hand steps alongside destroyVfx.
        /// </summary>
        public static VfxBase CreateAddTokensToHandVfx(List<BattleCardBase> drawList, BattlePlayerBase selfBattlePlayer, VfxBase destroyVfx)
        {
            var changeToHandVfx = SequentialVfxPlayer.Create();

            //演出後、演出用のカードをBattleManagerから作成
            var spreadCardsToHandVfx = SequentialVfxPlayer.Create();

            var cardEnterEffectVfx = ParallelVfxPlayer.Create();
            var tokensAddedToHand = new List<BattleCardBase>();

            // 手札に追加したトークンの情報を保存
            for (var i = 0; i < drawList.Count; i++)
            {
                // card is declared inside the loop body, so each lambda registered below keeps its
                // own card.
                var card = drawList[i];
                var hasCardAddedToHand = card.IsInHand;
                if (hasCardAddedToHand)
                {
                    tokensAddedToHand.Add(card);

                    // コピー表示用カードをHandに生成
                    spreadCardsToHandVfx.Register(InstantVfx.Create(() =>selfBattlePlayer.BattleView.HandControl.AttachCardView(card.BattleCardView)));

                    // 手札入場エフェクトを登録
                    cardEnterEffectVfx.Register(card.BattleCardView.ShowHandCardInfo(false, true));
                }
            }

            // コピー表示用カードのTransformを再設定
            spreadCardsToHandVfx.Register(InstantVfx.Create(() =>selfBattlePlayer.BattleView.HandView.AddCardsToView(tokensAddedToHand.ConvertToViewList(), HAND_REARRANGE_TIME)));
            // The wait matches the rearrange time given to AddCardsToView, so the shuffle starts
            // after the cards settle.
            spreadCardsToHandVfx.Register(WaitVfx.Create(HAND_REARRANGE_TIME));
            spreadCardsToHandVfx.Register(selfBattlePlayer.BattleView.HandView.ShuffleHand());
            // Enter effects for all added cards play together, after the shuffle.
            spreadCardsToHandVfx.Register(cardEnterEffectVfx);

            // 手札エフェクトが立ち上がるまでの間に、手札の各カードをアクティブ化
            var activateHandCardsVfx = ParallelVfxPlayer.Create();

            // tokensAddedToHand is read when this runs, after the loop above has filled it.
            activateHandCardsVfx.Register(InstantVfx.Create(() =>
            {
                // 表示トークンをアクティブ化
                foreach (var token in tokensAddedToHand)
                {
                    token.SetOnDraw(false);
                    // Player-side tokens get a draw effect at the card, turned to match it, except
                    // during recovery. Opponent tokens instead have their stat labels, LOD group,
                    // normal labels and cost label switched off, unless a battle is being watched.
                    if (token.IsPlayer)
                    {
                        if (!BattleManagerBase.GetIns().IsRecovery)
                        {
                            var effectGObj = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DRAW_2, token.BattleCardView.Transform.position,null).GetGameObjIns();
                            effectGObj.transform.rotation = token.BattleCardView.Transform.rotation;
                        }
                    }
                    else
                    {
                        // リプレイ/ウォッチ時の敵側の観戦では何もエフェクトを再生しないため、ここで追加
                        if (!GameMgr.GetIns().IsWatchBattle)
                        {
                            var cardTemplate = token.BattleCardView.GameObject.GetComponent<CardTemplate>();
                            if (token.BattleCardView.CardInfo.IsUnit)
                            {
                                cardTemplate.NormalAtkLabelTemp.enabled = false;
                                cardTemplate.NormalLifeLabelTemp.enabled = false;
                            }
                            cardTemplate.CardNormalLodGroup.enabled = false;
                            cardTemplate.SetNormalLabelEnable(false);
                            token.BattleCardView.SetCostLabelEnable(false);
                        }
                    }
                }
            }));

            // Activation runs after the enter effects in the same sequence.
            spreadCardsToHandVfx.Register(activateHandCardsVfx);
            
            // 表示トークン展開&補充エフェクトと手札の各カードのアクティブ化を同時に行う
            var spreadCardsVfxs = ParallelVfxPlayer.Create();

            spreadCardsVfxs.Register(spreadCardsToHandVfx);
            // destroyVfx plays at the same time as the whole hand sequence.
            spreadCardsVfxs.Register(destroyVfx);

            changeToHandVfx.Register(spreadCardsVfxs);

            return changeToHandVfx;
        }

    }

    /// <summary>
    /// Hides m_num deck holder objects, starting at the index equal to how many are already
    /// inactive, and does nothing when none is active. For example, with 3 inactive holders and
    /// m_num 2, holders 3 and 4 are hidden.
    /// </summary>
    public class DummyDeckRemoveCardVfx : VfxBase
    {
        readonly bool _isPlayer;
        readonly int m_num;
        public DummyDeckRemoveCardVfx(bool isPlayer, int count)
        {
            _isPlayer = isPlayer;
            m_num = count;
        }
        public override void Play()
        {
            if (BattleManagerBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards.Any(s=> s.activeSelf))
            {
                var disableCardCount = BattleManagerBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards.Where(s => !s.activeSelf).Count();

                for (var i = 0; i < m_num; i++)
                {
                    // Stops once the index passes the maximum deck count for that side.
                    if (i + disableCardCount > BattleManagerBase.GetIns().GetMaxDeckCount(_isPlayer))
                    {
                        break;
                    }
                    BattleManagerBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards[i + disableCardCount].SetActive(false);
                }
            }
            // Sets IsEnd at once, so the effect finishes within this call.
            IsEnd = true;
        }
    }

    /// <summary>
    /// Shows or hides deck holders so that the active count, less one, matches _changeCount.
    /// </summary>
    public class DummyDeckChangeCardVfx : VfxBase
    {
        private readonly bool m_isPlayer; // デッキ情報の参照に使用

        readonly int _changeCount; // 増減させるカードの枚数
        public DummyDeckChangeCardVfx(bool isPlayer, int changeCount)
        {
            m_isPlayer = isPlayer;
            _changeCount = changeCount;
        }

        public override void Play()
        {
            var holderCards = BattleManagerBase.GetIns().GetCardParameterListInfo(m_isPlayer).HolderCards;
            // For example, _changeCount 5 with 4 active holders gives 5 - 3 = 2 to show, while
            // _changeCount 1 with 4 active gives -2 to hide.
            var changeCount = _changeCount - (holderCards.Where(s=>s.activeSelf).Count() - 1); //-1は手札分
            // The count of inactive holders is used as the index of the first active one, so the
            // indexing relies on inactive holders coming first in the list.
            var lastActiveCardIndex = holderCards.Where(s => !s.activeSelf).Count();

            if (changeCount > 0) // 増加
            {
                for (var i = 0; i < changeCount; i++)
                {
                    // Shows holders walking back from that index: with 6 inactive and 2 to show,
                    // holders 5 and 4 become active. If the list runs out first, the remaining
                    // count goes to AddDeckCards and the loop ends. With 1 inactive and 2 to show,
                    // holder 0 is shown and AddDeckCards gets 1.
                    if (lastActiveCardIndex - (i + 1) >= 0)
                    {
                        holderCards[lastActiveCardIndex - (i + 1)].SetActive(true);
                    }
                    else
                    {
                        BattleManagerBase.GetIns().SBattleLoad.AddDeckCards(changeCount - i, m_isPlayer);
                        break;
                    }
                }
            }
            else // 減少
            {
                // Hides holders from the first active index onward: with 6 inactive and -2,
                // holders 6 and 7 are hidden. A change of zero hides nothing.
                for (var i = 0; i < (changeCount * -1); i++)
                {
                    holderCards[lastActiveCardIndex + i].SetActive(false);
                }
            }
            IsEnd = true;
        }
    }
}
