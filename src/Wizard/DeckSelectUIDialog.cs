/*
 * Builds the deck-selection dialog: it picks the starting format, fills a DeckSelectUI with that
 * format's deck groups, and can attach a FormatChangeUI that swaps the shown groups. Create
 * settles the default format first, from saved preferences, the "other" category and the decks
 * that exist, and then maps it to a FormatChangeUI category. The private constructor builds the
 * dialog, the title widget and the deck list, and only after that does Create attach the format
 * switcher. Format and category are converted in both directions through
 * FORMAT_CATEGORY_TO_FORMAT, and OTHER_CATEGORY_FORMATS groups several formats under the single
 * Other category.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Cute;
using static DataMgr;

namespace Wizard
{
	public class DeckSelectUIDialog
	{
		private const string PATH_DECK_LIST_PREFAB = "UI/DeckList/DeckSelectUI/DeckSelectUI";

		/// <summary>
		/// Offset passed to AttachObjToTitleLabel when the format switcher is placed on the dialog
		/// title.
		/// </summary>
		private static readonly Vector2 FORMAT_CHANGE_UI_POSITION = new Vector3(-508, 65);

		// それ以外のカテゴリに含まれるフォーマットは、Max以外は一気にデッキ表示する時にソートされてしまって順番が分からなくなるので、Maxだけ入れておいて…
		// ※Maxは内部で「全フォーマットのデッキ一覧表示時」に使われているようです
		private static readonly Format[] OTHER_CATEGORY_FORMATS = new[] {
			Format.Crossover,
			Format.PreRotation,
			Format.MyRotation,
			Format.Avatar,
			Format.Max,
		};

		/// <summary>
		/// Used both ways: GetFormatByFormatCategory looks up by key, and GetFormatCategoryByFormat
		/// scans for the first entry with a matching value. Other stands for the whole
		/// OTHER_CATEGORY_FORMATS group through Format.Max.
		/// </summary>
		private static readonly Dictionary<FormatChangeUI.FormatCategory, Format> FORMAT_CATEGORY_TO_FORMAT = new Dictionary<FormatChangeUI.FormatCategory, Format>
		{
			{ FormatChangeUI.FormatCategory.Rotation, Format.Rotation },
			{ FormatChangeUI.FormatCategory.Unlimited, Format.Unlimited },
			{ FormatChangeUI.FormatCategory.PreRotation, Format.PreRotation },
			{ FormatChangeUI.FormatCategory.Crossover, Format.Crossover },
			{ FormatChangeUI.FormatCategory.Other, Format.Max },
			{ FormatChangeUI.FormatCategory.Hof, Format.Hof },
			{ FormatChangeUI.FormatCategory.Windfall, Format.Windfall },
			{ FormatChangeUI.FormatCategory.MyRotation, Format.MyRotation },
			{ FormatChangeUI.FormatCategory.Avatar, Format.Avatar },
		};


		/// <summary>
		/// SingleFormat skips the format switcher and the fallback to another format that has
		/// decks. The other values choose which extra category CreateFormatChangeUI lets the
		/// switcher offer.
		/// </summary>
		public enum eFormatChangeUIType
		{
			SingleFormat, // FormatChawngeUIを使わずに、1つのFormatのデッキだけ表示する
			NormalFormatOnly, // DeckSelectUIDialogTitleにハードコーディングされたPositionでいいパターン
			WithPrerotation, // TimeSlipRotationとプレローテを切り替えて表示する
			WithCrossover, // TimeSlipRotationとクロスオーバーを切り替えて表示する
            WithMyRotation, // TimeSlipRotationとマイローテを切り替えて表示する
            WithAvatar, // Avatarを他のFormatに含めずに単独のものとして切り替えて表示する
            UseOtherCategory, // ローテ・アンリミ・その他のフォーマットで切り替えて表示する
		}


		public DialogBase Dialog
		{
			get;
			private set;
		}


		private DeckSelectUIDialogTitle _deckSelectDialogTitleUI;
		private DeckGroupListData _deckGroupListData;
		/// <summary>
		/// Kept so OnClickChangeFormatBtn can pass the same setting when it rebuilds the deck view.
		/// </summary>
		private bool _isVisibleCreateNew;
		private DeckSelectUI _deckSelectUI;


		/// <summary>
		/// The order matters: the saved format replaces All, the other-category handling can then
		/// replace it again, and the existence check runs last, so the dialog opens on a format
		/// that has decks whenever it has a choice.
		/// </summary>
		public static DeckSelectUIDialog Create(string dialogTitle, DeckGroupListData deckGroupListData, Format defaultFormat, eFormatChangeUIType formatChangeUIType, bool isVisibleCreateNew, System.Action<DialogBase, DeckData> OnSelectDeck, DeckSelectUI.InitOptions initOptions = null)
		{
			if (defaultFormat == Format.All)
			{
				defaultFormat = (Format)(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT));
			}

			if (formatChangeUIType == eFormatChangeUIType.UseOtherCategory && IsIncludeInOtherCategory(defaultFormat))
			{
				defaultFormat = Format.Max;

				var isLastBattleIsTrialDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK);
				var isLastBattleIsDefDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);

				// トライアルデッキ、初期デッキを保持していた場合は先頭に表示する
				if (!isLastBattleIsTrialDeck && !isLastBattleIsDefDeck)
				{
					// Array order decides the winner. With a saved Avatar and no Crossover decks
					// but some PreRotation decks, defaultFormat becomes PreRotation. Max is left
					// only if no listed format has decks.
					foreach (var format in OTHER_CATEGORY_FORMATS)
					{
						if (deckGroupListData.IsExistDeckListByFormat(format))
						{
							defaultFormat = format;
							break;
						}
					}
				}
			}

			// The fallback takes the first group holding a deck that is not empty. If there is
			// none, the format becomes All, which has no entry in the category map and so resolves
			// to the Invalid category.
			if (formatChangeUIType != eFormatChangeUIType.SingleFormat && !deckGroupListData.IsExistDeckListByFormat(defaultFormat))
			{
				var firstDeckGroup = deckGroupListData.DeckGroupList.FirstOrDefault(
					deckGroup => deckGroup.DeckDataList.Any(
						deck => !deck.IsNoCard()));

				defaultFormat = firstDeckGroup?.DeckFormat ?? Format.All;
			}

			var defaultFormatCategory = GetFormatCategoryByFormat(defaultFormat, formatChangeUIType == eFormatChangeUIType.UseOtherCategory);

			var deckSelectUIDialog = new DeckSelectUIDialog(dialogTitle, deckGroupListData, defaultFormat, defaultFormatCategory, formatChangeUIType, isVisibleCreateNew, OnSelectDeck, initOptions);
			// Runs after the constructor because it attaches to this.Dialog, which only exists
			// once construction has finished.
			deckSelectUIDialog.CreateFormatChangeUI(defaultFormatCategory, formatChangeUIType);

			return deckSelectUIDialog;
		}


		private DeckSelectUIDialog(string dialogTitle, DeckGroupListData deckGroupListData, Format format, FormatChangeUI.FormatCategory formatCategory, eFormatChangeUIType formatChangeUIType, bool isVisibleCreateNew, System.Action<DialogBase, DeckData> OnSelectDeck, DeckSelectUI.InitOptions initOptions)
		{
			this._isVisibleCreateNew = isVisibleCreateNew;
			this._deckGroupListData = deckGroupListData;

			// The dialog stays hidden until the deck list reports that it is ready, in the third
			// callback below.
			this.Dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			this.Dialog.SetTitleLabel(dialogTitle);
			this.Dialog.SetSize(DialogBase.Size.XL);
			this.Dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
			this.Dialog.SetActive(false);

			int? longTextTitlePosition = initOptions?.LongTextTitlePosition;
			// The title widget is built before the deck list, so the format-change callback below
			// always has a title to update.
			this._deckSelectDialogTitleUI = DeckSelectUIDialogTitle.Create(this.Dialog, dialogTitle, format, formatChangeUIType != eFormatChangeUIType.SingleFormat, longTextTitlePosition);


			var deckGroupList = GetDeckGroupList(formatCategory);

			// デッキ一覧
			var prefab = Resources.Load(PATH_DECK_LIST_PREFAB);
			var deckSelectUIObj = (GameObject)Object.Instantiate(prefab);
			this._deckSelectUI = deckSelectUIObj.GetComponent<DeckSelectUI>();
			this._deckSelectUI.gameObject.SetActive(false);
			// Callbacks in order: a chosen deck goes to the caller together with the dialog, a
			// format change inside the list refreshes the title, and readiness shows both the
			// dialog and the list.
			this._deckSelectUI.Initialize(deckGroupList, format, isVisibleCreateNew,
				deck =>
				{
					OnSelectDeck.Call(this.Dialog, deck);
				},
				changeFormat =>
				{
					this._deckSelectDialogTitleUI.UpdateFormatObj(changeFormat);
				},
				() =>
				{
					this.Dialog.SetActive(true);
					this._deckSelectUI.gameObject.SetActive(true);
				}, initOptions);
			this.Dialog.SetObj(this._deckSelectUI.gameObject);
			this._deckSelectUI.gameObject.GetComponent<UIPanel>().alpha = 1f;
		}


		public void Close()
		{
			if (this.Dialog != null)
			{
				this.Dialog.Close();
			}
		}

		public static string GetTitleByBattleType (BattleType battleType)
		{
			var titleStr = string.Empty;


			switch (battleType)
			{
				case BattleType.FreeBattle:
					// Battle types without a case here return an empty title.
					titleStr = Data.SystemText.Get("Battle_0005");//フリーバトルをはじめる
					break;
				case BattleType.RankBattle:
					titleStr = Data.SystemText.Get("Battle_0006");
					break;
				case BattleType.RoomBattle:
				case BattleType.RoomTwoPick:
					titleStr = Data.SystemText.Get("Battle_0007");
					break;
				case BattleType.ColosseumNormal:
				case BattleType.ColosseumHof:
					titleStr = Data.SystemText.Get("Battle_0488");
					break;
			}

			return titleStr;
		}

		public void UpdateAllDeckUICurrentPage()
		{
			this._deckSelectUI.UpdateAllDeckUICurrentPage();
		}

		public void ShowCautionText(string cautionText)
		{
			this._deckSelectUI.ShowCautionText(cautionText);
		}

		public void SetPanelDepth(int depth)
		{
			this.Dialog.SetPanelDepth(depth);
			// The deck list panel is set one level above the dialog's panel, so it draws on top.
			this._deckSelectUI.GetComponent<UIPanel>().depth = ++depth;
		}

		private void CreateFormatChangeUI(FormatChangeUI.FormatCategory defaultFormatCategory, eFormatChangeUIType formatChangeUIType)
		{
			if (formatChangeUIType == eFormatChangeUIType.SingleFormat) return;

			var availableToChangeFormatCategory = FormatChangeUI.FormatCategory.Invalid;
			// WithAvatar has no case here and keeps Invalid, just as NormalFormatOnly does.
			switch (formatChangeUIType)
			{
				case eFormatChangeUIType.NormalFormatOnly:
					availableToChangeFormatCategory = FormatChangeUI.FormatCategory.Invalid;
					break;
				case eFormatChangeUIType.UseOtherCategory:
					availableToChangeFormatCategory = FormatChangeUI.FormatCategory.Other;
					break;
				case eFormatChangeUIType.WithPrerotation:
					availableToChangeFormatCategory = FormatChangeUI.FormatCategory.PreRotation;
					break;
				case eFormatChangeUIType.WithCrossover:
					availableToChangeFormatCategory = FormatChangeUI.FormatCategory.Crossover;
					break;
				case eFormatChangeUIType.WithMyRotation:
					availableToChangeFormatCategory = FormatChangeUI.FormatCategory.MyRotation;
					break;
			}

			var formatChangeUI = FormatChangeUI.Create(defaultFormatCategory, availableToChangeFormatCategory, OnClickChangeFormatBtn);
			this.Dialog.AttachObjToTitleLabel(formatChangeUI.gameObject, FORMAT_CHANGE_UI_POSITION);
		}

		private void OnClickChangeFormatBtn(FormatChangeUI.FormatCategory formatCategory)
		{
			var format = GetFormatByFormatCategory(formatCategory);

			// The list is hidden while its groups are replaced and shown again by the completion
			// callback of UpdateDeckView.
			this._deckSelectUI.gameObject.SetActive(false);
			var deckGroupList = GetDeckGroupList(formatCategory);
			this._deckSelectUI.UpdateDeckView(deckGroupList, format, this._isVisibleCreateNew,
				() =>
				{
					this._deckSelectUI.gameObject.SetActive(true);
				});
		}

		private List<DeckGroup> GetDeckGroupList(FormatChangeUI.FormatCategory formatCategory)
		{
			var deckGroupList = new List<DeckGroup>();

			// 「その他」カテゴリのデッキグループを集める
			if (formatCategory == FormatChangeUI.FormatCategory.Other)
			{
				// The groups of each listed format are added in array order. For the Other
				// category the view format passed in is Format.Max.
				foreach (var format in OTHER_CATEGORY_FORMATS)
				{
					deckGroupList.AddRange(this._deckGroupListData.SelectDeckGroupList(format));
				}
			}
			else
			{
				var format = GetFormatByFormatCategory(formatCategory);
				deckGroupList.AddRange(this._deckGroupListData.SelectDeckGroupList(format));
			}
			return deckGroupList;
		}

		private static Format GetFormatByFormatCategory(FormatChangeUI.FormatCategory formatCategory)
		{
			// Returns Format.All for a category missing from FORMAT_CATEGORY_TO_FORMAT,
			// such as Invalid.
			Format format;
			// Returns Format.All for a category missing from FORMAT_CATEGORY_TO_FORMAT, such as
			// Invalid.
			return FORMAT_CATEGORY_TO_FORMAT.TryGetValue(formatCategory, out format) ? format : Format.All;
		}

		private static FormatChangeUI.FormatCategory GetFormatCategoryByFormat(Format format, bool useOtherCategory)
		{
			// formatが「その他」カテゴリに含まれているやつだったら
			if (useOtherCategory && IsIncludeInOtherCategory(format))
			{
				return FormatChangeUI.FormatCategory.Other;
			}
			else
			{
				var formatCategory = FormatChangeUI.FormatCategory.Invalid;
				// Reverse lookup: Crossover with useOtherCategory false gives the Crossover
				// category, and a format that appears in no entry, such as All, stays Invalid.
				foreach (var keyValue in FORMAT_CATEGORY_TO_FORMAT)
				{
					if (keyValue.Value == format)
					{
						formatCategory = keyValue.Key;
						break;
					}
				}
				return formatCategory;
			}
		}

		private static bool IsIncludeInOtherCategory(Format format)
		{
			return OTHER_CATEGORY_FORMATS.Any(f => f == format);
		}
	}
}
