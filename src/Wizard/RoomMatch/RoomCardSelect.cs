/*
 * Runs the room version of the two-pick card select screen. It supplies the base class with the
 * class, skin, deck and candidate cards from RoomTwoPickUIClass and Data.RoomTwoPickInfo. Players
 * send each pick through the own controller; watchers go straight back or finish locally. CardLoad
 * loads card prefabs and tracks their paths, skipping paths already loaded, so that OnDestroy can
 * release them all. StartDestory waits for any running CardLoad to finish before destroying the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;


namespace Wizard.RoomMatch
{
	/// <summary>
	/// ルーム内2Pick用カード選択画面クラス
	/// </summary>
	public class RoomCardSelect : TwoPickCardSelectBase
	{
		/// <summary>
		/// ロード済みカードリスト
		/// </summary>
		protected List<string> _loadCardList;

		/// <summary>
		/// Set for the whole of CardLoad; CoroutineCheckToDestroy polls it before destroying the
		/// object.
		/// </summary>
		private bool _isCardLoad;

		/// <summary>
		/// ウォッチャーか？
		/// </summary>
		public bool isWatch {get; set;}

		public RoomTwoPickDeckSelect RoomTwoPickUIClass { get; set; }

		/// <summary>
		/// ウォッチャー用の画面が作られているかフラグ
		/// </summary>
		public bool FinishDeckCreateForWatch{get; set;}

		protected override void Awake()
		{
			base.Awake();
			_loadCardList = new List<string>();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// ロード済みカードをすべて開放する
			ResourcesManager.RemoveAssetGroup(_loadCardList);
			// The list is cleared after release, so the same paths are not released twice.
			_loadCardList.Clear();

			RemoveData();
		}

		/// <summary>
		/// 選択しているクラスのタイプを取得する(TwoPick用)
		/// </summary>
		/// <returns>選択しているクラス</returns>
		protected override CardBasePrm.ClanType GetSelectedClassId()
		{
			return (CardBasePrm.ClanType)RoomTwoPickUIClass.SelectClassId;
		}

		/// <summary>
		/// 選択したスキンIDを取得する(TwoPick用)
		/// </summary>
		/// <returns>スキンID</returns>
		protected override int GetSelectedSkinId()
		{
			return RoomTwoPickUIClass.SelectSkinId;
		}

		/// <summary>
		/// 情報を持ったデッキ情報を取得する
		/// </summary>
		protected override Deck GetDeckInfo()
		{
			return Data.RoomTwoPickInfo.deckData;
		}

		/// <summary>
		/// 情報を持ったカード情報を取得する
		/// </summary>
		protected override CandidateCardInfo GetCardInfo()
		{
			return Data.RoomTwoPickInfo.candidateCardInfo;
		}

		/// <summary>
		/// カード選択終了後のアクション
		/// </summary>
		protected override void CardSelectEndAction()
		{
			//画面演出のオブジェクトをTween終了後消す
			TweenAlpha.Begin(gameObject, 0.5f, 0f);
			// The fade is started but not waited on; control returns to RoomTwoPickUIClass
			// straight away.
			RemoveData();
			RoomTwoPickUIClass.DeckSelectComplete();
		}

#region Task

		protected override void ConnectTask(int selectedCardId)
		{
			if(RoomBase.IsConnectControllerActive())
			{
				if(!isWatch)
				{
					((PlayerControllerForOwn)RoomBase.ConnectController.OwnCtrl).Send2PickSelectCardAPIAfterEmit(selectedCardId, () =>
					{
						// Unity's overloaded null check catches the case where this object was
						// destroyed before the send callback ran.
						if (this == null)
						{
							return;
						}

						gameObject.SendMessage("returnPost");
					});
				}
				else
				{
					// Until the watcher's deck screen has been built, the watcher goes back and
					// waits; after that, the selection simply ends.
					if(!FinishDeckCreateForWatch)
					{
						// ウォッチャーは2PICK時のカード情報は送ってこないので戻ってスタンドバイフェイズまで待つ。
						gameObject.SendMessage("returnPost");
					}
					else
					{
						// ローディング消す
						UIManager.GetInstance().closeInSceneCenterLoading();
						CardSelectEndAction();
					}
				}
			}
			else
			{
				// With no active connection, only the loading indicator is closed and nothing is
				// sent.
				UIManager.GetInstance().closeInSceneCenterLoading();
			}
		}

#endregion Task

		/// <summary>
		/// 削除開始→ロードが完了していたら破棄する
		/// </summary>
		public override void StartDestory()
		{
			StartCoroutine(CoroutineCheckToDestroy());
		}

		/// <summary>
		/// 終了チェック
		/// </summary>
		private IEnumerator CoroutineCheckToDestroy()
		{
			while (_isCardLoad)
			{
				yield return null;
			}

			// 自身を破棄する
			Destroy(gameObject);
		}

		/// <summary>
		/// カードをロードする
		/// </summary>
		/// <param name="inLoadCardIdList">カードIDリスト</param>
		public IEnumerator CardLoad(List<int> inLoadCardIdList, bool isUiCardSet)
		{
			_isCardLoad = true;

			UIManager.GetInstance().createInSceneCenterLoading();

			//必要なカードのプレハブのファイルリストを取得
			List<string> fileList = UiCardList.GetLoadFileList(inLoadCardIdList);

			//重複をはじく
			List<string> newFileList = new List<string>();

			// Example: fileList holds a and b and a is already loaded, so only b is loaded.
			for (int i = 0; i < fileList.Count; i++)
			{
				//ロードのリストにないパスを格納
				if (!_loadCardList.Contains(fileList[i]))
				{
					newFileList.Add(fileList[i]);
				}
			}


			//ロードの処理
			if (newFileList.Count > 0)
			{
				// Paths are recorded only after loading completes, so OnDestroy releases only
				// groups that were loaded.
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(newFileList));
				


				// ロード済みカードリストにロードしたパスを格納
				_loadCardList.AddRange(newFileList);
			}

			if(isUiCardSet)
			{
				// UIクラスにUIキャラをセットする
				SetUiCardList();
			}
			// The flag is cleared only after SetUiCardList, so a pending destroy waits for it too.
			_isCardLoad = false;

			UIManager.GetInstance().closeInSceneCenterLoading();

		}

	}
}
