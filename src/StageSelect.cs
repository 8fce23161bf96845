/*
 * Stage select screen whose Start only calls SettingToggle_SimpleStage with false.
 */
using Cute;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// ステージセレクト画面
/// </summary>
public class StageSelect : DeckDecisionUI {

	public override void Start () {
		this.SettingToggle_SimpleStage(false);
	}
}
