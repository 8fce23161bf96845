/*
 * Shows a section summary dialog. Create makes a closable dialog, instantiates the layout from
 * Resources and calls Initialize. Initialize sets the title and text from master data keys built
 * from the section id. It sizes the frame and dotted lines to the wrapped line count, then loads
 * the background texture asynchronously behind a loading indicator. When loading finishes, the
 * texture is set, its unload is tied to the dialog closing and the indicator is closed.
 */
using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 章概要ダイアログクラス
	/// </summary>
	public class StorySectionSummaryDialog : MonoBehaviour
	{
		/// <summary>
		/// Frame height is 87 plus (28 - font shrink) for each text line.
		/// </summary>
		const int FRAME_DEFAULT_HEIGHT = 87;
		const int FRAME_OFFSET_HEIGHT_PER_LINE_COUNT = 28;
		const int GRID_DEFAULT_CELL_HIEGHT = 28;

		/// <summary>
		/// D2 pads the id to two digits: section 3 gives "_03", while 123 stays "_123".
		/// </summary>
		const string SUMMARY_TITLE_KEY_FORMAT = "story_section_summary_title_{0:D2}";
		const string SUMMARY_TEXT_KEY_FORMAT = "story_section_summary_text_{0:D2}";
		const string SUMMARTY_BG_TEXTURE_FORMAT = "bg_story_section_summary_{0:D2}";

		[SerializeField]
		UITexture _textureBackGround;
		[SerializeField]
		UISprite _spriteSummaryFrame;
		[SerializeField]
		UISprite _spriteSummaryFramePanel;
		[SerializeField]
		UILabel _labelSectionSummary;
		[SerializeField]
		UIGrid _gridSummaryDetailLines;
		[SerializeField]
		UISprite _spriteSummaryDetailLine;

		/// <summary>
		/// Set by LoadBgTexture and read by UnloadTexture, so both act on the same asset path.
		/// </summary>
		private string _bgTexturePath;

		/// <summary>
		/// The label's configured size. Compared with finalFontSize, it shows how far the text was
		/// shrunk to fit.
		/// </summary>
		private int SummaryDefaultFontSize
		{
			get { return _labelSectionSummary.fontSize; }
		}

		//生成関数
		public static void Create(int sectionId)
		{

			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);

			var obj = Instantiate(UnityEngine.Resources.Load("UI/layoutParts/Dialog/StorySectionSummaryDialog")) as GameObject;

			// The layout is attached to the dialog before Initialize configures both.
			dialog.SetObj(obj);
			var comp = obj.GetComponent<StorySectionSummaryDialog>();
			comp.Initialize(dialog, sectionId);
		}

		//ダイアログ設定
		void Initialize(DialogBase dialog, int sectionId)
		{
			var title = Data.Master.GetStorySectionTitleText(string.Format(SUMMARY_TITLE_KEY_FORMAT, sectionId));
			dialog.SetTitleLabel(title);
			dialog.SetSize(DialogBase.Size.XL);

			// The summary body comes from the same lookup as the title, using the text key.
			var summaryText = Data.Master.GetStorySectionTitleText(string.Format(SUMMARY_TEXT_KEY_FORMAT, sectionId));
			SetSummaryText(summaryText);

			SetFramePanelAtlas();

			var uiMgr = UIManager.GetInstance();

			// The indicator stays up until the texture load callback closes it.
			uiMgr.createInSceneCenterLoading(false, false, true, null);

			string bgTextureName = string.Format(SUMMARTY_BG_TEXTURE_FORMAT, sectionId);

			//テクスチャの読み込み
			StartCoroutine(LoadBgTexture(bgTextureName, () =>
			{
				SetBackGroundTexture(bgTextureName);

				// Unload is registered only after the load succeeds, so it runs when the dialog
				// closes.
				dialog.OnClose += () => UnloadTexture();

				uiMgr.closeInSceneCenterLoading(true, false);
			}));
		}

		IEnumerator LoadBgTexture(string bgTextureName, System.Action onFinish)
		{
			this._bgTexturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, Cute.ResourcesManager.AssetLoadPathType.UiStorySectionSummary, false);
			// Waits for the asset to finish loading before the callback reads it synchronously.
			yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(this._bgTexturePath));

			Cute.EventExtension.Call(onFinish);
		}

		void UnloadTexture()
		{
			Cute.Toolbox.ResourcesManager.RemoveAsset(this._bgTexturePath);
			// Cleared after removal.
			this._bgTexturePath = null;
		}

		//背景設定
		void SetBackGroundTexture(string bgTextureName)
		{

			// The asset is already loaded by this point, so this is a synchronous lookup.
			var bgTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, Cute.ResourcesManager.AssetLoadPathType.UiStorySectionSummary)) as Texture;
			_textureBackGround.mainTexture = bgTexture;
		}

		//パネルのテクスチャ設定
		void SetFramePanelAtlas()
		{
			UIManager.GetInstance().AttachAtlas(_spriteSummaryFramePanel.gameObject, false);
		}

		//概要文の設定
		void SetSummaryText(string summaryText)
		{
			// Lines are counted after wrapping, so the count matches what is displayed.
			_labelSectionSummary.SetWrapText(summaryText);

			var lineCount = Global.GetTextLineCount(_labelSectionSummary.text);
			// Positive when the label shrank its font to fit. For example, 24 configured and 22
			// final give 2.
			var fontSizeDelta = (SummaryDefaultFontSize - _labelSectionSummary.finalFontSize);
			SetSummaryLayout(lineCount, fontSizeDelta);
		}

		//フォントサイズに応じてレイアウトを整える
		void SetSummaryLayout(int lineCount, int fontSizeDelta)
		{
			//サイズ調整
			ResizeSummaryFrame(lineCount, fontSizeDelta);

			//点線の生成
			GenerateDetailLineGrid(lineCount, fontSizeDelta);
		}

		//サイズ変更
		void ResizeSummaryFrame(int lineCount, int fontSizeDelta)
		{
			// Example: 3 lines with a shrink of 2 give (28 - 2) * 3 = 78, so the frame height is
			// 87 + 78 = 165.
			var offsetHeight = (GRID_DEFAULT_CELL_HIEGHT - fontSizeDelta) * lineCount;
			_spriteSummaryFrame.height = FRAME_DEFAULT_HEIGHT + offsetHeight;
		}

		//点線の生成
		void GenerateDetailLineGrid(int lineCount, int fontSizeDelta)
		{
			// Adds lineCount - 1 copies of the template line. With 0 or 1 lines, none are added.
			for (int i = 1; i < lineCount; i++)
			{
				NGUITools.AddChild(_gridSummaryDetailLines.gameObject, _spriteSummaryDetailLine.gameObject);
			}

			// Cell height and grid y both follow the font shrink, keeping dotted lines aligned
			// with the text rows. Reposition then applies the new spacing.
			_gridSummaryDetailLines.cellHeight = GRID_DEFAULT_CELL_HIEGHT - fontSizeDelta;
			_gridSummaryDetailLines.transform.AddPositionY(fontSizeDelta);
			_gridSummaryDetailLines.Reposition();
		}
	}
}
