/*
 * Shows a class info panel with the number of non-class cards in a player's cemetery.
 * LoadResources queues the panel's creation after the base resources, and SetUpEvent refreshes the
 * count on cemetery additions and necromance. Those events can fire before the panel's label
 * exists, so UpdateGraveCount then only remembers the player, and the creation step replays the
 * update once the label is built. Pressing the panel shows an alert text and releasing hides it.
 */
using Wizard.Battle.View;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class NecromanceInfomationUI : ClassInfomationUIBase
	{
		private UILabel _label1;

        private BattlePlayerBase _player;

        public NecromanceInfomationUI(BattlePlayerBase battlePlayerBase, IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(battlePlayerBase, battlePlayerView, orderCount, totalInfoNum)
        {

		}
		public override void ShowInfomation(bool playEffect)
		{
			// The playEffect argument is not forwarded; the base always receives true.
			base.ShowInfomation(true);
        }

		public override void HideInfomation() 
		{
			base.HideInfomation();
            _infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
        {
			// The alert appears only while the player's view accepts touches.
			if (!_selfBattlePlayerView.IsTouchable())
			{
				return;
			}
			AlertReset("Battle_0459");
		}

		protected override void HideAlert()
        {
			if (_alertObject != null)
			{
				_alertObject.SetActive(false);
			}
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
			// Steps run in registration order, so the base resources load before this panel is
			// built.
			var vfxPlayer = SequentialVfxPlayer.Create(new VfxBase[0]);

			vfxPlayer.Register(base.LoadResources(parent, isPlayer));

			vfxPlayer.Register(InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_5");
				_infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_5"));
				_infomationUI.transform.parent = parent;
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				_informationButton = _infomationUI.GetComponent<WizardUIButton>();
				_informationButton.onPress.Add(new EventDelegate(ShowAlert));
				_informationButton.onRelease.Add(new EventDelegate(HideAlert));

				// The label starts at "0" until the first count is written.
				_label1 = _infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
				_label1.text = "0";
				_label1.gameObject.SetActive(true);

				List<GameObject> AttachAtlasList = new List<GameObject>();
				AttachAtlasList.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(AttachAtlasList, true);

				// With more than one info panel, each is drawn at DOUBLE_INFO_SCALE.
				if (_totalInfoNum > 1)
				{
					_infomationUI.transform.localScale = DOUBLE_INFO_SCALE;
				}

				// Created hidden; ShowInfomation makes it visible.
				_infomationUI.SetActive(false);

				// _player is set only if an update arrived before the label existed; this catches
				// up on that count.
				if(_player != null)
                {
					UpdateGraveCount(_player);
				}
			}));

			return vfxPlayer;
        }

		public override void SetUpEvent(BattlePlayerBase player)
        {
			base.SetUpEvent(player);

			player.OnAddCemeteryAfterEvent += () =>
			{
				UpdateGraveCount(player);

				// The cemetery handler must return a VfxBase; NullVfx adds no visual.
				return NullVfx.GetInstance();
			};

			player.OnNecromance += (BattleCardBase, SkillProcessor, NecromanceCount, IsFusion) =>
			{
				UpdateGraveCount(player);
			};
        }

		public override void Recovery()
        {
			base.Recovery();
        }

		private void UpdateGraveCount(BattlePlayerBase player)
        {
			// Without the label the count cannot be shown yet, so the player is kept for
			// LoadResources to use.
			if (_label1 == null)
			{
				_player = player;
				return;
			}

			// The count is taken when the vfx manager runs this step, not when the event fires.
			// For example, a cemetery of 5 cards with 1 marked IsClass shows 4.
			player.BattleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
			{
				int count = 0;
				for (var i = 0; i < player.CemeteryList.Count; i++)
                {
					if (player.CemeteryList[i].IsClass == false)
					{
						count++;
					}
                }

				_label1.text = count.ToString();
				_label1.gameObject.SetActive(true);
			}));
        }

		public override void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
		{
			base.ShowInfomation(true);
			// Replays use the count carried in classInfo instead of counting the cemetery.
			_label1.text = classInfo.CemetaryCount.ToString();
			_label1.gameObject.SetActive(true);
		}
	}
}
