/*
 * Builds the vfx for a class card: damage, healing, retire, destroy, and the start and stop of
 * reflection and protection. Damage plays as a sequence of the damage effect, a health refresh and
 * a panel shake that subclasses may supply. A handler on the damage vfx picks a random voice line
 * by damage size and plays it with a damage motion through the immediate vfx manager. Retire and
 * destroy share one sequence that stops all skill effects, removes the class card from play and
 * then runs the destroy vfx.
 */
using System;
using UnityEngine;
using Emotion = EmotionVoiceData;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     クラスカードのVfx作成基底クラス
    /// </summary>
    public abstract class ClassCardVfxCreatorBase : CardVfxCreatorBase
    {
        /// <summary>
        /// Exclusive upper bounds for Random.Next. Small damage picks 0 to 2 and large damage picks
        /// 0 or 1, one value for each voice case.
        /// </summary>
        private const int _maxRandValueS = 3;
        private const int _maxRandValueL = 2;
        private const string _leaderFrameMeshName = "Class";

        protected readonly ClassBattleCardViewBase _classBattleCardView;
        protected readonly IBattlePlayerView _battleView;
        private GameObject _leaderFrameMesh;
        private GameObject LeaderFrameMesh
        {
            get
            {
                // Found once and cached. While CardWrapObject is null the getter returns null and
                // tries again on the next access. A child named "Class" must exist, because
                // .gameObject is read from the Find result.
                if (_leaderFrameMesh == null && _classBattleCardView.CardWrapObject != null)
                {
                    _leaderFrameMesh = _classBattleCardView.CardWrapObject.transform.Find(_leaderFrameMeshName).gameObject;
                }
                return _leaderFrameMesh;
            }
        }

        private IStatusPanelControl StatusPanelControl => _battleView.StatusParentPanel.GetComponent<IStatusPanelControl>();

        /// <summary>
        /// One generator per creator, shared by every damage voice pick.
        /// </summary>
        private readonly System.Random _random = new System.Random();

        protected ClassCardVfxCreatorBase(bool isPlayer, BattleCardBase card, ClassBattleCardViewBase battleCardView, IBattlePlayerView battleView, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr) : base(isPlayer, card, battleCardView, resourceMgr)
        {
            _classBattleCardView = battleCardView;
            _battleView = battleView;
        }

        /// <summary>
        ///     ダメージの演出
        /// </summary>
        public override VfxBase CreateDamage(int damage, int currentHealth, int maxHealth,
            int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            // The voice and motion are hooked onto the damage vfx before it goes into the
            // sequence.
            var damageVfx = CreateDamageVfx(damage, isReflectedDamage);
            SetupDamageVfxEvent(damageVfx);

            return SequentialVfxPlayer.Create(
            new VfxBase[]
            {
                damageVfx,
                new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth, false),
                CreateCharacterPanelShake()
            });
        }

        /// <summary>
        ///     ダメージ時のキャラクター画面の震え演出
        /// </summary>
        public virtual VfxBase CreateCharacterPanelShake()
        {
            // The default is no shake; subclasses override this.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 治癒エフェクトを作る
        /// </summary>
        public override VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
        {
            // The health refresh and the healing number run together.
            return ParallelVfxPlayer.Create(new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth,
                   baseHealth, false),
               new HealingVfx(_battleCardView, healAmount));
        }

        /// <summary>
        /// リタイアした時の演出
        /// </summary>
        public virtual VfxBase CreateRetire(BattlePlayerBase battlePlayerBase)
        {
            return DestroyClassAndClearAllEffectsVfx(battlePlayerBase, true);
        }

        /// <summary>
        ///     死亡したときのエフェクト
        /// </summary>
        public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return DestroyClassAndClearAllEffectsVfx(battlePlayerBase, false);
        }

        /// <summary>
        ///     スキル:【反射】演出開始時の処理
        /// </summary>
        public override VfxBase CreateReflectionStart()
        {
            return new StartReflectionVfx(LeaderFrameMesh);
        }

        /// <summary>
        ///     スキル:【反射】演出終了時の処理
        /// </summary>
        public override VfxBase CreateReflectionStop()
        {
            return new StopReflectionVfx(LeaderFrameMesh);
        }

        /// <summary>
        ///     スキル：【守護】演出開始時の処理
        /// </summary>
        public override VfxBase CreateProtectionStart(ProtectionColorType type)
        {
            return new ProtectionClassStartVfx(_classBattleCardView,type);
        }

        /// <summary>
        ///     スキル：【守護】演出終了時の処理
        /// </summary>
        public override VfxBase CreateProtectionStop()
        {
            return new ProtectionClassStopVfx(LeaderFrameMesh);
        }

        /// <summary>
        /// ダメージ演出のイベントを登録する
        /// </summary>
        protected virtual void SetupDamageVfxEvent(DamageVfx vfx)
        {
            // Runs when the damage animation starts and receives the damage amount.
            vfx.OnStartAnimation += damage =>
            {
                var classCharacter = _classBattleCardView.ClassCharacter;
                var dataMgr = GameMgr.GetIns().GetDataMgr();

                var voiceId = string.Empty;
                // The voice variant and the motion both follow whether that side's skin is
                // evolved.
                var currentEvolveMode = BattleManagerBase.GetIns()
                    .GetBattlePlayer(_classBattleCardView.CardInfo.IsPlayer).IsSkinEvolved;
                // Chooses player or enemy emotion data by the card's side. The dictionary is
                // fetched again for each lookup below.
                Func<System.Collections.Generic.Dictionary<ClassCharaPrm.EmotionType, Emotion>> emotionData =
                    _classBattleCardView.CardInfo.IsPlayer
                    ? (Func<System.Collections.Generic.Dictionary<ClassCharaPrm.EmotionType, Emotion>>)(
                        dataMgr.GetPlayerEmotionData)
                    : (Func<System.Collections.Generic.Dictionary<ClassCharaPrm.EmotionType, Emotion>>)(
                        dataMgr.GetEnemyEmotionData);
                // Damage of 7 or more uses the large lines: 7 picks DAMAGE_L_1 or DAMAGE_L_2,
                // while 6 picks one of DAMAGE_S_1 to DAMAGE_S_3.
                if (damage >= 7) //大ダメージの音声
                {
                    var voiceNo = _random.Next(_maxRandValueL);
                    switch (voiceNo)
                    {
                        case 0:
                            voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_L_1]
                                .GetVoiceId(currentEvolveMode);
                            break;
                        case 1:
                            voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_L_2]
                                .GetVoiceId(currentEvolveMode);
                            break;
                    }
                    // If the picked line has an empty voice id, the first line of the same size is
                    // used.
                    if (string.IsNullOrEmpty(voiceId))
                    {
                        voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_L_1]
                            .GetVoiceId(currentEvolveMode);
                    }
                }
                else
                {
                    var voiceNo = _random.Next(_maxRandValueS);
                    switch (voiceNo)
                    {
                        case 0:
                            voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_S_1]
                                .GetVoiceId(currentEvolveMode);
                            break;
                        case 1:
                            voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_S_2]
                                .GetVoiceId(currentEvolveMode);
                            break;
                        case 2:
                            voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_S_3]
                                .GetVoiceId(currentEvolveMode);
                            break;
                    }
                    if (string.IsNullOrEmpty(voiceId))
                    {
                        voiceId = emotionData.Invoke()[ClassCharaPrm.EmotionType.DAMAGE_S_1]
                            .GetVoiceId(currentEvolveMode);
                    }
                }

                var motionType = ClassCharaPrm.MotionType.damage;
                if (currentEvolveMode)
                {
                    motionType = ClassCharaPrm.MotionType.z_damage;
                }

                // Queued in sequence: the voice resource loads, then the damage motion and face
                // change start, then the voice plays.
                ImmediateVfxMgr.GetInstance().Register(SequentialVfxPlayer.Create(
                    classCharacter.CreateLoadVoiceResource(voiceId),
                    InstantVfx.Create(() =>
                    {
                        classCharacter.PlayMotion(motionType);
                        classCharacter.ChangeFace(ClassCharaPrm.FaceType.skin_02);
                    }),
                    classCharacter.PlayVoice(voiceId)
                ));
            };
        }

        private VfxBase DestroyClassAndClearAllEffectsVfx(BattlePlayerBase battlePlayerBase, bool isRetire)
        {
            // Uses the player's Class card, not the card this creator was built for.
            BattleCardBase battleCard = battlePlayerBase.Class;

            // スキルエフェクトの停止
            return SequentialVfxPlayer.Create(
                battleCard.SkillApplyInformation.AllSkillEffectStop(),
                battleCard.RemoveFromInPlay(),
                new DestroyClassVfx(_classBattleCardView, battlePlayerBase, _resourceMgr, isRetire)
            );
        }
    }
}
