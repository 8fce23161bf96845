/*
 * Declares what each class information panel offers its caller: showing and hiding it, loading its
 * resources under a parent for one side, setting it up for a player, select, focus and touch
 * flags, and replay updates.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	/// <summary>
	/// リーダーの横に出すクラスごとの情報パネル (ClassInformationUIController がまとめて操作する)
	/// </summary>
	public interface IClassInfomationUI
	{
		void ShowInfomation(bool playEffect = true);
		void HideInfomation();
		void HideOtherInfomation();
		void HideAllInfomation();
		VfxBase LoadResources(Transform parent, bool isPlayer);
		void SetUpEvent(BattlePlayerBase player);
		void Recovery();
		void SetIsSelect(bool flg);
		void SetInCardFocus(bool flg);
		void SetTouchable(bool enable);
		void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo);
	}
}
