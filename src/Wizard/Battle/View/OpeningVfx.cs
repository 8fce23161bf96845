/*
 * Builds the ordered visual sequence that opens a battle, from loading both leaders to the
 * hand-over to the mulligan or first turn. The abstract OpeningVfx constructor hides both card
 * holders and registers one shared loading-and-reset step. It then hands over to the subclass's
 * RegisterOpeningVfx and, in Avatar format, registers loading of transform candidate cards. The
 * nested step classes (field pan, versus banner with optional rank reward, leader appearance,
 * voice preview, mulligan or immediate start, panel reveals) are building blocks for subclasses to
 * register in their chosen order. Every step writes the static OpenningLogStep as it is built or
 * played, so the last value shows how far the opening got.
 */
using Cute;
using System;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Status;

namespace Wizard.Battle.View
{
    namespace Vfx
    {
        public abstract class OpeningVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Background passed in by the subclass; kept for subclasses to use when they build
            /// their own opening steps.
            /// </summary>
            protected readonly BackGroundBase _backGround;

			/// <summary>
			/// Static and shared by every instance and nested step, so it holds only the most
			/// recently written marker. Some markers are written when a step is constructed and
			/// others only when its lambda runs, so a value can be ahead of what has actually
			/// played.
			/// </summary>
			public static string OpenningLogStep = "";

            protected const float VOICE_WAIT_TIME = 4.7f;

            /// <summary>
            /// Called from the base constructor, so an override runs before the subclass
            /// constructor body. It cannot rely on fields that body sets, but it can use
            /// _backGround, which is assigned first.
            /// </summary>
            public abstract void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass);

            protected OpeningVfx(BackGroundBase backGround)
            {
                _backGround = backGround;

                // The battle manager singleton supplies both sides, their card holders and the
                // shared resource manager used below.
                var battleManager = BattleManagerBase.GetIns();
                BattlePlayer player = battleManager.BattlePlayer;
                BattleEnemy enemy = battleManager.BattleEnemy;

                //カードプレハブ表示を消しておく
				battleManager.CardHolder.SetActive( false );
				battleManager.ECardHolder.SetActive( false );

				ClassBattleCardBase playerClass = player.Class;
                ClassBattleCardBase enemyClass = enemy.Class;

				// Written at construction, before any step plays.
				OpenningLogStep = "start";

                // This group is registered before RegisterOpeningVfx runs, so both leaders are
                // loaded and reset before any subclass step. InitializeClassVfx is called here
                // while building the group, which is why its log marker is set at construction
                // time.
                Register(Create(
                    //装飾群表示
                    InstantVfx.Create(() => 
					{
						// Written only when the fade-to-black step actually plays.
						OpenningLogStep = "fadeBlack";
						UIManager.GetInstance().CreatFadeBlack();
					}),
                    //両者のキャラクターをロード
                    playerClass.LoadResource(),
                    enemyClass.LoadResource(),
                    //両者のキャラクター表示の初期化(トークンを消す,HPを0から表示)
                    this.InitializeClassVfx( playerClass, "InitializePlayerClass" ),
                    this.InitializeClassVfx( enemyClass, "InitializeEnemyClass" ),
                    //手札、リーダー、HPバーをロード
                    player.LoadResources(battleManager.BattleResourceMgr),
                    enemy.LoadResources(battleManager.BattleResourceMgr)));

                //バトル開始VFXを登録
                RegisterOpeningVfx(playerClass, enemyClass);

				//   王者の技の場合はトランスフォーム候補のカードの読み込みを追加しておく
				if( Data.CurrentFormat == Format.Avatar )
				{
					// Takes the first choice skill whose OnWhenChoiceBrave is non-zero. If the
					// leader has none, skill is null and no extra card loading is registered.
					var skill = playerClass.Skills.FirstOrDefault( s => s is Skill_choice && s.OnWhenChoiceBrave != 0 );
					if( skill != null )
					{
						// Reads the card_id option of that skill, passing the given fallback, and
						// parses it into token IDs. Each ID becomes a transform card register step
						// for the player's leader, and the resulting list is then loaded as one
						// registered step after the subclass's opening steps.
						var transformCards =
							SkillOptionValue.ParseOptionTokenID(
								skill.OptionValue.GetOption( SkillFilterCreator.ContentKeyword.card_id, "_OPT_NULL_" ) )
							.Select( id => battleManager.CreateTransformCardRegisterVfx( playerClass, id, true ) ).ToList();
						Register( battleManager.LoadCardResources( transformCards, false ) );
					}
				}
			}

            //リーダーのPPとIDとPowを設定する
            private VfxBase InitializeClassVfx( ClassBattleCardBase classBattleCard, string logMsg )
			{
				// Set while the step is being built, not when it plays; the lambda below appends
				// "Update" when the reset actually runs.
				OpenningLogStep = logMsg;
				// The owner of the leader card; its PP total is re-applied below.
				BattlePlayerBase bp = classBattleCard.SelfBattlePlayer;

                InstantVfx resetHealthVfx = InstantVfx.Create( () =>
				{
					// The life label is first refreshed to the current value. It is recoloured
					// only when the leader is damaged or its maximum is raised above the base. For
					// example, with base 20, max 20 and life 20 nothing changes; life 15 or max 25
					// triggers the recolour.
					classBattleCard.BattleCardView.UpdateLife( classBattleCard.Life );
					if( classBattleCard.Life < classBattleCard.MaxLife || classBattleCard.MaxLife > classBattleCard.BaseMaxLife )
					{
						var label = classBattleCard.BattleCardView.CardTemplate.LifeLabelTemp;
						// Text and outline colours both come from the same triple (base max,
						// current, max), so the label matches the colours used by the attack and
						// health refresh steps.
						label.color = RefreshAttackVfx.GetParameterTextColor(classBattleCard.BaseMaxLife ,classBattleCard.Life, classBattleCard.MaxLife );
						label.effectColor = RefreshHealthVfx.GetParameterHealthFrameColor(classBattleCard.BaseMaxLife, classBattleCard.Life, classBattleCard.MaxLife );
					}
					OpenningLogStep = logMsg + "Update";
				} );

                // Re-applies the owner's current PP total through SetPpTotal with true, so the PP
                // display is rebuilt from the existing value without changing it.
                VfxBase setEpVfx = bp.SetPpTotal(bp.PpTotal, true);

                // The health reset and the PP step are combined into one step and returned to the
                // constructor's loading group.
                return Create(resetHealthVfx, setEpVfx);
            }

			/// <summary>
			/// Static helper for showing a side's status UI in one step, without animation. Nothing
			/// runs until the returned step plays, so it reads the player's deck, graveyard and EP
			/// at that moment rather than when it is created.
			/// </summary>
			public static VfxBase ShowBattleUIImmediatelyVfx(BattlePlayerBase battlePlayerBase, bool fixDirection = false, bool isNewReplay = false, bool isBanmenkun = false )
			{
				return InstantVfx.Create(() =>
				{
					var statusPanel = battlePlayerBase.BattleView.StatusParentPanel;
					// The panel object is expected to carry an IStatusPanelControl component; all
					// status updates below go through it.
					var statusPanelControl = statusPanel.GetComponent<IStatusPanelControl>();
					// The hand is positioned before the panel is activated, so the hand layout is
					// in place when the panel first appears.
					battlePlayerBase.HandControl.SetHandPosition();
					statusPanel.SetActive(true);

					statusPanelControl.ShowStatus(isNewReplay);
					// The first argument is true only while EpTotal is 2 or less. For example,
					// EpTotal 2 passes true and EpTotal 3 passes false.
					statusPanelControl.ShowPpEp(battlePlayerBase.EpTotal <= 2, fixDirection, isNewReplay, isBanmenkun);
					statusPanelControl.SetEp(battlePlayerBase.EvolveWaitTurnCount, battlePlayerBase.CurrentEpCount);
					// Deck and graveyard counters come from the current list sizes, so an empty
					// deck shows 0.
					statusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
					statusPanelControl.SetGrave(battlePlayerBase.CemeteryList.Count);
					// The choice button is shown first and then has its pulse and sprite
					// refreshed, so the refresh applies to the visible button.
					battlePlayerBase.BattleView.ShowChoiceBraveButton(isNewReplay);
                    battlePlayerBase.BattleView.UpdateChoiceBraveButtonPulsateEffectAndSprite();
				});
            }

            //BEGAIN フィールドアップ演出
            protected class OpeningFieldPanVfx : ParallelVfxPlayer
            {
                /// <summary>
                /// Registers a fade-open, a background step that depends on recovery mode, and two
                /// waits for the leaders' skin assets, all into one parallel player.
                /// </summary>
                public OpeningFieldPanVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass, BackGroundBase backGround)
                {
					// Written at construction, before any step plays.
					OpenningLogStep = "OpeningFieldPanVfx1";

					this.Register<InstantVfx>(
                        InstantVfx.Create(() =>
                        {
							OpenningLogStep = "OpeningFieldPanVfx2";
							LocalLog.AccumulateLastTraceLog( "OpenVfx CreatFadeOpen" );
							// Clears the fade-to-black started by the base constructor's first
							// step.
							UIManager.GetInstance().CreatFadeOpen();
                        }
                    ));

                    // A recovered battle skips the field opening animation and its 3.0 wait, and
                    // only starts the background music.
                    if (BattleManagerBase.GetIns().IsRecovery)
                    {
                        this.Register<InstantVfx>(
                            InstantVfx.Create(backGround.PlayBgm));
                    }
                    else
                    {
                        this.Register<InstantVfx>(
                            InstantVfx.Create(backGround.StartFieldOpening));
                        // Gives the field opening 3.0 of waiting inside this player, so the step
                        // lasts at least that long when not recovering.
                        this.Register<WaitVfx>(
                            WaitVfx.Create(3.0f));
                    }

                    // Skin IDs are formatted to two digits for the asset path, for example 5
                    // becomes "05" and 12 stays "12".
                    var playerSkinId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId().ToString("00");
                    var enemySkinId = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");
                    // Both waits block the end of this parallel step until the player's and the
                    // enemy's leader assets for those skin IDs have loaded.
                    this.Register<WaitLoadResourceVfx>(
                        new WaitLoadResourceVfx(
                            Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinId, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)
                        )
                    );
                    this.Register<WaitLoadResourceVfx>(
                        new WaitLoadResourceVfx(
                            Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinId, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)
                        )
                    );
                }
            }
            //END フィールドアップ演出

            //BEGAIN 対戦開始演出
            protected class OpeningVersusVfx : ParallelVfxPlayer
            {
                /// <summary>
                /// Registers the versus banner. When a rank winner reward UI exists, it also
                /// registers a timed reveal of that reward alongside the banner.
                /// </summary>
                public OpeningVersusVfx()
                {
                    var batlleMgr = BattleManagerBase.GetIns();
                    var dataMgr = GameMgr.GetIns().GetDataMgr();

                    OpenningLogStep = "OpeningVersusVfx1";
                
                    //  ランク戦ならば報酬獲得演出を登録する。	

					if( Data.DoMatchingDetail.data != null &&
						(dataMgr.m_BattleType == DataMgr.BattleType.RankBattle || dataMgr.m_BattleType == DataMgr.BattleType.TwoPick )&&
                        Data.DoMatchingDetail.data.isEnableWinnerReward )
                    {
                        //  前回情報のクリアとUI生成
                        Data.DoMatchingDetail.data.ClearWinnerRewardInfo();
                        // The reward UI is created once and kept on GameMgr. Later battles reuse
                        // it and only refresh its grade and message.
                        var gameMgr = GameMgr.GetIns();
                        if( gameMgr._rankWinnerReward == null )
                        {
                            gameMgr._rankWinnerReward = UIManager.GetInstance().createRankWinnerReward();
                        }
                        gameMgr._rankWinnerReward.SetInfomation( Data.DoMatchingDetail.data.winnerRewardGrade, Data.DoMatchingDetail.data.winnerRewardMessage );
                        // Kept hidden until the reveal sequence below activates it.
                        gameMgr._rankWinnerReward.gameObject.SetActive(false);
					}
                    // Read from GameMgr whether or not the condition above held, so any reward UI
                    // still stored there lengthens the banner and triggers the reveal.
                    RankWinnerReward reward = GameMgr.GetIns()._rankWinnerReward;
                    float versusTime = 2.0f;
                    // The banner time goes from 2.0 to 3.2 when a reward is shown, so the banner
                    // stays up for the reveal sequence running beside it.
                    if( reward != null ) versusTime = 3.2f;

                    this.Register(batlleMgr.BattleStartControl.CreateStartVfx(versusTime));

                    if( reward != null )
                    {
                        // The reward object's sprite and label arrays are read by position:
                        // sprites 0, 1 and 2 are used as background, window and box, and label 0
                        // as the text.
                        NguiObjs objs = reward.RewardObjs;
                        UISprite bg = objs.sprites[0];
                        UISprite window = objs.sprites[1];
                        UISprite box = objs.sprites[2];
                        UILabel label = objs.labels[0];
                        // Filled in by the effect-load callback below and read later by the play
                        // step. The order of the two steps is what keeps it from being null when
                        // used.
                        GameObject effectGameObject = null;
                        
                        //  排他制御用シーケンスに表示登録を行う

                        var seq = SequentialVfxPlayer.Create();

                        // Waits 1.0 after the banner starts before the reward appears.
                        seq.Register( WaitVfx.Create(1.0f) );

                        seq.Register(
                            InstantVfx.Create(()=>
                        {
                            OpenningLogStep = "OpeningVersusVfx2";
                            // Background, box and label are made fully transparent before
                            // activation so the tweens start from invisible; the background fades
                            // to 0.65, not 1.
                            bg.alpha = 0;
                            box.alpha = 0;
                            label.alpha = 0;
                            reward.gameObject.SetActive(true);
                            TweenAlpha.Begin(bg.gameObject, 0.3f, 0.65f);
                            TweenAlpha.Begin(label.gameObject, 0.3f, 1f);
                            // The label starts 100 to the right and slides to x = 20 in 0.3, while
                            // the window opens vertically from a height scale of 0.01 to 1.
                            label.transform.localPosition = new Vector3(100, 0, 0);

                            window.transform.localScale = new Vector3(1, 0.01f, 1);

                            iTween.MoveTo(
                                label.gameObject,
                                iTween.Hash(
                                    new object[] {
                                        "x", 20f,
                                        "time", 0.3f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.easeOutExpo
                                    }
                                )
                            );

                            iTween.ScaleTo(
                                window.gameObject,
                                iTween.Hash(
                                    new object[] {
                                        "y", 1f,
                                        "time", 0.3f,
                                        "easetype", iTween.EaseType.easeInOutExpo
                                    }
                                )
                            );
                        }
                        ));

                        // Lets the 0.3 open tweens finish before the sound and box pop.
                        seq.Register( WaitVfx.Create(0.3f) );

                        seq.Register(InstantVfx.Create(() =>
                        {
							OpenningLogStep = "OpeningVersusVfx3";
							reward.PlayOpeningSE();
						}));

                        seq.Register(InstantVfx.Create(()=>
                        {
                            OpenningLogStep = "OpeningVersusVfx4";
                            // The box fades in over 0.3 while shrinking from double size to
                            // normal.
                            TweenAlpha.Begin(box.gameObject, 0.3f, 1f);
                            box.transform.localScale = Vector3.one * 2;
                            iTween.ScaleTo(
                                box.gameObject,
                                iTween.Hash(new object[]
                                {
                                    "scale",Vector3.one * 1,
                                    "time",0.3f,
                                    "easetype",iTween.EaseType.easeOutExpo
                                }
                            ));
                        }));

                        // Plays the first unpacking effect at the box's transform.
                        seq.Register(
                            new LoadAndPlayEffectVfx //開梱演出
                            (
                                "cmn_start_treasure_1",
                                "",
                                box.transform
                            )
                        );

                        // Waits for the second unpacking effect to load and stores the instance in
                        // effectGameObject through the callback. It must stay before the
                        // PlayEffectVfx step, which reads that variable.
                        seq.Register(
                            new WaitLoadEffectVfx //開梱演出
                            (
                                "cmn_start_treasure_2",
                                (e) => 
                                {
                                    effectGameObject = e;//  ここでエフェクトを取り出して変数に保持する
                                }
                            )
                        );

                        seq.Register(
                            new PlayEffectVfx //開梱演出
                            (
                                () =>
                                {
									OpenningLogStep = "OpeningVersusVfx5";
									effectGameObject.GetComponent<Effect>().ChangeParticleColor(
                                            reward.GetGradeColor()
                                    );  //  ここでエフェクトのカラー変更
                                    // The effect grows by 5% per reward grade, for example grade 4
                                    // gives 1 + 4 × 0.05 = 1.2 times normal size.
                                    effectGameObject.transform.localScale = Vector3.one * (1f + reward.RewardGrade * 0.05f);    //  ここで大きさも変更
                                    return effectGameObject;
                                },
                                box.transform.position + (Vector3.down * 5f / 320f), //演出中点
                                false,
                                false
                            )
                        );

                        // Keeps the revealed reward on screen for 1.8 before it closes.
                        seq.Register( WaitVfx.Create(1.8f) );

                        seq.Register(InstantVfx.Create(()=>
                            {
                                OpenningLogStep = "OpeningVersusVfx6";
                                // The closing tweens mirror the opening ones. The box fades in
                                // 0.1, and the background and label fade in 0.2 while the window
                                // collapses back to a height scale of 0.01 and the label slides
                                // out to x = -100.
                                TweenAlpha.Begin(bg.gameObject, 0.2f, 0f);
                                TweenAlpha.Begin(box.gameObject, 0.1f, 0f);
                                TweenAlpha.Begin(label.gameObject, 0.2f, 0f);

                                iTween.ScaleTo(
                                    window.gameObject,
                                    iTween.Hash(
                                        new object[] {
                                            "y", 0.01f,
                                            "time", 0.2f,
                                            "easetype", iTween.EaseType.easeInOutExpo
                                        }
                                    )
                                );

                                iTween.MoveTo(
                                    label.gameObject,
                                    iTween.Hash(
                                        new object[] {
                                            "x", -100f,
                                            "time", 0.2f,
                                            "islocal", true,
                                            "easetype", iTween.EaseType.easeInExpo
                                        }
                                    )
                                );
                            }
                        ));

                        // Lets the 0.2 closing tweens finish before the reward object is
                        // deactivated.
                        seq.Register(WaitVfx.Create(0.2f));

                        seq.Register(InstantVfx.Create(()=>
                            {
                                OpenningLogStep = "OpeningVersusVfx7";
                                reward.gameObject.SetActive(false);
                            }
                        ));

                        // The whole reward sequence is registered beside the banner, so both start
                        // together.
                        this.Register(seq);
                    }
                }
            }
            //END 対戦開始演出

            //BEGAIN リーダー出現演出
            protected class OpeningShowCharacterPanelVfx : SequentialVfxPlayer
            {
                /// <summary>
                /// Brings in both leaders and the bottom UI together. Normal battles add a landing
                /// sound and camera shake, which recovery and puzzle modes skip.
                /// </summary>
                public OpeningShowCharacterPanelVfx()
                {
					OpenningLogStep = "OpeningShowCharacterPanelVfx";
                    // Only the player's leader camera is used for the shake.
                    var player = BattleManagerBase.GetIns().BattlePlayer;
                
                    //リーダー出現
                    var par = ParallelVfxPlayer.Create(
                        new OpeningPlayerCharacterAppearanceVfx(),
                        new OpeningEnemyCharacterAppearanceVfx());

                    // The sound and shake are added only when the battle is neither recovered nor
                    // a puzzle. In those two modes the appearance steps also switch the leaders on
                    // at once, so there is no landing to react to.
                    if (!BattleManagerBase.GetIns().IsRecovery && !BattleManagerBase.GetIns().IsPuzzleMgr)
                    {
                        // Sound first, then 0.5 to match the leader landing, a shake of strength
                        // 0.3 for 0.3, 0.4 more, and then the shake is completed.
                        par.Register(SequentialVfxPlayer.Create(
                                //リーダー出現時のSE
                                InstantVfx.Create(
                                    () => GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_LEADER, false)),
                                //リーダー着地して揺れ
                                WaitVfx.Create(0.5f),
                                player.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0),
                                WaitVfx.Create(0.4f),
                                player.Class.BattleCardView.m_BattleCamera.ShakeComplete()));
                    }

                    //画面下部UI表示
                    this.Register(ParallelVfxPlayer.Create(
                        par,
                        new OpeningShowBattleUIVfx()));
                }
            }

            //BEGAIN リーダーの出迎え
            protected class RecoveryOpeningShowCharacterPanelVfx : SequentialVfxPlayer
            {
                /// <summary>
                /// The recovery variant of the leader appearance. It registers the same landing
                /// shake without the condition and without the sound.
                /// </summary>
                public RecoveryOpeningShowCharacterPanelVfx()
                {
                    BattlePlayer player = BattleManagerBase.GetIns().BattlePlayer;
                
                    //リーダー出現
                    var par = ParallelVfxPlayer.Create(
                        new OpeningPlayerCharacterAppearanceVfx(),
                        new OpeningEnemyCharacterAppearanceVfx(),
                        SequentialVfxPlayer.Create(
                            //リーダー着地して揺れ
                            WaitVfx.Create(0.5f),
                            player.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0),
                            WaitVfx.Create(0.4f),
                            player.Class.BattleCardView.m_BattleCamera.ShakeComplete())
                        );

                    //画面下部UI表示
                    this.Register(ParallelVfxPlayer.Create(
                        par,
                        new OpeningShowBattleUIVfx())
                    );
                }
            }

            //BEGIN 王者予告音声
            protected class OpeningVoiceVfx : SequentialVfxPlayer
            {
                /// <summary>
                /// Builds a voice preview for both leaders: the player's line plays first, then the
                /// enemy's after the player's voice ends or times out. In recovery the constructor
                /// returns before registering anything, so this player has no steps.
                /// </summary>
                public OpeningVoiceVfx(ClassBattleCardBase player, ClassBattleCardBase enemy)
                {
					OpenningLogStep = "OpeningVoiceVfx";
					if (BattleManagerBase.GetIns().IsRecovery)
                    {
                        return;
                    }

                    // Both sides default to the battle-start line for different leaders. Only the
                    // enemy switches to the same-leader line when both skin IDs match.
                    var playerEmotionType = ClassCharaPrm.EmotionType.BATTLESTART_DIFF;//プレイヤーリーダーの対戦開始/予告セリフ
                    var enemyEmotionType = ClassCharaPrm.EmotionType.BATTLESTART_DIFF;//CPUリーダーの対戦開始/予告セリフ

                    if (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == GameMgr.GetIns().GetDataMgr().GetPlayerSkinId())
                    {
                        enemyEmotionType = ClassCharaPrm.EmotionType.BATTLESTART_SAME;
                    }
                    // The voice ID for each emotion depends on whether that side's skin is
                    // evolved; GetBattlePlayer(true) is the player and false the enemy.
                    var playerVoiceId = GameMgr.GetIns().GetDataMgr().GetPlayerEmotionData()[playerEmotionType].GetVoiceId(BattleManagerBase.GetIns().GetBattlePlayer(true).IsSkinEvolved);
                    var enemyVoiceId = GameMgr.GetIns().GetDataMgr().GetEnemyEmotionData()[enemyEmotionType].GetVoiceId(BattleManagerBase.GetIns().GetBattlePlayer(false).IsSkinEvolved);

					// Each side loads its voice resource before playing it. The enemy's load waits
					// until the player's voice has ended, so the two lines never overlap.
					this.Register(SequentialVfxPlayer.Create(//プレイヤーリーダーの予告
                        player.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(playerVoiceId),//音声ファイルを読み込む
                        player.ClassBattleCardView.ClassCharacter.PlayVoice(playerVoiceId, false),//予告ボイス再生
                        new WaitVoiceEndVfx(),//かなり早めにボイス再生を終了させる
						enemy.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(enemyVoiceId),//音声ファイルを読み込む
                        enemy.ClassBattleCardView.ClassCharacter.PlayVoice(enemyVoiceId, false) //予告ボイス再生
						));
                }
            }

            /// <summary>
            /// A wait step that ends when no voice is playing or when TIMEOUT has passed since
            /// Play, whichever comes first.
            /// </summary>
            public class WaitVoiceEndVfx : VfxBase
            {
                private float _startTime;
                /// <summary>
                /// An upper limit on the wait, measured against Time.time, which follows Unity's
                /// scaled game time.
                /// </summary>
                private const float TIMEOUT = 5.0f;
                
                public override void Play()
                {
                    // The start time is recorded before base.Play. Until Play is called _startTime
                    // stays 0, so the timeout check counts from the start of the game.
                    _startTime = Time.time;
                    base.Play();
                }

                public override bool IsEnd
                {
                    // Writes are ignored, so the base class cannot mark this step finished; only
                    // the getter below decides.
                    protected set
                    {
                        //なんもしない
                    }
                    get
                    {
                        // The timeout wins even if a voice is still playing. For example, with
                        // Play at 10.0, IsEnd becomes true after 15.0.
                        if (_startTime + TIMEOUT < Time.time)
                        {
                            return true;
                        }
                        // Otherwise the step ends as soon as the sound manager reports that no
                        // voice is playing.
                        return !GameMgr.GetIns().GetSoundMgr().IsVoicePlaying();
                    }
                }
            }


            /// <summary>
            /// Pushes each side's evolve wait turns and current EP count into its status panel when
            /// played.
            /// </summary>
            private class OpeningShowBattleUIVfx : SequentialVfxPlayer
            {
                public OpeningShowBattleUIVfx()
                {
                    var player = BattleManagerBase.GetIns().BattlePlayer;
                    var enemy = BattleManagerBase.GetIns().BattleEnemy;

					Register( InstantVfx.Create( () =>
					{
						player.StatusPanelControl.SetEp( player.EvolveWaitTurnCount, player.CurrentEpCount );
						enemy.StatusPanelControl.SetEp( enemy.EvolveWaitTurnCount, enemy.CurrentEpCount );
					} ) );
				}
            }

            /// <summary>
            /// Brings in the player's leader. Recovery and puzzle modes switch it on at once;
            /// otherwise it runs the animated appearance.
            /// </summary>
            private class OpeningPlayerCharacterAppearanceVfx : ParallelVfxPlayer
            {
                public OpeningPlayerCharacterAppearanceVfx()
                {
                    var player = BattleManagerBase.GetIns().BattlePlayer;
                    OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx";
                    // The instant path switches on the card holder and the leader object and
                    // applies the leader animation preference, then returns so none of the
                    // animation steps are registered.
                    if (BattleManagerBase.GetIns().IsRecovery || BattleManagerBase.GetIns().IsPuzzleMgr)
                    {
                        this.Register(
                            InstantVfx.Create(() =>
                            {
                                BattleManagerBase.GetIns().CardHolder.SetActive(true);
                                player.Class.BattleCardView.GameObject.SetActive(true);
								// The cast is checked here, so a leader view of another type only
								// skips the animation setting.
								var pcb = player.Class.BattleCardView as PlayerClassBattleCardView;
								if( pcb != null )
								{
									pcb.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
								}
							}));
                        return;
                    }

                    this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx2";
                            // Spawns the appear effect at (-1, -0.5, 0), the player's side.
                            GameObject eff = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CLASS_APPEAR_1, new Vector3(-1,-0.5f,0)).GetGameObjIns();
                            float deg = UnityEngine.Random.value * 360;
                            // The midpoint is a random point on a unit circle around the effect's
                            // start, with degrees converted to radians. For example, deg 90 gives
                            // start + (0, 1, 0), so the curve bows upward.
                            Vector3 mid = eff.transform.position + new Vector3(Mathf.Cos((deg) / 180 * Mathf.PI), Mathf.Sin((deg) / 180 * Mathf.PI), 0);
                            // Ten points on a quadratic Bezier curve from the effect to the leader
                            // carry it along a random arc in 0.4.
                            Vector3[] motion = MotionUtils.GetBezierQuad(eff.transform.position, mid, player.Class.BattleCardView.GameObject.transform.position, 10);
                            iTween.MoveTo(
                                eff,
                                iTween.Hash(new object[] { "path", motion, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad }));
                        }),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx3";
                            GameObject eff = BattleManagerBase.GetIns().CardHolder;
                            eff.SetActive(true);
                            // Each child of the card holder flies in from a random local offset
                            // between -50 and 50 in x and y, and from z = -200. The delay counts
                            // down with the index, so the last child starts first; with 5 children
                            // the delays are 0.05, 0.04, 0.03, 0.02 and 0.01.
                            for (int i = 0; i < eff.transform.childCount; i++)
                            {
                                iTween.MoveFrom(
                                    eff.transform.GetChild(i).gameObject,
                                    iTween.Hash(new object[] { "x", UnityEngine.Random.value * 100 - 50, "y", UnityEngine.Random.value * 100 - 50, "z", -200,
                                    "time", 0.3f, "delay", (eff.transform.childCount - i) * 0.010f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo }));
                            }
                        }),
                        WaitVfx.Create(0.5f),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx4";
							// The leader becomes visible only after the 0.5 wait, once the effect
							// and card holder animations have started.
							player.Class.BattleCardView.GameObject.SetActive(true);
							(player.Class.BattleCardView as PlayerClassBattleCardView).ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
							// Random tilt of up to ±20 degrees about x and y; the leader lifts to
							// z = -0.2 in 0.2 while tilting.
							Vector3 rot = new Vector3(UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0);
                            iTween.MoveTo(
                                player.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "z", -0.2f, "time", 0.2f,"easetype", iTween.EaseType.easeOutQuad}));
                            iTween.RotateTo(
                                player.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", rot, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad }));
                        }),
                        WaitVfx.Create(0.2f),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningPlayerCharacterAppearanceVfx5";
							Vector3 rot = new Vector3(UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0);
                            // Drops back to its local origin with a 0.5 bounce while the new
                            // random tilt is applied. The elastic rotation to zero starts after a
                            // 0.2 delay, once that tilt has finished.
                            iTween.MoveTo(
                                player.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "position", Vector3.zero, "time", 0.5f, "islocal", true , "easetype", iTween.EaseType.easeOutBounce}));
                            iTween.RotateTo(
                                player.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", rot, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad}));
                            iTween.RotateTo(
                                player.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", Vector3.zero, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic }));
						})
					) );
                }
            }

            /// <summary>
            /// The enemy version of the leader appearance, with the same timings and the effect
            /// spawned at (1, 0.5, 0) on the enemy's side.
            /// </summary>
            private class OpeningEnemyCharacterAppearanceVfx : ParallelVfxPlayer
            {
                public OpeningEnemyCharacterAppearanceVfx()
                {
                    var enemy = BattleManagerBase.GetIns().BattleEnemy;
                    OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx1";
                    // As for the player, recovery and puzzle modes switch on the enemy holder and
                    // leader at once and skip the animation.
                    if (BattleManagerBase.GetIns().IsRecovery || BattleManagerBase.GetIns().IsPuzzleMgr)
                    {
                        this.Register(
                            InstantVfx.Create(() =>
                            {
								OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx2";
								BattleManagerBase.GetIns().ECardHolder.SetActive(true);
                                enemy.Class.BattleCardView.GameObject.SetActive(true);
                                (enemy.Class.BattleCardView as EnemyClassBattleCardView).ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
							}
                            ));
                        return;
                    }

                    this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx3";
							GameObject eff = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CLASS_APPEAR_1, new Vector3(1,0.5f,0)).GetGameObjIns();
                            float deg = UnityEngine.Random.value * 360;
                            Vector3 mid = eff.transform.position + new Vector3(Mathf.Cos((deg) / 180 * Mathf.PI), Mathf.Sin((deg) / 180 * Mathf.PI), 0);
                            Vector3[] motion = MotionUtils.GetBezierQuad(eff.transform.position, mid, enemy.Class.BattleCardView.GameObject.transform.position, 10);
                            iTween.MoveTo(
                                eff,
                                iTween.Hash(new object[] { "path", motion, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad }));
                        }),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx4";
							GameObject eff = BattleManagerBase.GetIns().ECardHolder;
                            eff.SetActive(true);
                            // Same staggered fly-in for the enemy's card holder children: later
                            // children start earlier, 0.010 apart.
                            for (int i = 0; i < eff.transform.childCount; i++)
                            {
                                iTween.MoveFrom(
                                    eff.transform.GetChild(i).gameObject,
                                    iTween.Hash(new object[] { "x", UnityEngine.Random.value * 100 - 50, "y", UnityEngine.Random.value * 100 - 50, "z", -200,
                                    "time", 0.3f, "delay", (eff.transform.childCount - i) * 0.010f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo }));
                            }
                        }),
                        WaitVfx.Create(0.5f),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx5";
							enemy.Class.BattleCardView.GameObject.SetActive(true);
                            (enemy.Class.BattleCardView as EnemyClassBattleCardView).ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
							// Same lift to z = -0.2 and random tilt of up to ±20 degrees as the
							// player's leader.
							Vector3 rot = new Vector3(UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0);
                            iTween.MoveTo(
                                enemy.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                     "z", -0.2f, "time", 0.2f,"easetype", iTween.EaseType.easeOutQuad}));
                            iTween.RotateTo(
                                enemy.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", rot, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad}));
                        }),
                        WaitVfx.Create(0.2f),
                        InstantVfx.Create(()=>
                        {
							OpenningLogStep = "OpeningEnemyCharacterAppearanceVfx6";
							// Same bounce back to the local origin, followed by an elastic
							// rotation to zero after a 0.2 delay.
							Vector3 rot = new Vector3(UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0);
                            iTween.MoveTo(
                                enemy.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "position", Vector3.zero, "time", 0.5f, "islocal", true , "easetype", iTween.EaseType.easeOutBounce}));
                            iTween.RotateTo(
                                enemy.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", rot, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad}));
                            iTween.RotateTo(
                                enemy.Class.BattleCardView.GameObject,
                                iTween.Hash(new object[] {
                                    "rotation", Vector3.zero, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic }));
						})
					));
                }
            }
            //END リーダー出現演出

            //BEGAIN マリガン演出
            protected class OpeningMulliganVfx : SequentialVfxPlayer
            {
                /// <summary>
                /// ChangePhase is called while this step is being built, not when it plays; only
                /// the step it returns is registered here.
                /// </summary>
                public OpeningMulliganVfx()
                {
                    var battleMgr = BattleManagerBase.GetIns();

                    VfxBase changePhaseVfx = battleMgr.ChangePhase(battleMgr.PhaseCreator.CreateMulliganPhase());

                    this.Register(changePhaseVfx);
                }
            }
            //END マリガン演出

            //BEGAIN マリガンを飛ばすための演出
            protected class OpeningStartBattleImmediatelyVfx : SequentialVfxPlayer
            {
                /// <summary>
                /// Skips the mulligan and starts the battle directly when played.
                /// </summary>
                public OpeningStartBattleImmediatelyVfx()
                {
                    this.Register(InstantVfx.Create(() =>
                        {
                            var battleMgr = BattleManagerBase.GetIns();
                            // StartBattle is called only when this instant step plays. Its result
                            // goes onto the battle manager's VfxMgr sequential queue instead of
                            // into this player.
                            VfxBase startBattleVfx = battleMgr.StartBattle();
                            battleMgr.VfxMgr.RegisterSequentialVfx(
                                startBattleVfx);
                        }
                        ));
                }
            }
            //END マリガンを飛ばすための演出

            protected class OpeningShowEPPanels : SequentialVfxPlayer
            {
                /// <summary>
                /// Shows both sides' PP and EP panels when played; the first argument is true only
                /// while that side's EpTotal is 2 or less.
                /// </summary>
                public OpeningShowEPPanels()
                {
                    this.Register(InstantVfx.Create(() =>
                        {
                            var battleMgr = BattleManagerBase.GetIns();
                            var player = battleMgr.BattlePlayer;
                            var enemy = battleMgr.BattleEnemy;
                            player.StatusPanelControl.ShowPpEp(player.EpTotal <= 2,false,false);
                            enemy.StatusPanelControl.ShowPpEp(enemy.EpTotal <= 2, false, false);
                        }
                        ));
                }
            }

            protected class OpeningShowClassPanelsImmediately : SequentialVfxPlayer
            {
                /// <summary>
                /// Switches on both leaders' objects in one step with no appearance animation, so
                /// subclasses can show the leaders without OpeningPlayerCharacterAppearanceVfx or
                /// OpeningEnemyCharacterAppearanceVfx.
                /// </summary>
                public OpeningShowClassPanelsImmediately()
                {
                    this.Register(InstantVfx.Create(() =>
                        {
                            var battleMgr = BattleManagerBase.GetIns();
                            var player = battleMgr.BattlePlayer;
                            var enemy = battleMgr.BattleEnemy;
                            player.Class.BattleCardView.GameObject.SetActive(true);
                            enemy.Class.BattleCardView.GameObject.SetActive(true);
                        }
                        ));
                }
            }
        }
    }
}
