/*
 * Sets up one story section button. SetData picks a left-aligned or centred set of labels and
 * shows a clear count only for unfinished sections. It also shifts the label group vertically,
 * loads the off and on button textures, and attaches click and press handlers. Pressing swaps in
 * the "on" texture until the mouse button is released. Sections under maintenance are greyed and
 * overlaid with a maintenance plate. Non-prologue sections outside limited or event stories get a
 * summary button that opens StorySectionSummaryDialog.
 */
using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ストーリー 章選択 節ボタン クラス
	/// </summary>
	public class StorySectionBtn : MonoBehaviour
	{
		#region 節ボタン画像ファイル 定数

		/// <summary>
		/// ボタン画像ファイルのオフ用接尾辞
		/// </summary>
		/// <remarks>「tut_frm_s_001_off」みたいな感じ。</remarks>
		public const string BTN_IMAGE_NAME_SUFFIX_OFF = "{0}_off";

		/// <summary>
		/// ボタン画像ファイルのオン用接尾辞
		/// </summary>
		/// <remarks>「tut_frm_s_001_on」みたいな感じ。</remarks>
		public const string BTN_IMAGE_NAME_SUFFIX_ON = "{0}_on";

		#endregion // 節ボタン画像ファイル 定数

		/// <summary>
		/// Y of the label group when the clear count is shown. It is 0 when the count is hidden.
		/// </summary>
		private const int POS_Y_NAME_LABEL = 14;
		private const int POS_Y_NAME_LABEL_COMPLETE = 0;
		/// <summary>
		/// The section with this id never gets a summary button.
		/// </summary>
		private const int PROLOGUE_SECTION_ID = 0;

		#region フィールド

		// ラベル類
		[SerializeField]
		private UILabel _labelSectionNo = default;
		[SerializeField]
		private UILabel _labelSectionName = default;
		[SerializeField]
		private UILabel _labelSectionClearClassNum = default;
		[SerializeField]
		private Transform _labelSectionCenterRoot = default;
		[SerializeField]
		private UILabel _labelSectionNameCenter = default;
		[SerializeField]
		private UILabel _labelSectionClearClassNumCenter = default;
		// NEWマーク
		[SerializeField]
		private GameObject _labelNewMark = default;

		// ボタン本体類
		[SerializeField]
		private UITexture _textureBtnImage = default;
		[SerializeField]
		private UISprite _textureCompleteImage = default;
		/// <summary>
		/// Both textures are filled by SetData and swapped by OnPressImage.
		/// </summary>
		private Texture _textureNormalImage = null;
		private Texture _texturePressImage = null;

		[SerializeField]
		private UIButton _btnSectionSummary;
		#endregion // フィールド

		public int SectionId { get; private set; }

		/// <summary>
		/// データを設定をし、ラベルを表示する
		/// </summary>
		/// <param name="sectionData">章エピソードデータ</param>
		/// <param name="onClickSectionBtn">ボタン押下時動作</param>
		public void SetData(StorySectionData sectionData, System.Action onClickSectionBtn, bool isLimitedOrEventStory)
		{
			SectionId = sectionData.Id;

			var systemText = Data.SystemText;

			UILabel targetLabel;
			// The left-aligned label set is used only for normal stories whose alignment text
			// equals "Left". All other cases use the centred set, where number and name are joined
			// into one label.
			if (!isLimitedOrEventStory && systemText.Get("Dialog_Text_Alignment") == "Left")
			{
				_labelSectionNameCenter.gameObject.SetActive(false);
				_labelSectionClearClassNumCenter.gameObject.SetActive(false);
				_labelSectionNo.gameObject.SetActive(true);
				_labelSectionName.gameObject.SetActive(true);
				_labelSectionClearClassNum.gameObject.SetActive(true);
				_labelSectionNo.text = sectionData.NameNo;
				_labelSectionName.text = sectionData.Name;
				targetLabel = _labelSectionClearClassNum;
			}
			else
			{
				_labelSectionNameCenter.gameObject.SetActive(true);
				_labelSectionClearClassNumCenter.gameObject.SetActive(true);
				_labelSectionNo.gameObject.SetActive(false);
				_labelSectionName.gameObject.SetActive(false);
				_labelSectionClearClassNum.gameObject.SetActive(false);
				_labelSectionNameCenter.text = sectionData.NameNo + sectionData.Name;
				targetLabel = _labelSectionClearClassNumCenter;
			}

			// Only the y of the clear-count label's parent changes below, so x and z are kept from
			// here.
			var refPosition = targetLabel.transform.parent.transform.localPosition;

			// クリア数表示が0だったらしない
			if ((sectionData.ReleasedCharaCount > 0) && (!sectionData.IsFinish))
			{
				targetLabel.gameObject.SetActive(true);
				targetLabel.text = systemText.Get("Story_0063",
					sectionData.FinishedCharaCount.ToString(), sectionData.ReleasedCharaCount.ToString());

				// 座標でずらす
				targetLabel.transform.parent.transform.localPosition = new Vector3(refPosition.x, POS_Y_NAME_LABEL, refPosition.z);
			}
			else
			{
				targetLabel.gameObject.SetActive(false);
				targetLabel.transform.parent.transform.localPosition = new Vector3(refPosition.x, POS_Y_NAME_LABEL_COMPLETE, refPosition.z);
			}

			// Each image name gets the off or on suffix before the asset path is built. The "as
			// Texture" cast yields null if the loaded object is not a texture.
			_textureNormalImage = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(string.Format(BTN_IMAGE_NAME_SUFFIX_OFF, sectionData.ImageName), Cute.ResourcesManager.AssetLoadPathType.UiStory)) as Texture;
			_texturePressImage = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(string.Format(BTN_IMAGE_NAME_SUFFIX_ON, sectionData.ImageName), Cute.ResourcesManager.AssetLoadPathType.UiStory)) as Texture;

			this._textureBtnImage.mainTexture = this._textureNormalImage;

			// 完読マーク
			if (sectionData.IsFinish)
			{
				this._textureCompleteImage.gameObject.SetActive(true);
			}
			else
			{
				this._textureCompleteImage.gameObject.SetActive(false);
			}

			// ボタンの押した時のイベント設定
			UIEventListener.Get(this.gameObject).onClick += (g) =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				Cute.EventExtension.Call(onClickSectionBtn);
			};

			// The pressed flag is ignored. OnPressImage decides when to restore the texture by
			// polling the mouse button itself.
			UIEventListener.Get(this.gameObject).onPress += (g, b) =>
			{
				this.StartCoroutine(this.OnPressImage());
			};

			// メンテ中 か 期間外 の処理
			if (sectionData.IsUnderMaintenance)
			{
				// ボタンOFF
				SetDisableBtn(true);

				// プレハブを読み込んで表示
				var prefabMgr = GameMgr.GetIns().GetPrefabMgr();
				// The prefab is loaded into the prefab manager before Get reads it from there.
				prefabMgr.Load("Prefab/UI/Menu/CardPanelMaintenancePlate");
				var origin = prefabMgr.Get("Prefab/UI/Menu/CardPanelMaintenancePlate");
				var maint = NGUITools.AddChild(this.gameObject, origin);
				// One depth above the section name label, so the plate draws over it.
				maint.GetComponent<CardPanelMaintenancePlate>().SetDepth(_labelSectionName.depth + 1);
			}

			// 章概要ボタンの設定
			if (sectionData.Id != PROLOGUE_SECTION_ID && !isLimitedOrEventStory)
			{
				_btnSectionSummary.gameObject.SetActive(true);
				// Clearing first stops repeated SetData calls from stacking summary handlers.
				_btnSectionSummary.onClick.Clear();
				_btnSectionSummary.onClick.Add(new EventDelegate(() => OnClickSectionSummaryBtn(sectionData.Id)));
			}
			else
			{
				_btnSectionSummary.gameObject.SetActive(false);
			}

			// Every SetData hides the NEW mark, so callers must call DispNewMark(true) afterwards
			// to show it.
			DispNewMark(false);

			if(isLimitedOrEventStory)
			{
				// Runs last, so for limited or event stories its fixed values replace any earlier
				// settings on the same objects.
				LimitedStoryAjustPosition();
			}
		}

		private void LimitedStoryAjustPosition()
		{
			// Only x is forced, to 178. y and z stay as they were.
			_textureCompleteImage.transform.localPosition = new Vector3(
				178F, _textureCompleteImage.transform.localPosition.y, _textureCompleteImage.transform.localPosition.z);
			_labelSectionCenterRoot.transform.localPosition = Vector3.zero;

			_labelSectionNameCenter.width = 280;
			_labelSectionNameCenter.height = 60;
		}

		/// <summary>
		/// ボタン無効化の設定
		/// </summary>
		/// <param name="isDisable">無効化したいならtrue</param>
		public void SetDisableBtn(bool isDisable)
		{
			// Greys only the button texture object, not labels or handlers.
			UIManager.SetObjectToGrey(_textureBtnImage.gameObject, isDisable);
		}

		/// <summary>
		/// Shows the pressed texture and checks mouse button 0 once per frame, restoring the normal
		/// texture on the first frame it is no longer held.
		/// </summary>
		private IEnumerator OnPressImage()
		{
			this._textureBtnImage.mainTexture = this._texturePressImage;

			// 長押し中
			while (Input.GetMouseButton(0))
			{
				yield return null;
			}

			this._textureBtnImage.mainTexture = this._textureNormalImage;

		}

		/// <summary>
		/// 章概要ボタン押下時の処理
		/// </summary>
		private void OnClickSectionSummaryBtn(int sectionId)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			// Opens the summary dialog for the clicked section's id.
			StorySectionSummaryDialog.Create(sectionId);
		}

		/// <summary>
		/// new表示
		/// </summary>
		/// <param name="inDisp"></param>
		public void DispNewMark(bool inDisp)
		{
			_labelNewMark.SetActive(inDisp);
		}
	}
}
