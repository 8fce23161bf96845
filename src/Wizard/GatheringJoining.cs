/*
 * Hosts the screen of a gathering the player has joined and swaps its content panels by category.
 * InitializeUI must run first, because it creates the category selector (whose OnSelect feeds
 * OnSelectCategory), the info panel and the member list. OnReceiveSelfInfo stores the gathering
 * info that the ranking, tournament and state-change checks read. Each category switch destroys
 * whichever panels exist and instantiates the chosen one, so ReOpenCurrentCategory works as a full
 * reload.
 */
using UnityEngine;

namespace Wizard
{
	public class GatheringJoining : MonoBehaviour
	{
		[SerializeField]
		private GameObject _categorySelectPrefab;

		[SerializeField]
		private GameObject _chatPrefab;

		[SerializeField]
		private GameObject _infoPrefab;

		[SerializeField]
		private GameObject _memberListPrefab;

		[SerializeField]
		private GameObject _rankingPrefab;

		[SerializeField]
		private GameObject _invitePrefab;

		[SerializeField]
		private GameObject _tournamentPrefab;

		private GatheringChat _chat;

		private GatheringJoiningCategorySelect _categorySelect;

		private GatheringMemberList _memberList;

		private GatheringInvite _invite;

		private GatheringRanking _ranking;
		private GatheringTournament _tournament;

		private GatheringJoiningInfo _info;

		private GatheringJoiningCategorySelect.Category _currentCategory;

		/// <summary>
		/// Set only by OnReceiveSelfInfo; CheckChangeStatus and the ranking and tournament panels
		/// need it.
		/// </summary>
		private GatheringInfo _gatheringInfo;
		public void InitializeUI()
		{
			this._categorySelect = NGUITools.AddChild(base.gameObject, this._categorySelectPrefab).GetComponent<GatheringJoiningCategorySelect>();
			this._categorySelect.OnSelect = new System.Action<GatheringJoiningCategorySelect.Category>(OnSelectCategory);
			this._info = NGUITools.AddChild(base.gameObject, this._infoPrefab).GetComponent<GatheringJoiningInfo>();
			this._memberList = NGUITools.AddChild(base.gameObject, this._memberListPrefab).GetComponent<GatheringMemberList>();
		}
		public void Initialize()
		{
			OnSelectCategory(GatheringJoiningCategorySelect.Category.CHAT);
		}
		public void OnReceiveSelfInfo(GatheringInfo info)
		{
			this._gatheringInfo = info;
			this._categorySelect.OnReceiveSelfInfo(info);
		}

		public bool CheckChangeStatus(GatheringInfo currentInfo)
		{
			// An unchanged state returns false without a dialog, and the caller goes on with its
			// work.
			if (_gatheringInfo.State == currentInfo.State) return false;

			var systemText = Data.SystemText;

			DialogBase dialog = null;

			// Switching to ACTIVE_BATTLE gets one message; any other new state gets the other
			// message.
			if (currentInfo.State == GatheringInfo.eState.ACTIVE_BATTLE)
			{
				dialog = UIManager.GetInstance().CreateConfirmationDialog(systemText.Get("Gathering_Chat_0009"));
			}
			else
			{
				dialog = UIManager.GetInstance().CreateConfirmationDialog(systemText.Get("Gathering_Chat_0010"));
			}

			// Closing the notice leaves for the MyPage gathering menu, then opens its action menu
			// once the view change finishes.
			dialog.OnClose = delegate ()
			{
                UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                param.MyPageMenuIndex = (int)MyPageDefine.Menu.GATHERING;
                param.OnFinishChangeView = () =>
                {
                    MyPageMenu.Instance.GoToGatheringActionMenu();
                };
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
            };
			// Depth 4000 puts the notice far above the 19–31 depths used by the invite dialogs.
			dialog.SetPanelDepth(4000, false);

			return true;
		}

		private void OnSelectCategory(GatheringJoiningCategorySelect.Category category)
		{
			this._currentCategory = category;
			// The chat panel is told to close before it is destroyed. The other panels are
			// destroyed directly. Unity's overloaded null comparison treats already destroyed
			// panels as null on later switches.
			if (_chat != null)
			{
				_chat.ReadyCloseCategory();
				_chat.CloseCategory();
				UnityEngine.Object.Destroy(this._chat.gameObject);
			}
			if (_memberList != null)
			{
				UnityEngine.Object.Destroy(this._memberList.gameObject);
			}
			if (_invite != null)
			{
				UnityEngine.Object.Destroy(this._invite.gameObject);
			}
			if (_ranking != null)
			{
				UnityEngine.Object.Destroy(this._ranking.gameObject);
			}
			if (_tournament != null)
			{
				UnityEngine.Object.Destroy(this._tournament.gameObject);
			}
			// The info panel is reused and only toggled, never destroyed.
			this._info.gameObject.SetActive(category == GatheringJoiningCategorySelect.Category.INFO);
			switch (category)
			{
				case GatheringJoiningCategorySelect.Category.CHAT:
					this._chat = NGUITools.AddChild(base.gameObject, this._chatPrefab).GetComponent<GatheringChat>();
					this._chat.OpenCategory();
					return;
				case GatheringJoiningCategorySelect.Category.INFO:
					this._info.Show(this);
					return;
				case GatheringJoiningCategorySelect.Category.MEMBER_LIST:
					this._memberList = NGUITools.AddChild(base.gameObject, this._memberListPrefab).GetComponent<GatheringMemberList>();
					this._memberList.Show(this);
					return;
				case GatheringJoiningCategorySelect.Category.INVITE:
					this._invite = NGUITools.AddChild(base.gameObject, this._invitePrefab).GetComponent<GatheringInvite>();
					this._invite.Show(this);
					return;
				case GatheringJoiningCategorySelect.Category.RANKING:
					this._ranking = NGUITools.AddChild(base.gameObject, this._rankingPrefab).GetComponent<GatheringRanking>();
					// Ranking and tournament panels receive the stored gathering info, so
					// OnReceiveSelfInfo must have run.
					this._ranking.Show(this._gatheringInfo, this);
					return;
				case GatheringJoiningCategorySelect.Category.TOURNAMENT:
					this._tournament = NGUITools.AddChild(base.gameObject, this._tournamentPrefab).GetComponent<GatheringTournament>();
					this._tournament.Show(this._gatheringInfo, this);
					return;
			}

		}

		public void ReOpenCurrentCategory()
		{
			// Re-selecting the same category destroys and recreates its panel.
			OnSelectCategory(this._currentCategory);
		}
	}
}
