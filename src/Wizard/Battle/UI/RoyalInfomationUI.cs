/*
 * Shows a class info panel for royal cards, meaning cards of the LORD, LEGION or LEVIN tribe.
 * While the panel is pressed, ShowIcon puts tribe icons above the player's royal cards in play,
 * plus those in hand for the local player, after SelectOtherInfoTarget narrows the list. Releasing
 * the panel hides them. Each card gets a "RoyalIconParent" child the first time it needs one,
 * holding one icon object per tribe name that is reused by toggling it. InitIconTrans arranges one
 * to three active icons with different scales and spacing for hand and board. SetUpEvent must run
 * before the panel is pressed, because it sets _player.
 */
using System;
using Wizard.Battle.View;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RSG;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class RoyalInfomationUI : ClassInfomationUIBase
	{
		/// <summary>基本アイコン親オブジェクトのローカル座標(手札)</summary>
		private static readonly Vector3 ICON_POS_INHAND = new Vector3(0f, 32f, -0.7f);

		/// <summary>基本アイコン親オブジェクトのローカル座標(カード)</summary>
		private static readonly Vector3 ICON_POS_INPLAY = new Vector3(0f, 21f, -1f);

		/// <summary>殿アイコン親オブジェクト</summary>
		private static string ROYAL_ICON_PARENT = "RoyalIconParent";

		/// <summary>各アイコンの基本スケール変更</summary>
		private static readonly Vector3 ICON_SCALE = new Vector3(0.9f, 0.9f);

		/// <summary>複数アイコンの基本スケール変更</summary>
		private static readonly Vector3 ICON_SCALE_SMALL = new Vector3(0.66f, 0.66f);

		/// <summary>各アイコンの基本スケール変更(手札)</summary>
		private static readonly Vector3 ICON_SCALE_IN_HAND = new Vector3(0.85f, 0.85f);

		/// <summary>複数アイコンの基本スケール変更(手札)</summary>
		private static readonly Vector3 ICON_SCALE_SMALL_IN_HAND = new Vector3(0.66f, 0.66f);

		/// <summary>各アイコンの間隔</summary>
		private static readonly Vector3 ICON_MARGIN = new Vector3(34f, 0f);

		/// <summary>複数アイコンの間隔</summary>
		private static readonly Vector3 ICON_MARGIN_SMALL = new Vector3(24f, 0f);

		/// <summary>各アイコンの間隔(手札)</summary>
		private static readonly Vector3 ICON_MARGIN_IN_HAND = new Vector3(34f, 0f);

		/// <summary>複数アイコンの間隔(手札)</summary>
		private static readonly Vector3 ICON_MARGIN_SMALL_IN_HAND = new Vector3(24f, 0f);

		/// <summary>複数アイコンの中央寄せ調整(手札)</summary>
		private static readonly Vector3 ICON_OFFSET_SMALL = new Vector3(0f, 3f);

		/// <summary>手札の複数アイコン調整(手札)</summary>
		private static readonly Vector3 ICON_OFFSET_IN_HAND = new Vector3(-4f, 6f);

		private BattlePlayerBase _player;

		public RoyalInfomationUI(BattlePlayerBase battlePlayerBase, IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(battlePlayerBase, battlePlayerView, orderCount, totalInfoNum)
		{

		}
		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);
		}
		public override void HideInfomation()
		{
			base.HideInfomation();
			_infomationUI.SetActive(false);
		}

		/// <summary>
		/// Hides icons on royal cards in hand, in play and in the deck; the base method is not
		/// called.
		/// </summary>
		public override void HideAllInfomation()
		{
			HideAllIcon();
		}

		public override void HideOtherInfomation()
		{
			base.HideOtherInfomation();
			HideIcon();
		}

		protected override void ShowAlert()
		{
			IEnumerable<BattleCardBase> HandRoyalCardList = SelectRoyalCard(_player.HandCardList);
			IEnumerable<BattleCardBase> InPlayRoyalCardList = SelectRoyalCard(_player.InPlayCards);

			// The alert appears only while the view accepts touches.
			if (_selfBattlePlayerView.IsTouchable())
			{
				// 手札のロイヤルがいません
				if ((_player.IsPlayer ? (HandRoyalCardList.Count() <= 0) : true) && InPlayRoyalCardList.Count() <= 0)
				{
					AlertReset("Battle_0453");
					return;
				}
			}
		}

		protected override void HideAlert()
		{
			if (_alertObject != null)
			{
				_alertObject.SetActive(false);
			}
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			var vfxPlayer = SequentialVfxPlayer.Create(new VfxBase[0]);

			vfxPlayer.Register(base.LoadResources(parent, isPlayer));

			vfxPlayer.Register(InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_2");
				_infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_2"));
				_infomationUI.transform.parent = parent;
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				_infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0435");
				_informationButton = _infomationUI.GetComponent<WizardUIButton>();
				// On press, icons are shown before the alert; on release, icons are hidden before
				// the alert.
				_informationButton.onPress.Add(new EventDelegate(ShowIcon));
				_informationButton.onPress.Add(new EventDelegate(ShowAlert));
				_informationButton.onRelease.Add(new EventDelegate(HideIcon));
				_informationButton.onRelease.Add(new EventDelegate(HideAlert));

				// Loaded here so ActivateTribeIcon can later Get the icon prefab.
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/RoyalIcon");

				// UIジェスチャー受付をクラス情報に合わせてサイズ変更
				BoxCollider boxCollider = _infomationUI.GetComponent<BoxCollider>();
				UISprite sprite = _infomationUI.GetComponent<UISprite>();
				// The collider matches the sprite's size and is centered, so the whole visible
				// panel takes presses.
				boxCollider.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 1);
				boxCollider.center = new Vector3(0, 0, 0);

				List<GameObject> AttachAtlasList = new List<GameObject>();
				AttachAtlasList.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(AttachAtlasList, true);

				if (_totalInfoNum > 1)
				{
					_infomationUI.transform.localScale = DOUBLE_INFO_SCALE;
				}

				_infomationUI.SetActive(false);
			}));

			return vfxPlayer;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			_player = player;

			// When a card enters play, its existing icons are laid out again with board positions
			// (-1); a card with no icon parent is skipped by InitIconTrans.
			_player.OnAddPlayCardEvent += (card, isGetoff, skill) =>
			{
				InitIconTrans(card.BattleCardView.GetChild(ROYAL_ICON_PARENT), -1);
			};

		}

		public override void Recovery()
		{
			base.Recovery();
		}

		private void InitIconTrans(GameObject iconParent, int handIndex)
		{
			if (iconParent == null)
			{
				return;
			}

			// A handIndex of -1 means the card is on the board.
			bool isHand = handIndex != -1;

			iconParent.transform.localPosition = isHand ? ICON_POS_INHAND : ICON_POS_INPLAY;
			iconParent.transform.localRotation = Quaternion.identity;

			List<Transform> iconTransformList = new List<Transform>();
			// Only active children are laid out; icons for tribes the card lacks were deactivated
			// in RoyalIconSpriteChange.
			for (int i = 0; i < iconParent.transform.childCount; i++)
			{
				Transform iconTrans = iconParent.transform.GetChild(i);
				if (iconTrans.gameObject.activeSelf)
				{
					iconTransformList.Add(iconTrans);
				}
			}

			for (int i = 0; i < iconTransformList.Count; i++)
			{
				Transform iconTrans = iconTransformList[i];
				// The layout depends on how many icons are active: case 0 is one icon, case 1 is
				// two and case 2 is three.
				switch (iconTransformList.Count - 1)
				{
					case 0:
						iconTrans.localScale = isHand ? ICON_SCALE_IN_HAND : ICON_SCALE;
						iconTrans.localPosition = Vector3.zero;
						break;
					case 1:
						iconTrans.localScale = isHand ? ICON_SCALE_IN_HAND : ICON_SCALE;
						// Two icons on the board sit at x = -17 and x = +17, half of the 34 margin
						// on each side of the center.
						iconTrans.localPosition = (i - 0.5f) * (isHand ? ICON_MARGIN_IN_HAND : ICON_MARGIN);
						break;
					case 2:
						iconTrans.localScale = isHand ? ICON_SCALE_SMALL_IN_HAND : ICON_SCALE_SMALL;
						// Three icons on the board sit at x = -24, 0 and +24, each raised by 3.
						iconTrans.localPosition = (i - 1) * (isHand ? ICON_MARGIN_SMALL_IN_HAND : ICON_MARGIN_SMALL) + ICON_OFFSET_SMALL;
						break;
				}

				if (isHand)
				{
					// Hand icons get an extra shift of (-4, 6) on top of the layout above.
					iconTrans.localPosition += ICON_OFFSET_IN_HAND;
				}

				// In hand, each icon's panel depth is the card's hand index, so icons follow the
				// hand's order; board icons use depth 0.
				iconTrans.GetComponent<UIPanel>().depth = isHand ? handIndex : 0;
			}
		}

		private void ShowIcon()
		{
			if (CanShowOtherInfo == false)
			{
				return;
			}

			IEnumerable<BattleCardBase> handRoyalCardList = SelectRoyalCard(_player.HandCardList);
			List<BattleCardBase> inPlayRoyalCardList = SelectRoyalCard(_player.InPlayCards).ToList();

			if (_player.IsPlayer)
			{
				// Hand cards are added only for the local player, so the opponent's hand never
				// shows icons.
				inPlayRoyalCardList.AddRange(handRoyalCardList.ToList());
			}

			inPlayRoyalCardList = SelectOtherInfoTarget(inPlayRoyalCardList);

			GameObject iconParent = null;

			List<GameObject> AttachAtlasList = new List<GameObject>();
			for (var i = 0; i < inPlayRoyalCardList.Count; i++)
			{
				iconParent = inPlayRoyalCardList[i].BattleCardView.GetChild(ROYAL_ICON_PARENT);
				// A card's icon parent is created on its first press and reused after that; new
				// parents are also collected for the atlas.
				if (iconParent == null)
				{
					iconParent = new GameObject();
					AttachAtlasList.Add(iconParent);
					inPlayRoyalCardList[i].BattleCardView.AttachChild(ROYAL_ICON_PARENT, iconParent);
				}

				// Returns only the tribe icons that are active, so their atlas can be attached
				// below.
				List<GameObject> AttachIconList = RoyalIconSpriteChange(inPlayRoyalCardList[i].Tribe, iconParent);

				int handIndex = -1;
				if (inPlayRoyalCardList[i].IsInHand)
				{
					// The card's position in HandCardList becomes the handIndex that decides the
					// hand layout and depth.
					handIndex = _player.HandCardList.IndexOf(inPlayRoyalCardList[i]);
				}

				InitIconTrans(iconParent, handIndex);

				AttachAtlasList.AddRange(AttachIconList);
			}

			// A single AttachAtlas call covers all new parents and icons.
			UIManager.GetInstance().AttachAtlas(AttachAtlasList, true);
		}

		private void HideIcon()
		{
			IEnumerable<BattleCardBase> handRoyalCardList = SelectRoyalCard(_player.HandCardList);
			List<BattleCardBase> inPlayRoyalCardList = SelectRoyalCard(_player.InPlayCards).ToList();
			// Unlike ShowIcon, hand cards are included for both players, which also covers icons
			// shown before the press ended.
			inPlayRoyalCardList.AddRange(handRoyalCardList.ToList());

			for (var i = 0; i < inPlayRoyalCardList.Count; i++)
			{
				if (inPlayRoyalCardList[i].BattleCardView != null)
				{
					GameObject iconParent = inPlayRoyalCardList[i].BattleCardView.GetChild(ROYAL_ICON_PARENT);
					if (iconParent != null)
					{
						iconParent.SetActive(false);
					}
				}
			}
		}

		private void HideAllIcon()
		{
			List<BattleCardBase> royalList = SelectRoyalCard(_player.HandCardList).ToList();
			royalList.AddRange(SelectRoyalCard(_player.InPlayCards).ToList());
			// The deck is included too, so icons on cards that moved there are hidden as well.
			royalList.AddRange(SelectRoyalCard(_player.DeckCardList).ToList());

			for (var i = 0; i < royalList.Count; i++)
			{
				if (royalList[i].BattleCardView != null)
				{
					GameObject iconParent = royalList[i].BattleCardView.GetChild(ROYAL_ICON_PARENT);
					if (iconParent != null)
					{
						iconParent.SetActive(false);
					}
				}
			}
		}

		private List<GameObject> RoyalIconSpriteChange(List<CardBasePrm.TribeType> tribes, GameObject parentObject)
		{
			parentObject.SetActive(true);

			// Every icon is hidden first, so only the card's current tribes end up active.
			foreach (Transform tran in parentObject.transform)
			{
				tran.gameObject.SetActive(false);
			}

			List<GameObject> ReturnAttachAtlasList = new List<GameObject>();
			for (var i = 0; i < tribes.Count; i++)
			{
				GameObject AttachIcon = ActivateTribeIcon(tribes[i], parentObject);
				if (AttachIcon != null)
				{
					ReturnAttachAtlasList.Add(AttachIcon);
				}
			}

			return ReturnAttachAtlasList;
		}

		private GameObject ActivateTribeIcon(CardBasePrm.TribeType tribe, GameObject parentObject)
		{
			// Icons are found by tribe name, so each tribe's icon is made once per card and reused
			// afterwards.
			Transform tribeIconTrans = parentObject.transform.Find(tribe.ToString());
			if (tribeIconTrans == null)
			{
				string iconName = "";
				switch (tribe)
				{
					case CardBasePrm.TribeType.LORD:		iconName = "battle_icon_commander";	break;
					case CardBasePrm.TribeType.LEGION:		iconName = "battle_icon_officer";	break;
					case CardBasePrm.TribeType.LEVIN:		iconName = "battle_icon_levin";		break;
					// Any other tribe has no icon; null is returned and the caller skips it.
					default: return null;
				}

				// Relies on the RoyalIcon prefab loaded in LoadResources.
				tribeIconTrans = MonoBehaviour.Instantiate(GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/RoyalIcon")).transform;
				tribeIconTrans.GetComponentInChildren<UISprite>(true).spriteName = iconName;
				// The name matches the Find above, so later calls reuse this icon.
				tribeIconTrans.name = tribe.ToString();
				tribeIconTrans.SetParent(parentObject.transform);
			}
			tribeIconTrans.gameObject.SetActive(true);

			return tribeIconTrans.gameObject;
		}

		private IEnumerable<BattleCardBase> SelectRoyalCard(IEnumerable<BattleCardBase> cardList)
		{
			// The query runs again each time it is enumerated, for example by each Count() or
			// ToList() call.
			return cardList.Where(s => s.IsTribe(CardBasePrm.TribeType.LORD) || s.IsTribe(CardBasePrm.TribeType.LEGION) || s.IsTribe(CardBasePrm.TribeType.LEVIN));
		}
	}
}
