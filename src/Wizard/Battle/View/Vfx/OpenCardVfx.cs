/*
 * Reveals a drawn card. The card view is hidden right away, reset and placed at a card holder,
 * then tweened to a target while turning and scaling, with draw and open sounds and a rare effect
 * for legend cards. Subclasses call Init first, which stores the card, target and legend flag and
 * queues an immediate hide. They then register a sequence built from PrepareMoveCard, MoveCard or
 * MoveCardCenter. The player version runs the full reveal, while the opponent version uses a
 * lighter placement and, outside admin watch, ends right after placing the card at the enemy
 * holder.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードを開く時のVFX基底クラス
    /// </summary>
    public class OpenCardVfx : SequentialVfxPlayer
    {
        /// <summary>CardHolderの位置</summary>
        protected static readonly Vector3 CARD_TRANSFORM_POSITION = new Vector3(0f, -50f, -300f);
        /// <summary>カードが動く時間</summary>
        public const float CARD_MOVE_TIME = 0.4f;
        /// <summary>カードが回転する時間</summary>
        protected const float CARD_TURN_TIME = 0.39f;

        /// <summary>対戦マネージャー</summary>
        protected BattleManagerBase _battleManager;
        /// <summary>カードのビュー</summary>
        protected IBattleCardView _cardView;
        /// <summary>移動先の位置</summary>
        protected Vector3 _position;
        /// <summary>レジェンドカードかどうか</summary>
        protected bool _isLegend;

        /// <summary>
        /// Must run before any builder below, because they all read _cardView, _position and
        /// _battleManager. The hide goes through the VFX manager's immediate registration rather
        /// than through this sequence.
        /// </summary>
        protected void Init(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            _battleManager = BattleManagerBase.GetIns();
            _cardView = cardView;
            _position = pos;
            _isLegend = isLegend;

            //カードを非表示にする
            _battleManager.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
            {
                _cardView.GameObject.SetActive(false);
            }));
        }

        /// <summary>
        /// 対象カードの移動先であるカードホルダーを設定しておく
        /// </summary>
        protected virtual VfxBase PrepareMoveCard(GameObject cardHolder)
        {
            // Resets the card to a known state before it moves: stops its tweens, zeros the wrap
            // object's local offset and angles, hides the hand info, and places it under the 3D
            // container at the holder with rotation (0, 180, -80). It also shows the hand face
            // instead of the field mesh.
            return InstantVfx.Create(() =>
            {
                iTween.Stop(_cardView.GameObject);
                _cardView.CardWrapObject.transform.localPosition = Vector3.zero;
                _cardView.CardWrapObject.transform.localEulerAngles = Vector3.zero;
                // The view is deactivated while it is reparented and placed, and reactivated
                // afterwards.
                _cardView.GameObject.SetActive(false);
                _cardView.HideHandCardInfo();
                _cardView.GameObject.transform.parent = _battleManager.Battle3DContainer.transform;
                _cardView.GameObject.transform.position = cardHolder.transform.position;
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0f, 180f, -80f);
                _cardView.GameObject.SetActive(true);
                _cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
                _cardView.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
                _cardView.CardTemplate.SkillIconTemp.gameObject.SetActive(false);
                // Units also switch from the field attack and life panels and the evolved mesh
                // back to the hand labels.
                if (_cardView.CardInfo.IsUnit)
                {
                    _cardView.CardTemplate.NormalAtkLabelTemp.gameObject.SetActive(true);
                    _cardView.CardTemplate.NormalLifeLabelTemp.gameObject.SetActive(true);
                    _cardView.CardTemplate.FieldEvolMeshTemp.gameObject.SetActive(false);
                    _cardView.CardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                    _cardView.CardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Moves the card to _position in world space over 0.4s while a 0.39s turn and a 0.39s
        /// scale run alongside, and plays the open effect once the 0.4s wait is over.
        /// </summary>
        protected VfxBase MoveCard()
        {
            // リカバリー時か手札が非表示の時には演出を行わない
            if (BattleManagerBase.GetIns().IsRecovery ||
                !BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.HandControl.IsVisibleHand())
            {
                // During recovery, or when the player's hand is hidden, no sounds, tweens or open
                // effect play.
                return NullVfx.GetInstance();
            }

            var sequence = SequentialVfxPlayer.Create();

            sequence.Register(InstantVfx.Create(() =>
            {
                cardDrawSound();

                // islocal is false here, so _position is a world position, whereas MoveCardCenter
                // treats it as local.
                iTween.MoveTo(_cardView.GameObject, iTween.Hash(
                    "position", _position,
                    "time", CARD_MOVE_TIME,
                    "islocal", false,
                    "easetype", iTween.EaseType.easeOutCirc));

                // RotateFrom animates from (0, 176, -80) to the angles set here, so setting (0,
                // -2, 0) first decides where the turn ends.
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0, -2, 0);
                iTween.RotateFrom(_cardView.GameObject, iTween.Hash(
                    "x", 0f,
                    "y", 176f,
                    "z", -80f,
                    "time", CARD_TURN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad));

                cardOpenSound();
                // Scales to 1 on each axis, starting from whatever scale the view already has.
                iTween.ScaleTo(_cardView.GameObject, iTween.Hash(
                    "x", 1.0f,
                    "y", 1.0f,
                    "z", 1.0f,
                    "time", CARD_TURN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo));
            }));

            // The 0.4s wait covers the move and the 0.39s turn and scale before the open effect
            // plays.
            sequence.Register(WaitVfx.Create(CARD_MOVE_TIME));
            sequence.Register(InstantVfx.Create(() =>
            {
                PlayCardOpenEffect();
            }));

            return sequence;
        }

        /// <summary>
        /// A variant that treats _position as local and runs the move, turn and scale together for
        /// 0.4s each, playing the draw and open sounds but no open effect.
        /// </summary>
        protected VfxBase MoveCardCenter()
        {
            var sequence = SequentialVfxPlayer.Create();
            var subPlayer = ParallelVfxPlayer.Create();

            sequence.Register(InstantVfx.Create(() =>
            {
                cardDrawSound();
            }));

            subPlayer.Register(InstantVfx.Create(() =>
            {
                iTween.MoveTo(_cardView.GameObject, iTween.Hash(
                    "position", _position,
                    "time", CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutCirc));
            }));

            subPlayer.Register(InstantVfx.Create(() =>
            {
                // The turn ends at zero local angles, unlike MoveCard's (0, -2, 0).
                _cardView.GameObject.transform.localEulerAngles = Vector3.zero;
                iTween.RotateFrom(_cardView.GameObject, iTween.Hash(
                    "x", 0f,
                    "y", 176f,
                    "z", -80f,
                    "time", CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad));

                cardOpenSound();
            }));

            subPlayer.Register(InstantVfx.Create(() =>
            {
                iTween.ScaleTo(_cardView.GameObject, iTween.Hash(
                    "x", 1.0f,
                    "y", 1.0f,
                    "z", 1.0f,
                    "time", CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo));
            }));
            // Keeps the parallel player open for the 0.4s of the tweens it started.
            subPlayer.Register(WaitVfx.Create(CARD_MOVE_TIME));

            sequence.Register(subPlayer);

            return sequence;
        }

        /// <summary>
        /// Only legend cards get the rare effect, placed at the card's position and matched to its
        /// rotation; a null effect is skipped.
        /// </summary>
        protected virtual void PlayCardOpenEffect()
        {
            if (_isLegend)
            {
                Effect effect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_RARE_1, _cardView.Transform.position);
                if (effect != null)
                {
                    effect.GetGameObjIns().transform.rotation = _cardView.Transform.rotation;
                }
            }
        }

        protected void cardOpenSoundLg()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN_LG, false);
        }

        protected void cardOpenSound()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN, false);
        }

        protected void cardDrawSound()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW, false);
        }

        /// <summary>
        /// カードビューを回転+カード名表示する
        /// </summary>
        public static void RotateToAndShowCardName(IBattleCardView cardView, System.Collections.Hashtable iTweenHash)
        {
            // The name label is shown before the rotation described by the caller's hash starts.
            cardView.CardTemplate.ShowNameLabel();
            iTween.RotateTo(cardView.GameObject, iTweenHash);
        }
    }

    /// <summary>
    /// プレイヤーのカードを開くVFX
    /// </summary>
    public class PlayerOpenCardVfx : OpenCardVfx
    {
        public PlayerOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            // Init must run before RegisterOpenCardVfx, because registration reads _cardView and
            // _battleManager.
            Init(cardView, pos, isLegend);
            RegisterOpenCardVfx();
        }
        
        private void RegisterOpenCardVfx()
        {
            bool isPlayer = _cardView.CardInfo.IsPlayer;

            // Order: stop the card mask, prepare at CardHolder, update the dummy deck, then
            // MoveCard.
            Register(new StopCardMaskVfx(_cardView));
            Register(PrepareMoveCard(_battleManager.CardHolder));
            // The deck count is read when the sequence is built, not when it plays.
            Register(new DummyDeckChangeCardVfx(_cardView.CardInfo.IsPlayer, _battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
            Register(MoveCard());
        }
    }

    /// <summary>
    /// 対戦相手のカードを開く
    /// </summary>
    public class OpponentOpenCardVfx : OpenCardVfx
    {
        public OpponentOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            Init(cardView, pos, isLegend);
            RegisterOpenCardVfx();
        }

        private void RegisterOpenCardVfx()
        {
            var isPlayer = _cardView.CardInfo.IsPlayer;
            // Admin watch gets the full player-style reveal at ECardHolder and calls
            // base.PrepareMoveCard for the complete reset instead of this class's lighter
            // override.
            if (GameMgr.GetIns().IsAdminWatch)
            {
                Register(new StopCardMaskVfx(_cardView));
                Register(base.PrepareMoveCard(_battleManager.ECardHolder));
                Register(new DummyDeckChangeCardVfx(_cardView.CardInfo.IsPlayer, _battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
                Register(MoveCard());
            }
            else
            {
                // Otherwise the card is only placed at the enemy holder, and the last step sets
                // this player's IsEnd directly when it runs.
                Register(PrepareMoveCard(_battleManager.ECardHolder));
                Register(new DummyDeckChangeCardVfx(_cardView.CardInfo.IsPlayer, _battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
                Register(InstantVfx.Create(() =>
                {
                    IsEnd = true;
                }));
            }
        }

        /// <summary>
        /// 相手カードの演出に合わせるためカード画像のターンを呼ばないように変更する
        /// </summary>
        protected override VfxBase PrepareMoveCard(GameObject cardHolder)
        {
            // A lighter placement: it does not reset the wrap object, labels or meshes, and it
            // uses rotation (0, 180, -100) instead of -80.
            return InstantVfx.Create(() =>
            {
                iTween.Stop(_cardView.GameObject);
                _cardView.GameObject.SetActive(false);
                _cardView.GameObject.transform.parent = _battleManager.Battle3DContainer.transform;
                _cardView.GameObject.transform.position = cardHolder.transform.position;
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0f, 180, -100);
                _cardView.GameObject.SetActive(true);
                _cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Activates cardView, plays the draw sound, and turns this VFX's own card view to local Z
        /// 180 over 0.2s.
        /// </summary>
        public void MoveSpin(IBattleCardView cardView)
        {
            cardView.GameObject.SetActive(true);

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW, false);

            iTween.RotateTo(_cardView.GameObject, iTween.Hash(
                "z", 180f,
                "time", 0.2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
        }
    }
}
