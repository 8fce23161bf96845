/*
 * Fills the body of the reward confirm dialog: three text labels and a view of the rewards of one
 * exchange entry. The reward count picks one of three layouts. The two layouts built from prefabs
 * get their panel depth and sorting order from the caller so they draw above the dialog, while the
 * four-item view is a preset child that is only shown or hidden. SetText does not depend on the
 * layout and can be called in either order.
 */
namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
	using Cute;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class RewardConfirmDialog : MonoBehaviour 
	{
		[SerializeField] private UILabel _rewardConfirmLabelMainFirst = null;
		[SerializeField] private UILabel _rewardConfirmLabelMainSecond = null;
		[SerializeField] private UILabel _rewardConfirmLabelSub = null;
		[SerializeField] private GameObject _rewardDialogRoot = null;
		[SerializeField] private RewardBase _rewardDialog = null;
		[SerializeField] private RewardBase _pageChangeRewardPrefab = null;
		[SerializeField] private RewardConfirmView _reardConfirmViewFor4 = null;

		/// <summary>
		/// Five or more rewards use the paged view unless RewardConfirmView reports a special
		/// emblem layout, and up to three use the plain view. Everything else, i.e. exactly four,
		/// or five or more with the emblem layout, uses the preset view; e.g. 6 rewards with the
		/// emblem layout go to CreateRewardViewFor4. An empty list takes the three-item branch.
		/// </summary>
		public void CreateRewardConfirmDialog(GachaPointExchangeInfo gachaPointExchangeInfo, int dialogInnerDepth, int dialogInnerSortingOrder)
		{
			if (gachaPointExchangeInfo.RewardList.Count >= 5 &&
			    ! RewardConfirmView.IsSpecialEmblemLayout(gachaPointExchangeInfo.RewardList)) 
			{
				CreateRewardViewForPageChange(
					gachaPointExchangeInfo.RewardList, 
					dialogInnerDepth,
					dialogInnerSortingOrder);
			} else if (gachaPointExchangeInfo.RewardList.Count <= 3)
			{
				CreateRewardViewFor3(
					gachaPointExchangeInfo.RewardList, 
					dialogInnerDepth,
					dialogInnerSortingOrder);
			}
			else
			{
				CreateRewardViewFor4(
					gachaPointExchangeInfo.RewardList);
			}
		}

		public void SetText(string mainTextFirst, string mainTextSecond, string subText)
		{
			_rewardConfirmLabelMainFirst.text = mainTextFirst;
            _rewardConfirmLabelMainSecond.text = mainTextSecond;
			_rewardConfirmLabelSub.text = subText;
		}

		/// <summary>
		/// Hides the preset four-item view, instantiates the reward prefab under the root, gives
		/// its panel the inner depth and sorting order, and adds each reward before EndCreate.
		/// </summary>
		private void CreateRewardViewFor3(List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> rewardList, 
		                                  int dialogInnerDepth, 
		                                  int dialogInnerSortingOrder)
		{
			_reardConfirmViewFor4.gameObject.SetActive (false);
			RewardBase rewardBase = NGUITools.AddChild (_rewardDialogRoot, _rewardDialog.gameObject).GetComponent<RewardBase> ();
			UIPanel childPanel = rewardBase.gameObject.GetComponent<UIPanel> ();
			childPanel.depth = dialogInnerDepth;
			childPanel.sortingOrder = dialogInnerSortingOrder;
			rewardBase.SetActiveRewardLabel (false);
			for (int i = 0; i < rewardList.Count; i++)
			{
				rewardBase.AddReward (rewardList [i]);
			}
			rewardBase.EndCreate ();
		}

		private void CreateRewardViewForPageChange(List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> rewardList, 
		                                           int dialogInnerDepth, 
		                                           int dialogInnerSortingOrder)
		{
			_reardConfirmViewFor4.gameObject.SetActive (false);
			RewardBase rewardBase = NGUITools.AddChild (_rewardDialogRoot, _pageChangeRewardPrefab.gameObject).GetComponent<RewardBase> ();
			UIPanel childPanel = rewardBase.gameObject.GetComponent<UIPanel> ();
			childPanel.depth = dialogInnerDepth;
			childPanel.sortingOrder = dialogInnerSortingOrder;
			rewardBase.SetActiveRewardLabel (false);
			for (int i = 0; i < rewardList.Count; i++)
			{
				NguiObjs rewardTextureObjs = rewardBase.AddReward (rewardList [i]);
				// Sleeve rewards are resized to 145 by 200, and degree and page background rewards
				// to 145 by 145; other types keep the size AddReward gave them.
				switch(rewardList[i].UserGoodsData.GoodsType)
				{
				case UserGoods.Type.Sleeve:
					rewardBase.ChangeRewardTextureSize(rewardTextureObjs, 145, 200);
					break;
				case UserGoods.Type.Degree:
				case UserGoods.Type.MyPageBG:
					rewardBase.ChangeRewardTextureSize(rewardTextureObjs, 145, 145);
					break;
				default:
					break;
				}
			}
			rewardBase.EndCreate ();
		}

		/// <summary>
		/// Only shows the preset view and hands it the list; its depth and sorting order stay as
		/// set on the view itself.
		/// </summary>
		private void CreateRewardViewFor4(List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> rewardList)
		{
			_reardConfirmViewFor4.gameObject.SetActive (true);
			_reardConfirmViewFor4.Initialize (rewardList);
		}
	}
}
