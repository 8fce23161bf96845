/*
 * Fills one reused row of the mission list: a mission window cloned from a template, a friend
 * action button, a friend name label and a cleared label. BeginnerMission calls Init once per
 * plate to hand over the shared resource handler and its two friend callbacks. It then calls
 * SetData each time the scroll list assigns the plate a mission. SetData chooses the friend
 * controls from the mission's friend data and the current tab, so one plate can show rows from
 * either tab.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// [メインボード]初心者ミッション一覧：1枠
	/// </summary>
	public class BeginnerMissionItemPlate : UIBase
	{
		/// <summary>
		/// Template for the mission window. Init hides it, and SetData clones it once.
		/// </summary>
		[SerializeField]
		private AchievementWindowBase _missionObjOriginal;

		/// <summary>
		/// This plate's own clone of the template, made on the first SetData and reused for every
		/// later mission.
		/// </summary>
		private AchievementWindowBase _missionObj;

		/// <summary>
		/// フレンドボタン
		/// </summary>
		[SerializeField]
		private UIButton _btnFriendAction;

		/// <summary>
		/// フレンドボタンテキスト
		/// </summary>
		[SerializeField]
		private UILabel _labelFriendAction;

		/// <summary>
		/// フレンド名
		/// </summary>
		[SerializeField]
		private UILabel _labelFriendName;

		/// <summary>
		/// クリア中
		/// </summary>
		[SerializeField]
		private UILabel _labelClear;

		/// <summary>
		/// リソースを扱うクラス
		/// </summary>
		private ResourceHandler _resourceHandler = null;

		/// <summary>
		/// フレンド申請を押したときの処理登録
		/// </summary>
		private System.Action _onClickFriendApply = null;

		/// <summary>
		/// フレンド申請キャンセルを押したときの処理登録
		/// </summary>
		private System.Action<BeginnerMissionData.FriendData> _onClickFriendCancel = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(ResourceHandler resourceHandler, System.Action onClickFriendApply, System.Action<BeginnerMissionData.FriendData> onClickFriendCancel)
		{
			_resourceHandler = resourceHandler;
			_onClickFriendApply = onClickFriendApply;
			_onClickFriendCancel = onClickFriendCancel;
			// The mission window's template stays hidden; SetData shows its copy.
			_missionObjOriginal.gameObject.SetActive(false);
		}

		/// <summary>
		/// データを設定
		/// </summary>
		/// <param name="missionType">ミッションタイプ</param>
		/// <param name="mission">ミッションデータ</param>
		public void SetData(BeginnerMission.MissionType missionType, BeginnerMissionData.MissionData mission)
		{
			// The window is created lazily, so a plate reused many times still owns only one
			// mission window.
			if (_missionObj == null)
			{
				GameObject missionObj = NGUITools.AddChild(gameObject, _missionObjOriginal.gameObject);
				missionObj.SetActive(true);

				_missionObj = missionObj.GetComponent<AchievementWindowBase>();
			}

			// ミッションウィンドウの設定
			_missionObj.SetMission(mission.UserMission, _resourceHandler, false, false);
			// The list screen shows its own period label, so each row's period label is hidden.
			_missionObj._labelMissionPeriod.gameObject.SetActive(false);

			// フレンドがいないとき使われる進捗ゲージUIの有効化
			_missionObj.SetActiveGaugeUI(mission.FriendData == null);

			// フレンドの設定
			SetFriendDataUI(missionType, mission.FriendData);

			// クリア中の設定
			_labelClear.gameObject.SetActive(mission.IsClear);
		}

		/// <summary>
		/// フレンドデータの設定
		/// </summary>
		/// <param name="missionType">タブの種類</param>
		/// <param name="friendData">フレンドデータ</param>
		private void SetFriendDataUI(BeginnerMission.MissionType missionType, BeginnerMissionData.FriendData friendData)
		{
			// With no friend data, both friend controls are hidden whatever the tab; SetData shows
			// the progress gauge in that case.
			if (friendData == null)
			{
				_btnFriendAction.gameObject.SetActive(false);
				_labelFriendName.gameObject.SetActive(false);
				return;
			}

			switch (missionType)
			{
				case BeginnerMission.MissionType.BeginnerMission:
					SetFriendUIBeginnerMission(friendData);
					break;
				case BeginnerMission.MissionType.FriendMission:
					SetFriendUIFriendMission(friendData);
					break;
				default:
					_btnFriendAction.gameObject.SetActive(false);
					_labelFriendName.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// 初心者ミッション用のUI設定
		/// </summary>
		/// <param name="friendData">フレンドデータ</param>
		private void SetFriendUIBeginnerMission(BeginnerMissionData.FriendData friendData)
		{
			// Handlers are cleared on every call because a reused plate would otherwise keep the
			// previous row's click action.
			_btnFriendAction.onClick.Clear();

			switch (friendData.FriendState)
			{
				case BeginnerMissionData.FriendData.State.NotFriend:
				{
					_btnFriendAction.gameObject.SetActive(true);

					_btnFriendAction.onClick.Add
					(
						new EventDelegate(() =>
						{
							_onClickFriendApply();
						})
					);

					_labelFriendAction.text = Data.SystemText.Get("OtherFriend_0032");
					_labelFriendName.gameObject.SetActive(false);
					break;
				}
				// A pending request shows the cancel button, which passes this row's friend data
				// to the cancel callback, together with the name label.
				case BeginnerMissionData.FriendData.State.ApplyeFriend:
				{
					_btnFriendAction.gameObject.SetActive(true);

					_btnFriendAction.onClick.Add
					(
						new EventDelegate(() =>
						{
							_onClickFriendCancel(friendData);
						})
					);

					_labelFriendAction.text = Data.SystemText.Get("OtherFriend_0038");
					_labelFriendName.gameObject.SetActive(true);
					_labelFriendName.text = Data.SystemText.Get("OtherFriend_0065", new string[] {friendData.UserFriendData.name});
					break;
				}
				case BeginnerMissionData.FriendData.State.Friend:
				{
					_btnFriendAction.gameObject.SetActive(false);
					_labelFriendName.gameObject.SetActive(true);
					_labelFriendName.text = Data.SystemText.Get("OtherFriend_0066", new string[] {friendData.UserFriendData.name});
					break;
				}
				default:
				{
					_btnFriendAction.gameObject.SetActive(false);
					_labelFriendName.gameObject.SetActive(false);
					break;
				}
			}
		}

		/// <summary>
		/// フレンドミッション用のUI設定
		/// </summary>
		/// <param name="friendData">フレンドデータ</param>
		private void SetFriendUIFriendMission(BeginnerMissionData.FriendData friendData)
		{
			// On the friend tab the action button is always hidden. Only a friend whose state is
			// Friend gets the name label.
			_btnFriendAction.gameObject.SetActive(false);

			switch (friendData.FriendState)
			{
				// フレンドだったら
				case BeginnerMissionData.FriendData.State.Friend:
				{
					_labelFriendName.gameObject.SetActive(true);
					_labelFriendName.text = Data.SystemText.Get("OtherFriend_0066", new string[] {friendData.UserFriendData.name});
					break;
				}
				default:
				{
					_labelFriendName.gameObject.SetActive(false);
					break;
				}
			}
		}
	}
}
