/*
 * Places and animates a square button on an NGUI widget by setting its bottom and top anchor
 * offsets, and switches its sprite and pulsing effects to match the battle player's state.
 * ShowButton, HideButton and MoveFocus tween a centre Y value with iTween, which calls
 * MoveHbpButtonAnchor by name on each update. That method turns the centre into bottom and top
 * offsets half a button height either side. The isFocus flag is changed only by MoveFocus and
 * chooses between the normal and zoomed rest heights.
 */
using UnityEngine;


public class PlayerChoiceBraveButtonUI : UIBase
{
	/// <summary>
	/// Both anchor helpers halve this to 77, so the widget spans 154 units: a centre of 300 gives
	/// bottom 223 and top 377.
	/// </summary>
	private const int CHOICE_BRAVE_BUTTON_HEIGHT = 155;
	private const int CHOICE_BRAVE_BUTTON_WEIGHT = 155;

	private const string CHOICE_BRAVE_BUTTON_ON_SPRITE_NAME = "battle_icon_hero_player_on";
	private const string CHOICE_BRAVE_BUTTON_OFF_SPRITE_NAME = "battle_icon_hero_player_off";

	[SerializeField]
	private UISprite _choiceBraveButtonSprite;
	[SerializeField]
	private UILabel _bpLabel;
	[SerializeField]
	private UIWidget _choiceBraveButtonWidget;

	// Set/Getter
	public Vector3 BPLabelPosition { get { return this._bpLabel != null ? this ._bpLabel.transform.position : Vector3.zero ; } }

	/// <summary>
	/// True after MoveFocus moves the button upward, and false again after it moves the button
	/// down.
	/// </summary>
	private bool isFocus = false;

	private const float HIDE_OFFSET = 450f;
	private const float SHOW_OFFSET_DOWN = 400f;
	private const float SHOW_OFFSET_FORWARD = 50f;

	// ボタン表示
	public void ShowButton ( bool isNewReplay )
	{
		// For a new replay the button jumps straight to its rest height with no tween, and the
		// game object is not activated here.
		if ( isNewReplay )
		{
			MoveHbpButtonAnchor( isFocus ? Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION_ZOOM.y : Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.y ) ;
			return ;
		}

		// The button is placed at -200 before it is activated, so it appears at the tween's start
		// value. The tween always ends at the unzoomed height, whatever isFocus is.
		MoveHbpButtonAnchor( -200f ) ;
		this.gameObject.SetActive( true ) ;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", -200, "to", Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.y, "time", 0.5f, "delay", 0.1f, "onupdate", "MoveHbpButtonAnchor", "easetype", iTween.EaseType.easeInOutExpo));
	}

	// ボタン非表示
	public void HideButton ()
	{
		Vector3 posi = isFocus ? Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION_ZOOM : Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION ;

		// Slides the button to -200 but leaves the game object active.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", posi.y, "to", -200, "time", 0.5f, "onupdate", "MoveHbpButtonAnchor", "easetype", iTween.EaseType.easeInOutExpo));
	}

	public Transform GetButtonTransform ()
	{
		return this.transform ;
	}

	//	脈動エフェクト有効
	public void EnablePulsateEffect()
	{
		GameMgr gameMgr = GameMgr.GetIns () ;
		// This checks CanChoiceBrave, while UpdatePulsateEffectAndSprite uses
		// CanChoiceBraveThisTurn.
		if ( ! BattleManagerBase.GetIns().BattlePlayer.CanChoiceBrave)
		{
			gameMgr.GetEffectMgr().Stop ( EffectMgr.EffectType.CMN_UI_HEROSKILL_1 ) ;
			return;
		}

		Effect effect = gameMgr.GetEffectMgr().Start( EffectMgr.EffectType.CMN_UI_HEROSKILL_1, GetButtonTransform().position, this.gameObject ) ;
		if ( null != effect )
		{
			// Moves the effect and all its children to the button's layer, so it draws with the
			// UI.
			effect.gameObject.SetLayer( this.gameObject.layer, true ) ;
		}
	}

	//	脈動エフェクト無効
	public void DisablePulsateEffect()
	{
		GameMgr.GetIns ().GetEffectMgr().Stop ( EffectMgr.EffectType.CMN_UI_HEROSKILL_1 ) ;
	}

	public void UpdatePulsateEffectAndSprite()
	{
		// 発動可能なら、脈動エフェクトをかける
		if ( BattleManagerBase.GetIns().BattlePlayer.CanChoiceBraveThisTurn )
		{
			this._choiceBraveButtonSprite.spriteName = CHOICE_BRAVE_BUTTON_ON_SPRITE_NAME ;
			this.EnablePulsateEffect() ;
		}
		else		// 発動出来ないなら、脈動エフェクトを停止する
		{
			this._choiceBraveButtonSprite.spriteName = CHOICE_BRAVE_BUTTON_OFF_SPRITE_NAME ;
			this.DisablePulsateEffect() ;
		}
	}

	public void UpdateActivatingEffect( bool isActivating )
	{
		if ( isActivating )
		{
			Effect effect = GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_UI_HEROSKILL_2, this.GetButtonTransform().position, this.gameObject);
			if ( null != effect )
			{
				effect.gameObject.SetLayer ( this.gameObject.layer, true ) ;
			}
		}
		else
		{
			GameMgr.GetIns().GetEffectMgr().Stop( EffectMgr.EffectType.CMN_UI_HEROSKILL_2 ) ;
		}
	}

	// 下アンカーと上アンカーの座標値を求める
	private int SetYtoBottomAnchor (int posY)
	{
		// ボタンの高さの半分を算出
		int half = Mathf.FloorToInt ((float)CHOICE_BRAVE_BUTTON_HEIGHT / 2);
		// 座標値から半サイズを引き、下アンカーの座標とする
		return posY - half;
	}
	
	private int SetYtoTopAnchor (int posY)
	{
		// ボタンサイズ値
		int size = CHOICE_BRAVE_BUTTON_HEIGHT / 2;
		// 座標値にサイズ値を足し、上アンカーの座標とする
		return posY + size;
	}

	/// <summary>
	/// Adds 77 to the current bottom offset to recover the centre that MoveHbpButtonAnchor last
	/// set. For example, a bottom of 223 gives 300, so a focus tween starts from where the button
	/// is now.
	/// </summary>
	private float GetCenterAnchorPosY ()
	{
		// ボタンの高さの半分
		float half = CHOICE_BRAVE_BUTTON_HEIGHT / 2 ;

		// 下アンカーの座標とボタンの半分を足して中心を出す
		return (float)_choiceBraveButtonWidget.bottomAnchor.absolute + half;
	}

	// ボタンの移動
	public void MoveFocus (float beforePosY, float afterPosY)
	{
		// Moving up enters focus and anything else leaves it. A repeated call in the same
		// direction returns early, so no second tween starts.
		if (beforePosY < afterPosY) {

			if (isFocus)
				return;

			isFocus = true;

		} else {

			if (!isFocus)
				return;

			isFocus = false;
		}

		iTween.ValueTo (this.gameObject, iTween.Hash("from", GetCenterAnchorPosY (), "to", afterPosY, "time", 0.2f, "onupdate", "MoveHbpButtonAnchor", "easetype", iTween.EaseType.easeOutQuad));
	}
	
	// ボタンの位置をセットする
	public void SetHbpButtonAnchor (float posX, float posY, float posZ, GameObject container)
	{
		// ボタンの座標を変更
		transform.localPosition = new Vector3(posX, posY, posZ);
		
		// 対象のオブジェクトに位置を合わせる
		_choiceBraveButtonWidget.bottomAnchor.target = container.transform;
		_choiceBraveButtonWidget.topAnchor.target = container.transform;
		
		// アンカーの中心が座標に合うように修正
		_choiceBraveButtonWidget.bottomAnchor.relative = 0f;
		// With relative set to 0, absolute is a plain offset from the container's edge. The Y
		// value is truncated to an integer first.
		_choiceBraveButtonWidget.bottomAnchor.absolute = SetYtoBottomAnchor ((int)posY);
		
		_choiceBraveButtonWidget.topAnchor.relative = 0f;
		_choiceBraveButtonWidget.topAnchor.absolute = SetYtoTopAnchor ((int)posY);
		
		// アンカーを更新
		_choiceBraveButtonWidget.UpdateAnchors ();
	}
	
	// ボタンの位置を移動
	public void MoveHbpButtonAnchor (float posY)
	{
		// The cast truncates toward zero, so 123.9 becomes 123 and -0.5 becomes 0.
		int IposY = (int)posY;
		
		_choiceBraveButtonWidget.bottomAnchor.relative = 0f;
		_choiceBraveButtonWidget.bottomAnchor.absolute = SetYtoBottomAnchor (IposY);
		
		_choiceBraveButtonWidget.topAnchor.relative = 0f;
		_choiceBraveButtonWidget.topAnchor.absolute = SetYtoTopAnchor (IposY);
		
		// アンカーを更新
		_choiceBraveButtonWidget.UpdateAnchors ();
	}

	// ボタンのテキスト
	public void SetBp(int bp)
	{
		// Only the number is shown, with no prefix or formatting.
		_bpLabel.text = bp.ToString ();
	}
}
