/*
 * Draws the category tab bar of a joined gathering. Each button click plays a sound, moves the
 * selection cursor under the button, highlights the matching label and forwards the category
 * through OnSelect. OnReceiveSelfInfo shows or hides the invite and ranking buttons by gathering
 * state and role, then re-anchors the bottom sprite to the last visible background. It also
 * decides whether the ranking button reports RANKING or TOURNAMENT.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class GatheringJoiningCategorySelect : MonoBehaviour
	{
		public enum Category
		{
			CHAT,
			INFO,
			MEMBER_LIST,
			INVITE,
			RANKING,
			TOURNAMENT,
		}

		[SerializeField]
		private UIButton _chatButton;

		[SerializeField]
		private UIButton _infoButton;

		[SerializeField]
		private UIButton _memberListButton;

		[SerializeField]
		private UIButton _inviteButton;

		[SerializeField]
		private UIButton _rankingButton;

		[SerializeField]
		private GameObject _selectCursor;

		[SerializeField]
		private UISprite _bottomSprite;

		[SerializeField]
		private GameObject _bgSpriteInvite;

		[SerializeField]
		private GameObject _bgSpriteMemberList;

		[SerializeField]
		private GameObject _bgSpriteRanking;
		[SerializeField]
		private UILabel[] _categoryLabel;

		[SerializeField]
		private UIGrid _grid;

		public Action<Category> OnSelect;

		/// <summary>
		/// Stays false until self info with a rule arrives, so the ranking button reports RANKING
		/// until then.
		/// </summary>
		private bool _isTournament;

		private void Start()
		{
			// Label 0 is the chat label, matching the cursor placed on the chat button.
			_categoryLabel[0].color = LabelDefine.TEXT_COLOR_NORMAL;
			SetCursor(_chatButton);

			this._chatButton.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				this.SetCursor(this._chatButton);
				this.OnSelectCategory(Category.CHAT);
			}));
			this._infoButton.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				this.SetCursor(this._infoButton);
				this.OnSelectCategory(Category.INFO);
			}));
			this._memberListButton.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				this.SetCursor(this._memberListButton);
				this.OnSelectCategory(Category.MEMBER_LIST);
			}));
			this._inviteButton.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				this.SetCursor(this._inviteButton);
				this.OnSelectCategory(Category.INVITE);
			}));
			this._rankingButton.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				this.SetCursor(this._rankingButton);
				Category category = _isTournament ? Category.TOURNAMENT : Category.RANKING;
				this.OnSelectCategory(category);
			}));
		}

		private void OnSelectCategory(Category category)
		{
			// Labels are indexed by Category value, and TOURNAMENT shares the ranking label:
			// TOURNAMENT (5) becomes RANKING (4), so label 4 is lit and the rest turn grey.
			int selectCategory = (int)(category == Category.TOURNAMENT ? Category.RANKING : category);
			for (int i = 0; i < _categoryLabel.Length; i++)
			{
				if (i == (int)selectCategory)
				{
					_categoryLabel[i].color = LabelDefine.TEXT_COLOR_NORMAL;
				}
				else
				{
					_categoryLabel[i].color = LabelDefine.TEXT_COLOR_B0B0B0;
				}
			}
			this.OnSelect.Call(category);
		}

		private void SetCursor(UIButton parent)
		{
			// Reparenting and zeroing the local position centres the cursor on the chosen button.
			this._selectCursor.transform.parent = parent.transform;
			this._selectCursor.transform.localPosition = Vector3.zero;
		}

		public void OnReceiveSelfInfo(GatheringInfo info)
		{

			// Before the battle, only an owner sees the invite button and nobody sees ranking; in
			// every other state, invite is hidden and ranking is shown.
			if (info.State == GatheringInfo.eState.BEFORE_BATTLE)
			{
				this._inviteButton.gameObject.SetActive(info.Role == GatheringRule.eRole.OWNER);
				this._rankingButton.gameObject.SetActive(false);
			}
			else
			{
				this._inviteButton.gameObject.SetActive(false);
				this._rankingButton.gameObject.SetActive(true);
			}

			// Re-lays out the grid after the buttons' active states change.
			this._grid.Reposition();

			GameObject relative = null;

			// The bottom sprite anchors to the background of the last visible tab: invite for an
			// owner before the battle, member list for others before the battle, and ranking
			// afterwards.
			if (info.Role == GatheringRule.eRole.OWNER)
			{
				relative = info.State == GatheringInfo.eState.BEFORE_BATTLE ? this._bgSpriteInvite : _bgSpriteRanking;
			}
			else
			{
				relative = info.State == GatheringInfo.eState.BEFORE_BATTLE ? this._bgSpriteMemberList : _bgSpriteRanking;
			}

			this._bottomSprite.topAnchor.target = relative.transform;
			this._bottomSprite.bottomAnchor.target = relative.transform;
			this._bottomSprite.ResetAnchors();
			this._bottomSprite.UpdateAnchors();
			// A missing rule leaves _isTournament at its previous value.
			if (info.Rule != null)
			{
				this._isTournament = info.Rule.Type == GatheringRule.eType.TOURNAMENT;
			}
		}
	}
}
