/*
 * Draws the vampire class info panel, which shows how far the class's life is above 10 and hides
 * that count once life reaches 10 or force berserk is on. LoadResources queues the panel's
 * construction behind the base resources. After that, redraws come from two class events wired in
 * SetUpEvent, or from replay data passed to NewReplayUpdateInfomation. The press handlers pick an
 * alert text by the same life-10-or-berserk rule. In a new replay battle that rule reads the life
 * and berserk values cached from the replay; otherwise it reads the live class state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class VampireInfomationUI : ClassInfomationUIBase
	{
		/// <summary>
		/// Life and force-berserk flag cached by NewReplayUpdateInfomation; only ShowAlert reads
		/// them, and only in a new replay battle.
		/// </summary>
		private int _classLife;

		private bool _isForceBerserk;

		private UILabel _label1;

		private UILabel _label2;

		private GameObject _chainSprite;

		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);
			this.UpdateRevengeCount(false, true);
		}

		public override void HideInfomation()
		{
			base.HideInfomation();
			this._infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			// No alert appears while the player view is not touchable.
			if (!this._selfBattlePlayerView.IsTouchable())
			{
				return;
			}
			// The cached replay values decide in a new replay battle, and the live class decides
			// otherwise. The first key is picked at life 10 or less or under force berserk. For
			// example, life 10 picks it, while life 11 with no force berserk falls through to the
			// second key.
			if ((!GameMgr.GetIns().IsNewReplayBattle ? this.jbu.Class.Life <= 10 || this.jbu.Class.SkillApplyInformation.ForceBerserkCount > 0 : this._classLife <= 10L || this._isForceBerserk))
			{
				base.AlertReset("Battle_0458");
				return;
			}
			base.AlertReset("Battle_0457");
		}

		protected override void HideAlert()
		{
			if (this._alertObject != null)
			{
				this._alertObject.SetActive(false);
			}
		}

		public VampireInfomationUI(BattlePlayerBase player, Wizard.Battle.View.IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(player, battlePlayerView, orderCount, totalInfoNum)
		{
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			// Base resources run first and the panel is built in an instant step queued after
			// them, so _infomationUI stays null until the returned player runs; the update methods
			// test for that.
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create(new VfxBase[0]);
			sequentialVfxPlayer.Register<VfxBase>(base.LoadResources(parent, isPlayer));
			sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_6");
				this._infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_6"));
				this._infomationUI.transform.parent = parent;
				this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
				this._informationButton = this._infomationUI.GetComponent<WizardUIButton>();
				this._informationButton.onPress.Add(new EventDelegate(new EventDelegate.Callback(this.ShowAlert)));
				this._informationButton.onRelease.Add(new EventDelegate(new EventDelegate.Callback(this.HideAlert)));
				this._label1 = this._infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
				this._label1.text = Data.SystemText.Get("Battle_0440");
				this._label2 = this._infomationUI.transform.Find("Label_2").gameObject.GetComponent<UILabel>();
				this._chainSprite = this._infomationUI.transform.Find("ChainSprite").gameObject;
				List<GameObject> gameObjects = new List<GameObject>
				{
					this._infomationUI
				};
				UIManager.GetInstance().AttachAtlas(gameObjects, true);
				if (this._totalInfoNum > 1)
				{
					this._infomationUI.transform.localScale = ClassInfomationUIBase.DOUBLE_INFO_SCALE;
				}
				this._infomationUI.SetActive(false);
			}));
			return sequentialVfxPlayer;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);
			ClassBattleCardBase classCard = player.Class;
			// Both events redraw the panel and hand back an effect for the caller to play; the
			// flag says whether force berserk was just entered.
			classCard.OnBerserkCheck += new Func<bool, VfxBase>((bool isNowForceVerserk) => this.UpdateRevengeCount(isNowForceVerserk, player.IsPlayer));
			classCard.SkillApplyInformation.OnGiveCombatValueModifire += new Func<bool, VfxBase>((bool isNowForceVerserk) => this.UpdateRevengeCount(isNowForceVerserk, player.IsPlayer));
		}

		public override void Recovery()
		{
			base.Recovery();
		}

		private VfxBase UpdateRevengeCount(bool isNowForceVerserk, bool isPlayer = true)
		{
			VfxBase result = NullVfx.GetInstance();
			if (this._infomationUI != null)
			{
				// The effect fires only when force berserk is active and the event reports
				// entering it, and OperateMgr is then told with both players and the side.
				if (this.jbu.Class.SkillApplyInformation.IsForceBerserk && isNowForceVerserk)
				{
					result = new LoadAndPlayEffectVfx("stt_act_forceberserk_1", "se_stt_act_forceberserk_1", this._infomationUI.gameObject.transform, 0f);
					BattleManagerBase.GetIns().OperateMgr.CallOnEnterForceBerserk(BattleManagerBase.GetIns().BattlePlayer, BattleManagerBase.GetIns().BattleEnemy, isPlayer);
				}
				// Label2 shows life above the threshold, so life 14 shows 4. At life 10 or under,
				// or under force berserk, the count and chain hide while label1 keeps its text.
				if (this.jbu.Class.Life > 10L && !this.jbu.Class.SkillApplyInformation.IsForceBerserk)
				{
					this._label1.text = Data.SystemText.Get("Battle_0440");
					this._label1.gameObject.SetActive(true);
					this._label2.text = (this.jbu.Class.Life - 10L).ToString();
					this._label2.gameObject.SetActive(true);
					this._chainSprite.SetActive(true);
				}
				else if (this.jbu.Class.Life <= 10L || this.jbu.Class.SkillApplyInformation.IsForceBerserk)
				{
					this._label2.gameObject.SetActive(false);
					this._chainSprite.SetActive(false);
				}
			}
			return result;
		}

		public override void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
		{
			base.ShowInfomation(true);
			this._classLife = classInfo.Life;
			this._isForceBerserk = classInfo.IsForceBerserk;
			if (this._infomationUI != null)
			{
				// Unlike the live path, the effect is queued straight on the battle VfxMgr instead
				// of returned, and IsEnterForceBerserk marks the entry moment.
				if (classInfo.IsForceBerserk && classInfo.IsEnterForceBerserk)
				{
					BattleManagerBase.GetIns().VfxMgr.RegisterSequentialVfx<LoadAndPlayEffectVfx>(new LoadAndPlayEffectVfx("stt_act_forceberserk_1", "se_stt_act_forceberserk_1", this._infomationUI.gameObject.transform, 0f));
				}
				// Same rule as UpdateRevengeCount but driven by replay data; the early return
				// skips the hiding branch.
				if (classInfo.Life > 10L && !classInfo.IsForceBerserk)
				{
					this._label1.text = Data.SystemText.Get("Battle_0440");
					this._label1.gameObject.SetActive(true);
					this._label2.text = (classInfo.Life - 10L).ToString();
					this._label2.gameObject.SetActive(true);
					this._chainSprite.SetActive(true);
					return;
				}
				if (classInfo.Life <= 10L || classInfo.IsForceBerserk)
				{
					this._label2.gameObject.SetActive(false);
					this._chainSprite.SetActive(false);
				}
			}
		}
	}
}
