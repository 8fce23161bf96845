using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The summoned card lands on its board slot: it takes its board look there, its summon
    /// effect plays, it shows with the landing sound, then its voice plays and the sequence waits
    /// WaitVfxAfterSound (the voice's own wait unless set).
    /// </summary>
    public class SummonCardInPlayVfx : SequentialVfxPlayer
    {
        private const float REARRANGE_TIME = 0.2f;

        /// <summary>The short wait after the voice that the AI modes use.</summary>
        public readonly float baseWaitTime = 0.1f;

        /// <summary>Seconds waited after the voice; below 0, the voice's own wait time.</summary>
        public float WaitVfxAfterSound { get; set; }

        protected SummonCardInPlayVfx()
        {
            WaitVfxAfterSound = -1f;
        }

        public SummonCardInPlayVfx(BattleCardBase pickCard, bool playVoice, IBattleResourceMgr resourceMgr, VfxBase summonEffect, bool isSeSysSummonLandingDuplicateCheck = false, bool isEvoVoice = false, float voiceWaitTime = -1f)
        {
            WaitVfxAfterSound = voiceWaitTime;
            var view = pickCard.BattleCardView;
            Register(ParallelVfxPlayer.Create(
                InstantVfx.Create(() => view.GameObject.transform.localPosition = pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(view)),
                new ChangeInPlayViewVfx(view)));
            Register(LoadAndPlaySummonEffectVfx(pickCard, resourceMgr, summonEffect));
            Register(InstantVfx.Create(() => GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_LANDING, isSeSysSummonLandingDuplicateCheck)));
            Register(CardAppearanceVfx(pickCard, true));
            if (!playVoice || BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }
            VoiceAndWaitTime voice = null;
            Register(new WaitLoadVoiceResourceVfx(view, view.VoiceInfo.VoiceId));
            Register(new DelaySetupVfx(() =>
            {
                voice = isEvoVoice ? view.VoiceInfo.GetEvolutionVoice() : view.VoiceInfo.GetPlayVoice(view.CardInfo, view.PlayerInfoPair, view.CardInfo.ExecutedFixedUseCostIndex);
                return voice == null ? (VfxBase)NullVfx.GetInstance() : new PlayCRISoundVfx(view, voice.Voice);
            }));
            Register(new DelaySetupVfx(() => WaitVfx.Create(WaitVfxAfterSound >= 0f ? WaitVfxAfterSound : (voice != null ? voice.WaitTime : 0f))));
        }

        /// <summary>
        /// The summon effect: the one given, else the card's own summon effect from its master
        /// data, flying to the card's slot (nothing when the card has none or no resources load).
        /// </summary>
        protected VfxBase LoadAndPlaySummonEffectVfx(BattleCardBase pickCard, IBattleResourceMgr resourceMgr, VfxBase summonEffect)
        {
            if (summonEffect != null)
            {
                return summonEffect;
            }
            var view = pickCard.BattleCardView;
            var param = view.CardInfo.BaseParameter;
            if (BattleManagerBase.GetIns().IsRecovery || resourceMgr == null || string.IsNullOrEmpty(param.SummonEffectPath))
            {
                return NullVfx.GetInstance();
            }
            return new BattleEffectPlaybackVfx(param.SummonEffectPath, EffectMgr.EngineType.SHURIKEN, param.SummonSePath,
                eb => new SummonEffectBattleVfx(eb, view, resourceMgr, () => view.GameObject.transform.position));
        }

        /// <summary>
        /// Shows the card. With isInPlaySlot the card also takes its slot in the board's row, which
        /// is arranged again; an overflow card only shows where it is.
        /// </summary>
        protected VfxBase CardAppearanceVfx(BattleCardBase pickCard, bool isInPlaySlot)
        {
            var view = pickCard.BattleCardView;
            var appear = InstantVfx.Create(() =>
            {
                if (isInPlaySlot)
                {
                    view.isHiddenFromInPlayView = false;
                }
                view.GameObject.SetActive(true);
            });
            if (!isInPlaySlot)
            {
                return appear;
            }
            return SequentialVfxPlayer.Create(appear, new DelaySetupVfx(() => pickCard.SelfBattlePlayer.BattleView.InPlayView.OneTimeRearrangeInplay(REARRANGE_TIME)));
        }
    }
}
