/*
 * Describes one card's view: flags for its visibility and play-queue state, read-only card, player
 * and voice info, its Unity objects, resource loading, named child objects, hand and in-play
 * effects, parameter labels, voice and icons. The loading, recovery and icon calls return a
 * VfxBase, and the rest return void or values. The only body is the trademark-aware
 * UpdateParameterView, which trims the name and hands it to the seven-parameter overload, so
 * implementations need not write it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 1枚のカードの見た目 (手札・場・プレイ待ちで共通)。BattleCardView とその派生、NullBattleCardView が実装する。
    /// カードのテンプレートや枠のエフェクトなどの部分は IBattleCardView.Parts.cs。
    /// </summary>
    public partial interface IBattleCardView
    {
        bool playVoiceOnDeath { get; set; }
        bool areArrowsForcedOff { get; set; }
        bool isHiddenFromHandView { get; set; }
        bool isHiddenFromInPlayView { get; set; }
        bool _hasCardEnteredPlayQueue { get; set; }
        bool _isCardQueuedToBePlayed { get; set; }
        bool IsLoadResorces { get; }

        IReadOnlyBattleCardInfo CardInfo { get; }
        BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; }
        IReadOnlyVoiceInfo VoiceInfo { get; }

        GameObject GameObject { get; }
        GameObject CardWrapObject { get; }
        Transform Transform { get; }
        /// <summary>
        /// This is a delegate rather than a bool, so each call of it gives the moving state at that
        /// moment.
        /// </summary>
        Func<bool> GetIsOnMove { get; }

        Vector3 ForecastIconPosition { get; }
        Vector3 ForecastIconScale { get; }
        float OriginalRootYPosition { get; }
        bool InPlayModelActive { get; set; }

        BattleCamera m_BattleCamera { get; }
        Coroutine _waitUntilCardIsInQueueCoroutine { get; set; }

        VfxBase LoadResource();

        /// <summary>Adds the resources the card's view loads to the list (loaded together with other cards').</summary>
        VfxBase GetResourcePathes(List<BattleManagerBase.ResourceInfo> resourceInfos);
        VfxBase UnloadResource();
        void ResetTemplate();

        bool HasChild(string objectName);
        GameObject GetChild(string objectName);
        void AttachChild(string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false);
        void ReserveAttachChild(string objectName);
        bool HasReservedAttachChild(string objectName);
        void DestroyChild(string objectName);

        void UpdateMovability();
        void HideCanPlayEffect();
        void ShowInHandFrameEffect(bool enable);
        void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type);
        void ShowFusionMetamorphoseFrameEffect(bool enable);
        GameObject GetCardMeshGameObject();

        /// <summary>
        /// This is the one parameter update that implementations must provide, and the trademark
        /// overload below ends in it.
        /// </summary>
        void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false);
        /// <summary>
        /// The same, choosing whether the trademark sign stays in the card name; the class name
        /// is not part of the card's parameter view, so isShowTMInClassName changes nothing here.
        /// </summary>
        void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isShowTMInCardName, bool isShowTMInClassName, bool isRecovery = false)
        {
            // Example: with isShowTMInCardName false, "Card™" or "Card(TM)" becomes "Card". A null
            // name is passed on unchanged, so Replace is never called on null.
            var shownName = isShowTMInCardName || name == null ? name : name.Replace("\u2122", string.Empty).Replace("(TM)", string.Empty);
            // Six arguments select the seven-parameter overload, with useNormalCost left false.
            // The eight-parameter one is not a candidate, because isShowTMInClassName has no
            // default.
            UpdateParameterView(offence, life, cost, shownName, isOnField, isRecovery);
        }
        void UpdateOffence(int offence);
        void UpdateLife(int life);
        void UpdateCost(List<int> costList, bool isGenerateInHand = true, bool playEffect = true, bool isForceUpdate = false, bool isOnlyFixedUseCost = false);
        List<int> GetUseCostList(int cost, bool useNomalCost = false);
        void UpdateCostWithoutFixedUse(int cost);
        void InitCostViewAnim();
        void SetCostLabelEnable(bool isEnable);
        void SetNotCancelColliderEnable(bool isEnable);

        void PlayVoice(string voiceName);
        void StopVoice();

        VfxBase RecoveryInPlay();
        VfxBase RecoveryInHand();
        VfxBase ShowHandCardInfo(bool isRecovery = false, bool modifyParameterLabel = true);
        void HideHandCardInfo();
        VfxBase ShowAttackFinished();
        void HideAttackFinished();

        VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection, bool isStackWhiteRitual = false);
        VfxBase InitializeBattleCardStackIcon(BattleCardBase card, SkillCollectionBase collection);
        VfxBase UpdateStackWhiteRitualIconNumber();
        VfxBase ShowBattleCardIcon();
        VfxBase HideBattleCardIcon();
        VfxBase AddBattleCardIcon(string iconType, string iconFileName);
        VfxBase DeleteBattleCardIcon(string iconType);
        VfxBase LoadEvolveFrameEffect();

        void SetCutInLayerNormalObject();
    }
}
