/*
 * Shows how much PP the player still needs to reach a total of 7. Below 7 it shows a dimmed
 * caption, the remaining amount and a chain sprite. From 7 on it hides the count and chain and
 * shows the caption at full opacity. The base load step runs first, then the ClassInfomation_4
 * prefab is built. The count is recalculated on every PP change and whenever the info is shown.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class DragonInfomationUI : ClassInfomationUIBase
	{
		private UILabel _label1;
		private UILabel _label2;
		private GameObject _chainSprite;

		public DragonInfomationUI(BattlePlayerBase battlePlayerBase, IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(battlePlayerBase, battlePlayerView, orderCount, totalInfoNum)
		{
		}

		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);
			this.UpdateAwakeCount();
		}

		public override void HideInfomation()
		{
			base.HideInfomation();
			// Uses _infomationUI without a null check, so LoadResources must have run.
			this._infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			if (!this._selfBattlePlayerView.IsTouchable())
			{
				return;
			}
			// The alert text key switches at the same 7-PP threshold as the on-screen count.
			if (this._selfBattlePlayer.PpTotal < 7)
			{
				base.AlertReset("Battle_0455");
				return;
			}
			base.AlertReset("Battle_0456");
		}

		protected override void HideAlert()
		{
			if (this._alertObject != null)
			{
				this._alertObject.SetActive(false);
			}
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create(Array.Empty<VfxBase>());
			// Registered first so the badge exists and the alert is reset before the next step
			// creates this info UI.
			sequentialVfxPlayer.Register(base.LoadResources(parent, isPlayer));
			sequentialVfxPlayer.Register(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_4");
				this._infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_4"));
				this._infomationUI.transform.parent = parent;
				this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
				this._informationButton = this._infomationUI.GetComponent<WizardUIButton>();
				// Press shows the alert and release hides it, so it is visible only while the
				// button is held.
				this._informationButton.onPress.Add(new EventDelegate(new EventDelegate.Callback(this.ShowAlert)));
				this._informationButton.onRelease.Add(new EventDelegate(new EventDelegate.Callback(this.HideAlert)));
				this._label1 = this._infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
				this._label2 = this._infomationUI.transform.Find("Label_2").gameObject.GetComponent<UILabel>();
				this._label1.text = Data.SystemText.Get("Battle_0438");
				this._label1.gameObject.SetActive(true);
				// The starting value matches the 0-PP state, 7 minus 0.
				this._label2.text = 7.ToString();
				this._label2.gameObject.SetActive(true);
				this._chainSprite = this._infomationUI.transform.Find("ChainSprite").gameObject;
				this._chainSprite.SetActive(true);
				List<GameObject> gameObjects = new List<GameObject>();
				gameObjects.Add(this._infomationUI);
				UIManager.GetInstance().AttachAtlas(gameObjects, true);
				if (this._totalInfoNum > 1)
				{
					this._infomationUI.transform.localScale = DOUBLE_INFO_SCALE;
				}
				this._infomationUI.SetActive(false);
			}));
			return sequentialVfxPlayer;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);
			player.OnChangePP += delegate(int changePpCount)
			{
				this.UpdateAwakeCount();
			};
		}

		public override void Recovery()
		{
			base.Recovery();
		}

		private void UpdateAwakeCount()
		{
			if (this._infomationUI != null)
			{
				if (this._selfBattlePlayer.PpTotal < 7)
				{
					this._label1.text = Data.SystemText.Get("Battle_0438");
					this._label1.alpha = 0.5f;
					this._label1.gameObject.SetActive(true);
					// Example: a PpTotal of 4 shows "3"; at 7 or above this branch is skipped.
					this._label2.text = (7 - this._selfBattlePlayer.PpTotal).ToString();
					this._label2.gameObject.SetActive(true);
					this._chainSprite.SetActive(true);
					return;
				}
				this._label1.alpha = 1f;
				this._label2.gameObject.SetActive(false);
				this._chainSprite.SetActive(false);
			}
		}

        public override void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
        {
            base.ShowInfomation();
            // Replay data is ignored, and the count is recomputed from the player's current
            // PpTotal.
            this.UpdateAwakeCount();
        }
	}
}
