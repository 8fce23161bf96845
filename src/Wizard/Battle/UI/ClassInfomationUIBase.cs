/*
 * Manages a per-class information widget and a hand-count badge next to a battle player.
 * LoadResources builds the badge, and subclasses extend it to build _infomationUI and its button;
 * most members null-check these objects because they exist only after that load. SetUpEvent
 * subscribes to the player's card-movement events so the badge text and colour follow the hand
 * size. Placement depends on whether the status panel is always shown, player or enemy side, how
 * many infos share the side, and this info's order number. Subclasses wire button press and
 * release to ShowAlert and HideAlert, which build an alert through AlertReset.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public partial class ClassInfomationUIBase : IClassInfomationUI
	{
		public ClassInfomationUIBase(BattlePlayerBase battlePlayerBase, IBattlePlayerView battlePlayerView, int orderNum, int totalInfoNum)
		{
			this._selfBattlePlayer = battlePlayerBase;
            this._selfBattlePlayerView = battlePlayerView;
            this._orderNum = orderNum;
            this._totalInfoNum = totalInfoNum;
        }

		/// <summary>
		/// True only when the view accepts touches, the info button is enabled, no selection is in
		/// progress and no card is focused. It reads _informationButton without a null check, so it
		/// needs the button a subclass creates in LoadResources.
		/// </summary>
		protected bool CanShowOtherInfo
		{
			get
			{
				return this._selfBattlePlayerView.IsTouchable() && this._informationButton.isEnabled && !this._isSelectNow && !this._inCardFocus;
			}
		}

		public virtual GameObject GetInfomationUI()
		{
			return this._infomationUI;
		}

		/// <summary>
		/// Refreshes the count first so the badge never shows a stale number. When the status panel
		/// is always shown the badge stays hidden and only _infomationUI is switched on.
		/// </summary>
		public virtual void ShowInfomation(bool playEffect = true)
		{
			this.UpdateHandCardCount(this._selfBattlePlayer);
			if (!BattlePlayerViewBase.AlwaysShowStatusPanel && this._handCount != null)
			{
				this._handCount.SetActive(true);
			}
			if (this._infomationUI != null)
			{
				this._infomationUI.SetActive(true);
			}
		}

		/// <summary>
		/// Only the badge is hidden here; subclasses hide _infomationUI themselves.
		/// </summary>
		public virtual void HideInfomation()
		{
			if (this._handCount != null)
			{
				this._handCount.SetActive(false);
			}
		}

		public virtual void HideOtherInfomation()
		{
			this.HideAlert();
		}

		public virtual void HideAllInfomation()
		{
		}

		public virtual void UpdateInfomation()
		{
		}

		/// <summary>
		/// The position is applied even without a badge, but the early return below then also skips
		/// activating _infomationUI.
		/// </summary>
		public void UpdateStatusPanelOnBattle(bool isPlayer)
		{
			this.SetClassInformationUiPosition(isPlayer);
			if (this._handCount == null)
			{
				return;
			}
			if (BattlePlayerViewBase.AlwaysShowStatusPanel)
			{
				this._handCount.SetActive(false);
			}
			else
			{
				this.UpdateHandCardCount(this._selfBattlePlayer);
				this._handCount.SetActive(true);
			}
			if (this._infomationUI != null)
			{
				this._infomationUI.SetActive(true);
			}
		}

		public void SetClassInformationUiPosition(bool isPlayer)
		{
			if (this._infomationUI == null)
			{
				return;
			}
			this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
		}

		protected Vector3 GetClassInfomationPosition(bool isPlayer)
		{
			// Example: status panel not always shown, player side, two infos, order 1 gives
			// PLAYER_CROSS_CLASS_INFORMATION_POSITION_1 (100, 90, 0). Any order other than 1 falls
			// to the _2 variant.
			if (BattlePlayerViewBase.AlwaysShowStatusPanel)
			{
				if (isPlayer)
				{
					if (this._totalInfoNum > 1)
					{
						if (this._orderNum == 1)
						{
							return this.EVENT_PLAYER_CROSS_CLASS_INFORMATION_POSITION_1;
						}
						return this.EVENT_PLAYER_CROSS_CLASS_INFORMATION_POSITION_2;
					}
					else
					{
						if (this._orderNum == 1)
						{
							return this.EVENT_PLAYER_CLASS_INFORMATION_POSITION_1;
						}
						return this.EVENT_PLAYER_CLASS_INFORMATION_POSITION_2;
					}
				}
				else if (this._totalInfoNum > 1)
				{
					if (this._orderNum == 1)
					{
						return this.EVENT_ENEMY_CROSS_CLASS_INFORMATION_POSITION_1;
					}
					return this.EVENT_ENEMY_CROSS_CLASS_INFORMATION_POSITION_2;
				}
                else
				{
					// The single enemy layout has one position, so the order number is not
					// consulted.
					return this.EVENT_ENEMY_CLASS_INFORMATION_POSITION;
				}
			}
			else if (isPlayer)
			{
				if (this._totalInfoNum > 1)
				{
					if (this._orderNum == 1)
					{
						return this.PLAYER_CROSS_CLASS_INFORMATION_POSITION_1;
					}
					return this.PLAYER_CROSS_CLASS_INFORMATION_POSITION_2;
				}
                else
				{
					if (this._orderNum == 1)
					{
						return this.PLAYER_CLASS_INFOMATION_POSITION_1;
					}
					return this.PLAYER_CLASS_INFOMATION_POSITION_2;
				}
			}
			else if (this._totalInfoNum > 1)
			{
				if (this._orderNum == 1)
				{
					return this.ENEMY_CROSS_CLASS_INFORMATION_POSITION_1;
				}
				return this.ENEMY_CROSS_CLASS_INFORMATION_POSITION_2;
			}
            else
			{
				return this.ENEMY_CLASS_INFORMATION_POSITION;
			}
		}

		protected virtual void ShowAlert()
		{
		}

		protected virtual void HideAlert()
		{
		}

		protected void AlertReset(string text)
		{
			// The alert is built once as a child of the info UI and then reused. Each call
			// re-applies a mirrored layout: left pivot at x -231 for the player, right pivot at x
			// 231 for the enemy. The text is looked up by its SystemText key.
			if (this._alertObject == null)
			{
				this._alertObject = NGUITools.AddChild(this.GetInfomationUI(), GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomationAlert"));
                this._alertObject.layer = LayerMask.NameToLayer("Loading");
				this._alertlabel = this._alertObject.transform.Find("Label").GetComponent<UILabel>();
				this._alertSprite = this._alertObject.transform.Find("Sprite").GetComponent<UISprite>();
			}
			this._alertObject.SetActive(true);
			this._alertObject.transform.localPosition = (this._selfBattlePlayer.IsPlayer ? this.PLAYER_ALERT_POSITION : this.ENEMY_ALERT_POSITION);
			this._alertSprite.width = (int)this.ALERT_SIZE.x;
			this._alertSprite.height = (int)this.ALERT_SIZE.y;
			this._alertlabel.pivot = (this._selfBattlePlayer.IsPlayer ? UIWidget.Pivot.Left : UIWidget.Pivot.Right);
			this._alertlabel.transform.localPosition = (this._selfBattlePlayer.IsPlayer ? this.PLAYER_ALERT_LABEL_POSITION : this.ENEMY_ALERT_LABEL_POSITION);
			this._alertlabel.width = (int)this.ALERT_LABEL_SIZE.x;
			this._alertlabel.height = (int)this.ALERT_LABEL_SIZE.y;
			this._alertlabel.text = Data.SystemText.Get(text);
			// Shrinking keeps long localised text inside the 462 by 28 label box.
			this._alertlabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}

		public virtual VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			// Only order numbers below 2 build the badge. A second info on the same side keeps
			// _handCount null, and every badge update on it is skipped.
			if (this._orderNum >= 2)
			{
				return NullVfx.GetInstance();
			}
			return InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/HandCount");
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomationAlert");
				// Cleared so the next AlertReset builds a fresh alert under the info UI created
				// during this load instead of reusing an older one.
				this._alertObject = null;
				this._handCount = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/HandCount"));
				this._handCount.transform.localPosition = (isPlayer ? this.PLAYER_HANDCOUNT_POSITION : this.ENEMY_HANDCOUNT_POSITION);
				this._handCountLabel = this._handCount.transform.Find("Label").gameObject.GetComponent<UILabel>();
				this._handCountIcon = this._handCount.transform.Find("Icon").gameObject.GetComponent<UISprite>();
				// Starts at FIRST_HAND_COUNT and stays hidden until ShowInfomation or
				// UpdateStatusPanelOnBattle turns it on.
				this._handCountLabel.text = this.FIRST_HAND_COUNT.ToString();
				List<GameObject> gameObjects = new List<GameObject>();
				gameObjects.Add(this._handCount);
				UIManager.GetInstance().AttachAtlas(gameObjects, true);
				this._handCount.SetActive(false);
			});
		}

		public virtual void SetUpEvent(BattlePlayerBase player)
		{
			// Each handler re-reads HandCardList, so the badge follows plays, hand additions,
			// banishes, unites and cemetery moves.
			player.OnAddPlayCardAfterEvent += delegate()
			{
				this.UpdateHandCardCount(player);
			};
			player.OnAddHandCardAfterEvent += delegate()
			{
				this.UpdateHandCardCount(player);
			};
			player.OnAddBanishAfterEvent += delegate(BattleCardBase _)
			{
				this.UpdateHandCardCount(player);
			};
			player.OnAddUniteAfterEvent += delegate(BattleCardBase _)
			{
				this.UpdateHandCardCount(player);
			};
			player.OnAddCemeteryAfterEvent += delegate()
			{
				this.UpdateHandCardCount(player);
				// Handlers of this event return a VfxBase, so an empty effect is handed back.
				return NullVfx.GetInstance();
			};
		}

		public virtual void Recovery()
		{
			if (this._handCount != null)
			{
				// Switching off and on again re-runs the objects' disable and enable handling. The
				// badge ends active only when the status panel is not always shown.
				this._handCount.SetActive(false);
				if (!BattlePlayerViewBase.AlwaysShowStatusPanel)
				{
					this._handCount.SetActive(true);
				}
			}
			if (this._infomationUI != null)
			{
				this._infomationUI.SetActive(false);
				this._infomationUI.SetActive(true);
			}
		}

		public static Color GetHandCardCountColor(int handCardCount)
		{
			// Examples: 6 or 10 cards give HAND_COUNT_S (white), 7 or 8 give HAND_COUNT_M, and
			// exactly 9 gives HAND_COUNT_L.
			if (handCardCount >= 7 && handCardCount < 9)
			{
				return ClassInfomationUIBase.HAND_COUNT_M;
			}
			if (handCardCount == 9)
			{
				return ClassInfomationUIBase.HAND_COUNT_L;
			}
			return ClassInfomationUIBase.HAND_COUNT_S;
		}

		private void UpdateHandCardCount(BattlePlayerBase battlePlayer)
		{
			if (this._handCount != null)
			{
				this._handCountLabel.text = battlePlayer.HandCardList.Count.ToString();
				Color handCardCountColor = ClassInfomationUIBase.GetHandCardCountColor(battlePlayer.HandCardList.Count);
				this._handCountLabel.color = handCardCountColor;
				this._handCountIcon.color = handCardCountColor;
			}
		}

		public void SetIsSelect(bool flg)
		{
			this._isSelectNow = flg;
		}

		public void SetInCardFocus(bool flg)
		{
			this._inCardFocus = flg;
		}

		public virtual void SetTouchable(bool enable)
		{
			if (this._informationButton != null)
			{
				this._informationButton.isEnabled = enable;
			}
		}

		protected List<BattleCardBase> SelectOtherInfoTarget(List<BattleCardBase> cards)
		{
			List<BattleCardBase> targets = new List<BattleCardBase>();
			for (int i = 0; i < cards.Count; i++)
			{
				// Keeps only cards whose normal template object is not on layer 31, in a new list;
				// the input list is left unchanged.
				if (cards[i].BattleCardView.CardTemplate.CardNormalTemp.gameObject.layer != 31)
				{
					targets.Add(cards[i]);
				}
			}
			return targets;
		}

        /// <summary>
        /// The base ignores classInfo and just shows the info; subclasses read what they need from
        /// it.
        /// </summary>
        public virtual void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
        {
            ShowInfomation(true);
        }

		protected readonly BattlePlayerBase _selfBattlePlayer;

		protected IBattlePlayerView _selfBattlePlayerView;
		private const int HAND_CARD_WARNING_COLOR_BORDER = 7;

		/// <summary>
		/// Set through SetIsSelect and SetInCardFocus; either one being true makes CanShowOtherInfo
		/// false.
		/// </summary>
		protected bool _isSelectNow;
		protected bool _inCardFocus;

		protected GameObject _infomationUI;
		protected GameObject _alertObject;
		protected UILabel _alertlabel;
		protected UISprite _alertSprite;

		protected GameObject _handCount;
		protected UILabel _handCountLabel;
		protected UISprite _handCountIcon;

		protected WizardUIButton _informationButton;

		/// <summary>
		/// Order 1 selects the _1 position variants; 2 or more also suppresses the hand-count
		/// badge.
		/// </summary>
		protected int _orderNum;
		/// <summary>
		/// More than 1 selects the cross layouts and, in subclasses, DOUBLE_INFO_SCALE.
		/// </summary>
		protected int _totalInfoNum;

		protected static readonly Color HAND_COUNT_S = new Color(1f, 1f, 1f, 1f);
		protected static readonly Color HAND_COUNT_M = new Color(0.99609375f, 0.80078125f, 0.26953125f, 1f);
		protected static readonly Color HAND_COUNT_L = new Color(0.83203125f, 0.078125f, 0.078125f, 1f);

		protected static readonly Vector3 DOUBLE_INFO_SCALE = new Vector3(0.8f, 0.8f, 0.8f);

		protected readonly Vector3 PLAYER_HANDCOUNT_POSITION = new Vector3(100f, 40f, 0f);

		protected readonly Vector3 PLAYER_CLASS_INFOMATION_POSITION_1 = new Vector3(100f, 100f, 0f);

		protected readonly Vector3 PLAYER_CLASS_INFOMATION_POSITION_2 = new Vector3(100f, 170f, 0f);

		protected readonly Vector3 PLAYER_CROSS_CLASS_INFORMATION_POSITION_1 = new Vector3(100f, 90f, 0f);

		protected readonly Vector3 PLAYER_CROSS_CLASS_INFORMATION_POSITION_2 = new Vector3(100f, 150f, 0f);

		private readonly Vector3 EVENT_PLAYER_CLASS_INFORMATION_POSITION_1 = new Vector3(100f, 160f, 0f);

		private readonly Vector3 EVENT_PLAYER_CLASS_INFORMATION_POSITION_2 = new Vector3(100f, 230f, 0f);

		private readonly Vector3 EVENT_PLAYER_CROSS_CLASS_INFORMATION_POSITION_1 = new Vector3(90f, 150f, 0f);

		private readonly Vector3 EVENT_PLAYER_CROSS_CLASS_INFORMATION_POSITION_2 = new Vector3(90f, 210f, 0f);

		private readonly Vector3 EVENT_ENEMY_CLASS_INFORMATION_POSITION = new Vector3(-100f, -134f, 0f);

		private readonly Vector3 EVENT_ENEMY_CROSS_CLASS_INFORMATION_POSITION_1 = new Vector3(-98f, -186f, 0f);

		private readonly Vector3 EVENT_ENEMY_CROSS_CLASS_INFORMATION_POSITION_2 = new Vector3(-98f, -126f, 0f);

		protected readonly Vector3 ENEMY_HANDCOUNT_POSITION = new Vector3(-100f, -40f, 0f);

		protected readonly Vector3 ENEMY_CLASS_INFORMATION_POSITION = new Vector3(-100f, -100f, 0f);

		protected readonly Vector3 ENEMY_CROSS_CLASS_INFORMATION_POSITION_1 = new Vector3(-100f, -152f, 0f);

		protected readonly Vector3 ENEMY_CROSS_CLASS_INFORMATION_POSITION_2 = new Vector3(-100f, -92f, 0f);

		protected readonly int FIRST_HAND_COUNT = 3;

		protected readonly Vector3 PLAYER_ALERT_POSITION = new Vector3(168.5f, 70f, 0f);

		protected readonly Vector3 ENEMY_ALERT_POSITION = new Vector3(-155f, -70f, 0f);

		protected readonly Vector3 PLAYER_ALERT_LABEL_POSITION = new Vector3(-231f, 0f, 0f);

		protected readonly Vector3 ENEMY_ALERT_LABEL_POSITION = new Vector3(231f, 0f, 0f);

		protected readonly Vector2 ALERT_SIZE = new Vector2(505f, 60f);

		protected readonly Vector2 ALERT_LABEL_SIZE = new Vector2(462f, 28f);
	}
}
