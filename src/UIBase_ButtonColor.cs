/*
 * Holds inspector references to a UISprite and UIButton, a BUTTON_COLER value defaulting to OK,
 * and a texture name.
 */
using UnityEngine;

public class UIBase_ButtonColor : MonoBehaviour {

	
	public UISprite			SpriteObj;
	public UIButton			ButtonObj;
	public BUTTON_COLER		colorType				= BUTTON_COLER.OK;

	/// <summary>
	/// ボタンの色
	/// </summary>
	public enum BUTTON_COLER 
	{
		OK,
		CANCEL,
		MENU,
		RETURN,
		LOSS,
		KAKUNIN,
		
	}

	void strat () {
		Destroy(this);
	}

	public string		TextuerName	= "";
}
