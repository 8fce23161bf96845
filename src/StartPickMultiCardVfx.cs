/*
 * Builds the sequence that brings a batch of summoned cards into play. First an instant step moves
 * each summoned card's collider center. Then a nested sequence runs a preparation step followed by
 * one parallel group. That group holds a summon vfx per placed card, an overflow vfx per overflow
 * card and an icon setup per summoned card. The voice flags decide which card, if any, plays its
 * summon voice.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class StartPickMultiCardVfx : SequentialVfxPlayer
{
    /// <summary>
    /// Set before any step is built, because CreateSummonCardHandToInPlayVfx reads it for every
    /// summon and overflow vfx.
    /// </summary>
    private readonly Wizard.Battle.Resource.IBattleResourceMgr _resourceMgr;

    public StartPickMultiCardVfx(
        SkillBaseSummon.SummonedCardsList summonedCardsList,
        Wizard.Battle.Resource.IBattleResourceMgr resourceMgr,
        bool isPlayer = true,
        bool isToken = false,
        bool isIgnoreVoice = false,
        bool isRandomVoice = false,
        bool isGetoff = false,
        bool isEvoVoice = false,
        float voiceWaitTime = -1f,
        List<NetworkBattleReceiver.CardInfo> cardInfoList = null,
        bool  isSeSysSummonLandingDuplicateCheck = false)
    {
        _resourceMgr = resourceMgr;
        this.Register(
            InstantVfx.Create(() =>
            {
                foreach (var card in summonedCardsList)
                {
                    card.BattleCardView.Collider.center = new UnityEngine.Vector3(0.0f, 0.0f, -0.1f);
                }
            }));
        this.Register(
            CreateSummonCardHandToInPlayVfx(
                summonedCardsList: summonedCardsList,
                isPlayer: isPlayer,
                isToken: isToken,
                isIgnoreVoice: isIgnoreVoice,
                isRandomVoice: isRandomVoice,
                cardInfoList: cardInfoList,
                isSeSysSummonLandingDuplicateCheck : isSeSysSummonLandingDuplicateCheck,
                isGetoff: isGetoff,
                isEvoVoice: isEvoVoice,
                voiceWaitTime: voiceWaitTime));
    }

    private VfxBase CreateSummonCardHandToInPlayVfx(
            SkillBaseSummon.SummonedCardsList summonedCardsList,
            bool isPlayer,
            bool isToken,
            bool isIgnoreVoice,
            bool isRandomVoice,
            List<NetworkBattleReceiver.CardInfo> cardInfoList,
        bool  isSeSysSummonLandingDuplicateCheck,
            bool isGetoff = false,
            bool isEvoVoice = false,
            float voiceWaitTime = -1.0f)
    {
        var sequentialPlayer = SequentialVfxPlayer.Create();

        var summonedCardEffectPairList = summonedCardsList.summonedCardEffectPairList;
        var overflowCardEffectPairList = summonedCardsList.overflowCardEffectPairList;

        // Preparation must finish before the parallel group starts, so the two are wrapped in
        // their own sequence.
        sequentialPlayer.Register(new SummonCardPreperationVfx(summonedCardsList.summonedCards, summonedCardsList.overflowCards));

        var summonParallelVfxPlayer = ParallelVfxPlayer.Create();
        // Holds the first pair, or null when the list is empty. Without a random pick, only this
        // pair may play a voice, and only for tokens.
        var evoCardInfo = summonedCardEffectPairList.FirstOrDefault();
        // Drawn over the summonedCards count and compared with pair indices. For three cards it is
        // 0, 1 or 2, and it is -1 when random voice is off.
        int randomNum = isRandomVoice ? new System.Random().Next(summonedCardsList.summonedCards.Count()) : -1;
        for (int i = 0; i < summonedCardEffectPairList.Count; i++)
        {
            var summonedCardEffectPair = summonedCardEffectPairList[i];
            bool isPlayVoice = (!isIgnoreVoice && isToken) && (summonedCardEffectPair == evoCardInfo);
            // A random pick replaces the token rule. With randomNum 1 and voices allowed, pairs 0,
            // 1 and 2 get false, true and false. With isIgnoreVoice set, every pair gets false.
            if (!isIgnoreVoice && randomNum != -1 && randomNum == i)
            {
                isPlayVoice = true;
            }
            else if(randomNum != -1)
            {
                isPlayVoice = false;
            }

            // The getoff path swaps the pair's own summon effect for one built from the getoff
            // file pair on the card's transform. It passes neither voiceWaitTime nor the landing
            // duplicate check.
            if(isGetoff)
            {
                var getoffFilenamepair = new DestroyVfx.FileNamePair("stt_act_getoff_1");
                var getoffEffect = new LoadAndPlayEffectVfx(getoffFilenamepair.ObjectFileName, getoffFilenamepair.SeFileName, summonedCardEffectPair.card.BattleCardView.Transform);
                summonParallelVfxPlayer.Register(
                    new SummonUnitVfx(
                            summonedCardEffectPair.card,
                            isToken,
                            isPlayVoice,
                            _resourceMgr,
                            getoffEffect,
                            isEvoVoice));
            }
            else
            {
                summonParallelVfxPlayer.Register(
                    new SummonUnitVfx(
                        pickCard: summonedCardEffectPair.card,
                        isToken: isToken,
                        playVoice: isPlayVoice,
                        resourceMgr: _resourceMgr,
                        summonEffect: summonedCardEffectPair.summonEffect,
                        isEvoVoice: isEvoVoice,
                        voiceWaitTime: voiceWaitTime,
                        isSeSysSummonLandingDuplicateCheck : isSeSysSummonLandingDuplicateCheck));
            }
        }
        // Overflow cards get no voice, and each receives its position in the overflow list as
        // overflowIndex.
        for (int i = 0; i < overflowCardEffectPairList.Count; i++)
        {
            var overflowedCardCardInfo = overflowCardEffectPairList[i];
            summonParallelVfxPlayer.Register(
                new SummonUnitOverflowVfx(
                    pickCard: overflowedCardCardInfo.card,
                    overflowIndex: i,
                    isToken: isToken,
                    resourceMgr: _resourceMgr,
                    summonEffect: overflowedCardCardInfo.summonEffect));
        }

        // Icon setup runs per summoned card and shares the index i with cardInfoList, so when
        // given, that list needs one entry per card in the same order.
        for(int i = 0; i < summonedCardsList.summonedCards.Count(); i++)
        {
            var card = summonedCardsList.summonedCards.ElementAt(i);
            if(cardInfoList != null)
            {
                // The stack icon path wins whenever the card has that skill, whether or not card
                // info was supplied.
                if(card.HasStackWhiteRitualAndOtherIconSkill())
                {
                    summonParallelVfxPlayer.Register(card.BattleCardView.InitializeBattleCardStackIcon(card, card.Skills));
                }
                else
                {
                    // With card info, icons come from its in-play skill effect list and induction
                    // number rather than from the card's skills.
                    summonParallelVfxPlayer.Register(card.BattleCardView.BattleCardIconAnimations.UpdateSkillIconInReplay(cardInfoList[i].InplaySkillEffectList, cardInfoList[i].InductionNumber, true));
                }
            }
            else
            {
                if(card.HasStackWhiteRitualAndOtherIconSkill())
                {
                    summonParallelVfxPlayer.Register(card.BattleCardView.InitializeBattleCardStackIcon(card, card.Skills));
                }
                else
                {
                    summonParallelVfxPlayer.Register(card.BattleCardView.InitializeBattleCardIcon(card, card.Skills));
                }
            }
        }
        // Summon, overflow and icon vfx all start together once preparation ends.
        sequentialPlayer.Register(summonParallelVfxPlayer);
        return sequentialPlayer;
    }
}
