/*
 * Shows, positions, animates and hides the one shared battle alert dialogue that hangs off the
 * battle manager, and works out which alert applies when a card is touched or cannot attack.
 * Callers pick an alert type, ShowAlert gives it a width and an animation flag,
 * InfoAlertDialogueAction gives it a position, size and depth, and DialogueReposition writes all
 * of that to the label and transform. The current alert type, the current text and a lock flag are
 * state shared between these methods, and together they decide whether a new alert is drawn or
 * ignored. Most alerts start a coroutine that hides the dialogue after three seconds or on the
 * next input press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;

public class PanelMgr : MonoBehaviour
{
    /// <summary>
    /// Alert kinds, each mapped to a text key, a layout and a width. The last four members are
    /// aliases with the same underlying values as SelectTargetCard and SelectTargetCardOver, so
    /// every switch and comparison here treats them exactly like those two members.
    /// </summary>
    public enum BattleAlertType
    {
        CannotPlay,
        InPlayIsFull,
        NotEnoughPp,
        NoInPlayTarget,
        NotPassCondition,
        GuardExisted,
        EvoButDrunk,
        CannotAttackNotHasGuard,
        CannotAttackClass,
        CannotAttackAmulet,
        CannotAttackTarget,
        AlreadyAttackedThisTurn,
        CannotAttackOnSameTurn,
        CannotAttackGeneric,
        EmoteLimit,
        ContainRandomElement,
        NoSelectedEvolutionTarget,
        NoSelectedEmotionIcon,
        SelectedEmotionIcon,
        SelectTargetCard,
        SelectTargetCardOver,
        SelectChoiceCard,
        SelectChoiceBraveCard,
        ElfInfomation,
        RoyalInfomation,
        WitchInfomation,
        DragonInfomationNotAwake,
        DragonInfomationAwake,
        VampireInfomationNotRevenge,
        VampireInfomationRevenge,
        NecromanceInfomation,
        BishopInfomation,
        DisconnectInfomation,
        DisconnectInfomationMulligan,
        /// <summary>
        /// None is the "no alert" value: ShowAlert ignores it, and the alert-choosing methods
        /// return it when nothing is wrong.
        /// </summary>
        None,
        SelectMaxFourFusionCard = SelectTargetCardOver,
        SelectLessThanFourFusionCard = SelectTargetCard,
        SELECT_ENEMY_CARD_LONG = SelectTargetCardOver,
        SELECT_ENEMY_CARD = SelectTargetCard,
    }

    /// <summary>
    /// Seconds an auto-stopping alert stays visible before AutoStopAlertDialogueCoroutine hides it.
    /// </summary>
    private const float AUTOSTOP_SEC_MAX = 3f;
    /// <summary>
    /// Uniform scale of the dialogue transform; DialogueReposition also uses it to choose the font
    /// size (SIZE_NORMAL gives 32, anything else gives 42).
    /// </summary>
    private const float SIZE_NORMAL = 1f;
    private const float SIZE_SMALL = .5f;
    /// <summary>
    /// UIPanel depths; the choice alerts use the lower DEPTH_CHOICE of 30 in place of the usual 42.
    /// </summary>
    private const int DEPTH_NORMAL = 42;
    private const int DEPTH_CHOICE = 30;
    /// <summary>
    /// Vertical world positions for the target-select, target-select-over and choice prompts; the
    /// dialogue's X stays at 0 for these.
    /// </summary>
    private const float SELECT_POSITION_Y = 0.52f;
    private const float SELECT_OVER_POSITION_Y = 0.77f;
    private const float SELECT_CHOICE_Y = 0.65f;
    /// <summary>
    /// Seconds the current auto-stopping alert has been visible; reset by AutoStopAlertDialogue and
    /// advanced once per frame by the coroutine.
    /// </summary>
    private float _autoStopSec;
    private Coroutine _autoStopCoroutine;
    private BattleManagerBase _battleMgr;
    /// <summary>
    /// Last alert type passed to InfoAlertDialogueAction; Hide compares against it, and it goes
    /// back to None when the dialogue is hidden.
    /// </summary>
    BattleAlertType _currentAlertType = BattleAlertType.None;
    /// <summary>
    /// Text now on the label; DialogueReposition skips any call whose text equals this, and
    /// AlertActionFalse clears it so the same text can be shown again later.
    /// </summary>
    string _currentText = "";
    /// <summary>
    /// When true, no new alert is drawn and AlertActionFalse does nothing; only the
    /// DisconnectInfomation alert sets it, and only OffNotHideAndNotCreate clears it.
    /// </summary>
    bool _notHideAndNotCreate;
    /// <summary>
    /// Names of skill-filter keywords, cached as strings for the substring tests on filter
    /// left-hand sides in ShowAlertTouchCard.
    /// </summary>
    private static readonly string INPLAY_TEXT = SkillFilterCreator.ContentKeyword.inplay.ToString();
    private static readonly string HAND_OTHER_SELF_TEXT = SkillFilterCreator.ContentKeyword.hand_other_self.ToString();
    private static readonly string CONST_TEXT = SkillFilterCreator.ContentKeyword.count.ToString();
    private static readonly string TURN_DAMAGE_CONST_TEXT = SkillFilterCreator.ContentKeyword.turn_damage_count.ToString();
    private static readonly string TURN_HEAL_CONST_TEXT = SkillFilterCreator.ContentKeyword.turn_heal_count.ToString();
    private static readonly string TURN_SKILL_RETURN_CARD_CONST_TEXT = SkillFilterCreator.ContentKeyword.turn_skill_return_card_count.ToString();
    private static readonly string TURN_ENHANCE_CARD_COUNT_TEXT = SkillFilterCreator.ContentKeyword.turn_enhance_card_count.ToString();


    /// <summary>
    /// Caches the battle manager; every instance method after this reads its AlertDialogue and
    /// BattlePlayer, so they rely on Awake having run.
    /// </summary>
    void Awake() {
        _battleMgr = BattleManagerBase.GetIns();
    }

    /// <summary>
    /// Chooses position, auto-stop, scale and depth for an alert type and hands them on to
    /// DialogueReposition. The caller-supplied text is used only for SelectedEmotionIcon and the
    /// select/choice types, and the other types look their text up. Any type that has no case here,
    /// such as None, still becomes the current type but draws nothing.
    /// </summary>
    public void InfoAlertDialogueAction(BattleAlertType AlertType, int PanelWidth, bool anim, bool isClass, string text) {
        // While the emote-limit warning is current, the emotion-icon prompts are dropped so they
        // cannot overwrite it.
        if(_currentAlertType == BattleAlertType.EmoteLimit) {
            if(AlertType == BattleAlertType.NoSelectedEmotionIcon || AlertType == BattleAlertType.SelectedEmotionIcon) {
                return;
            }
        }

        if(_notHideAndNotCreate) {
            return;
        }

        // Set before drawing, so the type changes even when DialogueReposition then skips the call
        // because the text is unchanged.
        _currentAlertType = AlertType;
        switch(AlertType) {
            case BattleAlertType.CannotPlay:
            case BattleAlertType.InPlayIsFull:
            case BattleAlertType.NotEnoughPp:
            case BattleAlertType.NoInPlayTarget:
            case BattleAlertType.NotPassCondition:
            case BattleAlertType.EvoButDrunk:
            case BattleAlertType.AlreadyAttackedThisTurn:
            case BattleAlertType.CannotAttackOnSameTurn:
            case BattleAlertType.CannotAttackGeneric:
            case BattleAlertType.EmoteLimit:
            case BattleAlertType.ElfInfomation:
            case BattleAlertType.RoyalInfomation:
            case BattleAlertType.WitchInfomation:
            case BattleAlertType.DragonInfomationNotAwake:
            case BattleAlertType.DragonInfomationAwake:
            case BattleAlertType.VampireInfomationNotRevenge:
            case BattleAlertType.VampireInfomationRevenge:
            case BattleAlertType.NecromanceInfomation:
            case BattleAlertType.BishopInfomation:
                DialogueReposition(0f, 0f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                break;
            // These informational prompts draw at half scale and do not auto-hide; they stay until
            // hidden or replaced.
            case BattleAlertType.ContainRandomElement:
            case BattleAlertType.NoSelectedEmotionIcon:
                DialogueReposition(0f, 0f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.NoSelectedEvolutionTarget:
                DialogueReposition(0f, .15f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectedEmotionIcon:
                // The prompt types from here down take the caller's text and never animate,
                // whatever anim was passed.
                DialogueReposition(0f, 0f, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectTargetCard:
                DialogueReposition(0f, SELECT_POSITION_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectTargetCardOver:
                DialogueReposition(0f, SELECT_OVER_POSITION_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectChoiceCard:
            case BattleAlertType.SelectChoiceBraveCard:
                DialogueReposition(0f, SELECT_CHOICE_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_CHOICE);
                break;
            case BattleAlertType.GuardExisted:
            case BattleAlertType.CannotAttackNotHasGuard:
            case BattleAlertType.CannotAttackClass:
            case BattleAlertType.CannotAttackAmulet:
            case BattleAlertType.CannotAttackTarget:
                // isClass selects one of two fixed positions for the guard and attack-target
                // messages; the first also forces a 400 label width, applied after the reposition
                // call.
                if(isClass) {
                    DialogueReposition(-0.8f, 0.8f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                    _battleMgr.AlertDialogueLabel.width = 400;
                }
                else {
                    DialogueReposition(0.01f, 0.58f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                }
                break;
            case BattleAlertType.DisconnectInfomation:
                // The trailing true locks the dialogue: later alerts and AlertActionFalse are
                // ignored until OffNotHideAndNotCreate is called. The mulligan variant below shows
                // the same text without the lock.
                DialogueReposition(0f, 0f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_NORMAL, DEPTH_NORMAL, true);
                break;
            case BattleAlertType.DisconnectInfomationMulligan:
                DialogueReposition(0f, 0f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_NORMAL, DEPTH_NORMAL);
                break;
        }
    }

    /// <summary>
    /// Maps an alert type to its localised string via SystemText keys. Several types share a key,
    /// and types whose text comes from the caller (the select and choice prompts,
    /// SelectedEmotionIcon) and None have no case and fall through.
    /// </summary>
    public static string GetAlertTypeToText(BattleAlertType AlertType)
    {
        SystemText systemText = Data.SystemText;
        switch (AlertType)
        {
            case BattleAlertType.CannotPlay:
                return systemText.Get("Battle_0153");
            case BattleAlertType.InPlayIsFull:
                return systemText.Get("Battle_0154");
            case BattleAlertType.NotEnoughPp:
                return systemText.Get("Battle_0155");
            case BattleAlertType.GuardExisted:
                return systemText.Get("Battle_0156");
            case BattleAlertType.NoInPlayTarget:
                return systemText.Get("Battle_0157");
            case BattleAlertType.NotPassCondition:
                return systemText.Get("Battle_0170");
            case BattleAlertType.AlreadyAttackedThisTurn:
                return systemText.Get("Battle_0166");
            case BattleAlertType.CannotAttackOnSameTurn:
                return systemText.Get("Battle_0167");
            case BattleAlertType.CannotAttackGeneric:
                return systemText.Get("Battle_0168");
            case BattleAlertType.CannotAttackNotHasGuard:
            case BattleAlertType.CannotAttackClass:
                return systemText.Get("Battle_0159");
            case BattleAlertType.EvoButDrunk:
                return systemText.Get("Battle_0160");
            case BattleAlertType.CannotAttackAmulet:
                return systemText.Get("Battle_0169");
            case BattleAlertType.CannotAttackTarget:
                return systemText.Get("Battle_0162");
            case BattleAlertType.EmoteLimit:
                return systemText.Get("Battle_0165");
            case BattleAlertType.ElfInfomation:
                return systemText.Get("Battle_0452");
            case BattleAlertType.RoyalInfomation:
                return systemText.Get("Battle_0453");
            case BattleAlertType.WitchInfomation:
                return systemText.Get("Battle_0454");
            case BattleAlertType.DragonInfomationNotAwake:
                return systemText.Get("Battle_0455");
            case BattleAlertType.DragonInfomationAwake:
                return systemText.Get("Battle_0456");
            case BattleAlertType.VampireInfomationNotRevenge:
                return systemText.Get("Battle_0457");
            case BattleAlertType.VampireInfomationRevenge:
                return systemText.Get("Battle_0458");
            case BattleAlertType.NecromanceInfomation:
                return systemText.Get("Battle_0459");
            case BattleAlertType.BishopInfomation:
                return systemText.Get("Battle_0460");
            case BattleAlertType.ContainRandomElement:
                return systemText.Get("Battle_0449");
            case BattleAlertType.NoSelectedEvolutionTarget:
                return systemText.Get("Battle_0447");
            case BattleAlertType.NoSelectedEmotionIcon:
                return systemText.Get("Battle_0448");
            case BattleAlertType.DisconnectInfomation:
            case BattleAlertType.DisconnectInfomationMulligan:
                return systemText.Get("Battle_0492");
        }

        // Returned for any type without a key above.
        return "error not text";
    }

    /// <summary>
    /// Applies one alert to the shared dialogue: label text and layout, position, scale, panel
    /// depth, an optional slide-and-stretch entrance, and auto-hide. It holds the single active
    /// presentation, so each call replaces the previous alert.
    /// </summary>
    void DialogueReposition(float PanelX, float PanelY, string txt, int spacing, int PanelWidth, bool anim, bool isAutoStop = true, float size = SIZE_NORMAL, int depth = DEPTH_NORMAL, bool notHideAndCreate = false) {
        // Re-showing identical text is a no-op, so the entrance animation and the auto-hide timer
        // are not restarted for a repeated alert.
        if(_currentText == txt) {
            return;
        }

        _currentText = txt;
        // The lock flag is taken from every call that gets past the text check, so a new alert
        // drawn here without the flag clears it.
        _notHideAndNotCreate = notHideAndCreate;

        NguiObjs nguiInfo = _battleMgr.AlertDialogue.GetComponent<NguiObjs>();
        UILabel uiLabel = nguiInfo.labels[0];
        uiLabel.text = txt;
        uiLabel.spacingX = spacing;
        uiLabel.width = PanelWidth;
        // Smaller scale gets the larger font: at SIZE_SMALL 0.5 a 42-point font renders at about
        // 21, against 32 at full scale.
        uiLabel.fontSize = (size == SIZE_NORMAL) ? 32 : 42;

        nguiInfo.gameObject.SetActive(true);
        nguiInfo.transform.position = new Vector3(PanelX, PanelY, 0f);
        nguiInfo.transform.localScale = new Vector3(size, size, 1f);
        var panel = nguiInfo.transform.GetComponentInChildren<UIPanel>();
        if(panel != null) {
            panel.depth = depth;
        }

        // Entrance: the dialogue starts 0.2 units left of its target and eases in over 0.2 s,
        // while its first sprite starts stretched to double height and eases back to normal over
        // 0.3 s.
        if(anim) {
            nguiInfo.transform.position = new Vector3(PanelX - 0.2f, PanelY, 0f);
            iTween.MoveTo(nguiInfo.gameObject, iTween.Hash(new object[]
            {
                "x",
                PanelX,
                "y",
                PanelY,
                "time",
                0.2f,
                "easetype",
                iTween.EaseType.easeOutExpo
            }));
            // Any scale tween still running on the sprite from an earlier alert is removed at
            // once, so it cannot fight the new one.
            iTween tween = nguiInfo.sprites[0].GetComponent<iTween>();
            if(tween != null) {
                DestroyImmediate(tween);
            }

            nguiInfo.sprites[0].transform.localScale = new Vector3(1, 2f, 1);
            iTween.ScaleTo(nguiInfo.sprites[0].gameObject, iTween.Hash(new object[]
            {
                "scale",
                Vector3.one,
                "time",
                0.3f,
                "easetype",
                iTween.EaseType.easeOutBack,
            }));
        }
        else {
            // Without animation, position and sprite scale are set directly, which also clears any
            // stretch left behind by an earlier animated alert.
            nguiInfo.transform.position = new Vector3(PanelX, PanelY, 0f);
            nguiInfo.sprites[0].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        uiLabel.MarkAsChanged();
        // An auto-stopping alert restarts the three-second timer; a persistent one stops any timer
        // still running, so an earlier alert's countdown cannot hide it.
        if(isAutoStop) {
            AutoStopAlertDialogue();
        }
        else if(_autoStopCoroutine != null) {
            StopCoroutine(_autoStopCoroutine);
            _autoStopCoroutine = null;
        }
    }

    /// <summary>
    /// Hides the dialogue and resets the current type and text, unless the disconnect lock is set,
    /// in which case nothing changes.
    /// </summary>
    public void AlertActionFalse() {
        if(_notHideAndNotCreate) {
            return;
        }

        // Stops tweens on the dialogue and its children before deactivating, so a running tween
        // does not keep moving it while it is hidden.
        iTween.Stop(_battleMgr.AlertDialogue, true);
        _battleMgr.AlertDialogue.SetActive(false);
        _currentAlertType = BattleAlertType.None;
        _currentText = "";
    }

    /// <summary>
    /// Releases the lock set by DisconnectInfomation; the dialogue stays up until AlertActionFalse
    /// or a new alert replaces it.
    /// </summary>
    public void OffNotHideAndNotCreate() {
        _notHideAndNotCreate = false;
    }

    /// <summary>
    /// Hides only if the given type is still the one showing, so a caller cannot close a different
    /// alert that replaced its own.
    /// </summary>
    public void Hide(BattleAlertType alertType) {
        if(_currentAlertType == alertType) {
            AlertActionFalse();
        }
    }

    /// <summary>
    /// Resets the elapsed time and replaces any running countdown, so there is at most one
    /// countdown and it measures from the newest alert.
    /// </summary>
    void AutoStopAlertDialogue() {
        _autoStopSec = 0f;
        if(_autoStopCoroutine != null) {
            StopCoroutine(_autoStopCoroutine);
            _autoStopCoroutine = null;
        }

        _autoStopCoroutine = StartCoroutine(AutoStopAlertDialogueCoroutine());
    }

    /// <summary>
    /// Runs once per frame while the dialogue is active; if something else deactivates the dialogue
    /// the loop just ends.
    /// </summary>
    IEnumerator AutoStopAlertDialogueCoroutine() {
        while(_battleMgr.AlertDialogue.activeSelf) {
            // An input press hides the alert early, but only when the custom mouse is not in use.
            if(!BattleManagerBase.UseCustomMouse && GameMgr.GetIns().GetInputMgr().IsDown()) {
                AlertActionFalse();
                yield break;
            }

            _autoStopSec += Time.deltaTime;
            // Example: at 60 frames per second deltaTime is about 0.0167, so the alert hides after
            // about 180 frames.
            if(_autoStopSec >= AUTOSTOP_SEC_MAX) {
                AlertActionFalse();
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Picks the message for a card that could not attack, using the first check that matches, in
    /// order. For example, a unit with no attacks left that was also played this turn reports
    /// AlreadyAttackedThisTurn. It returns None when it is not that card's own turn or when the
    /// card's own attack conditions are not met, and None shows nothing.
    /// </summary>
    public static BattleAlertType GetCannotAttackAlertType(BattleCardBase attackCard) {
        if(!attackCard.IsSelfTurn) {
            return BattleAlertType.None;
        }

        if(!attackCard.IsUnit) {
            return BattleAlertType.CannotAttackGeneric;
        }

        if(attackCard.AttackableCount <= 0) {
            return BattleAlertType.AlreadyAttackedThisTurn;
        }

        if(attackCard.IsSummonDrunkenness) {
            return BattleAlertType.CannotAttackOnSameTurn;
        }

        if(!attackCard.AreCanAttackConditionsFulfilled) {
            return BattleAlertType.None;
        }

        return BattleAlertType.CannotAttackGeneric;
    }

    /// <summary>
    /// Public entry for alerts: gives each type a label width and an animate flag, then calls
    /// InfoAlertDialogueAction. When watching a battle, only SelectChoiceCard is shown.
    /// </summary>
    public void ShowAlert(PanelMgr.BattleAlertType AlertType, bool isClass, string text = null) {
        if((GameMgr.GetIns().IsWatchBattle && AlertType != PanelMgr.BattleAlertType.SelectChoiceCard) || AlertType == PanelMgr.BattleAlertType.None) {
            return;
        }

        // Defaults for any type without a case below: width 0 with animation.
        int width = 0;
        bool anim = true;
        switch (AlertType)
        {
            case PanelMgr.BattleAlertType.EvoButDrunk:
            case PanelMgr.BattleAlertType.CannotAttackClass:
            case PanelMgr.BattleAlertType.DisconnectInfomation:
            case PanelMgr.BattleAlertType.DisconnectInfomationMulligan:
                width = 800;
                break;

            case PanelMgr.BattleAlertType.NotEnoughPp:
            case PanelMgr.BattleAlertType.GuardExisted:
            case PanelMgr.BattleAlertType.CannotAttackNotHasGuard:
            case PanelMgr.BattleAlertType.CannotAttackAmulet:
            case PanelMgr.BattleAlertType.CannotAttackTarget:
            case PanelMgr.BattleAlertType.AlreadyAttackedThisTurn:
            case PanelMgr.BattleAlertType.CannotAttackOnSameTurn:
            case PanelMgr.BattleAlertType.CannotAttackGeneric:
                width = 600;
                break;
            case PanelMgr.BattleAlertType.CannotPlay:
            case PanelMgr.BattleAlertType.NoInPlayTarget:
            case PanelMgr.BattleAlertType.NotPassCondition:
            case PanelMgr.BattleAlertType.SelectedEmotionIcon:
                width = 800;
                break;
            // Board-full and the select/choice prompts appear without the slide-in.
            case PanelMgr.BattleAlertType.InPlayIsFull:
                width = 700;
                anim = false;
                break;
            case PanelMgr.BattleAlertType.SelectTargetCard:
            case PanelMgr.BattleAlertType.SelectTargetCardOver:
            case PanelMgr.BattleAlertType.SelectChoiceCard:
                width = 900;
                anim = false;
                break;
            case PanelMgr.BattleAlertType.SelectChoiceBraveCard:
                width = 960;
                anim = false;
                break;
            case PanelMgr.BattleAlertType.EmoteLimit:
            case PanelMgr.BattleAlertType.ContainRandomElement:
            case PanelMgr.BattleAlertType.NoSelectedEvolutionTarget:
            case PanelMgr.BattleAlertType.NoSelectedEmotionIcon:
            case PanelMgr.BattleAlertType.ElfInfomation:
            case PanelMgr.BattleAlertType.RoyalInfomation:
            case PanelMgr.BattleAlertType.WitchInfomation:
            case PanelMgr.BattleAlertType.DragonInfomationNotAwake:
            case PanelMgr.BattleAlertType.DragonInfomationAwake:
            case PanelMgr.BattleAlertType.VampireInfomationNotRevenge:
            case PanelMgr.BattleAlertType.VampireInfomationRevenge:
            case PanelMgr.BattleAlertType.NecromanceInfomation:
            case PanelMgr.BattleAlertType.BishopInfomation:
                width = 1000;
                break;
        }
        InfoAlertDialogueAction(AlertType, width, anim, isClass, text);
    }

    /// <summary>
    /// Decides why a touched card cannot be played, shows that alert, and returns true when there
    /// was a reason. The first failing check wins, and the checks run in a different order for
    /// spells (and cards whose mutation skill has OnWhenAccelerate set) than for other cards.
    /// </summary>
    public bool ShowAlertTouchCard(ref BattleCardBase hitCard, ref BattleManagerBase battleMgr) {
        PanelMgr.BattleAlertType battleAlertType = PanelMgr.BattleAlertType.None;
        bool isClass = true;
        int pp = _battleMgr.BattlePlayer.Pp;
        // The mutation skill found for the current PP, if any; when present it changes which PP
        // and play checks apply below.
        Skill_pp_fixeduse mutationSkill = hitCard.GetAccelerateOrCrystallizeSkill(pp);
        bool isAccelarateOrCrystallize = mutationSkill != null;
        if(hitCard.IsSpell || (isAccelarateOrCrystallize && mutationSkill.OnWhenAccelerate != 0U)) {
            bool hasCantPlaySpellFilter = hitCard.SelfBattlePlayer.Class.SkillApplyInformation.HasCantPlaySpellFilter();
            // With a mutation skill the PP shortfall is not reported here, because that skill's
            // fixed cost is checked further down.
            if((pp < hitCard.Cost) && !isAccelarateOrCrystallize) {
                battleAlertType = PanelMgr.BattleAlertType.NotEnoughPp;
                isClass = false;
            }
            else if(hitCard.SelfBattlePlayer.Class.SkillApplyInformation.IsCantPlay(hitCard, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE) || hasCantPlaySpellFilter) {
                battleAlertType = PanelMgr.BattleAlertType.CannotPlay;
                isClass = false;
            }
            else {
                var nowCard = hitCard;
                // Matches comparison filters of the form "<lhs with inplay or hand_other_self and
                // count> > 0".
                System.Func<SkillVariableComareFilter, bool> isSelectCondition = f => {
                    if((f.Lhs.Contains(INPLAY_TEXT) || f.Lhs.Contains(HAND_OTHER_SELF_TEXT))
                        && f.Lhs.Contains(CONST_TEXT) && f.Compare == ">") {
                        return f.Rhs == 0.ToString();
                    }

                    return false;

                };

                // True when the filter's lhs names none of the per-turn damage, heal, skill-return
                // or enhance counts.
                System.Func<SkillVariableComareFilter, bool> isExceptCondition = f => !f.Lhs.Contains(TURN_DAMAGE_CONST_TEXT)
                            && !f.Lhs.Contains(TURN_HEAL_CONST_TEXT)
                            && !f.Lhs.Contains(TURN_SKILL_RETURN_CARD_CONST_TEXT)
                            && !f.Lhs.Contains(TURN_ENHANCE_CARD_COUNT_TEXT);

                // NotPassCondition is raised when the mutation skill's fixed PP equals the card's
                // computed fixed cost and either some comparison filter fails or a Wrath or
                // EvolvableTurn checker is present. It is also raised whenever the card has a
                // Skill_can_play_self skill. Filters that match isSelectCondition and also pass
                // isExceptCondition are skipped, so their failure does not raise this alert.
                if((isAccelarateOrCrystallize
                    && (mutationSkill._fixedUsePP == nowCard.CalcFixedUseCost(pp, shouldLabel: true))
                    && (mutationSkill.ConditionFilterCollection.VariableCompareFilter.Any(
                        f => ((!isSelectCondition(f) || !isExceptCondition(f)) && !f.Filtering(mutationSkill.OptionValue)))
                        || (mutationSkill.ConditionFilterCollection.ConditionCheckerFilterList.Any(f => f is SkillConditionWrath || f is SkillConditionEvolvableTurn))))
                        || hitCard.Skills.Any(s => s is Skill_can_play_self))
                {
                    battleAlertType = PanelMgr.BattleAlertType.NotPassCondition;
                    isClass = false;
                }
                else if(!hitCard.Skills.CheckWhenPlaySelectTargetSkillCondition) {
                    battleAlertType = PanelMgr.BattleAlertType.NoInPlayTarget;
                    isClass = false;
                }
            }
        }
        else if(isAccelarateOrCrystallize && mutationSkill.OnWhenCrystallize != 0U && _battleMgr.BattlePlayer.ClassAndInPlayCardList.Count > 5) {
            battleAlertType = PanelMgr.BattleAlertType.InPlayIsFull;
        }
        else if(isAccelarateOrCrystallize && mutationSkill.OnWhenCrystallize != 0U && hitCard.SelfBattlePlayer.Class.SkillApplyInformation.IsCantPlay(hitCard, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE)) {
            battleAlertType = PanelMgr.BattleAlertType.CannotPlay;
            isClass = false;
        }
        else if(pp < hitCard.Cost) {
            battleAlertType = PanelMgr.BattleAlertType.NotEnoughPp;
            isClass = false;
        }
        else if(_battleMgr.BattlePlayer.ClassAndInPlayCardList.Count > 5) {
            battleAlertType = PanelMgr.BattleAlertType.InPlayIsFull;
        }
        else if(hitCard.SelfBattlePlayer.Class.SkillApplyInformation.IsCantPlay(hitCard, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE)) {
            battleAlertType = PanelMgr.BattleAlertType.CannotPlay;
            isClass = false;
        }

        // isClass is left true only for InPlayIsFull, and InfoAlertDialogueAction ignores isClass
        // for that type; with None, ShowAlert shows nothing and this returns false.
        ShowAlert(battleAlertType, isClass);
        return battleAlertType != PanelMgr.BattleAlertType.None;
    }
}
