/*
 * Shows a grid of reward items once their textures are loaded. Initialize opens a loading overlay
 * and LoadResources collects and loads every asset path the rewards will need. The completion
 * callback then clones _itemOriginal once per reward and repositions the grid. The loaded path
 * list is kept so that OnDestroy can release the same asset group. Five rewards with exactly two
 * emblems use a layout in which both emblems share one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Data.Master;  (Data.Master is a field, not a namespace: its managers are reached through it below)
using static Cute.Toolbox;
using Wizard.Scripts.Network.Data.TaskData.Arena;
// using Wizard.Scripts.UI;  (no such namespace; nothing here used it)
using Cute;

namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
	using static Cute.Toolbox;
	public class RewardConfirmView : MonoBehaviour
	{
		[SerializeField]
		private UIGrid _gridRewardViewFor4;

		[SerializeField]
		private RewardConfirmViewItem _itemOriginal;

		/// <summary>
		/// Set only once loading completes. Null before that means OnDestroy has nothing to
		/// release.
		/// </summary>
		private List<string> _loadedResourceList;

		public static bool IsSpecialEmblemLayout (List<Reward> rewardList)
		{
			// Example: sleeve, skin, emblem, emblem, degree gives true. Four rewards with two
			// emblems, or five with three emblems, give false.
			return rewardList.Count () == 5 && rewardList.Count (n => (n.UserGoodsData.GoodsType == UserGoods.Type.Emblem)) == 2;
		}

		public void Initialize (List<Reward> rewardList)
		{
			_gridRewardViewFor4.gameObject.SetActive (true);
			UIManager.GetInstance ().createInSceneCenterLoading (false, false, true);

			LoadResources (rewardList, () => {
				UIManager.GetInstance ().closeInSceneCenterLoading (true, false);
				
				if (RewardConfirmView.IsSpecialEmblemLayout (rewardList)) {
					List<Reward> emblemRewardList = new List<Reward> ();
					foreach (var reward in rewardList) {
						if (reward.UserGoodsData.GoodsType == UserGoods.Type.Emblem) {
							emblemRewardList.Add (reward);
							// The merged item is created when the second emblem is reached, so it
							// takes that emblem's place in list order. Five rewards therefore
							// produce four items.
							if (emblemRewardList.Count () == 2) {
								RewardConfirmViewItem topItem = NGUITools.AddChild (_gridRewardViewFor4.gameObject, _itemOriginal.gameObject).GetComponent< RewardConfirmViewItem> ();
								topItem.InitializeForTwoEmblem (emblemRewardList [0], emblemRewardList [1]);
							}
						} else {
							RewardConfirmViewItem otherItem = NGUITools.AddChild (_gridRewardViewFor4.gameObject, _itemOriginal.gameObject).GetComponent< RewardConfirmViewItem> ();
							otherItem.Initialize (reward.UserGoodsData, reward.num);
						}
					}
				} else {
					foreach (var reward in rewardList) {
						RewardConfirmViewItem item = NGUITools.AddChild (_gridRewardViewFor4.gameObject, _itemOriginal.gameObject).GetComponent< RewardConfirmViewItem> ();
						item.Initialize (reward.UserGoodsData, reward.num);
					}
				}

				// The template is hidden only after cloning, so the clones start active.
				// repositionNow makes the grid lay out the new children.
				_itemOriginal.gameObject.SetActive (false);
				_gridRewardViewFor4.repositionNow = true;
			});
		}

		// リソース読み込み処理
		private void LoadResources (List<Reward> rewardList, Action onFinish)
		{
			List<string> rewardPathList = new List<string> ();
			foreach (var reward in rewardList) {

				UserGoods userGoods = reward.UserGoodsData;

				switch (userGoods.GoodsType) {
				case UserGoods.Type.Sleeve:
						
					// The same mapped sleeve id drives both the path and the master lookup,
					// matching what RewardConfirmViewItem shows.
					long sleeveId = ResourcesManager.GetExistingSleeveId (userGoods.Id);
					rewardPathList.Add (ResourcesManager.GetAssetTypePath (sleeveId.ToString (), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture));

					Sleeve sleeve = Data.Master.SleeveMgr.Get (sleeveId);
					if (sleeve.IsPremiumSleeve) {
						// Premium sleeves need extra assets, which the card manager appends to the
						// list.
						UIManager.GetInstance ().getUIBase_CardManager ().AddPremireSleevePath (ref rewardPathList, sleeve);
					}
						
					break;
				case UserGoods.Type.Emblem:

					rewardPathList.Add (ResourcesManager.GetAssetTypePath (userGoods.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.Emblem_M));
					break;
				case UserGoods.Type.Skin:

					rewardPathList.Add (ResourcesManager.GetAssetTypePath (userGoods.Id.ToString (), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail));
					break;

				case UserGoods.Type.Degree:

					rewardPathList.Add (ResourcesManager.GetAssetTypePath (userGoods.Thumbnail, Cute.ResourcesManager.AssetLoadPathType.Item));
					break;
				case UserGoods.Type.MyPageBG:
					rewardPathList.Add (ResourcesManager.GetAssetTypePath ("thumbnail_mypage_custom_bg", Cute.ResourcesManager.AssetLoadPathType.Item));
					break;
				// An unlisted type adds no path, and its item later shows no texture.
				default:
					break;
				}
			}

			// 重複を除去
			rewardPathList = rewardPathList.Distinct ().ToList ();

			// リソース読み込み
			UIManager.GetInstance ().StartCoroutine (ResourcesManager.LoadAssetGroupAsync (rewardPathList, () => {
				// The path list is kept only after loading finishes. If the view is destroyed
				// before then, the group is released here instead of in OnDestroy, and the loading
				// overlay is closed as onFinish would close it.
				if (this == null) {
					ResourcesManager.RemoveAssetGroup (rewardPathList);
					UIManager.GetInstance ().closeInSceneCenterLoading (true, false);
					return;
				}
				// The deduplicated list is stored as it is, so OnDestroy releases exactly the
				// loaded group. For example, two rewards with the same emblem id contribute only
				// one path.
				_loadedResourceList = rewardPathList;
				onFinish.Call ();
			}, true));
		}

		private void OnDestroy ()
		{
			// Nothing is released if loading never finished or if no reward produced a path.
			if (_loadedResourceList != null && _loadedResourceList.Count > 0) {
				ResourcesManager.RemoveAssetGroup (_loadedResourceList);
			}
		}
	}
}
