/*
 * Fills a skin product detail panel in one of two modes, a skin series or a single skin.
 * SetMultiData shows only the multi-product name and hides the voice actor label. SetSingleData
 * shows the single-product name with class colour styling, the class icon and the voice actor
 * name, and rewires the voice button. Both modes hand the body text to the shared
 * SkinProductDetail.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard
{
public class ClassSkinDetailWindow : MonoBehaviour
{

	[SerializeField]
	private SkinProductDetail _skinProductDetail;

	[SerializeField]
	private UILabel _labelSingleProductName;

	[SerializeField]
	private UILabel _labelMultiProductName;

	[SerializeField]
	private UISprite _spriteClassColorIcon;

	[SerializeField]
	private UILabel _labelCV;

	[SerializeField]
	private UIButton _buttonVoice;

	public void SetMultiData(SkinSeriesPurchaseInfo seriesInfo)
	{
		_skinProductDetail.SetMultiProductDetail(seriesInfo);
		_labelSingleProductName.gameObject.SetActive(false);
		_labelMultiProductName.gameObject.SetActive(true);
		_labelCV.gameObject.SetActive(false);
		_labelMultiProductName.text = seriesInfo.saleInfo.name;
	}

	public void SetSingleData(SkinProductInfo productInfo, List<string> loadedVoiceList)
	{
		_skinProductDetail.SetSingleProductDetail(productInfo, productInfo.description);
		_labelSingleProductName.gameObject.SetActive(true);
		_labelMultiProductName.gameObject.SetActive(false);
		_labelCV.gameObject.SetActive(true);
		// The colour id and clan used below both come from the character data found by the skin
		// id.
		ClassCharacterMasterData charaPrmBySkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(productInfo.leader_skin_id);
		_labelSingleProductName.text = productInfo.saleInfo.name;
		ClassCharaPrm.SetClassLabelSetting(_labelSingleProductName, charaPrmBySkinId.ClassColorId);
		_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrmBySkinId.clan);
		_labelCV.text = productInfo.cv_name;
		// Clearing first keeps repeated calls on the same window from stacking several play
		// handlers.
		_buttonVoice.onClick.Clear();
		_buttonVoice.onClick.Add(new EventDelegate(delegate
		{
			// The voice plays only when the emotion table has an entry keyed by the skin id as
			// text; otherwise the click does nothing.
			if (Data.Master._emotionDic.ContainsKey(productInfo.leader_skin_id.ToString()))
			{
				GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, productInfo.leader_skin_id, loadedVoiceList, "", false);
			}
		}));
	}
}
}
