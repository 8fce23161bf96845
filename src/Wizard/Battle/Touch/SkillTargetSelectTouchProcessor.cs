/*
 * Runs one step of choosing skill targets by touch, and chains itself until every target-selecting
 * skill of a played or evolving card has a target. The constructor takes the next pending skill or
 * skills off a shared list. Start computes the selectable cards, shows the selection view and
 * sends the start operation. Update tracks hover and taps each frame until CheckIsEnd is true. End
 * then sends the select or cancel operation and returns either another
 * SkillTargetSelectTouchProcessor or a play or evolution processor. The chain shares the
 * selected-card lists and the pending callbacks between steps.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Wizard.Battle.Calculator;  (no such namespace; nothing here used it)
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)
// using Wizard.Battle.Option;  (no such namespace; nothing here used it)
using Wizard.Battle.Resource;
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;
// using Wizard.Network.Battle;  (no such namespace; nothing here used it)

namespace Wizard.Battle.Touch {
	// スキル対象カードの選択を受け付ける
	public partial class SkillTargetSelectTouchProcessor : ITouchProcessor {
		// 選択されたカード
		protected BattleCardBase _selectedCard;
		// 行動カード
		protected readonly BattleCardBase _actCard;
		// InputMgr
		protected readonly InputMgr _inputMgr;
		// 自分のバトルプレイヤー
		protected readonly BattlePlayer _battlePlayer;
		// 対象選択フラグ
		protected bool _isSelectNow;
		// 選択中かどうか
		protected bool IsSelectNow { get { return BattleManagerBase.GetIns().IsRecovery || _isSelectNow; } }
		// 予測
		private readonly Prediction _prediction;
		// 現在ピックアップされているカード
		private BattleCardBase _focusedCard;
		// バトルマネージャー
		private readonly BattleManagerBase _battleManager;
		// 対象選択の範囲
		private IEnumerable<BattleCardBase> _targetCards;
		// 対象選択の範囲のオブジェクト
		private IEnumerable<GameObject> _targetCardObjects;
		// スキル選択を強制中断するフラグ
		private bool _stopSelectFlag;
		// プレイヤー操作関連
		//スキル
		private SkillBase _selectSkill;
		/// <summary>
		/// The card's target-selecting skills as a whole; it decides whether selection changes go
		/// to the prediction and is handed on to the next processor.
		/// </summary>
		private List<SkillBase> _selectSkills;
		/// <summary>
		/// The skills still waiting for a target; it is shared by every processor in the chain, and
		/// SetSelectSkill removes each skill from it as the skill is taken.
		/// </summary>
		private List<SkillBase> _selectSkillsDuplication;
		/// <summary>
		/// How many skills this processor took in ExtractionSelectSkill; one tapped card is added
		/// to _selectedCards this many times.
		/// </summary>
		private int _extractionSelectSkillCount;
		//選んだカード(デッキ付き2回)
		private List<BattleCardBase> _selectedCards;
		//同スキルで選んだカード(デッキ付き2回以上にも対応、複数スキル考慮の時に一発)
		private List<BattleCardBase> _selectedCardOnSameSkill;
		//処理完了後の処理
		private Action _onCompleteLastProcess;
		//処理キャンセル後の処理
		private Action _onCancelLastProcess;
		//処理完了後の処理
		private Action _onCompleteSelect;
		//処理キャンセル後の処理
		private Action _onCancelSelect;
		//選択完了したフラグ
		private bool _selectCompleteFlag;
		//進化起動か
		private bool _isEvolve;
		//発揚選択か
		private bool _isChoiceBrave;
		//「対象を選べ」メッセージを表示しているフラグ
		private bool _isShowMassage;
		//対象を選べ！の対象枚数
		private int _selectCardCount;
		//プレイ処理されるカード
		private BattleCardBase _playCard;
		//発揚して別のカードになった場合は、その別カード
		private BattleCardBase _transformCard;
		// バトルUI
		private BattleUIContainer _battleUIContainer;
		// プレイカードがタッチできなくなる演出を破棄するときの遅延の時間
		private const float CANCEL_TOUCHABLE_WAIT_TIME = 0.2f;
		// カードがタッチできなくなる演出
		private CanNotTouchCardVfx _canNotTouchCardVfx;
		// 手札で選んでいるか
		private bool _isHandSelect;
		// コンストラクタ
		public SkillTargetSelectTouchProcessor( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, List<SkillBase> selectSkillsDuplication, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, bool isChoiceBrave, BattleCardBase transformCard = null, List<BattleCardBase> selectCardsOnSameSkill = null, Action onCompleteLastProcess = null, Action onCancelLastProcess = null ) {
			_battleManager = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_actCard = actCard;
			_inputMgr = GameMgr.GetIns().GetInputMgr();
			_prediction = prediction;
			_isEvolve = isEvolve;
			_isChoiceBrave = isChoiceBrave;
			_transformCard = transformCard;
			// Prediction and the selection view use the card the act card transforms into, if
			// there is one.
			_playCard = _transformCard == null ? _actCard : _transformCard;
			// A null list marks the first processor of a chain, so the previous targets of both
			// players are cleared only then; later processors share the list passed in.
			if ( selectCards == null ) {
				_actCard.SelfBattlePlayer.LastTargetCardsList.Clear();
				_actCard.OpponentBattlePlayer.LastTargetCardsList.Clear();
				_selectedCards = new List<BattleCardBase>();
			}
			else {
				_selectedCards = selectCards;
			}
			// Cards already chosen for the same skill in earlier steps; GetSelectableCards
			// receives them.
			if ( selectCardsOnSameSkill == null ) {
				_selectedCardOnSameSkill = new List<BattleCardBase>();
			}
			else {
				_selectedCardOnSameSkill = selectCardsOnSameSkill;
			}
			_selectSkills = selectSkills;
			_selectSkillsDuplication = selectSkillsDuplication;
			// This must run before Start, which reads _selectSkill and never checks it for null.
			ExtractionSelectSkill();
			//ここで行動カードを指定（進化スキルは除く）
			_battlePlayer.PlayerBattleView.RegisterPlayCard( _playCard );
			BattleLogManager.GetInstance().DisableButton();
			_battleUIContainer = _battleManager.BattleUIContainer;
			// The menu stays disabled while selecting; End enables it again when selection
			// finishes or is cancelled.
			_battleUIContainer.DisableMenu( false );

			// These are the previous processor's select and cancel callbacks; Start runs one of
			// them and then drops both.
			_onCompleteLastProcess = onCompleteLastProcess;
			_onCancelLastProcess = onCancelLastProcess;
		}

		// 生成
		public static SkillTargetSelectTouchProcessor Create( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, bool isChoiceBrave, BattleCardBase transformCard = null, Action onCompleteLastProcess = null, Action onCancelLastProcess = null ) {
			// Works out the skills still needing a target from the card, and starts a chain with
			// no same-skill history.
			List<SkillBase> selectSkillsDuplication = actCard.GetSelectSkillsNoDuplication( selectSkills );
			return new SkillTargetSelectTouchProcessor( battleMgr, actCard, selectSkills, selectSkillsDuplication, prediction, selectCards, isEvolve, isChoiceBrave, transformCard, null, onCompleteLastProcess, onCancelLastProcess );
		}

		// 開始
		public VfxBase Start() {
			// A time-over turn end still counts as this player's turn, so selection can finish;
			// otherwise, off-turn, the selection is marked stopped at once.
			bool isSelfTurn = _battlePlayer.IsSelfTurn;
			if ( _battlePlayer.IsTimeOverTurnEndProcessing ) {
				isSelfTurn = true;
			}
			if ( !isSelfTurn ) {
				_stopSelectFlag = true;
				_selectedCard = null;
			}
			_focusedCard = null;

			//targetの取得
			bool isEvoPlay = _battlePlayer.PlayerBattleView._isEvolutionSkillSelect;
			BattleCardBase card = _transformCard != null ? _transformCard : _actCard;
			// Counts the burial-rite skills among the evolution skills or the normal skills,
			// depending on which are being chosen. It limits how many burial-rite picks take the
			// special branch below.
			int burialRackSkillInvokeCount =  (isEvoPlay ? card.EvolutionSkills : card.Skills).Count( s => s.IsBurialRite );

			var battlePlayerPair = _battleManager.GetBattlePlayerPair( isSelfTurn );
			List<BattleCardBase> targetCards = new List<BattleCardBase>();
			// A burial-rite skill that was not put back in the pending list, with fewer picks than
			// burial-rite skills, takes its targets from the burial-rite rule. Cards already
			// picked are left out. A user-select skill is put back into the pending list, so End
			// chains one more processor for it.
			if ( !_selectSkillsDuplication.Contains( _selectSkill ) && _selectSkill.IsBurialRite && _selectedCards.Count < burialRackSkillInvokeCount ) {
				if ( _selectSkill.IsUserSelectType ) {
					_selectSkillsDuplication.Add( _selectSkill );
				}
				targetCards = SkillPreprocessBurialRite.GetBurialRiteTarget( card.SelfBattlePlayer, card ).Where( c => !_selectedCards.Any( cc => cc == c ) ).ToList();
			}
			else {
				// Earlier picks go into the condition option so that conditions depending on
				// previous targets see them.
				SkillConditionCheckerOption option = new SkillConditionCheckerOption();
				for ( var i = 0; i < _selectedCards.Count; i++ ) {
					option.SelectedCards.Add( new SkillConditionCheckerOption.SkillAndSelectTarget( _selectedCards[i], null ) );
				}
				targetCards = _selectSkill.GetSelectableCards( battlePlayerPair, option, isExceptDuplicatedSkillCondition:false, _selectedCardOnSameSkill).ToList();
				//対象が一個もない場合はスキル条件の「同じスキルの複数発動は不能な条件をはずす」
				if ( targetCards.Count == 0 ) {
					// If there is no target, the query is retried without the rule against the
					// same skill firing more than once on a card.
					targetCards = _selectSkill.GetSelectableCards( battlePlayerPair, option, isExceptDuplicatedSkillCondition: true, _selectedCardOnSameSkill ).ToList();
				}
			}

			// If any candidate for the first burial-rite pick is outside the player's hand, the
			// selection is marked stopped.
			if ( _selectSkill.IsBurialRite && _selectedCards.Count == 0 ) {
				//埋葬儀の1体目は、(フィールドにでていない)手札か相手デッキからでてないといけない
				//--AreOwnerBorn対応
				if ( targetCards.Any( card2 => !card2.IsInHand || !card2.IsPlayer ) ) {
					_stopSelectFlag = true;
				}
			}

			// Update reads this to decide whether a tap on empty space may leave hand enlargement
			// without cancelling.
			_isHandSelect = targetCards.Any( card2 => card2.IsInHand );

			// 対象が１枚もない
			if ( !targetCards.Any() ) {
				// With nothing to choose, the step completes at once without showing anything, and
				// CheckIsEnd returns true on the first check.
				targetCards = null;
				_selectCompleteFlag = true;
				_battlePlayer.BattleView.ClearSelectCardList();
				return NullVfx.GetInstance();
			}
			// 発揚してなるカードはここでは対象にしない
			if ( _transformCard != null && targetCards.Any( c => c == _transformCard ) ) {
				targetCards.Remove( _transformCard );
			}
			// 行動カードはここでは対象にしない
			if ( targetCards.Any( c => c == _actCard ) && _selectSkill.OnWhenEvolveStart == 0 && !(_actCard is ClassBattleCardBase)) {
				targetCards.Remove( _actCard );
			}
			// ShowSelectMessage uses this count: more than 4 targets picks the long alert style.
			_selectCardCount = targetCards.Count();

			// The steps play in order. The input lock is created first, then _isSelectNow is set,
			// so Update reads no taps until this sequence has reached that step.
			SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
			vfx.Register( InstantVfx.Create( ()=> {
				_canNotTouchCardVfx = new CanNotTouchCardVfx( false, false );
				BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx( _canNotTouchCardVfx );
			} ) );
			vfx.Register( InstantVfx.Create( () => {
				_isSelectNow = true;
				ShowSelectMessage();
				_battlePlayer.ClassInformationUIController.SetIsSelect( true );//「発揚を選択」中はクラス情報カードを傾けない
			} ) );
			vfx.Register( _battlePlayer.BattleView.StartShowSelect( _playCard, _selectSkill, targetCards, isEvoPlay ) );
			// This is where the previous step's selection is reported: its callback sends
			// SelectCard. After a disconnect, the cancel callback runs instead. Nulling both keeps
			// them from running twice.
			if ( _onCancelLastProcess != null && _battleManager.TouchControl.IsDisconnect ) {
				// 接続断なら、破棄時の後処理を適応する
				_onCancelLastProcess();
			} else if ( _onCompleteLastProcess != null ) {
				//前回の処理後処理があったら実行
				_onCompleteLastProcess();
			}
			_onCancelLastProcess = null;
			_onCompleteLastProcess = null;
			// Only the first pick of a chain sends StartSelect over the network; later picks only
			// start a multiple selection locally.
			if ( !_selectedCards.Any() ) {
				_battleManager.OperateMgr.StartSelectCard( _actCard, _isEvolve, targetCards, _isChoiceBrave );
				EmitHandUtility.SendSelectSkill( NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect, _battleManager, _actCard, _isEvolve, null, _selectSkills, _selectSkill.IsBurialRite, false );
			}
			// 対象選択の開始オペレーションを送信
			else {
				_battleManager.OperateMgr.StartMultipleSelectCard( _actCard, _isEvolve, targetCards, _isChoiceBrave );
			}

			//発揚選択している場合は、キャンセル押したら変身を取り消し
			if ( IsChoiceTransformSkill() && !_battleManager.TouchControl.IsDisconnect ) {
				// The normal play cancel is replaced by one that also undoes the transformation.
				_battlePlayer.PlayerBattleView.OnCancelPlayCard = null;
				if ( _isChoiceBrave ) {
					var battlePlayerView = _battlePlayer.PlayerBattleView as BattlePlayerViewBase;
					if ( battlePlayerView != null ) {
						// For a brave choice, a cancel removes the transformed card from the play
						// queue, stops its tweens and parks it under the choice holder. Returning
						// here skips the cancel setup for transform cards below.
						battlePlayerView.OnCancelSkillTargetSelect += isNewReplayMoveTurn => {
							_battleManager.VfxMgr.RegisterImmediateVfx( InstantVfx.Create( () => {
								_transformCard.SelfBattlePlayer.BattleView.PlayQueueView.ForceRemoveCardFromView( _transformCard.BattleCardView );
								var cardObject = _transformCard.BattleCardView.GameObject;
								iTween.Stop( cardObject );
								iTween.Stop( _transformCard.BattleCardView.CardWrapObject );//初期位置のずれを解消するために、選択中にキャンセルしたらwrapも一旦戻す
								cardObject.SetActive( false );
								_transformCard.BattleCardView.CardWrapObject.SetActive( true );
								cardObject.transform.SetParent( BattleManagerBase.GetIns().ChoiceCardHolder.transform );
							} ) );
						};
						return vfx;
					}
				}
				_battlePlayer.PlayerBattleView.SetCancelSkillChoiceTransformCards( _actCard, _transformCard );
			}
			return vfx;
		}

		// 更新
		public VfxBase Update(  float dt, Camera camera ) {
			//対象選択演出を見せている間 or タッチ終了フラグ中はキャンセル扱いにする
			bool isMenuOpenOrTouchCancel = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsTouchCancel;
			//キャンセル判定発生時。但しブラスト解放で、予測割り込みされる場合は自分ターンではないので無視
			if ( !_battlePlayer.IsSelfTurn || ( isMenuOpenOrTouchCancel && _actCard.SelfBattlePlayer.BattleView.PlayQueueView.QueueCount() <= 1 ) ) {
				// プレイキャンセル
				_stopSelectFlag = true;
				// A cancel returns before any input is read. Clearing _selectedCard makes End take
				// the cancel path.
				_selectedCard = null;
				return NullVfx.GetInstance();
			}
			//選択中でない場合は抜ける
			if ( IsSelectNow == false ) {
				return NullVfx.GetInstance();
			}

			// The selectable list is read again every frame, so cards that stop meeting their
			// conditions drop out at once.
			GetTargetCards();
			// 現在選択しているカード
			BattleCardBase focusedCard = GetSelectedCard( camera );
			// フォーカスのチェック
			if ( IsFocus() && focusedCard != null ) {
				// フォーカスが同じならスルー
				if ( focusedCard != _focusedCard ) {
					// The prediction is only recomputed when the hovered card changes, not on
					// every frame.
					_focusedCard = focusedCard;
					if ( !_selectSkills.IsNotNullOrEmpty() ) {
						if ( _transformCard != null ) {
							_prediction.SkillSelectTransform( _actCard, _transformCard, focusedCard );
						}
						else {
							_prediction.SkillSelect( _playCard, focusedCard, _isEvolve );
						}
					}
				}
			}
			// フォーカスしてないとき
			else {
				if ( _focusedCard != null ) {
					_focusedCard = null;
					_prediction.Clear();
				}
			}
			// 選択確認
			if ( IsSelect() ) {
				// A tap or release ends the step. A miss (null) cancels it, and a hit completes
				// it.
				_selectedCard = focusedCard;
				// スキル選択をリセット
				if ( _selectedCard == null ) {
					//手札のプレイ可能カードを押して手札enlargeを抜けた場合は、キャンセルにならないように処理する(見た目上は選択中と同じ挙動なので)
					if ( _isHandSelect ) {
						//NotCancelColliser検索
						Ray ray = DetailMgr.GetCamera().ScreenPointToRay( Input.mousePosition );
						// A tap on a collider tagged NotCancelCollider is ignored, because leaving
						// hand enlargement looks the same as selecting.
						if ( Physics.RaycastAll( ray.origin, ray.direction, Mathf.Infinity ).Any( entry => entry.collider.CompareTag( "NotCancelCollider" ) ) ) {
							return NullVfx.GetInstance();
						}
					}

					_stopSelectFlag = true;
					_prediction.Clear();
					SetTouchable( false );
				}
				// 選択したカードから選択スキルに変更する
				else {
					_selectCompleteFlag = true;
					// The tapped card counts once for each skill this processor took. For example,
					// with a pending list [A, N1, N2, B] where N1 and N2 are necromance skills,
					// the count is 3 and the card is added three times.
					for ( var i = 0; i < _extractionSelectSkillCount; i++ ) {
						//--AreOwnerBorn対応
						if ( _selectSkill.IsBurialRite && _selectedCards.Count == 0 ) {
							//埋葬儀の1体目は、(フィールドにでていない)手札か相手デッキからでてないといけない
							if ( !_selectedCard.IsInHand || !_selectedCard.IsPlayer ) {
								_stopSelectFlag = true;
							}
						}
						_selectedCards.Add( _selectedCard );
						if ( _selectSkills.IsNotNullOrEmpty() ) {
							_prediction.AddSelectCard( _selectedCard );
						}
					}
				}
			}
			return NullVfx.GetInstance();
		}
		private bool IsSelect() {
			// With the custom mouse a click confirms; on touch, lifting the finger confirms.
			if ( BattleManagerBase.UseCustomMouse ? _inputMgr.IsClick() : _inputMgr.IsUp() ) {
				return true;
			} else {
				return false;
			}
		}
		private bool IsFocus() {
			// With the custom mouse, hovering with no button counts as focus; on touch, only a
			// held press does.
			if ( BattleManagerBase.UseCustomMouse ? _inputMgr.IsNone() : _inputMgr.IsPress() ) {
				return true;
			} else {
				return false;
			}
		}

		// 終了
		public virtual VfxWith<ITouchProcessor> End() {
			OperateMgr operateManager = _battleManager.OperateMgr;
			SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
			// The skill counts as a transform skill when its owner is not the act card, as happens
			// when it belongs to the card chosen through a choice.
			bool isTransformSkill = _selectSkill != null && _selectSkill.SkillPrm.ownerCard != _actCard;
			bool isBurialRiteSkill = _selectSkill != null && _selectSkill.IsBurialRite;
			ITouchProcessor next;
			// A card was picked and nothing stopped the step, so the selection is applied. Any
			// other case takes the cancel branch.
			if ( _selectedCard != null && !_stopSelectFlag ) {
				if ( IsChoiceTransformSkill() && !_selectSkillsDuplication.IsNotNullOrEmpty() ) {
					//ブレイブ機能(場にいるカードと発揚選択したカードの入れ替え)
					ChoiceUtility.SetupActingChoiceCardToBePlayedFromQueue(_actCard, _transformCard, _battlePlayer, _isChoiceBrave);
				}
				VfxBase selectVfx = operateManager.BattleCardSelect(_actCard, _selectedCard, true, true, isTransformSkill, isBurialRiteSkill, true);
				vfx.Register(selectVfx);
			} else {
				InstantVfx selectVfx = InstantVfx.Create(()=> {
					operateManager.SelectCancel(_actCard, busy:true, completeFlag:_selectCompleteFlag, isTransformSkill, true);
				});
				vfx.Register(selectVfx);
				// 対象選択のキャンセルオペレーションを送信
				_battleManager.OperateMgr.CancelSelect( _actCard, _isEvolve, _isChoiceBrave );
				EmitHandUtility.SendSelectSkill( NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _battleManager, null, _isEvolve, null, null, isBurialRiteSkill, false );
				_battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
			}
			vfx.Register( DisableClassInformationIsSelectVfx() );
			_prediction.Clear();

			next = null;
			// The result goes back into the skill, which SetSelectSkill had reset to false.
			_selectSkill.SelectCompleteFlag = _selectCompleteFlag;
			if ( _selectCompleteFlag ) {
				//キャンセル用
				_onCancelSelect += () => {
					// 対象選択のキャンセルオペレーションを送信
					_battleManager.OperateMgr.CancelSelect( _actCard, _isEvolve, _isChoiceBrave );
					EmitHandUtility.SendSelectSkill( NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _battleManager, null, _isEvolve, null, null, isBurialRiteSkill, false );
					_battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
				};
				//選択未完了スキルがある場合は、そのスキル選択を起動する
				if ( _selectSkillsDuplication.IsNotNullOrEmpty() ) {
					// The SelectCard operation is not sent here. It waits as a callback until the
					// next processor's Start, or until CreateAfterSelectTouchProcessor for
					// evolution.
					_onCompleteSelect += () => {
						// 対象選択の完了オペレーションを送信
						_battleManager.OperateMgr.SelectCard( _selectedCard, _isEvolve, _actCard, _isChoiceBrave, isBurialRiteSkill );
						EmitHandUtility.SendSelectSkill( NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard, _battleManager, _selectedCard, _isEvolve, null, null, isBurialRiteSkill, false );
					};
					//スキル制御用
					//同じスキルで中断した場合の制御
					if ( _selectSkill == _selectSkillsDuplication[0] ) {
						_selectedCardOnSameSkill.Add( _selectedCard );
					}
					else {
						_selectedCardOnSameSkill.Clear();
					}
					// The next step gets the same shared lists and prediction, and the callbacks
					// it must fire when it starts.
					next = new SkillTargetSelectTouchProcessor( _battleManager, _actCard, _selectSkills, _selectSkillsDuplication, _prediction, _selectedCards, _isEvolve, _isChoiceBrave, _transformCard, _selectedCardOnSameSkill, _onCompleteSelect, _onCancelSelect );
				}
				//全スキルの選択が完了したら、行動実行へ
				else {
					_prediction.SkillSelectClear();
					//キャンセルされても処理が進むので先に向こう側で記述。だけど選択中にし、操作触らないように
					next = CreateAfterSelectTouchProcessor();
					//進化起動では後哨戦できないように
					if ( !_isEvolve ) {
						// The turn end button comes back without its effect, except during
						// evolution.
						EnableTurnEndButton( false );
					}
					BattleLogManager.GetInstance().EnableButton();
					_battleUIContainer.EnableMenu();
				}
			}
			else {
				_prediction.SkillSelectClear();
				vfx.Register( InstantVfx.Create( () => {
					BattleLogManager.GetInstance().EnableButton();
					EnableTurnEndButton( false );
					_battleUIContainer.EnableMenu();
					_battlePlayer.PlayerBattleView.UpdateChoiceBraveActivatingEffect( false );
				} ) );
			}
			HideSelectMessage();
			// The selection view is stopped on a touch cancel or on any incomplete step. A
			// completed step leaves the view to the next processor.
			if ( _battleManager.TouchControl.IsTouchCancel || !_selectCompleteFlag ) {
				vfx.Register( InstantVfx.Create( () => {
					_battleManager.BattlePlayer.PlayerBattleView.ForceStopShowSelect();
				} ) );
			}
			//中断時に他のプレイカードが操作できないようにしてしまっているのを、操作できるようにする
			if ( _selectedCard == null && _stopSelectFlag ) {
				// クリックした瞬間にプレイに戻れると間違ってプレイカード以外のカードをクリックしてしまうことがあるので、次の瞬間戻るように遅延を入れる
				vfx.Register( WaitVfx.Create( CANCEL_TOUCHABLE_WAIT_TIME ) );
				// Touch on the play cards comes back only after the short wait, so the tap that
				// cancelled cannot also pick another card.
				vfx.Register( InstantVfx.Create( () => {
					SetTouchable( true );
				} ) );
			}
			// This is registered last so that the input lock ends after the select or cancel work,
			// and it is told which processor comes next.
			vfx.Register( CreateCanNotTouchCardVfxEnd( next ) );
			return new VfxWith<ITouchProcessor>( vfx, next );
		}

		/// <summary>
		/// 手札のプレイ可能カードをタッチをできなくする演出のEndを作る
		/// </summary>
		/// <param name="nextTouchProcessor">次の入力処理</param>
		/// <returns>当演出の</returns>
		protected VfxBase CreateCanNotTouchCardVfxEnd( ITouchProcessor nextTouchProcessor = null ) {
			return InstantVfx.Create( () => {
				// It does nothing if Start never created the lock, as when there was no target.
				if ( _canNotTouchCardVfx != null ) {
					_canNotTouchCardVfx.End( false );
					_canNotTouchCardVfx = null;
					// 次の入力処理がスキル対象選択ではなくなっていた場合は、カードの操作不能時になる状態を確認し直す
					// 次の入力処理がスキル対象選択の場合は、スキル対象選択の Start()で 操作不能時になる状態を確認し直すため、ここでは何もしない
					if ( !( nextTouchProcessor is SkillTargetSelectTouchProcessor ) ) {
						_battlePlayer.UpdateHandCardsPlayability( false );
					}
				}
			} );
		}

		// 選択完了次のTouchProcessor
		protected ITouchProcessor CreateAfterSelectTouchProcessor() {
			// Evolution runs the pending SelectCard callback now, because EvolutionCardProcessor
			// is not given the callbacks. PlayCardProcessor receives both and runs them later.
			if ( _isEvolve ) {
				if ( _onCompleteSelect != null ) {
					_onCompleteSelect();
					_onCompleteSelect = null;
				}
				return new EvolutionCardProcessor( _battleManager, _actCard, _inputMgr, _selectSkills, _selectedCards, null, true );
			}
			if ( IsChoiceTransformSkill() ) {
				_battlePlayer.BattleView.OnCancelPlayCard = null;
				// A cancelled play after a choice transformation restores the transform card as
				// well.
				_battlePlayer.BattleView.SetCancelPlayChoiceTransformCards( _actCard, _transformCard.Card );
			}
			return new PlayCardProcessor( _battleManager, _actCard, _selectSkills, _prediction, _isChoiceBrave, _selectedCards, true, true, _onCompleteSelect, _onCancelSelect );
		}

		// タッチ操作を開始...サブクラスで実装
		protected virtual void SetTouchable( bool enable ) {
		}

		// 選択されたカードの取得
		private BattleCardBase GetSelectedCard( Camera camera ) {
			// Only colliders of the current target cards are hit-tested. The hit collider's parent
			// is matched to the card's view transform.
			GameObject selectedObject = TouchControl.FindTouchPositionObject( _targetCardObjects, camera );
			if ( selectedObject == null ) {
				return null;
			}
			return _targetCards.SingleOrDefault( c => c.BattleCardView.Transform == selectedObject.transform.parent );
		}

		//完了したかどうか
		public virtual bool CheckIsEnd() {
			// Either flag ends the step: a completed pick or any stop or cancel.
			return _selectCompleteFlag || _stopSelectFlag;
		}

		// 選べる対象を獲得
		private void GetTargetCards() {
			//デッキ付き2体以上にも対応
			var field = _battlePlayer.PlayerBattleView.GetSelectCardList();
			// While the view has no list, the targets from the last frame are kept.
			if ( field == null ) {
				return;
			}
			// Both queries are lazy, so cards are filtered again each time they are read.
			_targetCards = field.Where( c => c.AreCanBeSelectedConditionsFulfilled );
			_targetCardObjects = _targetCards.Select( c => c.BattleCardView.Transform.Find( "Collider" ).gameObject );
		}

		// 対象選択スキルの取得
		private void ExtractionSelectSkill() {
			//対象選択スキルがあれば
			if ( _selectSkillsDuplication.Count > 0 ) {
				//NextProcessの最初でよびだされる場合
				SkillBase skill = _selectSkillsDuplication.First();
				// The first call takes the head of the pending list. Each later call also takes
				// the new head only while it is a necromance skill, so such skills share one tap
				// with the skill before them.
				if ( _selectSkill == null ) {
					SetSelectSkill( skill );
					ExtractionSelectSkill();
				}
				//終了時で、2体目以上の対象をさがしているスキルの場合
				else if ( IsNecromanceSkill( skill ) ) {
					SetSelectSkill( skill );
					ExtractionSelectSkill();
				}
			}
		}

		// 選択スキルの設定
		private void SetSelectSkill( SkillBase skill ) {
			_selectSkill = skill;
			// Remove deletes only the first match, so a skill listed twice stays pending once.
			_selectSkillsDuplication.Remove( _selectSkill );
			_selectSkill.SelectCompleteFlag = false;
			++_extractionSelectSkillCount;
		}

		//スキルのChoice指定があるか見て、変身効果かどうかチェックする
		private bool IsChoiceTransformSkill() {
			BattlePlayerReadOnlyInfoPair pair = new BattlePlayerReadOnlyInfoPair( _actCard.SelfBattlePlayer, _actCard.OpponentBattlePlayer );
			// A pending choice transformation needs both a transform card and an act-card choice
			// skill whose condition holds now.
			return _transformCard != null && _actCard.Skills.Any( s => s.IsChoiceType && s.CheckCondition( pair, new SkillConditionCheckerOption(), true ) );
		}

		//対象が死体置き場のカード化を判断する(キツイ文字列検索で困った)
		private bool IsNecromanceSkill( SkillBase skill ) {
			return skill.PreprocessList.Any( p => p is SkillPreprocessNecromance );
		}

		//メッセージ表示する判定
		private void ShowSelectMessage() {
			//Id指定されているかどうかを見る。敵陣営の指定はフィルター分のメッセージ表示しない。とくにスキル説明の文がないし。
			string message = "";
			// A message is shown only when the skill has both an all-card filter and a clan
			// filter. The text then depends on the operator of the clan filter that targets the
			// player's clan.
			bool allCardFilterOK = _selectSkill.ApplyCardFilterList.Any( p => p is SkillAllCardFilter );
			bool clanFilterOK = _selectSkill.ApplyCardFilterList.Any( p => p is SkillClanFilter );
			if ( allCardFilterOK && clanFilterOK ) {
				//"Clan"と"="と"NoyClan"
				string clanOperator = "";
				foreach ( var datas in _selectSkill.ApplyCardFilterList ) {
					if ( datas is SkillClanFilter ) {
						SkillClanFilter mingleData = ( datas as SkillClanFilter );
						if ( mingleData._clan == Card.CLAN.PLAYER ) {
							clanOperator = mingleData.OptionText;//"="か"!="になる
						}
					}
				}
				if ( clanOperator == "=" ) {
					message = SystemText.Get( "Battle_0475" ); ;
				}
				else if ( clanOperator == "!=" ) {
					message = SystemText.Get( "Battle_0476" );
				}

				//観戦の場合
				if ( GameMgr.GetIns().IsWatchBattle ) {
					// Spectators always get this text in place of the operator-based one.
					message = SystemText.Get( "Battle_0501" );
				}

				//メッセージ表示決定
				if ( message != "" ) {
					// More than 4 targets uses the long alert style.
					PanelMgr.BattleAlertType alertType = _selectCardCount > 4 ? PanelMgr.BattleAlertType.SELECT_ENEMY_CARD_LONG : PanelMgr.BattleAlertType.SELECT_ENEMY_CARD;
					_battlePlayer.PlayerBattleView.ShowAlert( alertType, false, message );
					_isShowMassage = true;
				}
			}
		}

		//表示しているメッセージを隠す
		private void HideSelectMessage() {
			//スキル発動メッセージに切り替わったら消す処理
			if ( _isShowMassage ) {
				// Only an alert that ShowSelectMessage opened is closed, so other alerts stay on
				// screen.
				_battlePlayer.PlayerBattleView.HideAlertDialogue();
			}
		}

		protected void EnableTurnEndButton( bool showEffect ) {
			// The button is shown again, with or without its effect as the caller asks.
			_battlePlayer.PlayerBattleView.ShowTurnEndButton( showEffect );
		}

		// プレイカードかどうかのフラグを落とす
		protected VfxBase DisableClassInformationIsSelectVfx() {
			// Because End registers this after the select or cancel work, the class information
			// card can tilt again only after that work has played.
			SequentialVfxPlayer result = SequentialVfxPlayer.Create();
			// フレーム処理の問題を回避するため、待ち演出を入れてワンクッションとる
			result.Register( WaitVfx.Create( 0.0f ) );
			result.Register( InstantVfx.Create( () => {
				_battlePlayer.ClassInformationUIController.SetIsSelect( false );
			} ) );
			return result;
		}

	}
}
