/*
 * Base for room screens that show one deck per player. It wires the convention exit button and
 * keeps the room panels transparent while setup runs, showing them again only after a successful
 * connection. It also remembers whether the owner's deck selection is open, so that selection can
 * be opened again when an opponent enters. Subclasses create their player displays in
 * CreateDisplayPrefabInstance, which Initialize calls last, usually parenting them under
 * RoomBasePanel through CreateDisplayPrefab.
 */
using System.Collections;
using UnityEngine;
using Wizard.RoomMatch;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
public abstract class RoomSingleDeckUIBase : RoomUIBase
{
	[SerializeField]
	protected UIButton _conventionExitButton;

	[SerializeField]
	public UIPanel RoomBasePanel;

	[SerializeField]
	public UIPanel TwoPickBasePanel;

	[SerializeField]
	private UILabel _roomTitleLabel;

	/// <summary>
	/// Set and cleared by the deck-select handlers attached in AttachPlayerEvent; read when an
	/// opponent enters the room.
	/// </summary>
	private bool _isDeckSelecting;

	/// <summary>
	/// Captured once in Initialize, before anything moves the room ID object, so callers can
	/// restore its position.
	/// </summary>
	public Vector3 RoomIDBaseObjectDefaultPosition { get; private set; }

	protected abstract void CreateDisplayPrefabInstance();

	protected void AddOnClick(GameObject obj, UIEventListener.VoidDelegate handler)
	{
		// Unity's overloaded == also treats destroyed objects as null, so those are skipped too.
		if (!(obj == null))
		{
			UIEventListener.Get(obj).onClick += handler;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		RoomIDBaseObjectDefaultPosition = RoomIDBaseObject.transform.localPosition;
		UIEventListener.Get(_conventionExitButton.gameObject).onClick += OnClickConventionExitButton;
		_conventionExitButton.gameObject.SetActive(value: false);
		_roomTitleLabel.text = Data.SystemText.Get("RoomBattle_0009");
		// Called last so the subclass creates its displays after the panel, button and title are
		// set up.
		CreateDisplayPrefabInstance();
	}

	protected GameObject CreateDisplayPrefab(GameObject prefab)
	{
		return NGUITools.AddChild(RoomBasePanel.gameObject, prefab);
	}

	protected override void SetupSoon()
	{
		// Alpha 0 hides the panels during setup; TwoPickBasePanel is optional and may be
		// unassigned.
		RoomBasePanel.alpha = 0f;
		if (TwoPickBasePanel != null)
		{
			TwoPickBasePanel.alpha = 0f;
		}
	}

	protected virtual void OnSetupFinish(bool isBattleEnd)
	{
	}

	protected override IEnumerator SetupFinish(bool isBattleEnd)
	{
		// Returns before resetting the flags or restoring alpha, so the panels stay hidden if the
		// connect controller is inactive.
		if (!RoomBase.IsConnectControllerActive())
		{
			yield break;
		}
		OnSetupFinish(isBattleEnd);
		IsRecoveryRoom = false;
		RoomBase.IsMatchingFinish = false;
		// Without a controller or a successful connection the panels stay transparent.
		if (RoomBase.ConnectController != null && IsConnectSuccess)
		{
			RoomBasePanel.alpha = 1f;
			if (TwoPickBasePanel != null)
			{
				TwoPickBasePanel.alpha = 1f;
			}
		}
	}

	protected override void OnChangeExistOwner(bool exist)
	{
		UpdateUI();
	}

	protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
	{
		base.OnChangeExistOpponent(exist, beforeValue);
		if (exist)
		{
			// Once an opponent is present, the greyed invite info is reset with an empty
			// PlayerData.
			RoomInviteFriendClass.SetGrayEnemyInfo(default(Friend.PlayerData), isFriend: false);
		}
		UpdateUI();
	}

	protected override void UpdateUIBody()
	{
		base.UpdateUIBody();
	}

	protected override void AttachPlayerEvent()
	{
		base.AttachPlayerEvent();
		Player target = RoomBase.ConnectController.OwnCtrl.Target;
		// Plain assignment replaces any handler already stored in the event holder rather than
		// adding to it.
		target.EventHolder.OnSelectDeckOpen = delegate
		{
			_isDeckSelecting = true;
			UpdateUI();
		};
		target.EventHolder.OnSelectDeckClose = delegate
		{
			_isDeckSelecting = false;
			UpdateUI();
		};
	}

	protected override void OnPlayerEventOpponentEnterRoom()
	{
		base.OnPlayerEventOpponentEnterRoom();
		// An opponent entering while the owner was choosing a deck opens the selection again, and
		// the owner's ready state is then cleared.
		if (_isDeckSelecting)
		{
			RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
		}
		SetReady(ready: false);
	}

	public override void OnInviteCancel()
	{
		// Only acts when there is no opponent and the room is not a backdraft room.
		if (!IsExistOppo && !RoomBase.ConnectController.BattleParameterInstance.IsBackDraft)
		{
			_roomDisplayBaseEnemy.OnInviteFriendCancel();
		}
	}

	public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
	{
		yield return base.DisplayInviteFriendInfo(friend);
		if (!RoomBase.ConnectController.BattleParameterInstance.IsBackDraft)
		{
			SetOpponentAliveCheckDisp(isEnable: false);
		}
	}

	private void OnClickConventionExitButton(GameObject obj)
	{
		// Asks for the scene and parameters to go back to, then shows a dialog to change to that
		// scene.
		GetBackSceneAndParam(out var scene, out var param);
		CreateChangeSceneDialog(scene, param);
	}
}
}
