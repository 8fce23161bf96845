using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.UI.Profile
{
	/// <summary>
	/// The dialog that chooses the skins a class's leader is drawn from at random: one toggle per
	/// usable skin (on for the skins in the current set), laid out in a grid. Deciding hands the
	/// chosen skin ids, in the order of the list, to onDecide; at least two skins must stay on.
	/// </summary>
	public class SelectRandomSkinDialog : MonoBehaviour
	{
		/// <summary>A random set needs at least two skins.</summary>
		private const int SELECT_MIN = 2;

		private const int GRID_COLUMN = 4;
		private const float CELL_WIDTH = 160f;
		private const float CELL_HEIGHT = 60f;

		private readonly List<KeyValuePair<int, UIToggle>> _toggles = new List<KeyValuePair<int, UIToggle>>();

		private DialogBase _dialog;

		public static DialogBase Create(List<int> skinIdList, List<int> selectedSkinIdList, Action<List<int>> onDecide)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Card_0256"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Common_0004"), Data.SystemText.Get("Common_0005"));

			GameObject dialogObject = new GameObject("SelectRandomSkinDialog");
			SelectRandomSkinDialog content = dialogObject.AddComponent<SelectRandomSkinDialog>();
			content._dialog = dialog;
			content.Build(skinIdList, selectedSkinIdList ?? new List<int>());
			dialog.SetObj(dialogObject);
			dialog.onPushButton1 = () =>
			{
				onDecide.Call(content.GetSelectedSkinIdList());
			};
			content.UpdateDecideButton();
			return dialog;
		}

		private void Build(List<int> skinIdList, List<int> selectedSkinIdList)
		{
			UIGrid grid = NGUITools.AddChild<UIGrid>(gameObject);
			grid.maxPerLine = GRID_COLUMN;
			grid.cellWidth = CELL_WIDTH;
			grid.cellHeight = CELL_HEIGHT;
			foreach (int skinId in skinIdList)
			{
				GameObject item = NGUITools.AddChild(grid.gameObject);
				item.name = skinId.ToString();
				UILabel label = NGUITools.AddChild<UILabel>(item);
				label.text = GetSkinName(skinId);
				UIToggle toggle = item.AddComponent<UIToggle>();
				toggle.value = selectedSkinIdList.Contains(skinId);
				toggle.onChange.Add(new EventDelegate(UpdateDecideButton));
				_toggles.Add(new KeyValuePair<int, UIToggle>(skinId, toggle));
			}
			grid.Reposition();
		}

		private static string GetSkinName(int skinId)
		{
			ClassCharacterMasterData chara = Data.Master.ClassCharacterList.FirstOrDefault(x => x.skin_id == skinId);
			return chara != null ? chara.chara_name : skinId.ToString();
		}

		public List<int> GetSelectedSkinIdList()
		{
			return _toggles.Where(x => x.Value.value).Select(x => x.Key).ToList();
		}

		/// <summary>Deciding is possible only with enough skins on.</summary>
		private void UpdateDecideButton()
		{
			if (_dialog == null)
			{
				return;
			}
			bool canDecide = GetSelectedSkinIdList().Count >= SELECT_MIN;
			_dialog.SetButtonDisable(!canDecide, false, false, false);
		}
	}
}
