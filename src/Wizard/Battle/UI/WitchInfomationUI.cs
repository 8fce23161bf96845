/*
 * Draws the witch class info panel. While the panel is pressed, a spell-charge count appears over
 * each eligible hand card, and an alert appears when no hand card has spell charge; releasing the
 * panel hides both. LoadResources records the side and queues the panel build behind the base
 * resources. SetUpEvent stores the player whose cards the handlers read. With more than one info
 * panel, the enemy's panel is made untouchable and stays that way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class WitchInfomationUI : ClassInfomationUIBase
	{
		/// <summary>
		/// Set by SetUpEvent; the press handlers read its card lists, so events must be set up
		/// before the panel can be pressed.
		/// </summary>
		private BattlePlayerBase _player;

		/// <summary>
		/// Captured in LoadResources and read by SetTouchable to keep the enemy's button locked.
		/// </summary>
		private bool _isPlayer;

		/// <summary>
		/// Local offset for each count object on its card view.
		/// </summary>
		private readonly Vector3 SPELL_CHARGE_COUNT_POSITION = new Vector3(-15f, 38f, -0.1f);

		public WitchInfomationUI(BattlePlayerBase battlePlayerBase, Wizard.Battle.View.IBattlePlayerView battlePlayerView, int orderCount, int totalInfoNum) : base(battlePlayerBase, battlePlayerView, orderCount, totalInfoNum)
		{
		}

		public override void ShowInfomation(bool playEffect)
		{
			base.ShowInfomation(true);
		}

		public override void HideInfomation()
		{
			base.HideInfomation();
			this._infomationUI.SetActive(false);
		}

		public override void HideOtherInfomation()
		{
			base.HideOtherInfomation();
			this.HideCount();
		}

		public override void HideAllInfomation()
		{
			this.HideAllCount();
		}

		protected override void ShowAlert()
		{
			// The alert needs zero spell-charge cards in hand. A hand of three cards without spell
			// charge shows it, and a single card with spell charge suppresses it.
			IEnumerable<BattleCardBase> source = this.SelectSpellBoostCard(this._player.HandCardList);
			if (this._selfBattlePlayerView.IsTouchable() && source.Count<BattleCardBase>() <= 0)
			{
				base.AlertReset("Battle_0454");
			}
		}

		protected override void HideAlert()
		{
			if (this._alertObject != null)
			{
				this._alertObject.SetActive(false);
			}
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create(new VfxBase[0]);
			sequentialVfxPlayer.Register<VfxBase>(base.LoadResources(parent, isPlayer));
			this._isPlayer = isPlayer;
			sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_3");
				this._infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_3"));
				this._infomationUI.transform.parent = parent;
				this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
				this._infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0436");
				this._informationButton = this._infomationUI.GetComponent<WizardUIButton>();
				// Press shows counts and then the alert; release hides them in the same order.
				this._informationButton.onPress.Add(new EventDelegate(new EventDelegate.Callback(this.ShowCount)));
				this._informationButton.onPress.Add(new EventDelegate(new EventDelegate.Callback(this.ShowAlert)));
				this._informationButton.onRelease.Add(new EventDelegate(new EventDelegate.Callback(this.HideCount)));
				this._informationButton.onRelease.Add(new EventDelegate(new EventDelegate.Callback(this.HideAlert)));
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/SpellBoostCount");
				// Sizes the collider to the sprite's local size and centres it, so the whole
				// sprite takes presses.
				BoxCollider boxCollider = this._infomationUI.GetComponent<BoxCollider>();
				UISprite sprite = this._infomationUI.GetComponent<UISprite>();
				boxCollider.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 1f);
				boxCollider.center = new Vector3(0f, 0f, 0f);
				List<GameObject> gameObjects = new List<GameObject>
				{
					this._infomationUI
				};
				UIManager.GetInstance().AttachAtlas(gameObjects, true);
				if (this._totalInfoNum > 1)
				{
					this._infomationUI.transform.localScale = ClassInfomationUIBase.DOUBLE_INFO_SCALE;
					// With several panels, the enemy's button is disabled here and SetTouchable
					// keeps it disabled.
					if (!isPlayer)
					{
						this._informationButton.GetComponent<UIButton>().isEnabled = false;
					}
				}
				this._infomationUI.SetActive(false);
			}));
			return sequentialVfxPlayer;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);
			this._player = player;
		}

		public override void Recovery()
		{
			base.Recovery();
		}

		public override void SetTouchable(bool enable)
		{
			// Skipping the base call leaves the enemy's disabled button untouched when several
			// panels are shown.
			if (this._totalInfoNum > 1 && !this._isPlayer)
			{
				return;
			}
			base.SetTouchable(enable);
		}

		private void ShowCount()
		{
			// CanShowOtherInfo gates the counts; candidates are spell-charge hand cards, narrowed
			// further by SelectOtherInfoTarget.
			if (this.CanShowOtherInfo)
			{
				IEnumerable<BattleCardBase> source = this.SelectSpellBoostCard(this._player.HandCardList);
				List<BattleCardBase> targetCards = this.SelectOtherInfoTarget(source.ToList<BattleCardBase>());
				List<GameObject> newCountObjects = new List<GameObject>();
				for (int i = 0; i < targetCards.Count; i++)
				{
					// A count object is created once per card and reused on later presses; only
					// newly made ones get the atlas attached below.
					if (!targetCards[i].BattleCardView.HasChild("SpellBoostCount"))
					{
						GameObject countObject = UnityEngine.Object.Instantiate<GameObject>(GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/SpellBoostCount"));
						countObject.transform.localPosition = this.SPELL_CHARGE_COUNT_POSITION;
						newCountObjects.Add(countObject);
						targetCards[i].BattleCardView.AttachChild("SpellBoostCount", countObject, false);
					}
					this.SpellBoostCountChange(targetCards[i].SpellChargeCount, targetCards[i].BattleCardView.GetChild("SpellBoostCount"));
				}
				UIManager.GetInstance().AttachAtlas(newCountObjects, true);
			}
		}

		private void HideCount()
		{
			// Hides counts on spell-charge cards in hand and in ClassAndInPlayCardList, which also
			// catches cards that left the hand during the press. Objects are only deactivated, not
			// destroyed.
			List<BattleCardBase> cards = new List<BattleCardBase>();
			cards.AddRange(this._player.HandCardList);
			cards.AddRange(this._player.ClassAndInPlayCardList);
			List<BattleCardBase> spellBoostCards = Enumerable.ToList<BattleCardBase>(this.SelectSpellBoostCard(cards));
			for (int i = 0; i < spellBoostCards.Count; i++)
			{
				GameObject child = spellBoostCards[i].BattleCardView.GetChild("SpellBoostCount");
				if (child != null)
				{
					child.SetActive(false);
				}
			}
		}

		private void HideAllCount()
		{
			// Hides counts on every hand, in-play and deck card, whether or not it has spell
			// charge.
			List<BattleCardBase> cards = Enumerable.ToList<BattleCardBase>(this._player.HandCardList);
			cards.AddRange(Enumerable.ToList<BattleCardBase>(this._player.InPlayCards));
			cards.AddRange(Enumerable.ToList<BattleCardBase>(this._player.DeckCardList));
			for (int i = 0; i < cards.Count; i++)
			{
				GameObject child = cards[i].BattleCardView.GetChild("SpellBoostCount");
				if (child != null)
				{
					child.SetActive(false);
				}
			}
		}

		private void SpellBoostCountChange(int count, GameObject SpellBoostCount)
		{
			// Writes the count, zeroes the local rotation relative to the card view, then shows
			// the object.
			SpellBoostCount.transform.Find("Label").GetComponent<UILabel>().text = count.ToString();
			SpellBoostCount.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			SpellBoostCount.gameObject.SetActive(true);
		}

		private IEnumerable<BattleCardBase> SelectSpellBoostCard(IEnumerable<BattleCardBase> cardList)
		{
			// Deferred filter, re-evaluated against the source each time it is enumerated.
			return from s in cardList
			where s.HasSpellCharge
			select s;
		}
	}
}
