/*
 * Plays the deck-out animations for the player, the enemy and the deck-out win. Each one builds a
 * sequence of instant steps and timed waits sized to the tweens. The moved card is passed between
 * steps through a captured local that the first step sets. The loss versions take a card from the
 * owner's holder, fling it away while turning it red, and hide it. They then play the class effect
 * and a camera shake. The win version loads two effects behind loading screens, moves the card to
 * the center, tints it gold and sends an effect to the opposing class.
 */
using Cute;
using UnityEngine;
using UnityEngine.Serialization;
// using Cute.Cri; (no type of this namespace is used, and none is in the build)
using static Cute.Toolbox;

namespace Wizard.Battle.View.Vfx
{
    // デッキ切れ演出

    /// <summary>
    /// プレイヤーのデッキ切れ演出
    /// </summary>
    public class PlayerDeckOutVfx : SequentialVfxPlayer
    {
        private BattlePlayer _battlePlayer;
        private BattleManagerBase _battleMgr;

        public PlayerDeckOutVfx(BattlePlayer battlePlayer, BattleManagerBase battleMgr)
        {
            _battlePlayer = battlePlayer;
            _battleMgr = battleMgr;

            // Set by the first step and read by the later ones, so the steps must keep this order.
            GameObject card = null;

            // デッキのカードの移動演出
            Register(SequentialVfxPlayer.Create(
                // カードが画面右下に移動
                InstantVfx.Create(() =>
                {
                    // Takes the holder child at the index GetMaxDeckCount returns, moves it under
                    // the battle container and onto layer 31.
                    card = _battleMgr.CardHolder.transform.GetChild(_battleMgr.GetMaxDeckCount(true)).gameObject;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
                    card.transform.parent = _battleMgr.BtlContainer.transform;
                    MotionUtils.SetLayerAll(card.gameObject, 31);
                    // Positions are local because islocal is set; the 1 second tween matches the
                    // WaitVfx that follows.
                    iTween.MoveTo(card.gameObject,
                        iTween.Hash("position", new Vector3(180f, -100f, -500f), "time", 1f, "islocal", true,
                            "easetype", iTween.EaseType.easeInOutExpo));
                    iTween.RotateTo(card.gameObject,
                        iTween.Hash("rotation", new Vector3(-10f, 0f, 0f), "time", 1f, "islocal", true, "easetype",
                            iTween.EaseType.easeInOutExpo));
                }),
                WaitVfx.Create(1f),
                // カードを移動させつつ赤くする
                InstantVfx.Create(() =>
                {
                    // Move, rotation and red color tween all last 0.5 seconds, matching the next
                    // wait, after which the card is hidden.
                    iTween.MoveTo(card.gameObject,
                        iTween.Hash("position", new Vector3(500f, 50f, -200f), "time", 0.5f, "islocal", true, "easetype",
                            iTween.EaseType.easeInExpo));
                    iTween.RotateTo(card.gameObject,
                        iTween.Hash("rotation", new Vector3(-10f, 0f, -40f), "time", 0.5f, "islocal", true, "easetype",
                            iTween.EaseType.easeInExpo));
                    TweenColor.Begin(card.gameObject, 0.5f, Color.red);
                }),
                WaitVfx.Create(0.5f),
                InstantVfx.Create(() =>
                {
                    card.SetActive(false);
                })));

            // クラス演出
            Register(SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    // During recovery the class effect is skipped but the camera shake still runs;
                    // ShakeCamera and ShakeComplete are called while the constructor builds the
                    // list, and the 0.5 second wait between them matches the shake length.
                    if (!BattleManagerBase.GetIns().IsRecovery)
                    {
                        // The class effect is tilted by +40 degrees on z, the mirror of the
                        // enemy's -40.
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CLASS_DECKOUT_1, _battlePlayer.Class.BattleCardView.GameObject.transform.position)
                            .GetGameObjIns().transform.localRotation =
                            Quaternion.Euler(new Vector3(0f, 0f, 40f));
                    }
                }),
                WaitVfx.Create(0.1f),
                battlePlayer.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f),
                WaitVfx.Create(0.5f),
                battlePlayer.BattleCamera.ShakeComplete()));
        }
    }

    /// <summary>
    /// エネミーのデッキ切れ演出
    /// </summary>
    public class EnemyDeckOutVfx : SequentialVfxPlayer
    {
        private BattleEnemy _battleEnemy;
        private BattleManagerBase _battleMgr;

        public EnemyDeckOutVfx(BattleEnemy battleEnemy, BattleManagerBase battleMgr)
        {
            _battleEnemy = battleEnemy;
            _battleMgr = battleMgr;

            GameObject card = null;

            // デッキのカードの移動演出
            Register(SequentialVfxPlayer.Create(
                // カードが画面右下に移動
                InstantVfx.Create(() =>
                {
                    // Same steps as the player version, but the card comes from the enemy holder,
                    // leaves toward (550, -100, -150) with a +40 z turn, and the class effect
                    // tilts -40.
                    card = _battleMgr.ECardHolder.transform.GetChild(_battleMgr.GetMaxDeckCount(false)).gameObject;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
                    card.transform.parent = _battleMgr.BtlContainer.transform;
                    MotionUtils.SetLayerAll(card.gameObject, 31);
                    iTween.MoveTo(card.gameObject,
                        iTween.Hash("position", new Vector3(180f, -100f, -500f), "time", 1f, "islocal", true,
                            "easetype", iTween.EaseType.easeInOutExpo));
                    iTween.RotateTo(card.gameObject,
                        iTween.Hash("rotation", new Vector3(-10f, 0f, 0f), "time", 1f, "islocal", true, "easetype",
                            iTween.EaseType.easeInOutExpo));
                }),
                WaitVfx.Create(1f),
                // カードを移動させつつ赤くする
                InstantVfx.Create(() =>
                {
                    iTween.MoveTo(card.gameObject,
                        iTween.Hash("position", new Vector3(550f, -100f, -150f), "time", 0.5f, "islocal", true,
                            "easetype", iTween.EaseType.easeInExpo));
                    iTween.RotateTo(card.gameObject,
                        iTween.Hash("rotation", new Vector3(-10f, 0f, 40f), "time", 0.5f, "islocal", true, "easetype",
                            iTween.EaseType.easeInExpo));
                    TweenColor.Begin(card.gameObject, 0.5f, Color.red);
                }),
                WaitVfx.Create(0.5f),
                InstantVfx.Create(() =>
                {
                    card.SetActive(false);
                })));

            // クラス演出
            Register(SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    if (!BattleManagerBase.GetIns().IsRecovery)
                    {
                        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CLASS_DECKOUT_1, _battleEnemy.Class.BattleCardView.GameObject.transform.position)
                            .GetGameObjIns().transform.localRotation =
                            Quaternion.Euler(new Vector3(0f, 0f, -40f));
                    }
                }),
                WaitVfx.Create(0.1f),
                battleEnemy.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f),
                WaitVfx.Create(0.5f),
                battleEnemy.BattleCamera.ShakeComplete()));
        }
    }

    // デッキ切れ勝利演出
    public class DeckOutWinVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Local position in the battle container that the card moves to.
        /// </summary>
        public static readonly Vector3 CARD_EFFECT_POSITION = new Vector3(0f, -110f, -500f);

        private static readonly float MOVE_TIME = 1f;
        private static readonly float EFFECT_TIME = 2f;
        private static readonly float EFFECT_DELAY_TIME = 0.75f;
        private static readonly float EFFECT_MOVE_TIME = 0.25f;

        private static readonly string DECK_OUT_WIN_EFFECT = "stt_deckout_win_1";
        private static readonly string DECK_OUT_EFFECT     = "btl_deckout_change_1";
        private static readonly string SE_DECK_OUT_WIN     = "se_btl_deckout_win_1";
        private static readonly Color  CARD_COLOR          = new Color(1f, 0.875f, 0.25f);

        public DeckOutWinVfx(BattlePlayerBase battlePlayer) : base()
        {
            BattleManagerBase battleMgr = battlePlayer.BattleMgr;
            // The card is taken from the holder of the given side: CardHolder for the player,
            // ECardHolder otherwise.
            var               holderObject = battlePlayer.IsPlayer ? battleMgr.CardHolder : battleMgr.ECardHolder;
            GameObject        card  = null;

            GameObject effectGameObject = null;
            GameObject deckOutEffect = null;

            // Both loaders store their result in the captured locals, and later steps read them
            // through lambdas.
            var waitLoadEffectVfx = new WaitLoadEffectVfx(DECK_OUT_WIN_EFFECT, 
                e => { effectGameObject = e;});
            
            var waitLoadEffectAndSetSeVfx = new WaitLoadEffectAndSetSeVfx(DECK_OUT_EFFECT, SE_DECK_OUT_WIN,
                e => { deckOutEffect = e;});
            
            // Both loads, each wrapped by CreateNowLoadingVfx, come before any step that touches
            // the card.
            Register(SequentialVfxPlayer.Create(
                // エフェクトと演出用カードのロード待ち
                UIManager.GetInstance().CreateNowLoadingVfx(waitLoadEffectVfx),
                UIManager.GetInstance().CreateNowLoadingVfx(waitLoadEffectAndSetSeVfx),
                InstantVfx.Create(() =>
                {
                    card = holderObject.transform.GetChild(battleMgr.GetMaxDeckCount(battlePlayer.IsPlayer)).gameObject;
                    card.transform.SetParent(battleMgr.BtlContainer.transform);
                    iTween.MoveTo(card, iTween.Hash("position", CARD_EFFECT_POSITION, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
                    iTween.RotateTo(card, iTween.Hash("rotation", SetShortageDeckWinVfx.CARD_EFFECT_ROTATION, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
                }),
                new PlayEffectAndSeVfx(() => deckOutEffect, Vector3.zero, false, false),
                WaitVfx.Create(MOVE_TIME / 2),
                // カードを金色に光らせる
                InstantVfx.Create(() =>
                {
                    // Starts halfway through the 1 second move and lasts the other half, so the
                    // card is gold when it arrives and the win effect then plays at its position.
                    TweenColor.Begin(card.gameObject, MOVE_TIME / 2, CARD_COLOR);
                }),
                WaitVfx.Create(MOVE_TIME / 2),
                new PlayEffectVfx(() => effectGameObject, () => card.transform.position),
                InstantVfx.Create(() =>
                {
                    // The effect is placed at the card again before the tween, then sent toward
                    // the class of the side opposite battlePlayer.
                    effectGameObject.transform.position = card.transform.position;
                    Vector3 victimPosition = battlePlayer.IsPlayer ? battleMgr.BattleEnemy.Class.BattleCardView.Transform.position : battleMgr.BattlePlayer.Class.BattleCardView.Transform.position;
                    
                    // Example: an EFFECT_TIME of 2 gives a 1.5 second delay and a 0.5 second move;
                    // the two waits below use the same values, so the card hides as the effect
                    // leaves and the shake starts when the effect arrives.
                    iTween.MoveTo(effectGameObject, iTween.Hash(
                        "position", victimPosition, 
                        "time", EFFECT_TIME * EFFECT_MOVE_TIME, 
                        "delay", EFFECT_TIME * EFFECT_DELAY_TIME, 
                        "easetype", iTween.EaseType.easeInQuad));
                }),
                WaitVfx.Create(EFFECT_TIME * EFFECT_DELAY_TIME),
                InstantVfx.Create(() =>
                {
                    card.SetActive(false);
                }),
                WaitVfx.Create(EFFECT_TIME * EFFECT_MOVE_TIME),
                InstantVfx.Create(() =>
                {
                    Skill_special_win.ShakeScreen(10);
                })
                ));
        }
    }
}
