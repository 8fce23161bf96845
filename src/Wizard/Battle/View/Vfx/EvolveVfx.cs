/*
 * Builds the full on-board evolution animation for one card as a queue of steps that are
 * registered in the constructor and played later. The steps lock touch and the player's UI, load
 * the three evolution effects and the card's 2D effect, play emotion and voice, and darken the
 * background. The card is then lifted toward the camera, its art and stats are swapped, it is spun
 * and burst, and it is flown back to its board slot and re-laid out. Values that only exist at
 * play time, such as the loaded effect objects, the original local position and the final slot
 * position, are held in captured locals. Lambdas registered earlier write them and later ones read
 * them. Touch is locked through `ToggleTouchable(false)` at the start and released by
 * `ToggleTouchable(true)` near the end.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;
// using Wizard.Battle.View.Vfx.Emotion; (no such namespace; nothing here used it)

namespace Wizard.Battle.View.Vfx
{
    /// <summary>進化ビジュアル</summary>
    public class EvolveVfx : EvolveVfxBase
    {
        /// <summary>
        /// カード最前面で進化演出させるチュートリアルかどうか
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsCardFront(BattleCardBase card) {
            // True only for the player's own card while the player character data has
            // `IsNoEvolveShift` set. In that case the card is drawn on top by moving it onto other
            // layers and raising the particle camera's depth.
            return card.IsPlayer && GameMgr.GetIns().GetDataMgr().GetPlayerCharaData().IsNoEvolveShift;
        }

        /// <summary>
        /// Duration in seconds passed to each `PlayEmotion` call for the evolution emotion.
        /// </summary>
        private readonly float SHOW_EMOTION_TIME = 3f;

        /// <summary>
        /// Touch-blocking step registered by `ToggleTouchable(false)` and ended by
        /// `ToggleTouchable(true)`. While one is held, a second call to turn touch off does not
        /// register another.
        /// </summary>
        private CanNotTouchCardVfx _canNotTouchCardVfx;
        /// <summary>
        /// Captured once at construction, so the UI restore in `ToggleTouchable` follows the turn
        /// owner as it was when the animation was built, not when it ends.
        /// </summary>
        private bool _isSelfTurn;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="card">カード</param>
        /// <param name="resourceMgr">リソースマネージャー</param>
        /// <param name="isNotConsumeEp">EPを消費しないか</param>
        public EvolveVfx(BattleCardBase card, IBattleResourceMgr resourceMgr, bool isNotConsumeEp = false)
        {
            GameObject ef = null;
            var battleManager = BattleManagerBase.GetIns();
            _isSelfTurn = battleManager.BattlePlayer.IsSelfTurn;
            if (_isSelfTurn)
            {
                //--進化演出中は盤面を触れないようにする -> OnPoseUpdateを呼ばないために
                battleManager.BattlePlayer.PlayerBattleView.IsEvolutionVfx = true;
            }
            var particleCamera = battleManager.SubParticleCamera;
            var cardTemplate = card.BattleCardView.CardTemplate;
            Vector3 cardPos = Vector3.zero;
            // These three stay null until the `WaitLoadEffectVfx` callbacks below run, which is
            // why later steps read them through lambdas instead of capturing the values now.
            var effect1GameObject = (GameObject)null;
            var effect2GameObject = (GameObject)null;
            var effect3GameObject = (GameObject)null;
            Vector3 cardFinalGlobalPosition = Vector3.zero;
            var isCardFront = IsCardFront(card);

            //--カードタッチ、ドラッグの制限開始
            ToggleTouchable(false);

            // 詳細を開いていたら非表示にする
            Register(InstantVfx.Create(() => {
                // Turn-end button, menu and log buttons are hidden only for the local player's
                // card. `ToggleTouchable(false)` does the same based on the turn owner, and in the
                // player's case both apply.
                if (card.SelfBattlePlayer.IsPlayer)
                {
                    battleManager.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
                    battleManager.BattleUIContainer.DisableMenu(false);
                    BattleLogManager.GetInstance().DisableButton();
                }
                // Closes the detail panel only when it is showing this exact card.
                if(battleManager.DetailMgr.DetailPanelControl._card == card) {
                    battleManager.BattlePlayer.PlayerBattleView.HideDetailPanel();
                }
                //観戦の場合要素を戻す
                if (GameMgr.GetIns().IsWatchBattle
                    && battleManager is NetworkWatchBattleMgr manager) {
                    battleManager.VfxMgr.RegisterImmediateVfx(manager.CreateVfxResetPositionByCardBase(card));
                }
            }));

            //--進化開始SE
            Register(InstantVfx.Create(() => {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_EVO_4, card.BattleCardView.GameObject.transform.position, null);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3);
            }));

            //--エフェクトの読み込み
            var parameter = card.BaseParameter;
            // Only the first configured effect path is used. With no path, an empty name is passed
            // on to the loader and to `BattleEffectPlaybackVfx`.
            var imageName = (parameter.EvolEffectPath.Length > 0) ? parameter.EvolEffectPath[0] : "";
            var effectLoadPlayer = ParallelVfxPlayer.Create(
                new WaitLoadResourceVfx(
                    new[] {
                        Cute.Toolbox.ResourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false),
                    },
                    () => { }),
                new WaitLoadEffectVfx("cmn_card_evo_1", e => effect1GameObject = e),
                new WaitLoadEffectVfx("cmn_card_evo_2", e => effect2GameObject = e),
                new WaitLoadEffectVfx("cmn_card_evo_3", e => effect3GameObject = e)
            );
            // The parallel load is wrapped in a now-loading mask, so every later step waits until
            // all four loads have finished and the effect objects are set.
            var mask = UIManager.GetInstance().CreateNowLoadingVfx(effectLoadPlayer);
            Register(mask);

            //--盤面カードのフレームエフェクトを非表示
            Register(InstantVfx.Create(() => {
                card.BattleCardView._inPlayFrameEffect.HideFrameEffect();
            }));

            //--EP表示を更新
            var selfPlayer = card.SelfBattlePlayer;
            // Refreshes the EP display to the player's current EP count and evolve-wait turn
            // count. The icon is then forced to its off sprite.
            Register(new UpdateEpVfx(selfPlayer.BattleView, selfPlayer.CurrentEpCount, selfPlayer.EvolveWaitTurnCount));
            Register(InstantVfx.Create(() => {
                    selfPlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off";
            }));

            //--主人公に残像を生成
            Register(CreateEvolveTrailEffect(card, isNotConsumeEp));

            //--感情演出
            ParallelVfxPlayer startEmotionVfx = ParallelVfxPlayer.Create();

            //--進化2,3回目の時の対応 out客席感情、進化1回目ごとのSE対応
            var cumulativeEvolutionCount = (card.SelfBattlePlayer._cumulativeEvolutionCount - 1)%3+1;
            var skinSuffix = "";
            // With an evolve skin, only the first evolution keeps 1. Later ones alternate through
            // n % 2 + 2: the 2nd gives 2, the 3rd gives 3 and the 4th gives 2. The voice suffix
            // "2" is also selected.
            if (GameMgr.GetIns().GetDataMgr().IsEvolveSkin(card.IsPlayer)) {
                if (card.SelfBattlePlayer._cumulativeEvolutionCount == 1)
                {
                    cumulativeEvolutionCount = 1;
                }
                else
                {
                    cumulativeEvolutionCount = card.SelfBattlePlayer._cumulativeEvolutionCount % 2 + 2;
                    skinSuffix = "2";
                }
            }


            // The counter picks which evolution emotion the player character plays. Any value
            // other than 2 or 3 falls back to the first one.
            switch (cumulativeEvolutionCount)
            {
                case 2:
                    startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_2, SHOW_EMOTION_TIME));
                    break;
                case 3:
                    startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_3, SHOW_EMOTION_TIME));
                    break;
                default:
                    startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_1, SHOW_EMOTION_TIME));
                    break;
            }

            var classCard = card.SelfBattlePlayer.Class;
            //--ドレスコード別の進化音声は、skinSuffixで切り分ける
            var skinId = card.SelfBattlePlayer.IsPlayer ? GameMgr.GetIns().GetDataMgr().GetPlayerSkinId() : GameMgr.GetIns().GetDataMgr().GetEnemySkinId();
            // The skin id comes from the player or enemy side to match the card's owner. It is
            // combined with the suffix chosen above to pick the evolve voice.
            startEmotionVfx.Register(classCard.ClassBattleCardView.ClassCharacter.PlaySkinEvolveSe(skinId.ToString(), skinSuffix));

            Register(InstantVfx.Create(()=>{
                // The emotion and voice are handed to the manager as an immediate step, so they
                // play on their own instead of blocking this queue.
                card.SelfBattlePlayer.BattleMgr.VfxMgr.RegisterImmediateVfx(startEmotionVfx);
            }));

            //--クラス進化ゆれを開始
            //--ゆれ開始を遅らせる対応
            var evolveDelayAfterPreEvolve = SequentialVfxPlayer.Create();
            // The optional shake delay is given in frames and converted to seconds at the current
            // frame rate. For example, 6 frames at 30 fps waits 0.2 s. The wait is skipped if
            // either value is zero or less.
            int evolveDelayFrame = GameMgr.GetIns().GetDataMgr().GetEvolutionDelayFrame(true);
            int frameRate = Cute.Toolbox.QualityManager.GetFrameRate();
            if (evolveDelayFrame > 0 && frameRate > 0)
            {
                evolveDelayAfterPreEvolve.Register(WaitVfx.Create((float)evolveDelayFrame / frameRate));
            }
            evolveDelayAfterPreEvolve.Register(InstantVfx.Create(()=>{
                classCard.ClassBattleCardView.StartOutFrame();
            }));
            Register(ParallelVfxPlayer.Create(

                //---ゆれ開始
                evolveDelayAfterPreEvolve
                ,
                InstantVfx.Create(() => {

                    //--カード最前面表示の要望対応
                    if (isCardFront)
                    {
                        if (this is Class3dEvolveVfx)
                        {
                            effect2GameObject.SetLayer((int)Global.Layer.CARD_FRONT); // 魔法陣
                            effect3GameObject.SetLayer((int)Global.Layer.CARD_FRONT); // 気
                        }
                        else
                        {
                            particleCamera.depth = 14.0f; // 最前面に表示
                            effect3GameObject.SetLayer((int)Global.Layer.BATTLE_CARD); // 気
                        }
                    }

                    //--カード位置を保存
                    cardPos = card.BattleCardView.GameObject.transform.localPosition;

                    // 背景暗転演出
                    card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();

                    //--カードの向きを設定
                    card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 180f, 0f));

                    //--CardWrapObjectの回転、位置を元に戻す
                    iTween.Stop(card.BattleCardView.CardWrapObject);
                    card.BattleCardView.CardWrapObject.transform.localPosition = Vector3.zero;
                    card.BattleCardView.CardWrapObject.transform.localRotation = Quaternion.identity;

                    //--カードを進化前のステータスに設定
                    card.BattleCardView.UpdateOffence(card.BaseParameter.Atk);
                    card.BattleCardView.UpdateLife(card.BaseParameter.Life);

                    //--カードを手前に戻す
                    iTween.MoveTo(
                        card.BattleCardView.GameObject,
                        iTween.Hash("position", new Vector3(-0.25f, -0.25f, -1.2f), "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                    OpenCardVfx.RotateToAndShowCardName(
                        card.BattleCardView,
                        iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }
            )
                ,
                //--ゆれ中エフェクト
                new PlayEffectVfx(() => { return effect1GameObject; }, card.BattleCardView.GameObject.transform)
                ,
                //--ゆれ時間
                WaitVfx.Create(0.25f)
                )
            );

            //--絵を進化前に設定
            Register(InstantVfx.Create(() => {
                // Switches the template to the plain, unevolved card face: normal mesh and labels
                // on, in-play stat frames, field mesh, skill icons and the in-play model off.
                cardTemplate.NormalCardBaseMeshTemp.gameObject.SetActive(true);
                cardTemplate.CardNormalTemp.gameObject.SetActive(true);
                cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                cardTemplate.NormalAtkLabelTemp.gameObject.SetActive(true);
                cardTemplate.NormalLifeLabelTemp.gameObject.SetActive(true);
                cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
                cardTemplate.SkillIconTemp.gameObject.SetActive(false);
                card.BattleCardView.InPlayModelActive = false;

                //--カード最前面表示の要望対応
                if (isCardFront)
                {
                    battleManager.EvolveCardHolder.SetLayerAll((int)Global.Layer.BATTLE_CARD);
                    card.BattleCardView.GameObject.transform.SetParent(battleManager.EvolveCardHolder.transform);
                    card.BattleCardView.GameObject.SetLayerAll((int)Global.Layer.BATTLE_CARD);

                    // Deactivating and reactivating right after the reparent and layer change
                    // makes Unity run the object's disable and enable handlers again.
                    card.BattleCardView.GameObject.SetActive(false);
                    card.BattleCardView.GameObject.SetActive(true);
                }
            }));

            Register(WaitVfx.Create(0.25f)); //--進化前の絵を見せておくため

            //--進化！！！
            var evolveVfxs = ParallelVfxPlayer.Create();

            //--連続カメラシェイク
            for (int i = 0; i < 5; ++i)
            {
                // Five overlapping shakes whose strength grows 0, 0.02, 0.04, 0.06, 0.08 per axis,
                // with the third argument growing 0, 0.1 … 0.4. Together they build a rising
                // rumble.
                evolveVfxs.Register(card.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (i * 0.02f), 0.1f, i * 0.1f));
            }

            //--<EVOLVE>の出現エフェクト
            evolveVfxs.Register(new PlayEffectVfx(() => { return effect2GameObject; }, card.BattleCardView.Transform));
            Register(evolveVfxs);
            Register(WaitVfx.Create(0.3f)); //--進化時演出が終わるタイミング

            Register(InstantVfx.Create(() => {
                card.BattleCardView.CardWrapObject.SetActive(false);

                card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost,
                card.BaseParameter.CardName, card.IsInplay, false);
            }));

            // The image swap is always applied. The name swap only applies to choice-evolution
            // cards.
            Register(new EvolveImageChangeVfx(card, resourceMgr));

            //--CardNameの変更
            if (card.IsChoiceEvolutionCard)
            {
                Register(new EvolveNameChangeVfx(card));
            }

            Register(InstantVfx.Create(() => {
                // The normal-face labels receive the evolved base values from the parameter, and
                // the cost is refreshed from the parameter's cost.
                cardTemplate.NormalAtkLabelTemp.text = parameter.EvoAtk.ToString();
                cardTemplate.NormalLifeLabelTemp.text = parameter.EvoLife.ToString();
                card.BattleCardView.UpdateCostWithoutFixedUse(parameter.Cost);

                cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                cardTemplate.SkillIconTemp.gameObject.SetActive(false);
                cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
                cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(false);
                card.BattleCardView.CardWrapObject.SetActive(false);
                card.BattleCardView.InPlayModelActive = false;
            }));

            // バトルカメラシェイク終了
            Register(card.BattleCardView.m_BattleCamera.ShakeComplete());

            //--カードの回転を描いている時に爆発
            Register(ParallelVfxPlayer.Create(
                    InstantVfx.Create(() => {
                        iTween.Stop(card.BattleCardView.GameObject);
                        card.BattleCardView.GameObject.transform.position = new Vector3(-0.25f, -0.25f, -1.2f);
                        card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 0, 0));
                        iTween.RotateBy(
                            card.BattleCardView.GameObject,
                            iTween.Hash("y", 0.97f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
                    }),
                    new PlayEffectVfx(() => { return effect3GameObject; }, card.BattleCardView.GameObject.transform)
                )
            );

            //--カードを再表示
            Register(InstantVfx.Create(() => {
                card.BattleCardView.CardWrapObject.SetActive(true);
            }));

            Register(WaitVfx.Create(0.3f));
            Register(InstantVfx.Create(() => {
                iTween.RotateBy(
                    card.BattleCardView.GameObject,
                    iTween.Hash("y", 0.05f, "time", 1.2f, "easetype", iTween.EaseType.easeOutQuad));
            }));

            //--回転を待つ
            Register(WaitVfx.Create(1f));
            // Adds 0.2 s of extra wait at exactly 60 fps.
            if (60 == Cute.Toolbox.QualityManager.GetFrameRate()) {
                Register(WaitVfx.Create(0.2f));
            }
            // Adds 0.06 s when a shake delay was configured and the front-display flag is off.
            if (evolveDelayFrame > 0 && ! GameMgr.GetIns().GetDataMgr().GetPlayerCharaData().IsNoEvolveShift) {
                Register(WaitVfx.Create(0.06f));
            }
            Register(InstantVfx.Create(() => {
                classCard.ClassBattleCardView.StartIntoFrame();
            }));
            Register(WaitVfx.Create(0.2f));

            Register(InstantVfx.Create(() => {
                // 背景暗転解除演出
                card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeOut();
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_CARD_DROP);
                //--場の位置に回転を戻す
                card.BattleCardView.GameObject.transform.localPosition = cardPos;
                card.BattleCardView.GameObject.transform.rotation = Quaternion.identity;
                card.BattleCardView.CardWrapObject.SetActive(false);
                //--Cmn_card_set_2
                ef = GameMgr.GetIns().GetEffectMgr().Start(
                    EffectMgr.EffectType.CMN_CARD_SET_2,
                    new Vector3(-0.25f, -0.25f, -1.2f)).GetGameObjIns();
                ef.transform.rotation = Quaternion.identity;
            }));
            Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, true));

            Register(InstantVfx.Create(() => {
                //--Cmn_card_set_3
                ef = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_3,
                    new Vector3(-0.25f, -0.25f, -1.2f)).GetGameObjIns();

                //--エフェクトを場のカード位置に飛ばす
                var randomAngle = UnityEngine.Random.value * 360;
                // Final slot position in the player's in-play view. Later lambdas read it from
                // this captured local, including the landing effect, the field effect and the
                // creator effect's position callback.
                cardFinalGlobalPosition = card.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(card.BattleCardView);
                // The curve's middle point is the slot position offset in a random direction. This
                // makes the flight path from the lifted spot to the slot bend differently each
                // time.
                var cardFinalGlobalMiddlePosition = cardFinalGlobalPosition + (Vector3)MotionUtils.GetPositionByAngle(randomAngle);
                Vector3[] path = MotionUtils.GetBezierQuad(ef.transform.position, cardFinalGlobalMiddlePosition, cardFinalGlobalPosition);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_FALL);
                iTween.MoveTo(
                    ef,
                    iTween.Hash("path", path, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad)
                );
            }));

            // Matches the 0.4 s flight tween above, so the impact steps start on arrival.
            Register(WaitVfx.Create(0.4f)); // 移動完了まで待つ
            Register(ParallelVfxPlayer.Create(
                 card.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (card.Cost * 0.03f), 0.3f, 0f),
                InstantVfx.Create(() => {
                    card.BattleCardView.m_BackGround.StartFieldSetEffect(cardFinalGlobalPosition);
                })
                ));

            var creatorVfx = parameter.EvoEffectType;
            var creatorSe = (parameter.EvolSePath.Length > 0) ? parameter.EvolSePath[0] : "";
            Register(new BattleEffectPlaybackVfx(imageName, creatorVfx, creatorSe,
                (effectBattle) => new EvolveEffectBattleVfx(effectBattle, card.BattleCardView, resourceMgr, () => cardFinalGlobalPosition)
                ));

            // 音声再生完了までのWait
            Register(new WaitLoadVoiceResourceVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.VoiceId));

            Register(new PlayCRISoundVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.GetEvolutionVoice().Voice));

            Register(ParallelVfxPlayer.Create(
                RefreshAttackAndHealthAfterEvolve(card),
                InstantVfx.Create(() =>
                {
                    if (isCardFront) {
                        card.BattleCardView.GameObject.transform.SetParent(battleManager.GetBattlePlayer(card.IsPlayer).BattleView.SetDeck.transform);
                        card.BattleCardView.GameObject.SetLayerAll((int)Global.Layer.FIELD);
                        battleManager.EvolveCardHolder.SetLayerAll((int)Global.Layer.CARD_FRONT);
                        particleCamera.depth = 12.0f;
                    }
                    var effectCardGameObject = card.BattleCardView.GameObject;
                    // Random tilt of up to ±20° on both x and y, applied while the card lifts to z
                    // -0.2 over 0.2 s before `FallToGroundVfx` drops it.
                    var angle = new Vector3((UnityEngine.Random.value * 40) - 20, (UnityEngine.Random.value * 40) - 20, 0);
                    effectCardGameObject.transform.position = cardFinalGlobalPosition;
                    cardTemplate.SkillIconTemp.gameObject.SetActive(false);
                    card.BattleCardView.CardWrapObject.SetActive(true);

                    iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash("z", -0.2f,
                        "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
                    iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash("rotation", angle,
                        "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));

                }
                )
            ));

            Register(InstantVfx.Create(() => {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_LANDING);
            }));

            Register(InstantVfx.Create(() => {
                var cardEffectPos = cardFinalGlobalPosition;
                // The landing effect is placed 0.02 below the slot position.
                cardEffectPos.y -= 0.02f;
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_LANDING_1,
                        cardEffectPos);
            }));

            //--カメラシェイク終了
            Register(SequentialVfxPlayer.Create(card.BattleCardView.m_BattleCamera.ShakeComplete()));
            Register(InstantVfx.Create(() => {
            }));

            Register(WaitVfx.Create(0.1f));

            //--落ちる
            Register(new FallToGroundVfx(card.BattleCardView.GameObject));

            Register(WaitVfx.Create(0.3f));
            
            // Holds the queue for the evolution voice's wait time.
            Register(WaitVfx.Create(card.BattleCardView.VoiceInfo.GetEvolutionVoice().WaitTime));

            //--カードの大きさが変わるため、再配置をする
            Register(card.SelfBattlePlayer.BattleView.InPlayView.OneTimeRearrangeInplay(0.1f));
            Register(WaitVfx.Create(0.1f));
            Register(InstantVfx.Create(() => {
                // Ends the touch block and, on the player's turn, restores the turn-end button,
                // menu and log buttons.
                ToggleTouchable(true); //タッチ再開
            }));
            Register(InstantVfx.Create(() => {
                BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.IsEvolutionVfx = false;
            }));
            //ここで盤面の進化演出終了

        }

        /// <summary>
        /// タッチON/OFF
        /// </summary>
        /// <param name="on">true:ON</param>
        private void ToggleTouchable(bool on)
        {
            // Touch lock shared with the manager's immediate-step queue. Turning touch off
            // registers a `CanNotTouchCardVfx` there only if none is held, and turning it on ends
            // the held one.
            var battle = BattleManagerBase.GetIns();
            var playerView = BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView;
            //タッチ不可のVfxを登録して、タッチを無効化
            if (on && _canNotTouchCardVfx != null)
            {
                _canNotTouchCardVfx.End();
                _canNotTouchCardVfx = null;
            }
            else if (_canNotTouchCardVfx == null)
            {
                _canNotTouchCardVfx = new CanNotTouchCardVfx(isEventNarration: true);
                battle.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
            }
            // Button changes apply only if it was the local player's turn when the animation was
            // built.
            if (_isSelfTurn)
            {
                if(on)
                {
                    //ターン移動演出予約がある場合は活性化しない
                    if (battle is NewReplayBattleMgr newReplayBattleMgr && newReplayBattleMgr.IsMoveTurnScheduled) return;
                    playerView.ShowTurnEndButton(true);
                    battle.BattleUIContainer.EnableMenu();
                    BattleLogManager.GetInstance().EnableButton();
                }
                else
                {
                    //ターン終了ボタン非表示
                    playerView.TurnEndButtonUI.HideBtn();
                    //画面下部にあるボタン群を押せないように
                    battle.BattleUIContainer.DisableMenu(false);
                    BattleLogManager.GetInstance().DisableButton();
                }
            }
        }
    }
}
