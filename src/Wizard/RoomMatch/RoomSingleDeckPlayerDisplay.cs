/*
 * Player panel for single-deck rooms: Initialize runs the base setup, and UpdateUI refreshes the
 * base display and then the ready label.
 */
using UnityEngine;
using Wizard.Battle;
using Wizard.RoomMatch;

namespace Wizard.RoomMatch
{
public class RoomSingleDeckPlayerDisplay : RoomPlayerDisplayBase
{
	public void Initialize(RoomBase room, Player player)
	{
		InitializeBase(room, player);
	}

	public virtual void UpdateUI(Player player)
	{
		UpdateDisplayBase(player);
		UpdateReadyLabel(player);
	}

	private new void UpdateReadyLabel(Player player)
	{
		UpdateReadyLabelBase(player);
	}
}
}
