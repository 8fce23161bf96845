/*
 * Fills one row of the ticket list: icon, name with count, description, optional expiry and a
 * button whose action depends on the item id. SetData resets the button's grey state, visibility
 * and click handlers, picks a label and destination by id, then appends the caller's onClick so it
 * runs after any transition delegate.
 */
using UnityEngine;
using System;
using Wizard;
using Cute;


public class UserTicketCountContents : MonoBehaviour 
{
	/// <summary>
	/// One row's data, built by the dialog; a null or empty TimeLimit hides the expiry label.
	/// </summary>
	public struct ItemColumn
	{
		public int 	UserGoodsId;
		public string 	IconTextureName;
		public int	PossetionNumber;
		/// <summary>
		/// Format string taking the item name as {0} and the count as {1}.
		/// </summary>
		public string unitFormat;
		public string TimeLimit {get;set;}
	}

	[SerializeField]
	private UIButton ButtonChangeScene;

	[SerializeField]
	private UILabel ButtonLabel;

	[SerializeField]
	private UILabel ItemNameLabel;

	[SerializeField]
	private UILabel InfoLabel;

	[SerializeField]
	private UITexture IconTexture;

	[SerializeField]
	private UILabel _timeLimitLabel;

	/// <summary>
	/// データ設定呼出（生成時に呼び出し）
	/// </summary>
	public void SetData(ItemColumn item, Action onClick)
	{
		int userGoodsId = item.UserGoodsId;

		IconTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture> (Toolbox.ResourcesManager.GetAssetTypePath(item.IconTextureName, ResourcesManager.AssetLoadPathType.Item));

		ItemNameLabel.text = string.Format(item.unitFormat, UserGoods.getUserGoodsName(UserGoods.Type.Item, item.UserGoodsId), item.PossetionNumber.ToString());

		// The description key is "ITI_" followed by the id, e.g. id 2 reads ITI_2.
		InfoLabel.text = Data.Master.GetItemText ("ITI_" + userGoodsId);

		if (string.IsNullOrEmpty(item.TimeLimit))
		{
			_timeLimitLabel.gameObject.SetActive(false);
		}
		else
		{
			_timeLimitLabel.gameObject.SetActive(true);
			_timeLimitLabel.text = Data.SystemText.Get ("Shop_0193", new string[]{ item.TimeLimit });
		}

		// Rows are recycled by the wrap content, so grey state, visibility and old click delegates
		// are reset before each fill.
		UIManager.SetObjectToGrey (ButtonChangeScene.gameObject, false);
		ButtonChangeScene.gameObject.SetActive (true);

		ButtonChangeScene.onClick.Clear();

		switch (userGoodsId)
		{
		case 1:
			ButtonLabel.text = Data.SystemText.Get("Arena_NewMode");
			ButtonChangeScene.onClick.Add ( new EventDelegate( ()=>{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				SceneTransition.TransitionData transitionData = new SceneTransition.TransitionData( "2pick" );
				SceneTransition.ChangeScene( transitionData );
			}));
			break;

			//訓練場チケット　コロシアム
		case 2:
			ButtonLabel.text = Data.SystemText.Get ("Colosseum_0001");
			// Greyed during colosseum maintenance or outside its period; a greyed button still
			// gets the trailing onClick delegate.
			if( Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.COLOSSEUM)){
				UIManager.SetObjectToGrey (ButtonChangeScene.gameObject);
			} else if (Data.ArenaData.ColosseumData.IsColosseumPeriod) {
				ButtonChangeScene.onClick.Add (new EventDelegate (() => {
					SceneTransition.TransitionData transitionData = new SceneTransition.TransitionData ("colosseum");
					SceneTransition.ChangeScene (transitionData);
				}));
			} else {
				UIManager.SetObjectToGrey (ButtonChangeScene.gameObject);
			}
			break;

		case 2001: // ビンゴ交換ポイント
		case 2002: // ビンゴ交換ポイント
		case 2004: // ビンゴ交換ポイント
			ButtonLabel.text = Data.SystemText.Get ("Bingo_0023");

			ButtonChangeScene.onClick.Add (new EventDelegate (() => {
				UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.Bingo, null, null);
			}));
			break;

		default:
			// Items not started yet hide the button, but the checks below still set its label and
			// delegates.
			if (Data.Load.data.UserItemNotStartList.Contains (userGoodsId)) {
				ButtonChangeScene.gameObject.SetActive (false);
			}

			// スポットカードビルドデッキチケット
			if (Item.IsSpotCardBuildDeckTicket (userGoodsId)) {
				ButtonLabel.text = Data.SystemText.Get ("Shop_0200");
				// Takes the gift transition with reward type 4 and a matching detail id and reuses
				// its first button's status. With no match, the button keeps only the caller's
				// onClick.
				var giftTransition =Data.Master.GiftTransitionList.Find (data => data._rewardType == 4 && data._rewardDetailId == userGoodsId);
				if( giftTransition != null ) {
					ButtonChangeScene.onClick.Add (new EventDelegate (() => {
						SceneTransition.TransitionData transitionData = new SceneTransition.TransitionData ("deck_pack");
						transitionData.Status = giftTransition._buttons [0]._transitionData.Status;
						SceneTransition.ChangeScene (transitionData);
					}));
				}
			} else if(Item.IsLeaderSkinTicket(userGoodsId)){
				ButtonLabel.text = Data.SystemText.Get ("Shop_0192");
				var giftTransition =Data.Master.GiftTransitionList.Find (data => data._rewardType == 4 && data._rewardDetailId == userGoodsId);
				if( giftTransition != null ) {
					ButtonChangeScene.onClick.Add (new EventDelegate (() => {
						SceneTransition.TransitionData transitionData = new SceneTransition.TransitionData ("leader_skin");
						transitionData.Status = giftTransition._buttons [0]._transitionData.Status;
						SceneTransition.ChangeScene (transitionData);
					}));
				}
			//カードパック開封
			} else if (userGoodsId >= 10001) {
				// Reached by ids from 10001 up that are neither deck nor skin tickets. Without a
				// gift transition the button is hidden, and during card pack maintenance it is
				// greyed.
				ButtonLabel.text = Data.SystemText.Get ("Mail_0022");

				var giftTransition = Data.Master.GiftTransitionList.Find (data => data._rewardType == 4 && data._rewardDetailId == userGoodsId);
				if (giftTransition != null) {
					if (Data.MaintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE)) {
						UIManager.SetObjectToGrey (ButtonChangeScene.gameObject);
					} else {
						ButtonChangeScene.onClick.Add (new EventDelegate (() => {
							SceneTransition.TransitionData transitionData = new SceneTransition.TransitionData ("card_pack");
							// Passes the item id itself as status, unlike the deck and skin
							// branches, which copy it from the gift transition.
							transitionData.Status = userGoodsId;
							SceneTransition.ChangeScene (transitionData);
						}));
					}
				} else {
					ButtonChangeScene.gameObject.SetActive (false);
				}
			}

			break;
		}

		// Added last so it runs after any scene transition delegate; the dialog uses it to play a
		// sound and close.
		ButtonChangeScene.onClick.Add (new EventDelegate (() => {
			onClick.Call();
		}));
	}
}
