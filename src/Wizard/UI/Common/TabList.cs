/*
 * Builds a row of Tab clones from a hidden template under a UIGrid and keeps at most one of them
 * selected. Awake reads the off and on Y heights from two hidden marker transforms and passes them
 * to every tab. AddTab wraps each caller's click handler so a click also plays a sound and selects
 * that tab. Reset lays out the grid once and then either selects the first tab or shows every tab
 * as unselected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Common
{
	public partial class TabList : MonoBehaviour
	{
		[SerializeField] private UIGrid _grid = null;
		[SerializeField] private Tab _partsTab = null;

		// TabのY座標.
		[SerializeField] private Transform _transform_tabOff = null;
		[SerializeField] private Transform _transform_tabOn = null;
		private List<Tab> _tabList = new List<Tab>();
		private bool _isEnableSe = true;
		
		private float _posY_tabOff = 0.0f;
		private float _posY_tabOn = 0.0f;

		// 初期化.
		private void Awake()
		{
			_partsTab.gameObject.SetActive(false);
			_transform_tabOff.gameObject.SetActive(value: false);
			_transform_tabOn.gameObject.SetActive(value: false);
			_posY_tabOff = _transform_tabOff.localPosition.y;
			_posY_tabOn = _transform_tabOn.localPosition.y;
		}
		
		// 新しいTabを追加.
		public Tab AddTab(UIEventListener.VoidDelegate onClick, string spriteBaseName)
		{
			Tab result = NGUITools.AddChild(_grid.gameObject, _partsTab.gameObject).GetComponent<Tab>();
			_tabList.Add(result);
			result.gameObject.SetActive(true);
			
			// The lambda is appended to the caller's delegate, so the caller's handler runs first
			// and the sound and selection follow it.
			onClick += (GameObject g) =>
			{
				if (_isEnableSe)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				}
				SelectTab(result, false);
			};
			result.Init(onClick, spriteBaseName, _posY_tabOff, _posY_tabOn);
			
			return result;
		}
		
		// TabListを初期化.
		public void Reset()
		{
			SetGrid();
			// Needs at least one AddTab call first. With an empty list, index 0 throws.
			SelectTab(_tabList[0], true);
		}
		
		// Tabを選択状態にせず初期化.
		public void Reset(bool notSelectTab)
		{
			if (notSelectTab)
			{
				SetGrid();
				SetTabListSprites();
				return;
			}
			Reset();
		}
		
		// Gridを調整.
		private void SetGrid()
		{
			_grid.Reposition();
			// Turning the grid off after a single Reposition keeps the laid-out positions fixed.
			_grid.enabled = false;
		}

		// Tabをインデックス指定で選択.
		public void SelectTabByIndex(int index, bool isForceSet)
		{
			if (index < 0 || _tabList.Count <= index)
			{
				return;
			}
			SelectTab(_tabList[index], isForceSet);
			// Selection already happened above, so the SelectTab inside the wrapped handler
			// changes nothing. Turning sound off around the call means only the caller's handler
			// has an effect.
			_isEnableSe = false;
			UIEventListener.Get(_tabList[index].gameObject).onClick(_tabList[index].gameObject);
			_isEnableSe = true;
		}

		// Tabの選択.
		private void SelectTab(Tab target, bool isForceSet)
		{
			foreach (var tab in _tabList)
			{
				tab.SetSelected(tab == target, isForceSet);
			}
		}
		
		// TabListのスプライトを更新.
		private void SetTabListSprites()
		{
			foreach (var tab in _tabList)
			{
				// Forces every tab to look unselected without changing IsSelected.
				tab.SetTabSprite(false, true);
			}
		}

		// グレーアウト対象に設定.
		public void SetTabToGrayByIndex(int index, bool disable)
		{
			// Unlike SelectTabByIndex, there is no range check here, so the index must be valid.
			UIManager.SetObjectToGrey(_tabList[index].gameObject, disable);
		}
	}
}
