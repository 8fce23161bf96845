using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle;
using Wizard.Battle.SideLog;
using Wizard.Battle.Skill;

namespace Wizard.Battle.View
{
	/// <summary>
	/// NullObject版BattleView
	/// </summary>
	public class NullBattleView : BattlePlayerViewBase
	{
		/// <summary>HandDeckのオブジェクト名</summary>
		protected override string HandDeckObjectName { get { return null; } }
		/// <summary>InPlayCardのオブジェクト名</summary>
		protected override string InPlayCardObjectName { get { return null; } }
		/// <summary>Cemeteryのオブジェクト名</summary>
		protected override string CemeteryObjectName { get { return null; } }
		/// <summary>Banishのオブジェクト名</summary>
		protected override string BanishObjectName { get { return null; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NullBattleView() : base( null )
		{
			// The base constructor received null, so each view is built here. The Create*
			// overrides ignore their argument and return null-object views, so passing null is
			// harmless.
			HandView = CreateHandView(null);
			// This is the same type that CreateInPlayView returns, built directly instead of
			// through the factory.
			InPlayView = new NullInPlayView();
			PlayQueueView = CreatePlayQueueView();
		}

		/// <summary>
		/// 参照される可能性のあるGameObject等をSetupする
		/// </summary>
		/// <param name="statusPanel">The status panel object.</param>
		/// <param name="uiContainer">The UI container.</param>
		/// <param name="btlContainer">The BTL container.</param>
		/// <param name="battle3DContainer">The battle3 d container.</param>
		public override void Setup( GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer )
		{
		}

		/// <summary>
		/// 対象の選択開始演出
		/// </summary>
		/// <param name="actCard">ActCard.</param>
		/// <param name="skill">Skill.</param>
		/// <param name="cards">Cards.</param>
		/// <param name="isEvol">If set to <c>true</c> is evol.</param>
		public override VfxBase StartShowSelect( BattleCardBase actCard, SkillBase skill, System.Collections.Generic.IEnumerable<BattleCardBase> cards, bool isEvol )
		{
			// Every VfxBase-returning member hands back the shared NullVfx instance rather than
			// null. Callers can register or chain the result without checking it.
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 選択開始表示
		/// </summary>
		/// <param name="actCard">発動カード.</param>
		/// <param name="skill">スキル.</param>
		/// <param name="cards">ターゲット候補.</param>
		/// <param name="isEvol">進化フラグ.</param>
		/// <param name="accelerateCard">アクセラレートカード 省略時はnull.</param>
		/// <param name="isChoiceBrave">ブレイブ選択フラグ.</param>
		/// <returns>選択表示終了までのVFX.</returns>
		public override VfxBase StartShowChoice( BattleCardBase actCard, SkillBase skill, List<BattleCardBase> cards, bool isEvol, BattleCardBase accelerateCard, bool isChoiceBrave)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 復元する
		/// </summary>
		/// <param name="doseFirst">Dose first.</param>
		/// <param name="isFocusHand">Is focus hand.</param>
		public override VfxBase Recovery( bool doseFirst, bool isFocusHand )
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 手札を復元する。
		/// </summary>
		public override VfxBase RecoveryInHandCards()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 復元タイミングで表示するUIの復元
		/// </summary>
		public override VfxBase RecoveryBattleUI()
		{
			return NullVfx.GetInstance();
		}
		/// <summary>
		/// チュートリアルの復元
		/// </summary>
		public override VfxBase RecoveryMulligan()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// ターン開始時の復元。
		/// </summary>
		public override VfxBase RecoveryTurnStart()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 手札の選択状態を更新する
		/// </summary>
		/// <param name="isSelecting">Is selecting.</param>
		public override VfxBase UpdateHandsSelectState( bool isSelecting )
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// プレイキューを表示するラベルをクリアする
		/// </summary>
		public override void ClearPlayQueue()
		{
		}

		/// <summary>
		/// 共通パネルを表示する
		/// </summary>
		public override void ShowCommonPanel()
		{
		}

		/// <summary>
		/// 共通パネルを隠す
		/// </summary>
		public override void HideCommonPanel()
		{
		}

		/// <summary>
		/// プレイキュースタック表示登録
		/// </summary>
		/// <param name="actCard">アクション行使カード.</param>
		public override void RegisterPlayCard(BattleCardBase actCard)
		{
		}
		/// <summary>
		/// 選択UI表示
		/// </summary>
		/// <param name="actCard">アクション行使カード.</param>
		/// <param name="choiceCards">選択候補となるカード.</param>
		/// <param name="skill">スキル.</param>
		/// <param name="isEvolve">進化カードか否か.</param>
		/// <param name="isChoiceBrave">BraveRuleによる選択演出.</param>
		public override void ShowChoiceSelectUI( BattleCardBase actCard, IList<BattleCardBase> choiceCards, SkillBase skill, bool isEvolve, bool isChoiceBrave)
		{
		}

		/// <summary>
		/// 支援カードの表示設定フラグを無効化する
		/// </summary>
		public override void DisableSettingFlag()
		{
		}

		/// <summary>
		/// スキル発動ログビュー取得
		/// </summary>
		/// <returns>スキル発動ログビュー.</returns>
		/// <param name="isSkillTargetSelect">スキルターゲット選択かどうか.</param>
		public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
		{
			// プレイヤー側はプレイヤーのスキルログ表示を返却
			return BattleMgr.PSideLogControl;
		}

		/// <summary>
		/// Touch state is not tracked, so enabling or disabling touch has no visible effect on this
		/// view.
		/// </summary>
		public override void SetTouchable( bool enable )
		{
		}

		/// <summary>
		/// スタック登録したカードの発動をキャンセルする
		/// </summary>
		/// <param name="actCard">アクション行使カード.</param>
		public override void CancelPlayCard(BattleCardBase actCard, bool isPlay, bool isNewReplayMoveTurn = false)
		{
		}

		/// <summary>
		/// カードが攻撃する時のキャラの行動と演出を準備するDOTweenのシーケンス
		/// </summary>
		/// <param name="attackInitiator">攻撃を開始するカードのビュー</param>
		/// <param name="attackTarget">攻撃開始するカードのターゲットのビュー</param>
		public override VfxBase PrepareCardsForAttackSequenceVfx( IBattleCardView attackInitiator, IBattleCardView attackTarget)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 手札生成
		/// </summary>
		/// <param name="gameObject"></param>
		/// <returns></returns>
		protected override HandViewBase CreateHandView(GameObject gameObject)
		{
			return new NullHandView();
		}

		/// <summary>
		/// フィールド生成
		/// </summary>
		/// <param name="gameObject"></param>
		/// <returns></returns>
		protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
		{
			return new NullInPlayView();
		}

		/// <summary>
		/// プレイキュー生成
		/// </summary>
		/// <returns></returns>
		protected override PlayQueueViewBase CreatePlayQueueView()
		{
			// This passes null where the real play-queue view would receive its container object.
			return new NullPlayQueueView( null );
		}

		/// <summary>
		/// 攻撃喰らったカードのエフェクトを隠す
		/// </summary>
		/// <param name="_targetCards">攻撃を受けたカード達.</param>
		public override VfxBase HideCardAttackEffects( IList<BattleCardBase> _targetCards )
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// No brave button exists here, so callers reading this transform must cope with null.
		/// </summary>
		public override Transform ChoiceBraveButtonTransform { get { return null; } }
		/// <summary>
		/// Always false, so the text saying the brave choice is unavailable is never requested from
		/// this view.
		/// </summary>
		public override bool IsShowCantChoiceBraveText { get { return false; } }

		/// <summary>
		/// ブレイブ選択ボタン表示
		/// </summary>
		/// <param name="isNewReplay">ブレイブリプレイNEW表示するか</param>
		public override void ShowChoiceBraveButton(bool isNewReplay)
		{
		}

		/// <summary>
		/// ブレイブ選択実行中のボタン状態を更新
		/// </summary>
		/// <param name="isActivating"> ブレイブスキル実行中かどうか </param>
		public override void UpdateChoiceBraveActivatingEffect(bool isActivating)
		{
		}

		/// <summary>
		/// ブレイブ選択ボタン非表示
		/// </summary>
		public override void HideChoiceBraveButton()
		{
		}

		/// <summary>
		/// ブレイブ選択ボタン点滅演出更新
		/// </summary>
		public override void UpdateChoiceBraveButtonPulsateEffectAndSprite()
		{
		}

		/// <summary>
		/// ブレイブ選択ボタン点滅演出終了
		/// </summary>
		public override void HideChoiceBraveButtonPulsateEffect()
		{
		}

		/// <summary> BPの更新処理 </summary>
		public override VfxBase SetBp( int bp )
		{
			// The BP value is ignored; nothing is displayed or stored.
			return NullVfx.GetInstance();
		}
	}
}
