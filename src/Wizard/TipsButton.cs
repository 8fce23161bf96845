/*
 * Opens a first-play tip when the button is clicked; the tip type comes from the inspector or the
 * setter.
 */
using UnityEngine;
using Cute;
using UIAnchor = ReflectUIAnchor;

namespace Wizard
{
	public class TipsButton : MonoBehaviour
	{
		[SerializeField] UIButton		_button = null;

		/// <summary>
		/// The default Max makes clicks do nothing.
		/// </summary>
		[SerializeField] FirstTips.TipsType _tipsType = FirstTips.TipsType.Max;
		public FirstTips.TipsType TipsType
		{
			set { _tipsType = value; }
		}

		void Awake()
		{
			UIEventListener.Get(_button.gameObject).onClick = OnClickButton;
		}

		void OnClickButton(GameObject clickedObject)
		{
			if(FirstTips.TipsType.Max != _tipsType)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				UIManager.GetInstance().StartFirstTips(_tipsType);
			}
		}
	}
}
