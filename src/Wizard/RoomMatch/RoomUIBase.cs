using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The room lobby screens' shared part: the player's and the opponent's seat displays (the
	/// derived screen sets them in its Initialize). RoomBase attaches the players' events; here
	/// the seats follow them (ready, enter, exit, kick, alive check, an invited friend), and the
	/// seats' resources are loaded before the screen is redrawn.
	/// </summary>
	public abstract class RoomUIBase : RoomBase
	{
		protected RoomPlayerDisplayBase _roomDisplayBasePlayer;
		protected RoomPlayerDisplayBase _roomDisplayBaseEnemy;

		//! The room id block: its frame and title (a draft moves them aside and puts them back).
		[SerializeField]
		public UIWidget _roomIdFrame;
		[SerializeField]
		public UILabel _roomIdTitleLabel;
		[SerializeField]
		private GameObject _roomIdCopyButton;

		//! Where the room id block stood as the screen was built.
		public Vector3 RoomIdFrameDefaultPosition { get; private set; }
		public int RoomIdFrameDefaultHeight { get; private set; }
		public Vector3 RoomIdTitleLabelDefaultPosition { get; private set; }
		public Vector3 RoomIdLabelDefaultPosition { get; private set; }

		public bool RoomIdCopyButtonVisible
		{
			set
			{
				if (_roomIdCopyButton != null)
				{
					_roomIdCopyButton.SetActive(value);
				}
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			RoomIdFrameDefaultPosition = _roomIdFrame.transform.localPosition;
			RoomIdFrameDefaultHeight = _roomIdFrame.height;
			RoomIdTitleLabelDefaultPosition = _roomIdTitleLabel.transform.localPosition;
			RoomIdLabelDefaultPosition = m_labelRoomID.transform.localPosition;
		}

		//! Node messages wait while a dialog is loading its resources.
		public override bool IsNeedStopNodeReceive()
		{
			return IsDialogLoading;
		}

		//! Both seats' player resources (emblem, country, rank, degree).
		protected override List<string> GetResourcePathList()
		{
			var list = new List<string>();
			if (!IsConnectControllerActive())
			{
				return list;
			}
			if (_roomDisplayBasePlayer != null)
			{
				list.AddRange(_roomDisplayBasePlayer.GetResourcePathList(ConnectController.OwnCtrl.Target));
			}
			if (_roomDisplayBaseEnemy != null)
			{
				list.AddRange(_roomDisplayBaseEnemy.GetResourcePathList(ConnectController.OppoCtrl.Target));
			}
			return list;
		}

		//! Back from a battle: the seats are redrawn with the players as they are now.
		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
		{
			UpdateUI();
			yield break;
		}

		//! The players' events are attached: the kick button follows this player's role.
		protected override void AttachPlayerEvent()
		{
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.RefreshKickButtonGameObjectActive();
			}
		}

		protected override void OnPlayerEventOwnReady()
		{
			SetReadyDisp(_roomDisplayBasePlayer, true);
		}

		protected override void OnPlayerEventOwnReadyCancel()
		{
			SetReadyDisp(_roomDisplayBasePlayer, false);
		}

		//! This player kicked the opponent: its seat empties.
		protected override void OnPlayerEventOwnKick()
		{
			SetReadyDisp(_roomDisplayBaseEnemy, false);
			SetOpponentAliveCheckDisp(false);
		}

		protected override void OnPlayerEventOpponentEnterRoom()
		{
			SetReadyDisp(_roomDisplayBaseEnemy, false);
		}

		protected override void OnPlayerEventOpponentExit()
		{
			SetReadyDisp(_roomDisplayBaseEnemy, false);
			SetOpponentAliveCheckDisp(false);
		}

		protected override void OnPlayerEventOpponentReady()
		{
			SetReadyDisp(_roomDisplayBaseEnemy, true);
		}

		protected override void OnPlayerEventOpponentReadyCancel()
		{
			SetReadyDisp(_roomDisplayBaseEnemy, false);
		}

		protected override void OnPlayerEventOpponentSelectDeckOpen()
		{
			UpdateUI();
		}

		//! The room was released: neither seat is ready any more.
		protected override void OnCloseRoom()
		{
			SetReadyDisp(_roomDisplayBasePlayer, false);
			SetReadyDisp(_roomDisplayBaseEnemy, false);
		}

		protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
		{
			if (!exist)
			{
				SetReadyDisp(_roomDisplayBaseEnemy, false);
			}
			UpdateUI();
		}

		public override void SetPlayerAliveCheckDisp(bool isEnable)
		{
			if (_roomDisplayBasePlayer != null)
			{
				_roomDisplayBasePlayer.SetAliveCheckDisp(isEnable);
			}
		}

		public override void SetOpponentAliveCheckDisp(bool isEnable)
		{
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.SetAliveCheckDisp(isEnable);
			}
		}

		//! The invited friend is shown in the empty opponent seat.
		public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
		{
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.SetInviteDisplay(friend);
			}
			yield break;
		}

		private void SetReadyDisp(RoomPlayerDisplayBase display, bool ready)
		{
			if (display != null)
			{
				display.SetReadyLabelDisp(ready);
				display.SetReadyLineDisp(ready);
			}
			UpdateUI();
		}
	}
}
