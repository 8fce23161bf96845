/*
 * Makes a played card vanish. The first step deactivates the card object, plays a mask VFX for
 * unit or field cards and stops the card's tweens. Outside recovery, a parallel block follows. Its
 * sequence spawns the drop effect and SE, optionally waits for the voice resource, then plays the
 * play voice; when a Union Burst or Skybound Art activates, that skill's voice VFX runs alongside
 * the whole sequence.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードの消失演出
    /// </summary>
    public class PlayCardDisappearVfx : SequentialVfxPlayer
    {
        public PlayCardDisappearVfx(IBattleCardView view)
        {
            var CardObj = view.GameObject;
            // This stays null for cards that are neither units nor fields, and the first step then
            // only hides the card and stops its tweens.
            VfxBase maskCardVfx = null;

            if (view.CardInfo.IsUnit)
            {
                maskCardVfx = new NormalUnitMaskCardInPlayVfx(view);
            }
            else if (view.CardInfo.IsField)
            {
                maskCardVfx = new FieldMaskCardInPlayVfx(view);
            }
            this.Register(InstantVfx.Create(() =>
            {
                CardObj.SetActive(false);
                if (maskCardVfx != null)
                {
                    maskCardVfx.Play();
                }
                iTween.Stop(view.GameObject);
            }));

            if (!BattleManagerBase.GetIns().IsRecovery)
            {
                var reelParallelVfx = ParallelVfxPlayer.Create();
                var vfxList = SequentialVfxPlayer.Create();
                vfxList.Register(InstantVfx.Create(() =>
                {
                    var transform = view.Transform;
                    var effect = GameMgr.GetIns().GetEffectMgr()
                        .Start(EffectMgr.EffectType.CMN_CARD_SET_2, transform.position, transform.rotation);
                    var layer = !view.CardInfo.IsPlayer && view.CardInfo.IsSpell ? 31 : 10;
                    MotionUtils.SetLayerAll(effect.GetGameObjIns(), layer);
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_CARD_DROP, false);
                }));

                var voiceId = view.VoiceInfo.VoiceId;
                if (!string.IsNullOrEmpty(voiceId))
                {
                    // The voice resource is loaded before any play-voice step in the same
                    // sequence.
                    vfxList.Register(new WaitLoadVoiceResourceVfx(view, voiceId));
                }

                var unionBurstVoice = new UnionBurstVoice(view);
                var skyboundArtVoice = new SkyboundArtVoice(view);
                var superSkyboundArtVoice = new SuperSkyboundArtVoice(view);
                bool isSkillActivationUB, isSkillActivationSBA,isSkillActivationSSBA;
                isSkillActivationUB = unionBurstVoice.CheckSkillActivation();
                isSkillActivationSBA = skyboundArtVoice.CheckSkillActivation();
                isSkillActivationSSBA = superSkyboundArtVoice.CheckSkillActivation();
                string playCueName = view.VoiceInfo.GetPlayVoice(view.CardInfo, view.PlayerInfoPair, view.CardInfo.ExecutedFixedUseCostIndex).Voice;

                // All voice steps depend on a non-empty play cue. Priority is Union Burst, then
                // Super Skybound Art, then Skybound Art, then the plain cue, so Super Skybound Art
                // wins when both art checks pass.
                if (!string.IsNullOrEmpty(playCueName))
                {
                    if(isSkillActivationUB)
                    {
                        unionBurstVoice.UpdateSkillVoiceIndex();
                        // VOICEと説明文を切り替え
                        vfxList.Register(unionBurstVoice.CreatePlayVoice());
                        // The skill voice goes on the outer parallel block, so it starts with the
                        // effect sequence rather than after it.
                        reelParallelVfx.Register(unionBurstVoice.CreateSkillVoice());
                    }
                    else if(isSkillActivationSSBA)
                    {
                        superSkyboundArtVoice.UpdateSkillVoiceIndex();
                        vfxList.Register(superSkyboundArtVoice.CreatePlayVoice());
                        reelParallelVfx.Register(superSkyboundArtVoice.CreateSkillVoice());
                    }else if(isSkillActivationSBA)
                    {
                        skyboundArtVoice.UpdateSkillVoiceIndex();
                        vfxList.Register(skyboundArtVoice.CreatePlayVoice());
                        reelParallelVfx.Register(skyboundArtVoice.CreateSkillVoice());
                    }else{
                        vfxList.Register(new PlayCRISoundVfx(view, playCueName));
                    }

                }

                // The sequence is nested in the parallel block, so the block ends only when both
                // the sequence and any skill voice have ended.
                reelParallelVfx.Register(vfxList);
                this.Register(reelParallelVfx);
            }
        }
    }
}
