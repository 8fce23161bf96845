/*
 * Create builds a closable dialog holding one toggle for the default background, one per acquired
 * background and one for random, each starting on to match Data.MyPage.data.BGInfo. Its first
 * button calls Decide, which reads the toggles in a fixed priority (random, then a chosen
 * background, then default) and passes the result to onDecide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The home background choice: the deck's leader (default), one of the acquired backgrounds, or
	/// a random one among them. One toggle each, in one group, starting on the current setting.
	/// Deciding hands the choice to onDecide (type, chosen id, the ids a random choice draws from).
	/// </summary>
	public class MyPageBGCustomDialog : MonoBehaviour
	{
		/// <summary>
		/// Every toggle shares this group, so at most one of them stays on.
		/// </summary>
		private const int TOGGLE_GROUP = 41;
		/// <summary>
		/// The grid wraps after four cells, so 6 acquired backgrounds plus default and random make
		/// 8 toggles in two full rows.
		/// </summary>
		private const int GRID_COLUMN = 4;
		private const float CELL_WIDTH = 160f;
		private const float CELL_HEIGHT = 60f;

		private UIToggle _randomToggle;
		/// <summary>
		/// Background ids paired with their toggles, in acquired order; the default toggle is left
		/// out because Decide falls back to default when no other toggle is on.
		/// </summary>
		private readonly List<KeyValuePair<string, UIToggle>> _bgToggles = new List<KeyValuePair<string, UIToggle>>();

		public static DialogBase Create(Action<MyPageDetail.BGType, string, List<string>> onDecide)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("MyPage_BGCustom_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Common_0004"), Data.SystemText.Get("Common_0005"));

			GameObject obj = new GameObject("MyPageBGCustomDialog");
			MyPageBGCustomDialog content = obj.AddComponent<MyPageBGCustomDialog>();
			// The ids are strings so they compare with MyPageBGInfo.Id, and the same list is
			// captured for Decide as the random pool.
			List<string> acquiredIds = Data.Load.data.AcquiredMyPageBGList.Select(x => x.ToString()).ToList();
			content.Build(acquiredIds, Data.MyPage.data.BGInfo);
			dialog.SetObj(obj);
			dialog.onPushButton1 = () =>
			{
				content.Decide(acquiredIds, onDecide);
			};
			return dialog;
		}

		private void Build(List<string> acquiredIds, MyPageBGInfo current)
		{
			UIGrid grid = NGUITools.AddChild<UIGrid>(gameObject);
			grid.maxPerLine = GRID_COLUMN;
			grid.cellWidth = CELL_WIDTH;
			grid.cellHeight = CELL_HEIGHT;
			AddToggle(grid.gameObject, "default", Data.SystemText.Get("MyPage_BGCustom_Default"), current.BGType == MyPageDetail.BGType.DefaultBG);
			foreach (string id in acquiredIds)
			{
				// If the current custom id is no longer acquired, none of these toggles starts on.
				bool isCurrent = current.BGType == MyPageDetail.BGType.CustomBG && current.Id == id;
				_bgToggles.Add(new KeyValuePair<string, UIToggle>(id, AddToggle(grid.gameObject, id, id, isCurrent)));
			}
			_randomToggle = AddToggle(grid.gameObject, "random", Data.SystemText.Get("MyPage_BGCustom_Random"), current.BGType == MyPageDetail.BGType.RandomBG);
			grid.Reposition();
		}

		private static UIToggle AddToggle(GameObject parent, string name, string text, bool isOn)
		{
			GameObject item = NGUITools.AddChild(parent);
			item.name = name;
			UILabel label = NGUITools.AddChild<UILabel>(item);
			label.text = text;
			UIToggle toggle = item.AddComponent<UIToggle>();
			toggle.group = TOGGLE_GROUP;
			toggle.value = isOn;
			return toggle;
		}

		private void Decide(List<string> acquiredIds, Action<MyPageDetail.BGType, string, List<string>> onDecide)
		{
			// Random with no acquired ids falls through; with no background toggles either, the
			// result is DefaultBG.
			if (_randomToggle.value && acquiredIds.Count > 0)
			{
				onDecide.Call(MyPageDetail.BGType.RandomBG, string.Empty, new List<string>(acquiredIds));
				return;
			}
			foreach (KeyValuePair<string, UIToggle> bg in _bgToggles)
			{
				if (bg.Value.value)
				{
					onDecide.Call(MyPageDetail.BGType.CustomBG, bg.Key, new List<string>());
					return;
				}
			}
			// Reached when default is on or no toggle is on.
			onDecide.Call(MyPageDetail.BGType.DefaultBG, string.Empty, new List<string>());
		}
	}
}
