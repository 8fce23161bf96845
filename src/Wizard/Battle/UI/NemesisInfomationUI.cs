/*
 * Shows a class info panel whose "On" part is visible while jbu.DeckCardList has an even count and
 * hidden while it is odd. LoadResources queues building the prefab with the same label on its "On"
 * and "Off" parts. SetUpEvent refreshes the state after every deck change. UpdateResonance toggles
 * the "On" part and, on the even side, may start a resonance effect; on the odd side it removes
 * the last effect it started.
 */
using Wizard.Battle.View;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class NemesisInfomationUI : ClassInfomationUIBase
	{
		/// <summary>共鳴状態再生中のエフェクト</summary>
		private VfxBase _playVfx = null;

		/// <summary>報復クラス</summary>
		private int _classLife;

		/// <summary>Close状態時のパネル</summary>
		private GameObject _resonatePanel;

		/// <summary>Open状態時のパネル</summary>
		private GameObject _notResonatePanel;

		public NemesisInfomationUI(BattlePlayerBase player, IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(player, battlePlayerView, orderCount, totalInfoNum)
		{
		}

		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);

			// playEffect is passed through here so callers can refresh the state without the
			// effect; the returned vfx is not used.
			UpdateResonance(playEffect);
		}

		public override void HideInfomation()
		{
			base.HideInfomation();

			_infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			if (!_selfBattlePlayerView.IsTouchable())
			{
				return;
			}

			// An odd deck count gives Battle_0485 and an even one Battle_0486; for example, 29
			// cards gives Battle_0485.
			if (jbu.DeckCardList.Count % 2 == 1)
			{
				AlertReset("Battle_0485");
			}
			else
			{
				AlertReset("Battle_0486");
			}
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
			var vfxPlayer = SequentialVfxPlayer.Create(new VfxBase[0]);

			vfxPlayer.Register(base.LoadResources(parent, isPlayer));

			vfxPlayer.Register(InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_8");
				_infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_8"));
				_infomationUI.transform.parent = parent;
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				_informationButton = _infomationUI.GetComponent<WizardUIButton>();
				_informationButton.onPress.Add(new EventDelegate(ShowAlert));
				_informationButton.onRelease.Add(new EventDelegate(HideAlert));
				// Only the "On" child is toggled by UpdateResonance; the "Off" child is not
				// changed anywhere in this class.
				_resonatePanel = _infomationUI.transform.Find("On").gameObject;
				_notResonatePanel = _infomationUI.transform.Find("Off").gameObject;

				// Both parts show the same text, so the label reads the same in either state.
				string labelText = Data.SystemText.Get("Battle_0487");
				_notResonatePanel.transform.Find("Label_1").gameObject.GetComponent<UILabel>().text = labelText;
				_resonatePanel.transform.Find("Label_1").gameObject.GetComponent<UILabel>().text = labelText;


				List<GameObject> AttachAtlasList = new List<GameObject>();
				AttachAtlasList.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(AttachAtlasList, true);

				if (_totalInfoNum > 1)
				{
					_infomationUI.transform.localScale = DOUBLE_INFO_SCALE;
				}

				_infomationUI.SetActive(false);
			}));

			return vfxPlayer;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			player.OnChangeDeckAfterEvent += (int count, SkillProcessor skillProcessor, List<BattleCardBase> summonCards) =>
			{
				// The deck-change arguments are ignored; UpdateResonance runs with its default of
				// playing the effect.
				UpdateResonance();
			};

		}

		public override void Recovery()
		{
			base.Recovery();
		}

		/// <summary>
		/// 共鳴状態更新
		/// </summary>
		/// <param name="playEffect">エフェクト再生を行うか</param>
		private VfxBase UpdateResonance(bool playEffect = true)
		{
			var vfxBase = NullVfx.GetInstance();
			var vfxMgr = BattleManagerBase.GetIns().VfxMgr;

			// Before the panel is built nothing changes; the method returns NullVfx in every case.
			if (_infomationUI != null)
			{
				//共鳴状態更新
				if (jbu.DeckCardList.Count % 2 == 1)
				{
					_resonatePanel.SetActive(false);
					// Removes the last effect started so it is not still queued once the deck
					// count turns odd.
					vfxMgr.RemoveImmediateVfx(_playVfx);
				}
				else
				{
					_resonatePanel.SetActive(true);
					// The effect plays only when asked for, not during recovery, and only while
					// the panel is active. For example, a deck going from 29 to 30 cards with the
					// panel shown turns "On" visible and registers the effect.
					if (playEffect && !BattleManagerBase.GetIns().IsRecovery && _infomationUI != null && _infomationUI.activeSelf)
					{
						_playVfx = new LoadAndPlayEffectVfx("stt_act_resonance_1", "se_stt_act_resonance_1", _infomationUI.gameObject.transform);
						// The effect goes straight to the vfx manager and is kept in _playVfx so
						// it can be removed later.
						vfxMgr.RegisterImmediateVfx(_playVfx);
					}
				}
			}
			return vfxBase;
		}

		public override void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
		{
			base.ShowInfomation(true);
			// In a replay the effect plays only when classInfo marks a change in resonance.
			UpdateResonance(classInfo.IsChangeResonance);
		}
	}
}
