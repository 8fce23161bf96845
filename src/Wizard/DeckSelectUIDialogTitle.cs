/*
 * Shows the deck-selection title together with a format badge made of an icon, a label and a
 * coloured decoration, and places the badge horizontally next to a format switcher when one is
 * present. Create instantiates the prefab and Initialize puts it over the dialog's own title.
 * UpdateFormatObj is called again whenever the format changes. Each update sets the badge, re-lays
 * out the table and then calls UpdateTablePosition, which waits a frame if the table has not been
 * measured yet, remembers the first measured position and shifts the table from there.
 */
using UnityEngine;
using System.Collections;
using Cute;
using static DataMgr;

namespace Wizard
{
	public class DeckSelectUIDialogTitle : MonoBehaviour
	{
	private const string PATH_DECK_SELECT_UI_DIALOG_TITLE_PREFAB = "UI/DeckList/DeckSelectUI/DeckSelectUIDialogTitle";

	private const string FORMAT_ICON_ROTATION = "icon_timesliprotation_s";
	private const string FORMAT_ICON_UNLIMITED = "icon_unlimited_s";
	private const string FORMAT_ICON_PRE_ROTATION = "icon_prerotation_s";
	private const string FORMAT_ICON_CROSSOVER = "icon_crossover_s";
    private const string FORMAT_ICON_MYROTATION = "icon_myrotation_s";
    private const string FORMAT_ICON_AVATAR = "icon_heroesbattle_s";

	private static readonly Color32 FORMAT_COLOR_ROTATION = new Color32(43, 39, 144, 255);
	private static readonly Color32 FORMAT_COLOR_UNLIMITED = new Color32(125, 60, 37, 255);
	private static readonly Color32 FORMAT_COLOR_PRE_ROTATION = new Color32(23, 111, 40, 255);
	private static readonly Color32 FORMAT_COLOR_CROSSOVER = new Color32(156, 55, 140, 255);
	private static readonly Color32 FORMAT_COLOR_MYROTATION = new Color32(184, 25, 70, 255);
	private static readonly Color32 FORMAT_COLOR_AVATAR = new Color32(147, 140, 19, 255);


		[SerializeField]
		private GameObject _titleUIRoot;
		[SerializeField]
		private UILabel _deckListTitleLabel;
		[SerializeField]
		private UITable _formatTable;
		[SerializeField]
		private UILabel _formatLabel;
		[SerializeField]
		private UISprite _formatIcon;
		[SerializeField]
		private UISprite _formatDecorationSprite;
		/// <summary>
		/// Width in table units beyond which the badge is treated as too long and gets moved.
		/// </summary>
		[SerializeField]
		private int _tableBorderLine;


		private Format _format;
		/// <summary>
		/// Recorded once, on the first measurement with a usable width, and restored before each
		/// adjustment so shifts do not add up.
		/// </summary>
		private Vector3 _tableFirstPosition;
		private int? _longTextPositionOverride;
		private bool _isExistFormatChangeUI;


		public static DeckSelectUIDialogTitle Create(DialogBase dialog, string titleText, Format defaultFormat, bool isExistFormatChangeUI, int? longTextPositionOverride)
		{
			var prefab = Resources.Load(PATH_DECK_SELECT_UI_DIALOG_TITLE_PREFAB);
			var titleUIObj = (GameObject)Object.Instantiate(prefab);
			var titleUI = titleUIObj.GetComponent<DeckSelectUIDialogTitle>();
			titleUI.Initialize(dialog, titleText, defaultFormat, isExistFormatChangeUI, longTextPositionOverride);

			return titleUI;
		}

		/// <summary>
		/// The dialog's own title label is turned off, so this widget's label replaces it.
		/// </summary>
		private void Initialize(DialogBase dialog, string titleText, Format defaultFormat, bool isExistFormatChangeUI, int? longTextPositionOverride)
		{
			this._longTextPositionOverride = longTextPositionOverride;
			this._isExistFormatChangeUI = isExistFormatChangeUI;

			// リソースで設定されたフォントを初期化
			this._deckListTitleLabel.InitializeFont();
			this._formatLabel.InitializeFont();

			this._deckListTitleLabel.text = titleText;
			dialog.AttachObjToTitleLabel(this._titleUIRoot, Vector3.zero);
			dialog.SetTitleLabelActive(false);
			this.UpdateFormatObj(defaultFormat);
		}

		public void UpdateFormatObj(Format format)
		{
			this._format = format;

			switch (format)
			{
				case Format.Rotation:
					this.SetActiveFormatObjs(true);
					this._formatIcon.spriteName = FORMAT_ICON_ROTATION;
					this._formatLabel.text = Data.SystemText.Get("Common_0154"); //タイムスリップ
					this._formatDecorationSprite.color = FORMAT_COLOR_ROTATION;
					break;
				case Format.PreRotation:
					this.SetActiveFormatObjs(true);
					this._formatIcon.spriteName = FORMAT_ICON_PRE_ROTATION;
					this._formatLabel.text = Data.SystemText.Get("Common_0163"); //プレローテーション
					this._formatDecorationSprite.color = FORMAT_COLOR_PRE_ROTATION;
					break;
				case Format.Unlimited:
					this.SetActiveFormatObjs(true);
					this._formatIcon.spriteName = FORMAT_ICON_UNLIMITED;
					this._formatLabel.text = Data.SystemText.Get("Common_0155"); //アンリミテッド
					this._formatDecorationSprite.color = FORMAT_COLOR_UNLIMITED;
					break;
				case Format.Crossover:
					this.SetActiveFormatObjs(true);
					this._formatIcon.spriteName = FORMAT_ICON_CROSSOVER;
					this._formatLabel.text = Data.SystemText.Get("Common_0166"); //クロスオーバー
					this._formatDecorationSprite.color = FORMAT_COLOR_CROSSOVER;
					break;
                case Format.MyRotation:
                    this.SetActiveFormatObjs(true);
                    this._formatIcon.spriteName = FORMAT_ICON_MYROTATION;
                    this._formatLabel.text = Data.SystemText.Get("Common_0178"); //マイローテ
                    this._formatDecorationSprite.color = FORMAT_COLOR_MYROTATION;
                    break;
                case Format.Avatar:
                    this.SetActiveFormatObjs(true);
                    this._formatIcon.spriteName = FORMAT_ICON_AVATAR;
                    this._formatLabel.text = Data.SystemText.Get("HeroesBattle_0001"); //ヒーローズバトル
                    this._formatDecorationSprite.color = FORMAT_COLOR_AVATAR;
                    break;
                // Formats without a badge, such as All or Max, hide the icon, the label and the
                // decoration.
                default:
                    this.SetActiveFormatObjs(false);
                    break;
            }

			// The table is re-laid out before UpdateTablePosition measures its bounds.
			this._formatTable.Reposition();

			if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage))
			{ // クエスト選択時デッキ選択画面の色の設定
				this._deckListTitleLabel.color = LabelDefine.TEXT_COLOR_NORMAL;
				this._formatLabel.color        = LabelDefine.TEXT_COLOR_NORMAL;


				if (format == Format.Unlimited || format == Format.All) //全てはデッキページのデフォルトフォーマット
					AllLabelColorChanger.ChangeAllLabel(this._formatTable.gameObject, AllLabelColorChanger.COLOR_TABLE_DECK_SELECTION_ROTATION_UNLIMITED);
				else
					AllLabelColorChanger.ChangeAllLabel(this._formatTable.gameObject, null);
			}

			this.UpdateTablePosition();
		}

		private IEnumerator UpdateTableCoroutine () {
			// UITableが最新lengthを反映するためのwait
			yield return null;

			this.UpdateTablePosition();
		}

		[ContextMenu("UpdateTablePosition")]
		public void UpdateTablePosition()
		{
			// The bounds of the table's widgets give the width of the whole badge.
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(this._formatTable.transform);
			var boundsWidth = bounds.size.x;

			// 横幅が取れていないならおわる。
			// 一番最初にUpdateFormatObjが呼ばれた時は、 NGUIMAth.CalculateRelativeWidgetBounds() で算出された
			// サイズが反映されていないこともあるので、その場合のため。
			if (boundsWidth < 1f)
			{
				// UITableのlengthが最新になる前に見られていたようなので、1フレームWait
				UIManager.GetInstance().StartCoroutine(this.UpdateTableCoroutine());
				return;
			}

			// 条件確定後、一番最初に使われている位置に戻しておく
			// (後続の処理で使用している位置はFormatChangeUI付きのタイトルを使っている場合に
			//  FormatChangeUIの幅が不確定の状態で移動していることがあったため)
			if (this._isFirstUpdateTablePosition)
			{
				this._isFirstUpdateTablePosition = false;
				this._tableFirstPosition = this._formatTable.transform.localPosition;
			}
			this._formatTable.transform.localPosition = this._tableFirstPosition;

			// FormatChangeUI付きのタイトル以外はこれ以降の調整処理は不要
			if (!this._isExistFormatChangeUI)
			{
				return;
			}

			// タイトルの長さが問題ないやつだったら

			if ((int)boundsWidth <= this._tableBorderLine)
			{
				// フォーマットが「全て」の場合のみ、位置指定を使用する
				if (this._longTextPositionOverride.HasValue && this._format == Format.All)
				{
					this._formatTable.transform.localPosition = new Vector3(this._longTextPositionOverride.Value, this._tableFirstPosition.y, this._tableFirstPosition.z);
				}

				// 何もせず通常の位置のまま、終わる
				return;
			}


			// 位置指定がある場合はそれを優先して使用する
			if (this._longTextPositionOverride.HasValue)
			{
				this._formatTable.transform.localPosition = new Vector3(this._longTextPositionOverride.Value, this._tableFirstPosition.y, this._tableFirstPosition.z);
			}
			else
			{
				// ボーダーラインから、タイトルの長さ分右にシフトする
				this._formatTable.transform.localPosition = this._tableFirstPosition +
															new Vector3(boundsWidth - this._tableBorderLine, 0, 0);
			}

		}

		private void SetActiveFormatObjs(bool isActive)
		{
			this._formatIcon.gameObject.SetActive(isActive);
			this._formatLabel.gameObject.SetActive(isActive);
			this._formatDecorationSprite.gameObject.SetActive(isActive);
		}

        /// <summary>
        /// Read and cleared by UpdateTablePosition.
        /// </summary>
        private bool _isFirstUpdateTablePosition = true;
	}
}
