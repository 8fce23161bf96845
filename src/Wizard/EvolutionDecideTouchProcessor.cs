/*
 * Handles the touch that confirms or cancels an evolution the player has started on a card. Update
 * watches for a release, or a click under the custom mouse, on the evolve target panel collider
 * and remembers what was hit. CheckIsEnd ends on a release after a touchable Update, or on a
 * forced end. End then either hands over to CheckEvolutionCardProcessor with the card's selectable
 * skills or, when nothing was hit, cancels: it restores the turn end button, menu and log button
 * and sends a cancel slide message. Either way the evolve message is hidden in parallel with the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Wizard
{
    namespace Battle
    {
        namespace Touch
        {
            using Wizard.Battle.Player;
            using Wizard.Battle.UI;
            using Wizard.Battle.View.Vfx;
            using Wizard.Battle.Resource;

            public class EvolutionDecideTouchProcessor : ITouchProcessor
            {
                private BattleManagerBase _battleMgr;
                private readonly BattlePlayer _battlePlayer;
                private readonly BattleCardBase _targetCard;
                /// <summary>
                /// The only candidate for the touch hit test is the detail panel's evolve target
                /// collider.
                /// </summary>
                private readonly GameObject[] _targetObjects;
                private readonly SetShaderGlobalColorBG _shaderColor;
                private GameObject _lastTouchedObject;
                private InputMgr _inputMgr;
                IBattleResourceMgr _resourceMgr;
                private bool _isForceEnd;
                private bool _isPassingUpdate;
                /// <summary>
                /// Fired exactly once per End on either branch; the vfx it returns for the target
                /// card is registered to play immediately.
                /// </summary>
                public event Func<BattleCardBase, VfxBase> OnEnd;
                readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
                Func<VfxBase> OnAfterEvolveDragSelect;

                public EvolutionDecideTouchProcessor(
                    BattleManagerBase battleMgr,
                    BattlePlayer battlePlayer,
                    OperateMgr operateMgr,
                    BattleCardBase targetCard,
                    SetShaderGlobalColorBG shaderColor,
                    InputMgr inputMgr,
                    IBattleResourceMgr resourceMgr,
                    Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
                    Func<VfxBase> onAfterEvolveDragSelect)
                {
                    _battleMgr = battleMgr;
                    _battlePlayer = battlePlayer;
                    _targetCard = targetCard;
                    _shaderColor = shaderColor;
                    _targetObjects = new GameObject[] { battleMgr.DetailMgr.DetailPanelControl.EvoTargetPanelColliderGameObject };
                    _inputMgr = inputMgr;
                    _resourceMgr = resourceMgr;
                    _isPassingUpdate = false;
                    _isForceEnd = false;
                    _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
                    OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
                }

                public VfxBase Start()
                {
                    return NullVfx.GetInstance();
                }

                public VfxBase Update(float dt, Camera camera)
                {
                    // 自分のターンではない（相手プレイヤの操作）の場合、強制的に終了する.
                    _isForceEnd = !_battlePlayer.IsSelfTurn;
                    // タッチ出来ない場合は終了させる
                    bool isQuitDiarog = UIManager.GetInstance().IsQuitDialog();
                    // Leaving while untouchable forces an end only for the quit dialog or the
                    // opponent's turn; an untouchable view on the player's own turn just clears
                    // the last hit and waits.
                    if (!_battlePlayer.PlayerBattleView.IsTouchable() || isQuitDiarog)
                    {
                        _isForceEnd = _isForceEnd || isQuitDiarog;
                        _lastTouchedObject = null;
                        return NullVfx.GetInstance();
                    }

                    // Under the custom mouse a click counts, otherwise a release; only then is the
                    // hit test run, so a touch still held leaves _lastTouchedObject as it was.
                    bool isOn = BattleManagerBase.UseCustomMouse ? _inputMgr.IsClick() : _inputMgr.IsUp();
                    //タッチを指を話した時に判定操作
                    if (isOn)
                    {
                        //対象のプレイヤーパネルを触ったかどうか
                        _lastTouchedObject = TouchControl.FindTouchPositionObject(_targetObjects, camera);
                    }
                    // Marks that one touchable Update completed; CheckIsEnd needs this, so a
                    // release can end the processor only after the touchable path has run.
                    _isPassingUpdate = true;
                    return NullVfx.GetInstance();
                }

                public VfxWith<ITouchProcessor> End()
                {
                    SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();

                    _battlePlayer.PlayerBattleView.IsEvolutionStart = false;
                    _shaderColor.ChangeGlobalShaderColorFadeOut();
                    ITouchProcessor rProcessor = null;
                    // A hit on the panel confirms the evolution: selectable skills are gathered
                    // with isAllow true and passed on to the check step.
                    if (_lastTouchedObject != null)
                    {
                        _battleMgr.VfxMgr.RegisterImmediateVfx(OnEnd.GetAllFuncVfxResults(_targetCard));
                        var selectSkills = _targetCard.GetSelectTypeSkill(isAllow: true).ToList();

                        rProcessor = new CheckEvolutionCardProcessor(_battleMgr, _targetCard, _inputMgr, selectSkills, _getSkillTargetSelectTouchProcessorFunc, onAfterEvolveDragSelect: OnAfterEvolveDragSelect);
                    }

                    vfx.Register(InstantVfx.Create(() =>
                    {
                        // Copies the in-play cards when the instant vfx runs, then hides each
                        // card's attack-finished display.
                        var cards = new List<BattleCardBase>(_battleMgr.BattlePlayer.InPlayCards);
                        for (int i = 0; i < cards.Count(); i++)
                        {
                            cards[i].BattleCardView.HideAttackFinished();
                        }
                    }));
                    // The detail panel is hidden here only when the evolve confirmation setting is
                    // on.
                    if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE))
                    {
                        _battleMgr.DetailMgr.DetailPanelControl.Hide();
                    }

                    // 対象パネルを触らなかった場合の終了処理.
                    if (rProcessor == null)
                    {
                        // Reached only when nothing was hit, so OnEnd still fires once here, just
                        // as it does in the confirm branch.
                        _battleMgr.VfxMgr.RegisterImmediateVfx(OnEnd.GetAllFuncVfxResults(_targetCard));
                        _battleMgr.BattlePlayer.PlayerBattleView.ShowTurnEndButton(true);
                        EmitHandUtility.SendSlideObject(_battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE.Cancel, null, null);
                        // メニューを有効にする
                        _battleMgr.BattleUIContainer.EnableMenu();
                        BattleLogManager.GetInstance().EnableButton();
                        _battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
                    }

                    var hideMessageVfx = new EvolutionHideMessageVfx(_battleMgr, _resourceMgr);

                    return new VfxWith<ITouchProcessor>(ParallelVfxPlayer.Create(
                        vfx,
                        hideMessageVfx
                    ), rProcessor);
                }

                public bool CheckIsEnd()
                {
                    // A forced end wins regardless of input; otherwise a release ends this
                    // processor only once _isPassingUpdate is set, e.g. a release seen before any
                    // touchable Update does not end it.
                    return (_inputMgr.IsUp() && _isPassingUpdate) || _isForceEnd;
                }
            }
        }
    }
}
