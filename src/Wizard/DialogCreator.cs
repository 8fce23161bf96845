/*
 * Builds dialogs that more than one screen uses: a card detail view placed under a parent and
 * moved to a named layer, a reward dialog filled from a list of received rewards, and the
 * campaign-applied dialog. The campaign dialog opens only after its texture has loaded, and it
 * hands control back through onClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Lottery;
using static Cute.Toolbox;

namespace Wizard
{
	/// <summary>
	/// 画面をまたいで使うダイアログの作成 (カード詳細、報酬受け取り、キャンペーン応募)。
	/// </summary>
	public static class DialogCreator
	{
		/// <summary>
		/// カード詳細を parent の子として作り、レイヤー layerName に揃える。最初は閉じている。
		/// </summary>
		public static CardDetailUI CreateCardDetailDialog(GameObject parent, string layerName)
		{
			GameObject prefab = ResourcesManager.LoadObject<GameObject>(ResourcesLoadPathDefine.CARD_DETAIL_DIALOG);
			GameObject cardDetailObject = NGUITools.AddChild(parent, prefab);
			// Moves the new object to the named layer, the same layer index that Initialize gets
			// below.
			cardDetailObject.SetLayer(LayerMask.NameToLayer(layerName));
			CardDetailUI cardDetail = cardDetailObject.GetComponent<CardDetailUI>();
			if (cardDetail == null)
			{
				cardDetail = cardDetailObject.AddComponent<CardDetailUI>();
			}
			// Its card models and buttons are made on its layer, as a tap on a card then shows them.
			cardDetail.Initialize(LayerMask.NameToLayer(layerName), CardMaster.CardMasterId.Default);
			// The detail is returned inactive, so nothing shows until a caller activates it.
			cardDetailObject.SetActive(false);
			return cardDetail;
		}

		/// <summary>
		/// 受け取った報酬を並べたダイアログ (OK で閉じる)
		/// </summary>
		public static DialogBase CreateRewardReceiveDialog(List<ReceivedReward> rewardList)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			// Every reward is added before EndCreate runs; an empty list still adds the prefab and
			// calls EndCreate.
			RewardBase reward = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
			foreach (ReceivedReward receivedReward in rewardList)
			{
				reward.AddReward(receivedReward);
			}
			reward.EndCreate();
			return dialog;
		}

		/// <summary>
		/// キャンペーンに応募されたときはそのダイアログを出し、閉じてから onClose。応募がなければすぐ onClose。
		/// </summary>
		public static void ShowCpAppliedDialog(LotteryApplyData lotteryData, Action onClose)
		{
			// When no campaign applies, onClose runs at once, so callers can chain on it in both
			// cases.
			if (lotteryData == null || !lotteryData.IsEnable)
			{
				onClose.Call();
				return;
			}
			// A loading indicator covers the screen while the texture loads asynchronously; the
			// load callback closes it just before the dialog opens.
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			string path = LotteryApplyDialog.GetLotteryTexturePath(lotteryData, false);
			UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetAsync(path, () =>
			{
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				// onClose waits until the player closes the campaign dialog.
				LotteryApplyDialog.Create(lotteryData, false).OnClose = () =>
				{
					onClose.Call();
				};
			}));
		}
	}
}
