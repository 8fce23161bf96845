/*
 * Base of the card detail panel: it holds three DetailPanelInfo panels, for a follower, an evolved
 * follower and a non-follower, fills their description text and wires taps on that text to keyword
 * help. Each panel must run Initialize before SetText so it knows the prefab's background height;
 * SetText then grows the background when a button shows and refreshes the collider and the scroll
 * view. SetFollowerDetailLabel shows the two follower panels and hides the third, while
 * SetDetailKeywordEvents gives all three panels the same tap handler.
 */
using System;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

/// <summary>
/// カード詳細パネルの基底
/// フォロワー (通常 / 進化) とフォロワー以外の3つの見出し・説明パネルを持ち、説明文の表示とキーワードのタップを扱う。
/// </summary>
public abstract class CardDetailBase : MonoBehaviour
{
	/// <summary>
	/// 見出し (名前・コスト・クラス) と説明文を並べるパネル1枚分
	/// </summary>
	[Serializable]
	public class DetailPanelInfo
	{
		// 融合ボタンの下線が出ているときに背景を伸ばす量
		private const int BUTTON_AREA_HEIGHT = 60;

		public GameObject _root;
		public UIWidget _bg;
		public UIScrollView _scrollView;
		public UILabel DiscLabel;
		public UILabel _nameLabel;
		public UISprite _classBG;
		public UILabel _classLabel;
		public UITexture _logImage;
		public UISprite _costSprite;
		public UILabel _costLabel;
		public UILabel _signLabel;
		public UILabel _signedCostLabel;
		public UILabel _zeroCostLabel;
		public GameObject _myRotationInfo;
		public FlexibleGrid _myRotationInfoGrid;
		public UILabel _myRotationClassLabel;
		public UIGrid _myRotationBonusIconGrid;
		public GameObject _myRotationBonusIconOriginal;

		/// <summary>
		/// -1 means Initialize found no background, and SetText then leaves the height alone.
		/// </summary>
		private int _defaultBgHeight = -1;

		/// <summary>
		/// プレハブで決めた背景の高さを覚え、説明文を空にする
		/// </summary>
		public void Initialize()
		{
			if( this._bg != null )
			{
				this._defaultBgHeight = this._bg.height;
			}
			if( this.DiscLabel != null )
			{
				this.DiscLabel.text = string.Empty;
			}
		}

		/// <summary>
		/// 説明文を入れる。ボタンが出ているときは背景をその分伸ばし、isResetScroll なら先頭まで巻き戻す。
		/// </summary>
		public void SetText( string text, bool isButtonShown, bool isResetScroll )
		{
			this.DiscLabel.text = text;
			// Resizes the label's collider to the new text so a tap can land anywhere on the
			// description.
			NGUITools.UpdateWidgetCollider( this.DiscLabel.gameObject );

			if( this._bg != null && this._defaultBgHeight >= 0 )
			{
				// Always computed from the stored default, so repeated calls don't stack: with a
				// default of 200, a shown button gives 260 and a hidden one 200 again.
				this._bg.height = this._defaultBgHeight + ( isButtonShown ? BUTTON_AREA_HEIGHT : 0 );
			}

			if( this._scrollView != null )
			{
				if( isResetScroll )
				{
					this._scrollView.ResetPosition();
				}
				// Scrollbars are refreshed even without a reset, because the text length has
				// changed.
				this._scrollView.UpdateScrollbars();
			}
		}
	}

	[SerializeField]
	protected DetailPanelInfo _followerPanel = new DetailPanelInfo();
	[SerializeField]
	protected DetailPanelInfo _followerEvoPanel = new DetailPanelInfo();
	[SerializeField]
	protected DetailPanelInfo _nonFollowerPanel = new DetailPanelInfo();

	/// <summary>
	/// フォロワーの通常時と進化後の説明文を入れ、その2枚を出してフォロワー以外のパネルを隠す
	/// </summary>
	protected void SetFollowerDetailLabel( string skillDescription, string evoSkillDescription, bool isButtonShown, bool isResetScroll )
	{
		this._followerPanel._root.SetActive( true );
		this._followerEvoPanel._root.SetActive( true );
		this._nonFollowerPanel._root.SetActive( false );
		// The button area belongs to the evolved panel, so the normal panel never grows.
		this._followerPanel.SetText( skillDescription, false, isResetScroll );
		this._followerEvoPanel.SetText( evoSkillDescription, isButtonShown, isResetScroll );
	}

	/// <summary>
	/// 1枚のパネルに説明文を入れる。リーダーは説明文の欄を出さない。
	/// </summary>
	protected void SetDescLabelText( DetailPanelInfo panel, string text, bool isButtonShown, bool isResetScroll, bool isClass )
	{
		panel.SetText( text, isButtonShown, isResetScroll );
		if( isClass )
		{
			// The text is still set before the label is hidden.
			panel.DiscLabel.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 説明文のタップでキーワードの説明を開く。onPressKeyBtn が null ならタップを外す。
	/// </summary>
	protected void SetDetailKeywordEvents( Action<BattleCardBase, GameObject, CardParameter> onPressKeyBtn, BattleCardBase card, CardParameter baseParameter, DetailPanelControl control )
	{
		foreach( var panel in new[] { this._followerPanel, this._followerEvoPanel, this._nonFollowerPanel } )
		{
			var labelObject = panel.DiscLabel.gameObject;
			var listener = UIEventListener.Get( labelObject );
			if( onPressKeyBtn == null )
			{
				// Clearing drops the press and drag-start handlers too; setting a handler below
				// changes only onClick and the keyword colour.
				listener.onClick = null;
				listener.onPress = null;
				listener.onDragStart = null;
				continue;
			}
			listener.onClick = go => onPressKeyBtn( card, go, baseParameter );
			BattlePlayerView.SetKeyWordColor( labelObject, panel.DiscLabel, control );
		}
	}
}
