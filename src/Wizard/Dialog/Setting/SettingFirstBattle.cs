/*
 * Shows a dialog of three battle display toggles whose starting values come from device quality.
 * Create instantiates the prefab into an OK-button dialog. Start derives a quality level from the
 * GPU and memory levels, writes the matching defaults to PlayerPrefs, and wires each toggle so
 * that later changes save back to PlayerPrefs.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Dialog.Setting
{
	using static Cute.Toolbox;
	public class SettingFirstBattle : MonoBehaviour
	{
		public static void Create(Action onClose)
		{
			SettingFirstBattle setting = UnityEngine.Object.Instantiate(UIManager.GetInstance().SettingFirstBattle);
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0034"));
			dialog.SetObj(setting.gameObject, setting.transform.localPosition);
			dialog.SetFadeButtonEnabled(false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
			dialog.OnClose = onClose;
		}

		/// <summary>
		/// Uses the GPU level as the row and the memory level as the column, by their integer
		/// values. For example, GPU 3 with memory 1 gives Level_2, and every other cell gives
		/// Level_1.
		/// </summary>
		private SettingFirstBattle.eBattleQualityLevel GetBattleQualityLevel()
		{
			var gpuQualityLevel = QualityManager.GetGPUQualityLevel();
			var memoryQualityLevel = QualityManager.GetMemoryQualityLevel();
			return _tableQualityLevelSetting[(int)gpuQualityLevel][(int)memoryQualityLevel];
		}

		private void Start()
		{
			bool showLeaderAnimation = true;
			bool showBattleEffect = false;
			bool isFrameRate60 = false;
			// Level_1 turns the battle effect on and the leader animation off, while Level_2 keeps
			// the leader animation on and selects 60 fps. These defaults are written before any
			// toggle is touched, so existing values for these keys are overwritten each time Start
			// runs.
			switch (GetBattleQualityLevel())
			{
			case eBattleQualityLevel.Level_1:
				showLeaderAnimation = false;
				showBattleEffect = true;
				break;
			case eBattleQualityLevel.Level_2:
				isFrameRate60 = true;
				break;
			}
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, showBattleEffect);
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, showLeaderAnimation);
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FRAMERATE, isFrameRate60);
			this.InitUIToggle(this._toggleBattleEffectDisplay, showBattleEffect, delegate ()
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, this._toggleBattleEffectDisplay.value);
			});
			this.InitUIToggle(this._toggleBattleLeaderAnimation, showLeaderAnimation, delegate ()
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, this._toggleBattleLeaderAnimation.value);
			});
			// Besides saving, the frame-rate toggle applies 60 or 30 fps at once to both Unity and
			// the quality manager.
			this.InitUIToggle(this._toggleFrameRate60, isFrameRate60, delegate ()
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FRAMERATE, this._toggleFrameRate60.value);
				int frameRate = (this._toggleFrameRate60.value ? 60 : 30);
				Application.targetFrameRate = frameRate;
				Cute.Toolbox.QualityManager.SetFrameRate(frameRate);
			});
		}

		/// <summary>
		/// Sets the toggle's value before registering the handler. isInit makes the handler skip
		/// the toggle sound on its first call only, while onChange runs on every call.
		/// </summary>
		private void InitUIToggle(UIToggle uiToggle, bool value, Action onChange)
		{
			uiToggle.value = value;
			bool isInit = true;
			EventDelegate.Add(uiToggle.onChange, delegate ()
			{
				if (!isInit)
				{
					GameMgr.GetIns().GetSoundMgr().PlayToggleSe(uiToggle.value);
				}
				isInit = false;
				onChange.Call();
			});
		}

		[SerializeField]
		private UIToggle _toggleBattleEffectDisplay;

		[SerializeField]
		private UIToggle _toggleBattleLeaderAnimation;

		[SerializeField]
		private UIToggle _toggleFrameRate60;

		private SettingFirstBattle.eBattleQualityLevel[][] _tableQualityLevelSetting = new SettingFirstBattle.eBattleQualityLevel[][]
		{
			new SettingFirstBattle.eBattleQualityLevel[]
			{
				SettingFirstBattle.eBattleQualityLevel.Level_1,
				SettingFirstBattle.eBattleQualityLevel.Level_1
			},
			new SettingFirstBattle.eBattleQualityLevel[]
			{
				SettingFirstBattle.eBattleQualityLevel.Level_1,
				SettingFirstBattle.eBattleQualityLevel.Level_1
			},
			new SettingFirstBattle.eBattleQualityLevel[]
			{
				SettingFirstBattle.eBattleQualityLevel.Level_1,
				SettingFirstBattle.eBattleQualityLevel.Level_1
			},
			new SettingFirstBattle.eBattleQualityLevel[]
			{
				SettingFirstBattle.eBattleQualityLevel.Level_1,
				SettingFirstBattle.eBattleQualityLevel.Level_2
			}
		};

		private enum eBattleQualityLevel
		{
			Level_1,
			Level_2
		}
	}
}
