/*
 * Opens a web view when the button is clicked, playing a decide sound first. The page type comes
 * from the inspector or the setter.
 */
using UnityEngine;
using Cute;
using UIAnchor = ReflectUIAnchor;

namespace Wizard
{
	public class WebViewButton : MonoBehaviour
	{
		[SerializeField] UIButton		_button = null;

		/// <summary>
		/// None makes clicks do nothing.
		/// </summary>
		[SerializeField] WebViewHelper.WebViewType _webViewType;
		public WebViewHelper.WebViewType WebViewType
		{
			set { _webViewType = value; }
		}

		void Awake()
		{
			UIEventListener.Get(_button.gameObject).onClick = OnClickButton;
		}

		void OnClickButton(GameObject clickedObject)
		{
			if(WebViewHelper.WebViewType.None != _webViewType)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				UIManager.GetInstance().WebViewHelper.OpenWebView(_webViewType);
			}
		}
	}
}
