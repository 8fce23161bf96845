/*
 * Shows one player's panel in the open-deck best-of-one room. The panel holds the chosen deck, an
 * optional deck-view button, a "no deck chosen" marker and a ready marker. Initialize binds the
 * panel to the room UI and player. UpdateUI runs on each refresh: it pushes the player's
 * SelectedDeck into both deck widgets and, if the local client is a watcher, hides them last.
 * GetResourcePathList adds that deck's texture paths to the list of resources to load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomBo1DeckOpenPlayerDisplay : RoomPlayerDisplayBase
	{
		[SerializeField]
		private RoomDeckDisplay		_deckDisplay;

		[SerializeField]
		private GameObject			_deckNoSelectRoot;

		[SerializeField]
		private RoomDeckDisplay		_deckViewButton;

		[SerializeField]
		private GameObject			_readyRoot;


		/// <summary>
		/// Write-only property that forwards to _deckDisplay only; the deck-view button gets no
		/// change handler.
		/// </summary>
		public Action OnDeckChangeButton

		{
			set
			{
				_deckDisplay.OnDeckChangeButton = value;
			}
		}


		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(RoomBo1DeckOpenUI room, Player player)
		{
			InitializeBase(room, player);

			_deckDisplay.Initialize(room, 0);

			if(_deckViewButton != null)
			{
				_deckViewButton.Initialize(room, 0);
			}
		}

		private void HideForWatcher()
		{
			if(_deckDisplay != null)
			{
				_deckDisplay.gameObject.SetActive(false);
			}


			if(_deckViewButton != null)
			{
				_deckViewButton.gameObject.SetActive(false);
			}
		}

		public virtual void UpdateUI(Player player)
		{
			UpdateDisplayBase(player);
			UpdateReadyLabel(player);
			UpdateDeck(player);
			UpdateDeckViewButton(player);
			UpdateReadyRoot();

			if(_deckNoSelectRoot != null)
			{
				_deckNoSelectRoot.SetActive(player.SelectedDeck == null);
			}
			// This runs after UpdateDeckViewButton, so for watchers it overrides the visibility
			// set there.
			if(RoomBase.ConnectController.IsWatch)	HideForWatcher();
		}

		private void UpdateReadyRoot()
		{
			if(_readyRoot == null)
			{
				return;
			}


			// The enemy panel's ready marker is left as it is. The own panel shows it only when
			// the local client is watching.
			if(!IsEnemy)
			{
				_readyRoot.SetActive(RoomBase.ConnectController.IsWatch);
			}
		}

		private void UpdateDeck(Player player)
		{
			if(player.SelectedDeck == null)
			{
				_deckDisplay.SetEmpty();
				return;
			}

			// 正しいデッキ数になるように使用可否がセットされます
			// ユーザー側でセットされた最新のデッキを使います。
			bool isUser = !IsEnemy;


			// isUser is true only for the own panel, which is the panel where IsEnemy is false.
			_deckDisplay.SetupWithoutLoad(player.SelectedDeck, isUser);
		}

		private void UpdateDeckViewButton(Player player)
		{
			if(_deckViewButton == null)
			{
				return;
			}


			// デッキ選択していない場合は非表示にしておく。
			if(player.SelectedDeck == null)
			{
				_deckViewButton.gameObject.SetActive(false);
				return;
			}

			// The button is shown again here because the no-deck branch above may have hidden it
			// on an earlier refresh.
			_deckViewButton.gameObject.SetActive(true);

			// 正しいデッキ数になるように使用可否がセットされます
			// ユーザー側でセットされた最新のデッキを使います。
			bool isUser = !IsEnemy;
			_deckViewButton.SetupWithoutLoad(player.SelectedDeck, isUser);
		}

		/// <summary>
		/// ロードが必要なリソースのパスリストを返す
		/// </summary>
		/// <returns>リソースのパスリスト</returns>
		public override List<string> GetResourcePathList(Player player)
		{
			List<string> resourcePathList = base.GetResourcePathList(player);


			// デッキのテクスチャパスを追加
			if(player.SelectedDeck != null)
			{
				// Uses the same isUser rule as UpdateDeck, so the texture paths match what the
				// panel will display.
				bool isUser = !IsEnemy;

				// 正しいデッキ数になるように使用可否がセットされます
				// ユーザー側でセットされた最新のデッキを使います。
				resourcePathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(player.SelectedDeck, isUser));
			}


			return resourcePathList;
		}


		private void UpdateReadyLabel(Player player)
		{
			UpdateReadyLabelBase(player);
		}
	}
}
