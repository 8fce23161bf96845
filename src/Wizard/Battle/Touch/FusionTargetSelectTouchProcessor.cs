/*
 * Runs fusion ingredient selection for a card being played. Start asks the fusion skill for
 * selectable cards, shows the selection and fusion UI, and tells OperateMgr and the network that
 * selection began. Update, called repeatedly, toggles ingredients on clicks and keeps the decision
 * button's enabled state in step with the count. _selectCompleteFlag and _stopSelectFlag hold the
 * outcome, and CheckIsEnd reads them. End then either commits the fusion with _selectedCards or
 * cancels it, and restores the menu, log button and turn-end button that the constructor disabled.
 */
using System.Collections.Generic;
using Wizard.Battle.UI;
using System.Linq;
using Wizard.Battle.View.Vfx;
using UnityEngine;
using System;
namespace Wizard.Battle.Touch
{
	public class FusionTargetSelectTouchProcessor : ITouchProcessor
	{
		protected readonly BattleCardBase _actCard;
		protected readonly InputMgr _inputMgr;
		protected readonly BattlePlayer _battlePlayer;
		protected bool _isSelectNow;
		/// <summary>
		/// _isSelectNow only becomes true when the InstantVfx queued in Start runs, after the
		/// show-select vfx, so Update ignores clicks until the fusion UI is up.
		/// </summary>
		protected bool IsSelectNow
		{
			get
			{
				// 途中でRecovery入った時は常に選択中として扱う
				return BattleManagerBase.GetIns().IsRecovery ||  _isSelectNow;
			}
		}
		private readonly BattleManagerBase _battleManager;
		/// <summary>
		/// The need count stays at 1 when the skill's count is 8 or more, so any non-empty
		/// selection enables the decision button; below 8 it is raised to equal the maximum.
		/// </summary>
		private int _needSelectCount = 1;
		private int _maxSelectCount = 8;
		private IEnumerable<BattleCardBase> _targetCards;
		private IEnumerable<GameObject> _targetCardObjects;
		private List<BattleCardBase> _selectableCards = new List<BattleCardBase>();
		private bool _stopSelectFlag;
		private SkillBase _fusionSkill;
		private Skill_fusion_metamorphose _fusionMetamorphoseSkill;
		private List<BattleCardBase> _selectedCards;
		private bool _selectCompleteFlag;
		private BattleUIContainer _battleUIContainer;
		/// <summary>
		/// Seconds the cancel path waits before SetTouchable(true) runs.
		/// </summary>
		private const float CANCEL_TOUCHABLE_WAIT_TIME = 0.2f;
		/// <summary>
		/// Fixed tilt given to the acting card in Start so the camera does not skew toward it.
		/// </summary>
		public static readonly Vector3 INIT_LOCAL_EULAR_ANGLE = new Vector3(-10, 0, 0);

		
		/// <summary>
		/// Touch blocker created in Update when a click hits nothing relevant; SetTouchable ends
		/// and clears it.
		/// </summary>
		private CanNotTouchCardVfx _canNotTouchCardVfx;
		private bool _isNoSelectFusion;

		/// <summary>
		/// Clears both players' last-target lists, registers the card as the one being played, and
		/// disables the battle log button and menu; both branches of End turn these back on.
		/// </summary>
		public FusionTargetSelectTouchProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, SkillBase fusionSkill, Skill_fusion_metamorphose fusionMetamorphoseSkill)
		{
			_battleManager = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_actCard = actCard;
			_inputMgr = GameMgr.GetIns().GetInputMgr();
			_fusionSkill = fusionSkill;
			_fusionMetamorphoseSkill = fusionMetamorphoseSkill;
			_actCard.SelfBattlePlayer.LastTargetCardsList.Clear();
			_actCard.OpponentBattlePlayer.LastTargetCardsList.Clear();
			_selectedCards = new List<BattleCardBase>();
			_isNoSelectFusion = _actCard.HasNoSelectFusionSkill;
			_battlePlayer.PlayerBattleView.RegisterPlayCard(_actCard);
			BattleLogManager.GetInstance().DisableButton();
			_battleUIContainer = _battleManager.BattleUIContainer;
			_battleUIContainer.DisableMenu(false);
		}

		public static FusionTargetSelectTouchProcessor Create(BattleManagerBase battleMgr, BattleCardBase actCard, SkillBase fusionSkill, Skill_fusion_metamorphose fusionMetamorphoseSkill)
		{
			return new FusionTargetSelectTouchProcessor(battleMgr, actCard, fusionSkill, fusionMetamorphoseSkill);
		}

		/// <summary>
		/// When it is not the player's own turn, the stop flag is set but the selectable list and
		/// UI are still prepared.
		/// </summary>
		public VfxBase Start()
		{
			var isSelfTurn = _battlePlayer.IsSelfTurn;
			if (!isSelfTurn)
			{
				_stopSelectFlag = true;
			}
				
			var owner = _battleManager.GetBattlePlayerPair(isSelfTurn);
			var option = new SkillConditionCheckerOption();

			_selectableCards = _fusionSkill.GetSelectableCards(owner, option).ToList();
			_maxSelectCount = _fusionSkill.GetSkillSelectCount();
			// Example: a skill count of 3 gives need 3 and max 3, so the button is enabled only at
			// exactly three ingredients; a count of 8 leaves need 1 and max 8.
			if (_maxSelectCount < 8)
			{
				_needSelectCount = _maxSelectCount;
			}
			// With no candidates the processor finishes at once through _selectCompleteFlag, and
			// End, seeing an empty selection, takes the cancel path.
			if (!_selectableCards.Any())
			{
				// コントローラからの動作で確実に通ることときはないと思うが、錬金対象がいなかったらキャンセル。
				_selectableCards = null;
				_selectCompleteFlag = true;
				_battlePlayer.BattleView.ClearSelectCardList();
				return NullVfx.GetInstance();
			}

			// Order matters: the selection display plays first, then the instant step switches on
			// select mode and opens the fusion UI, whose decision callback sets
			// _selectCompleteFlag.
			var seqVfxPlayer = SequentialVfxPlayer.Create();
			_actCard.BattleCardView.HideHandCardInfo();
			//カメラの向きが片寄るのを防ぐため、傾きを固定
			_actCard.BattleCardView.GameObject.transform.localEulerAngles = INIT_LOCAL_EULAR_ANGLE;

			_battlePlayer.BattleView.PlayQueueView.AddCardToViewVfx(_actCard.BattleCardView, hasPut: true, forMulliganFlag: true, isAugment: false);
			seqVfxPlayer.Register(_battlePlayer.BattleView.StartShowSelect(_actCard, _fusionSkill, _selectableCards));

			seqVfxPlayer.Register(InstantVfx.Create(() =>
			{
				_isSelectNow = true;
				_battlePlayer.BattleView.StartShowFusionUI(_actCard, _selectableCards, _maxSelectCount,
					new EventDelegate(() =>
					{
						_selectCompleteFlag = true;
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3, false);
					}));
				_battlePlayer.ClassInformationUIController.SetIsSelect(true);
			}));
			// Tells OperateMgr and the network that fusion selection started; SendSelectObject is
			// sent with null.
			_battleManager.OperateMgr.StartFusionSelect(_actCard, _selectableCards);
			EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartFusionSelect, _battleManager, _actCard);
			EmitHandUtility.SendSelectObject(_battleManager, null);
			return seqVfxPlayer;
		}

		/// <summary>
		/// Checks run in order: leaving the own turn stops selection; an open menu or touch cancel
		/// stops it while the play queue holds at most one card; before select mode nothing
		/// happens.
		/// </summary>
		public VfxBase Update(float dt, Camera camera)
		{
			var vfx = SequentialVfxPlayer.Create();

			if (!_battlePlayer.IsSelfTurn)
			{
				_stopSelectFlag = true;
				return NullVfx.GetInstance();
			}

			var onMenu = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsTouchCancel;
			if (onMenu && _actCard.SelfBattlePlayer.BattleView.PlayQueueView.QueueCount() <= 1)
			{
				_stopSelectFlag = true;
				return NullVfx.GetInstance();
			}

			if (!IsSelectNow)
			{
				return NullVfx.GetInstance();
			}

			GetTargetCards();

			if (IsSelect())
			{
				var selectedCard = GetCardAtMousePosition(camera);
				// The click hit no selectable card, so a ray from the detail camera checks whether
				// it landed on the decision button or a collider tagged not to cancel; otherwise
				// selection is stopped and a touch blocker is registered.
				if (selectedCard == null)
				{
					var ray = DetailMgr.GetCamera().ScreenPointToRay(Input.mousePosition);
					if (!Physics.RaycastAll(ray.origin, ray.direction, float.PositiveInfinity).Any(entry =>
						entry.collider.CompareTag("FusionDecisionButton")|| 
						entry.collider.CompareTag("NotCancelCollider")))
					{
						_stopSelectFlag = true;
						_canNotTouchCardVfx = new CanNotTouchCardVfx(true);
						BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
					}
				}
				else	// ボタンエリア以外がクリックされていて、
				{
					// カードがクリックされていた。
					var selectedCardIndex = _selectableCards.FindIndex(c => c == selectedCard);

					// The ingredient click is sent to the network before the toggle, even when
					// none of the branches below changes the selection.
					EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.SelectFusionIngredient, _battleManager, selectedCard); 
					// Fixed-count mode: a selected card is deselected, and an unselected one is
					// added only while there is room. When the maximum is 1 and already reached,
					// the new card replaces the old one, e.g. A selected, click B, giving [B].
					if (_maxSelectCount < 8)
					{
						if (_selectedCards.Contains(selectedCard))
						{
							ChangeSelectFusionIngredientCard(selectedCard,false);
						}
						else if(_selectedCards.Count < _maxSelectCount)
						{
							ChangeSelectFusionIngredientCard(selectedCard,true);
						}
						else if (	_selectedCards.Count == _maxSelectCount
						            && _maxSelectCount == 1)
						{
							// 1枚だけ選択できる時は選択できる枚数を超えたら、直前に選択したカードだけを選択するモードに。
							_selectedCards.Clear();
							ChangeSelectFusionIngredientCard(selectedCard,true);
						}
					}
					else
					{
						// Open-count mode: an unselected card is added while fewer than the
						// maximum are held; any other click deselects.
						if (!_selectedCards.Contains(selectedCard) && _selectedCards.Count < _maxSelectCount)
						{
							ChangeSelectFusionIngredientCard(selectedCard,true);
						}
						else
						{
							ChangeSelectFusionIngredientCard(selectedCard,false);
						}
					}

					// Example in open mode (need 1, max 8): counts 1 to 8 enable the button and 0
					// disables it.
					var selectCount = _selectedCards.Count();

					_battlePlayer.BattleView.UpdateFusionUi(
						selectCount >= _needSelectCount && selectCount <= _maxSelectCount);
				}
			}

			return vfx;
		}

		/// <summary>
		/// The card's index in _selectableCards is the slot index used by the view and OperateMgr.
		/// The list is updated before the metamorphose frame check so that check sees the new
		/// selection.
		/// </summary>
		private void ChangeSelectFusionIngredientCard(BattleCardBase selectedCard,bool isSelect)
		{
			var selectedCardIndex = _selectableCards.FindIndex(c => c == selectedCard);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			
			if(isSelect)
			{
				_selectedCards.Add(selectedCard);
			}
			else
			{
				_selectedCards.Remove(selectedCard);
			}
			_battlePlayer.BattleView.SelectedFusionIngredientCard(selectedCardIndex, isSelect, _maxSelectCount);
			
			var isFusionMetamorphoseFrameEffect = _fusionMetamorphoseSkill != null ? _fusionMetamorphoseSkill.IsShowFusionMetamorphoseFrameEffect(_selectedCards) : false;
			_battleManager.OperateMgr.SelectFusion(selectedCardIndex, isSelect, isFusionMetamorphoseFrameEffect, _maxSelectCount, selectedCard);

			if (_fusionMetamorphoseSkill != null)
			{
				_actCard.BattleCardView.ShowFusionMetamorphoseFrameEffect(isFusionMetamorphoseFrameEffect);
			}
		}


		/// <summary>
		/// Colliders are children named "Collider" of each card view, so the hit object's parent
		/// transform is matched back to its card.
		/// </summary>
		private BattleCardBase GetCardAtMousePosition(Camera camera)
		{
			var targetCardObjects = GetTargetCards();
			if (targetCardObjects == null)
			{
				return null;
			}

			var clickedObject = TouchControl.FindTouchPositionObject(targetCardObjects, camera);
			if (clickedObject == null)
			{
				return null;
			}

			return _selectableCards.SingleOrDefault(c => c.BattleCardView.Transform == clickedObject.transform.parent);
		}

		/// <summary>
		/// With the custom mouse a click counts as a selection; otherwise a release does.
		/// </summary>
		private bool IsSelect()
		{
			if (BattleManagerBase.UseCustomMouse ? _inputMgr.IsClick() : _inputMgr.IsUp())
			{
				return true;
			}
			return false;
		}

		private VfxBase MakeTouchEffect(BattleCardBase targetCard)
		{
			return InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SELECT_3, targetCard.BattleCardView.GameObject.transform.position);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3, false);
			});
		}

		/// <summary>
		/// A no-select fusion takes every selectable card as an ingredient. An empty selection or a
		/// touch cancel forces the cancel path. No next processor is returned.
		/// </summary>
		public virtual VfxWith<ITouchProcessor> End()
		{
			if (_isNoSelectFusion)
			{
				_selectCompleteFlag = true;
				_selectedCards = _selectableCards ?? new List<BattleCardBase>();
			}
			// 0枚選択で確定はありえないはなんだけど
			if (!_selectedCards.Any() || _battleManager.TouchControl.IsTouchCancel)
			{
				_stopSelectFlag = true;
				_selectCompleteFlag = false;
			}
			var operateManager = _battleManager.OperateMgr;

			var vfx = SequentialVfxPlayer.Create();
			_actCard.BattleCardView.ShowFusionMetamorphoseFrameEffect(false);
			
			if (!_stopSelectFlag)
			{
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteFusionSelect, _battleManager, _actCard);

				// Touch is blocked while cards leave the hand, the selection display stops and the
				// fusion runs in parallel, and the blocker ends once these finish.
				var canNotTouchCardVfx = new CanNotTouchCardVfx(true);
				_battleManager.VfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);
				vfx.Register(ParallelVfxPlayer.Create(
					_actCard.SelfBattlePlayer.BattleView.RemoveFusionSelectedCardFromHand(_selectedCards),
					_actCard.SelfBattlePlayer.BattleView.CreateStopShowSelectVfx(_actCard, true, false, false, false),
					operateManager.FusionCard(_actCard, true, _selectedCards)
				));
				vfx.Register(InstantVfx.Create(() =>
				{
					canNotTouchCardVfx.End(false);
				}));
				// After a commit the turn-end button is shown without an effect; the cancel path
				// instead asks CanPlayerEndTurnImmediately.
				EnableTurnEndButton(showEffect: false);
				BattleLogManager.GetInstance().EnableButton();
				_battleUIContainer.EnableMenu();
				_battlePlayer.BattleView.StopFusionUI();
			}
			else
			{
				// The cancel operation runs as a queued vfx, while CancelFusion and the network
				// cancel message are sent right away.
				var cancelInstantVfx = InstantVfx.Create(() =>
				{
					operateManager.SelectCancel(_actCard, true, false, false, true);
				});
				vfx.Register(cancelInstantVfx);
				_battleManager.OperateMgr.CancelFusion(_actCard);
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _battleManager);
				vfx.Register(InstantVfx.Create(() =>
				{
					BattleLogManager.GetInstance().EnableButton();
					EnableTurnEndButton(_battlePlayer.PlayerBattleView.CanPlayerEndTurnImmediately);
					_battleUIContainer.EnableMenu();
					_battlePlayer.BattleView.StopFusionUI();
				}));

				// キャンセル時または確定していない時は、選択表示を強制的に終了しておく。
				if (_battleManager.TouchControl.IsTouchCancel || !_selectCompleteFlag)
				{
					vfx.Register(InstantVfx.Create(() =>
					{
						_battleManager.BattlePlayer.PlayerBattleView.ForceStopShowSelect();
					}));
				}

				vfx.Register(WaitVfx.Create(CANCEL_TOUCHABLE_WAIT_TIME));
				vfx.Register(InstantVfx.Create(() =>
				{
					SetTouchable(true);
				}));
			}


			vfx.Register(InstantVfx.Create(() =>
			{
				_battlePlayer.ClassInformationUIController.SetIsSelect(false);
			}));
			return new VfxWith<ITouchProcessor>(vfx, null);
		}

		/// <summary>
		/// Enabling with no blocker present only creates a new CanNotTouchCardVfx without
		/// registering it; in every other case an existing blocker is ended and cleared.
		/// </summary>
		protected virtual void SetTouchable(bool enable)
		{
			if (enable && _canNotTouchCardVfx == null)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx(true);
				return;
			}
			if (_canNotTouchCardVfx != null)
			{
				_canNotTouchCardVfx.End(false);
				_canNotTouchCardVfx = null;
			}
		}

		/// <summary>
		/// A no-select fusion ends straight after Start, without waiting for clicks.
		/// </summary>
		public virtual bool CheckIsEnd()
		{
			return _selectCompleteFlag || _stopSelectFlag || _isNoSelectFusion;
		}
		

		/// <summary>
		/// Lazily projects each selectable card to its "Collider" child; the lookup runs only when
		/// the result is enumerated.
		/// </summary>
		private IEnumerable<GameObject> GetTargetCards()
		{
			return _selectableCards.Select(c => c.BattleCardView.Transform.Find("Collider").gameObject);
		}

		protected void EnableTurnEndButton(bool showEffect)
		{
			_battlePlayer.PlayerBattleView.ShowTurnEndButton(showEffect);
		}
	}
}
