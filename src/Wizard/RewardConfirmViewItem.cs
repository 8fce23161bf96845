/*
 * Fills one reward cell with either a single goods item or two emblems side by side. Each path
 * first hides the parts it does not use, then assigns textures with synchronous loads. Those loads
 * use paths built from the same ids and asset types that RewardConfirmView loads as a group before
 * it creates any cell. Each name label is the item's name followed by a count suffix.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;
using static Wizard.Data;
// using Data.Master;  (Data.Master is a field, not a namespace: its managers are reached through it below)
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
	public class RewardConfirmViewItem : MonoBehaviour
	{

		[SerializeField]
		private UITexture _textureSleeve;

		[SerializeField]
		private UITexture _textureEmblem;

		[SerializeField]
		private UITexture _textureSkin;

		[SerializeField]
		private UITexture _textureDegree;

		[SerializeField]
		private UITexture _textureMyPageBG;

		[SerializeField]
		private UILabel _labelRewardItemName;

		// エンブレム2倍時の表示用

		[SerializeField]
		private UITexture _textureEmblem1;

		[SerializeField]
		private UITexture _textureEmblem2;

		[SerializeField]
		private UILabel _labelEmblemRewardItemName1;

		[SerializeField]
		private UILabel _labelEmblemRewardItemName2;

		public void Initialize (UserGoods userGoods, int number)
		{
			SetTexture (userGoods);

			// 報酬名を生成
			_labelRewardItemName.gameObject.SetActive (true);
			// The goods type is passed as its int value. The suffix is the Common_0040 text with
			// the count as its only argument, so a count of 3 passes "3".
			string itemName = AreaSelInfo.GetPresentItemName ((int)userGoods.GoodsType, userGoods.Id);
			_labelRewardItemName.SetWrapText (itemName + SystemText.Get ("Common_0040", new string[] {
				number.ToString ()
			}));
		}

		public void InitializeForTwoEmblem (Reward emblemReward1, Reward emblemReward2)
		{
			// 基本部分は隠す
			_textureSleeve.gameObject.SetActive (false);
			// Only the single-item parts are hidden here, because the two emblem slots and their
			// labels are shown below.
			_textureEmblem.gameObject.SetActive (false);
			_textureSkin.gameObject.SetActive (false);
			_textureDegree.gameObject.SetActive (false);
			_labelRewardItemName.gameObject.SetActive (false);

			// エンブレム1部分の設定
			_textureEmblem1.gameObject.SetActive (true);
			// Each emblem builds the same Emblem_M path as a single emblem cell, keyed by its own
			// id.
			string path1 = ResourcesManager.GetAssetTypePath (emblemReward1.UserGoodsData.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
			_textureEmblem1.mainTexture = ResourcesManager.LoadObject<Texture> (path1, true);

			// エンブレム2部分の設定
			_textureEmblem2.gameObject.SetActive (true);
			string path2 = ResourcesManager.GetAssetTypePath (emblemReward2.UserGoodsData.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
			_textureEmblem2.mainTexture = ResourcesManager.LoadObject<Texture> (path2, true);

			// 報酬名を生成
			_labelEmblemRewardItemName1.gameObject.SetActive (true);
			string itemName1 = AreaSelInfo.GetPresentItemName ((int)emblemReward1.UserGoodsData.GoodsType, emblemReward1.UserGoodsData.Id);
			// Each label carries its own reward's count, so the two emblems can show different
			// amounts.
			_labelEmblemRewardItemName1.SetWrapText (itemName1 + SystemText.Get ("Common_0040", new string[] {
				emblemReward1.num.ToString ()
			}));
			_labelEmblemRewardItemName2.gameObject.SetActive (true);
			string itemName2 = AreaSelInfo.GetPresentItemName ((int)emblemReward2.UserGoodsData.GoodsType, emblemReward2.UserGoodsData.Id);
			_labelEmblemRewardItemName2.SetWrapText (itemName2 + SystemText.Get ("Common_0040", new string[] {
				emblemReward2.num.ToString ()
			}));
		}

		private void SetTexture (UserGoods userGoods)
		{
			// 全て隠す
			_textureSleeve.gameObject.SetActive (false);
			// Every texture and all two-emblem parts are hidden first, so at most one texture is
			// visible after the switch. An unlisted type leaves everything hidden.
			_textureEmblem.gameObject.SetActive (false);
			_textureSkin.gameObject.SetActive (false);
			_textureDegree.gameObject.SetActive (false);
			_textureEmblem1.gameObject.SetActive (false);
			_textureEmblem2.gameObject.SetActive (false);
			_labelEmblemRewardItemName1.gameObject.SetActive (false);
			_labelEmblemRewardItemName2.gameObject.SetActive (false);
			_textureMyPageBG.gameObject.SetActive (false);

			// 必要な1つだけを表示
			switch (userGoods.GoodsType) {
			case UserGoods.Type.Sleeve:
                
				_textureSleeve.gameObject.SetActive (true);
				// The reward id is first mapped through GetExistingSleeveId, and that result, not
				// the raw id, drives both the master lookup and the texture path.
				long sleeveId = ResourcesManager.GetExistingSleeveId (userGoods.Id);
				Sleeve sleeve = Data.Master.SleeveMgr.Get (sleeveId);

				if (sleeve.IsPremiumSleeve) {
					// A premium sleeve is drawn by the card manager from sleeve_id instead of from
					// one loaded texture.
					UIManager.GetInstance ().getUIBase_CardManager ().SetSleeveTexture (_textureSleeve, sleeve.sleeve_id);
				} else {
					string spath = ResourcesManager.GetAssetTypePath (sleeveId.ToString (), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true);
					_textureSleeve.mainTexture = ResourcesManager.LoadObject<Texture> (spath, true);
				}

				break;
			case UserGoods.Type.Emblem:

				_textureEmblem.gameObject.SetActive (true);
				string epath = ResourcesManager.GetAssetTypePath (userGoods.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
				_textureEmblem.mainTexture = ResourcesManager.LoadObject<Texture> (epath, true);

				break;
			case UserGoods.Type.Skin:
                
				_textureSkin.gameObject.SetActive (true);
				string kpath = ResourcesManager.GetAssetTypePath (userGoods.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true);
				_textureSkin.mainTexture = ResourcesManager.LoadObject<Texture> (kpath, true);

				break;
			case UserGoods.Type.Degree:
				
				_textureDegree.gameObject.SetActive (true);
				// A degree uses the goods Thumbnail as its asset name instead of its id.
				string dpath = ResourcesManager.GetAssetTypePath (userGoods.Thumbnail, Cute.ResourcesManager.AssetLoadPathType.Item, true);
				_textureDegree.mainTexture = ResourcesManager.LoadObject<Texture> (dpath, true);
				break;
			case UserGoods.Type.MyPageBG:
						
				_textureMyPageBG.gameObject.SetActive (true);
				// Every page background reward shows the same fixed thumbnail, whatever its id.
				string dbgpath = ResourcesManager.GetAssetTypePath ("thumbnail_mypage_custom_bg", Cute.ResourcesManager.AssetLoadPathType.Item, true);
				_textureMyPageBG.mainTexture = ResourcesManager.LoadObject<Texture> (dbgpath, true);

				break;
			default:
				break;
			}
		}
	}
}
