/*
 * Builds the rows of a settings dialog as NGUI-backed MonoBehaviours that share one base contract:
 * register a change callback and show or hide a separator line. ItemButton, ItemLabel and
 * ItemSlider hide their separator in Awake, and it stays hidden until a caller shows it; ItemGrid
 * ignores both base members. ItemSelect is a drop-down: it clones a row template into a table for
 * each option and opens or closes the list through SetListVisible. A click on a row writes the
 * picked value into the state display and then runs the callbacks gathered by AddChangeCallback.
 * ItemSlider turns its 0–1 slider value into a 0–10 label and plays a slide sound only for changes
 * made after a value was set from code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Dialog.Setting
{
	/// <summary>
	/// Base for every settings row, so callers can treat rows alike through these two members;
	/// subclasses that have no event or no separator implement them as empty bodies.
	/// </summary>
	public abstract class Item : MonoBehaviour
	{
		public abstract void AddChangeCallback(EventDelegate.Callback callback);
		public abstract void SetActive_SeparatorLine(bool isActive);
	}

	public class ItemButton : Item
	{
		#region Variable

		[SerializeField]
		private UISprite _sprite;
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private UILabel _label;
		[SerializeField]
		private UISprite _spriteOnButton;
		[SerializeField]
		private BoxCollider _collider;

		[SerializeField]
		private GameObject _separatorLineObj;
		[SerializeField]
		private UILabel _subLabel;

		#endregion
		#region Life cycle
		/// <summary>
		/// Clears the label and hides the separator at creation, so the row shows no text and no
		/// line until its owner sets them.
		/// </summary>
		private void Awake()
		{
			_label.text = string.Empty;

			_separatorLineObj.SetActive(false);
		}
		#endregion

		#region Public
		public void SetSpritePos(Vector3 localPos)
		{
			_sprite.transform.localPosition = localPos;
		}

		public void SetLabelPos(Vector3 localPos)
		{
			_label.transform.localPosition = localPos;
		}

		public void SetSubLabelPos(Vector3 localPos)
		{
			_subLabel.transform.localPosition = localPos;
		}

		public void SetValue(string text)
		{
			_label.text = text;
		}

		/// <summary>
		/// サブとなるテキスト情報を設定します。
		/// </summary>
		/// <param name="text">テキスト情報</param>
		public void SetSubLabelText(string text)
		{
			_subLabel.text = text;
		}
				
		public string GetValue()
		{
			return _label.text;
		}

		/// <summary>
		/// Sets both the drawn sprite and the button's normal-state sprite, so the button does not
		/// swap back to an older image when it leaves hover or press. The collider is resized after
		/// the optional pixel-perfect step, so it takes the sprite's final width and height and the
		/// clickable area matches the drawn one.
		/// </summary>
		public void SetSpriteName(string spriteName, bool isMakePixelPerfect, bool isCollisionResize)
		{
			_sprite.spriteName = spriteName;

			_button.normalSprite = spriteName;

			if (isMakePixelPerfect)
			{
				_sprite.MakePixelPerfect();
			}
			if (isCollisionResize)
			{
				_collider.size = new Vector3(_sprite.width, _sprite.height);
			}
		}

		public void SetSpriteNameOnPress(string spriteName)
		{
			_button.pressedSprite = spriteName;
		}

		public void SetSpriteOnButtonName(string spriteName, bool isMakePixelPerfect)
		{
			_spriteOnButton.spriteName = spriteName;

			if (isMakePixelPerfect)
			{
				_spriteOnButton.MakePixelPerfect();
			}


		}

		public void SetSpriteOnButtonPos(Vector3 localPos)
		{
			_spriteOnButton.transform.localPosition = localPos;
		}

		/// <summary>
		/// Calls SetActive only when the requested state differs from the current one.
		/// </summary>
		public void SetActive_SpriteOnButton(bool isActive)
		{
			if (_spriteOnButton.gameObject.activeSelf != isActive)
			{
				_spriteOnButton.gameObject.SetActive(isActive);
			}
		}
		#endregion
		#region Item members
		/// <summary>
		/// The callback fires on each click of the button; registration goes through
		/// EventDelegate.Add on the button's onClick list.
		/// </summary>
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{
			EventDelegate.Add(_button.onClick, callback);
		}
		public override void SetActive_SeparatorLine(bool isActive)
		{
			_separatorLineObj.SetActive(isActive);
		}
		#endregion
		
		/// <summary>
		/// Greys the whole row, then restores the separator line to its normal colour. The button
		/// is disabled so that a greyed row cannot be clicked.
		/// </summary>
		public void SetToGrey(bool isGrey)
		{
			UIManager.SetObjectToGrey(
				gameObject, isGrey);

			UIManager.SetObjectToGrey(_separatorLineObj, false);

			_button.enabled = !isGrey;
		}
	}
	/// <summary>
	/// Wraps a UIGrid so its layout can be read and changed; it has no change event or separator,
	/// so both base members do nothing.
	/// </summary>
	public class ItemGrid : Item
	{
		#region Variable
		[SerializeField]
		private UIGrid _grid;
		#endregion
		public UIGrid GetUIGrid() { return _grid; }

		/// <summary>
		/// Only sets the field; the grid is not repositioned here.
		/// </summary>
		public void SetArangement(UIGrid.Arrangement arrangement)
		{
			_grid.arrangement = arrangement;
		}

		public UIGrid.Arrangement GetArrangement()
		{
			return _grid.arrangement;
		}
		public void SetCellWidth(float width)
		{
			_grid.cellWidth = width;
		}
		public float GetCellWidth()
		{
			return _grid.cellWidth;
		}
		public void SetCellHeight(float height)
		{
			_grid.cellHeight = height;
		}
		public float GetCellHeight()
		{
			return _grid.cellHeight;
		}

		#region Item members

		public override void AddChangeCallback(EventDelegate.Callback callback)
		{ }
		public override void SetActive_SeparatorLine(bool isActive)
		{ }

		#endregion
	}


	public class ItemLabel : Item
	{
		#region Variable
		[SerializeField]
		private SettingBase _parant;
		[SerializeField]
		private UILabel		_label;
		[SerializeField]
		private GameObject _separatorLineObj;
		#endregion
		#region Life cycle
		private void Awake()
		{
			_label.text = string.Empty;

			_separatorLineObj.SetActive(false);
		}
		#endregion

		#region Public
		public void SetValue(string text)
		{
			_label.text = text;
		}

		public string GetValue()
		{
			return _label.text;
		}
		#endregion
		#region Item members

		/// <summary>
		/// A label row has no input, so no callback is registered.
		/// </summary>
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{ }
		public override void SetActive_SeparatorLine(bool isActive)
		{
			_separatorLineObj.SetActive(isActive);
		}
		#endregion
	}


	public class ItemSelect : Item
	{
		#region Private
		/// <summary>
		/// Display texts of the options built by SetPossibleValues, in input order with empty
		/// inputs dropped; stays null until that method first runs.
		/// </summary>
		public List<string> PossibleValues { get { return _possibleValues; } }

		private const int BOTTOM_PADDING = -10;
		private const int NORMAL_ITEM_SIZE = 188;
		#region Variable
		[SerializeField]
		private UILabel _title;
		[SerializeField]
		private GameObject _state;
		[SerializeField]
		private GameObject _separatorLineObj;

		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private GameObject _list;
		[SerializeField]
		private UITable _table;
		[SerializeField]
		private BoxCollider _listCollider;
		[SerializeField]
		private GameObject _resolutionItem;
		[SerializeField]
		private UIPanel _panel;
		private EventDelegate.Callback _onClick;
		private string _currentValue;
		private Color _originalColor;
		/// <summary>
		/// Panel depths used while the list is closed and while it is open; the larger open depth
		/// lets the open list draw above neighbouring rows.
		/// </summary>
		private const int PANEL_DEPTH_CLOSE = 30;
		private const int PANEL_DEPTH_OPEN = 50;
		private UIScrollView _parentScrollView;
		/// <summary>
		/// When true, SetPossibleValues builds the list to open above the button: options are
		/// created in reverse order, the table grows upward, and the table and list are moved to
		/// the fixed y positions below.
		/// </summary>
		public bool _isOpenDirectionUp = false;
		private List<string> _possibleValues;
		private List<GameObject> _items;
		#endregion

		#region ユーザの環境や端末スペックによって、検出の解像度では正常に表示できない場合がある。
		/// <summary>
		/// 表示アイテムを反転することで対応
		/// この場合は、上出力した場合のテーブルの座標と矢印の向きを反転させるようにする
		/// </summary>
		private const int DIRECTION_UP_TABLE_POSITION = 14;
		private const int DIRECTION_UP_LIST_POSITION = 12;
		#endregion
		#endregion
		#region Life cycle

		/// <summary>
		/// Wires the button to toggle the list, playing a cancel sound when closing and a normal
		/// button sound when opening. A press on the list collider, which SetListVisible enables
		/// only while the list is open, also closes the list.
		/// </summary>
		private void Awake()
		{
			// Bind on button
			_button.onClick.Add(new EventDelegate(() =>
			{
				if (_list.activeSelf)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
				}
				else
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				}
				SetListVisible(!_list.activeSelf);
			}));

			UIEventListener.Get(_listCollider.gameObject).onPress = (GameObject g, bool b) =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
				SetListVisible(false);
			};
		}
		#endregion
		#region Public
		/// <summary>
		/// Adds one row per entry, each written as width and height joined by '×'. For example
		/// "1920×1080" shows "1920" and "1080" in the row's width and height labels, while an entry
		/// without '×' throws on index 1. Clicking a row closes the list, shows that entry through
		/// SetResolutionValue and runs the change callbacks.
		/// </summary>
		public void SetPossibleResolutionValues(List<string> possibleValues, bool resizeListSprite)
		{
			for (int i = 0; i < possibleValues.Count; i++)
			{
				var item = NGUITools.AddChild(_table.gameObject, _resolutionItem);

				string resolution = possibleValues[i];

				// サポートされている解像度を "×" で区切られたデータと仮定し、それぞれの値格納
				string[] resolutionString = resolution.Split('×');

				item.transform.Find("width").gameObject.GetComponent<UILabel>().text = resolutionString[0];
				item.transform.Find("height").gameObject.GetComponent<UILabel>().text = resolutionString[1];

				item.SetActive(true);

				if (_parentScrollView)
				{
					item.AddMissingComponent<UIDragScrollView>().scrollView = _parentScrollView;
				}


				// When resizing, the list background's bottom edge is anchored 10 units below the
				// bottom of the last row, so the background ends just under the options.
				if (resizeListSprite && i == possibleValues.Count - 1)
				{
					var sprite = _list.GetComponent<UISprite>();

					sprite.bottomAnchor.target = item.transform;
					sprite.bottomAnchor.relative = 0;
					sprite.bottomAnchor.absolute = BOTTOM_PADDING;
				}

				// Overwritten on each pass, so it ends as the colour of the last row's sprite;
				// SetToGrey restores the list sprites to this colour.
				_originalColor = item.GetComponentInChildren<UISprite>().color;
				// The row's child sprite serves as its hover highlight: it is shown while the row
				// is hovered and hidden again on click.
				UIEventListener.Get(item).onHover = (GameObject g, bool b) =>
				{
					item.GetComponentInChildren<UISprite>().enabled = b;
				};
				UIEventListener.Get(item).onClick = (GameObject g) =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
					item.GetComponentInChildren<UISprite>().enabled = false;
					SetListVisible(false);
					SetResolutionValue(resolution);

					if (_onClick != null)
					{
						_onClick();
					}
				};
			}
		}
		/// <summary>
		/// Works like SetPossibleValues, but each entry is a system text ID resolved through
		/// Data.SystemText.Get, so both the list and PossibleValues hold the resolved text.
		/// </summary>
		public void SetPossibleIdValues(List<string> possibleValues, bool resizeListSprite)
		{
			SetPossibleValues(possibleValues, resizeListSprite, s => { return Data.SystemText.Get(s); });
		}
		/// <summary>
		/// Rebuilds the option list: it clears PossibleValues, destroys the rows from the previous
		/// call, then creates one row per non-empty entry, passed through textChange when one is
		/// given. Rows get drag scrolling only if SetScrollView ran before this call. A click shows
		/// the row's display text through SetValue and then runs the change callbacks.
		/// </summary>
		public void SetPossibleValues(List<string> possibleValues, bool resizeListSprite, System.Func<string, string> textChange = null)
		{
			if (_possibleValues != null)
			{
				_possibleValues.Clear();
			}
			else
			{
				_possibleValues = new List<string>();
			}
			if (_items != null)
			{
				foreach (var item in _items)
				{
					Destroy(item);
				}
				_items.Clear();
			}
			else
			{
				_items = new List<GameObject>();
			}
			// Works on a copy, so reversing never changes the caller's list.
			var values = new List<string>(possibleValues);
			// For an upward list the rows are created last to first: [A, B, C] creates rows C, B,
			// A. _possibleValues is reversed back afterwards, so PossibleValues still reads A, B,
			// C.
			if (_isOpenDirectionUp)
			{
				values.Reverse();
			}
			for (int i = 0; i < values.Count; i++)
			{
				// Null or empty entries get no row and no PossibleValues slot, so positions in
				// PossibleValues can differ from positions in the input.
				if (!string.IsNullOrEmpty(values[i]))
				{
					var item = NGUITools.AddChild(_table.gameObject, _resolutionItem);
					_items.Add(item);
					var displayText = values[i];
					if (textChange != null)
					{
						displayText = textChange(displayText);
					}
					_possibleValues.Add(displayText);

					// The width and height labels are used only for resolutions; plain options
					// hide them and show their text in the centre label at the fixed width.
					item.transform.Find("width").gameObject.SetActive(false);
					item.transform.Find("height").gameObject.SetActive(false);

					var label = item.transform.Find("center").gameObject.GetComponent<UILabel>();
					label.width = NORMAL_ITEM_SIZE;
					label.text = displayText;

					item.SetActive(true);

					if (_parentScrollView)
					{
						item.AddMissingComponent<UIDragScrollView>().scrollView = _parentScrollView;
					}

					_originalColor = item.GetComponentInChildren<UISprite>().color;
					UIEventListener.Get(item).onHover = (GameObject g, bool b) =>
					{
						item.GetComponentInChildren<UISprite>().enabled = b;
					};
					UIEventListener.Get(item).onClick = (GameObject g) =>
					{
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
						item.GetComponentInChildren<UISprite>().enabled = false;
						SetListVisible(false);
						SetValue(displayText);

						if (_onClick != null)
						{
							_onClick();
						}
					};
				}
			}
			if (_isOpenDirectionUp)
			{
				_possibleValues.Reverse();
			}

			// The background is fitted to the last created row: its top edge is anchored 10 units
			// above that row when the list opens upward, otherwise its bottom edge 10 units below
			// it. With no rows the anchors are left unchanged.
			if (resizeListSprite && _items.Count > 0)
			{
				var item = _items[_items.Count - 1];
				var sprite = _list.GetComponent<UISprite>();
				if (_isOpenDirectionUp)
				{
					sprite.topAnchor.target = item.transform;
					sprite.topAnchor.relative = 1;
					sprite.topAnchor.absolute = 10;
				}else
				{
					sprite.bottomAnchor.target = item.transform;
					sprite.bottomAnchor.relative = 0;
					sprite.bottomAnchor.absolute = BOTTOM_PADDING;
				}
			}
			// Upward layout: the table pivots from its bottom-left and stacks upward from y = 14,
			// and the list pivots from its bottom at y = 12.
			if (_isOpenDirectionUp)
			{
				_table.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomLeft;

				Vector3 pos = _table.transform.localPosition;
				pos.y = DIRECTION_UP_TABLE_POSITION;
				_table.transform.localPosition = pos;

				_table.direction = UITable.Direction.Up;
				_list.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;

				Vector3 listPos = _list.transform.localPosition;
				listPos.y = DIRECTION_UP_LIST_POSITION;
				_list.transform.localPosition = listPos;
			}

			// Asks the table to lay out its new rows and refreshes the background anchors so that
			// the background fits them.
			_table.repositionNow = true;
			_list.GetComponent<UISprite>().ResetAndUpdateAnchors();
		}
		/// <summary>
		/// Shows or hides the list together with its closing collider, raises the panel depth while
		/// the list is open, and refreshes the background anchors.
		/// </summary>
		private void SetListVisible(bool b)
		{
			_list.SetActive(b);
			_listCollider.enabled = b;

			_panel.depth = b ? PANEL_DEPTH_OPEN : PANEL_DEPTH_CLOSE;

			var listSprite = _list.GetComponent<UISprite>();
			listSprite.ResetAndUpdateAnchors();
			listSprite.gameObject.SetActive(b);
		}
		/// <summary>
		/// サポートされた解像度データをセットします。
		/// </summary>
		/// <param name="value"></param>
		public void SetResolutionValue(string value)
		{
			_currentValue = value;

			string[] resolution = value.Split('×');

			_state.transform.Find("width").gameObject.GetComponent<UILabel>().text = resolution[0];
			_state.transform.Find("height").gameObject.GetComponent<UILabel>().text = resolution[1];
		}
		/// <summary>
		/// Switches the state display to the centre label and hides the width and height labels
		/// that SetResolutionValue uses.
		/// </summary>
		public void SetValue(string value)
		{
			_currentValue = value;

			_state.transform.Find("width").gameObject.SetActive(false);
			_state.transform.Find("height").gameObject.SetActive(false);

			var label = _state.transform.Find("center").gameObject.GetComponent<UILabel>();
			label.width = NORMAL_ITEM_SIZE;
			label.text = value;
		}
		public string GetValue()
		{
			return _currentValue;
		}
		public void SetTitleLabel(string title)
		{
			_title.text = title;
		}
		#endregion
		#region Item members
		/// <summary>
		/// Callbacks are combined into one multicast delegate that runs after an option is clicked;
		/// setting a value from code with SetValue does not run it.
		/// </summary>
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{
			_onClick += callback;
		}
		public override void SetActive_SeparatorLine(bool isActive)
		{
			_separatorLineObj.SetActive(isActive);
		}
		#endregion

		public void SetTitleTextLocalPos(Vector3 localPos)
		{
			_title.transform.localPosition = localPos;
		}

		/// <summary>
		/// Greys the row except its separator, then puts every list sprite, inactive ones included,
		/// back to _originalColor so the options keep their normal look. The button stays enabled.
		/// </summary>
		public void SetToGrey(bool b)
		{
			UIManager.SetObjectToGrey(gameObject, b);
			UIManager.SetObjectToGrey(_separatorLineObj, false);

			UISprite[] sprites = _table.GetComponentsInChildren<UISprite>(true);
			foreach (UISprite s in sprites)
			{
				s.color = _originalColor;
			}
		}

		/// <summary>
		/// Lets drags that start on the button or on the closing collider scroll the given view;
		/// rows built afterwards by either option method get the same view.
		/// </summary>
		public void SetScrollView(UIScrollView view)
		{
			_listCollider.gameObject.AddMissingComponent<UIDragScrollView>().scrollView = view;
			_parentScrollView = view;
			this._button.gameObject.AddMissingComponent<UIDragScrollView>().scrollView = view;
		}
	}
	/// <summary>
	/// Slider row; the paired sprite names give SetLooks a blue set and a grey set for the bar, its
	/// edge and the thumb.
	/// </summary>
	public class ItemSlider : Item
	{
		private const string FOREGROUND_ON_SPRITE_NAME = "gauge_blue_bottom";
		private const string FOREGROUND_OFF_SPRITE_NAME = "gauge_gray_bottom";
		private const string FOREGROUND_EDGE_ON_SPRITE_NAME = "gauge_blue_edge";
		private const string FOREGROUND_EDGE_OFF_SPRITE_NAME = "gauge_gray_edge";
		private const string THUMB_ON_SPRITE_NAME = "btn_gauge_on";
		private const string THUMB_OFF_SPRITE_NAME = "btn_gauge_off";

		#region Variable
		[SerializeField]
		private SettingBase m_parant;
		[SerializeField]
		private UILabel m_titleLabel;
		[SerializeField]
		private UILabel m_valueLabel;

		[SerializeField]
		private UISlider m_slider;
		[SerializeField]
		private UISprite m_foregroundSprite;
		[SerializeField]
		private UISprite _foregroundEdgeSprite;
		[SerializeField]
		private UISprite m_thumbSprite;
		[SerializeField]
		private GameObject m_separatorLineObj;
		// UISliderの値変更時でもSEを鳴らさないようにするフラグ
		private bool m_isPlaySe;

		#endregion
		#region Life cycle
		/// <summary>
		/// Clears the labels, hides the separator and registers the value-label update. The label
		/// shows the value times 10 rounded up: 0.35 gives 3.5, shown as "4"; 0 gives "0" and 1
		/// gives "10". The slide sound plays only when that text changes while m_isPlaySe is set.
		/// An onChange that arrives while the flag is false, such as the first after creation,
		/// makes no sound and only sets the flag.
		/// </summary>
		private void Awake()
		{
			m_titleLabel.text = string.Empty;
			m_valueLabel.text = string.Empty;

			m_separatorLineObj.SetActive(false);

			AddChangeCallback(() =>
			{
				string value = Mathf.CeilToInt(m_slider.value * 10.0f).ToString();

				bool isChange = m_valueLabel.text != value;

				m_valueLabel.text = value;

				if (m_isPlaySe)
				{
					// 値が変更された時のみSEを鳴らす。
					if (isChange)
					{
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);
					}
				}
				else
				{
					m_isPlaySe = true;
				}
			});
		}
		#endregion
		#region Public
		/// <summary>
		/// Clears m_isPlaySe after assigning, so the next onChange that reaches the callback makes
		/// no sound and sets the flag again.
		/// </summary>
		public void SetValue(float value)
		{
			m_slider.value = value;
			m_isPlaySe = false;
		}
		public float GetValue()
		{
			return m_slider.value;
		}
		public void SetTitleLabel(string title)
		{
			m_titleLabel.text = title;
		}
		/// <summary>
		/// Chooses the blue sprites when isOn and the grey ones otherwise, for the bar, its edge
		/// and the thumb alike.
		/// </summary>
		public void SetLooks(bool isOn)
		{
			m_foregroundSprite.spriteName = isOn ? FOREGROUND_ON_SPRITE_NAME : FOREGROUND_OFF_SPRITE_NAME;
			
			_foregroundEdgeSprite.spriteName = isOn ? FOREGROUND_EDGE_ON_SPRITE_NAME : FOREGROUND_EDGE_OFF_SPRITE_NAME;

			m_thumbSprite.spriteName = isOn ? THUMB_ON_SPRITE_NAME : THUMB_OFF_SPRITE_NAME;
		}

		#endregion
		#region Item members
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{
			EventDelegate.Add(m_slider.onChange, callback);
		}

		/// <summary>
		/// スライダー変更イベントの設定
		/// </summary>
		public void AddDragFinishedCallback(UIProgressBar.OnDragFinished callback)
		{
			// onDragFinished fires when a drag ends, whereas the onChange callbacks run on every
			// value change.
			m_slider.onDragFinished += callback;
		}

		public override void SetActive_SeparatorLine(bool isActive)
		{
			m_separatorLineObj.SetActive(isActive);
		}
		#endregion

		/// <summary>
		/// Reuses a UIDragScrollView already among the slider's children; when there is none,
		/// GetComponentInChildren returns null and the next line throws.
		/// </summary>
		public void SetScrollView(UIScrollView view)
		{
			UIDragScrollView scroll = m_slider.gameObject.GetComponentInChildren<UIDragScrollView>();
			scroll.enabled = true;
			scroll._dragEnabled = false;
			scroll.scrollView = view;
		}
	}
}
