/*
 * Base for my page buttons that play a configurable sound and pass each click to a subclass, and
 * that show a maintenance plate while any of their listed maintenance types is active. Subclasses
 * that override Awake or OnEnable must call the base method, or the click is not wired or
 * maintenance is not checked.
 */
using UnityEngine;

namespace Wizard
{
	public abstract class MyPageTransitionButton : MonoBehaviour
	{
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private Se.TYPE _buttonClickSe = Se.TYPE.SYS_BTN_DECIDE_TRANS;
		[SerializeField]
		private int _maintenancePlateDepth = 10;
		[SerializeField]
		private NetworkDefine.MAINTENANCE_TYPE [] _maintenanceTypeList;
		private CardPanelMaintenancePlate _maintenancePlate;

		// 子クラスのボタンクリックに反応する処理
		protected abstract void ButtonClickCallback();

		protected virtual void Awake()
		{
			UIEventListener.Get(_button.gameObject).onClick = OnClickButton;
		}

		protected virtual void OnEnable()
		{
			CheckMaintenance();
		}

		// メンテナンスがかかっているか調べる
		private void CheckMaintenance()
		{
			bool isMaintenance = false;
			for (int i = 0; i < _maintenanceTypeList.Length; i++)
			{
				if (Data.MaintenanceCodeList.Contains(_maintenanceTypeList[i]))
				{
					isMaintenance = true;
					break;
				}
			}
			// The returned plate is kept and passed back in, so repeated checks reuse it; an empty
			// type list counts as no maintenance.
			_maintenancePlate = MyPageItem.SetMaintenanceVisible(isMaintenance, _button, _maintenancePlate, _maintenancePlateDepth);
		}

		private void OnClickButton(GameObject clickedObject)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(_buttonClickSe);
			ButtonClickCallback();
		}
	}
}
