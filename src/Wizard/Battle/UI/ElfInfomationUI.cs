/*
 * Shows how many cards the player has played this turn, in the ClassInfomation_1 prefab built
 * after the base load step. The count is refreshed from GetCurrentTurnPlayCount on card plays,
 * spell plays, showing and UpdateInfomation. It is forced back to "0" when the turn end finishes.
 * Holding the info button shows an alert.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class ElfInfomationUI : ClassInfomationUIBase
	{
		private UILabel _playCountLabel;

		public ElfInfomationUI(BattlePlayerBase battlePlayerBase, IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(battlePlayerBase, battlePlayerView, orderCount, totalInfoNum)
		{
		}

		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);
			this.UpdatePlayCount(this._selfBattlePlayer, false);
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
			base.AlertReset("Battle_0452");
		}

		protected override void HideAlert()
		{
			if (this._alertObject != null)
			{
				this._alertObject.SetActive(false);
			}
		}

		public override void UpdateInfomation()
		{
			this.UpdatePlayCount(this._selfBattlePlayer, false);
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create(Array.Empty<VfxBase>());
			sequentialVfxPlayer.Register(base.LoadResources(parent, isPlayer));
			sequentialVfxPlayer.Register(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_1");
				this._infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_1"));
				this._infomationUI.transform.parent = parent;
				this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
				this._informationButton = this._infomationUI.GetComponent<WizardUIButton>();
				this._informationButton.onPress.Add(new EventDelegate(new EventDelegate.Callback(this.ShowAlert)));
				this._informationButton.onRelease.Add(new EventDelegate(new EventDelegate.Callback(this.HideAlert)));
				this._playCountLabel = this._infomationUI.transform.Find("Label").gameObject.GetComponent<UILabel>();
				// Starts at zero before any card is played.
				this._playCountLabel.text = "0";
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
			// The base also subscribes to this event for the hand badge, so both handlers run on
			// each play.
			player.OnAddPlayCardAfterEvent += delegate()
			{
				this.UpdatePlayCount(player, false);
			};
			player.OnSpellPlayEvent += delegate(BattleCardBase _)
			{
				this.UpdatePlayCount(player, false);
			};
			player.OnTurnEndFinish += delegate()
			{
				// Passing true shows "0" whatever the player's count is, ready for the next turn.
				return this.UpdatePlayCount(player, true);
			};
		}

		public override void Recovery()
		{
			base.Recovery();
		}

		private VfxBase UpdatePlayCount(BattlePlayerBase battlePlayer, bool isTurnEnd = false)
		{
			if (this._infomationUI != null)
			{
				// Example: after two plays this turn the label reads "2". The method returns an
				// empty effect so it can serve as a turn-end handler.
				this._playCountLabel.text = (isTurnEnd ? "0" : battlePlayer.GetCurrentTurnPlayCount().ToString());
			}
			return NullVfx.GetInstance();
		}

        public override void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
        {
            base.ShowInfomation(true);

            if (this._infomationUI != null)
            {
                // Replay shows the recorded TurnPlayCount instead of asking the player object.
                _playCountLabel.text = classInfo.TurnPlayCount.ToString();
            }
        }
	}
}
