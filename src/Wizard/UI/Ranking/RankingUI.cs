/*
 * Drives a ranking screen that lists up to 120 players for several ranking categories and seasons,
 * fetching ranking data from the network and showing it in one of three display components
 * (normal, per-class, challenge). Opening the screen runs a coroutine that downloads the season
 * list, builds one info object per available category, creates the menu and components, then calls
 * ChangeRanking for the saved start category. Every switch of category, class or season goes
 * through ChangeRanking, which bumps a shared change counter; later network callbacks and
 * texture-load callbacks compare against that counter and drop stale results. Fetched data is kept
 * in a small time-limited cache keyed by category, class and season, and per-row textures are
 * loaded in batches through a load queue and released when the view changes or the screen closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Wizard.Scripts.Config;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;
// using Wizard.Scripts.Network.Task.Ranking;  (no such namespace; nothing here used it)
// using Wizard.Scripts.Network.Task.Ranking.Challenge;  (no such namespace; nothing here used it)
// using Wizard.Scripts.Network.Task.Ranking.RankMatchClass;  (no such namespace; nothing here used it)

namespace Wizard.UI.Ranking
{
	using Ranking = Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking;
	public class RankingUI : UIBase
	{
		// ランキングタイプ.
		public enum RANKING_TYPE
		{
			/// <summary>
			/// MIN aliases the first category so loops can run from MIN up to MAX; MAX is never a
			/// real category and doubles as a "nothing shown yet" marker in _dispRankingType, which
			/// forces the next ChangeRanking to treat the category as changed.
			/// </summary>
			MIN = 0,
			MASTER_ROTATION = MIN,
			MASTER_UNLIMITED,
			MASTER_CROSSOVER,
			RANK_MATCH_CLASS_ROTATION,
			RANK_MATCH_CLASS_UNLIMITED,
			RANK_MATCH_CLASS_CROSSOVER,
			CHALLENGE,
			MAX
		}

		// UI部品.
		[SerializeField]
		Menu _menu = null;

		[SerializeField]
		NormalRanking _normalRankingCompo = null;

		[SerializeField]
		ClassRanking _classRankingCompo = null;

		[SerializeField]
		ChallengeRanking _challengeRanking = null;

		// リソース読み込みキュー.
		readonly LoadQueue _loadQueue = new LoadQueue();
		/// <summary>
		/// Maps a texture key to its loaded texture; a null value means a load was requested but
		/// has not finished (or the entry is a degree resource placeholder), so a key's presence
		/// alone decides whether another load is queued.
		/// </summary>
		Dictionary<string, Texture> _loadTexDic = new Dictionary<string, Texture>();
		/// <summary>
		/// Accumulates every asset path the load queue has finished with, so they can be released
		/// as one group on a view change or on close.
		/// </summary>
		readonly List<string> _unloadList = new List<string>();

		// ランキング情報(UIと分離した設計にする.).
		readonly Dictionary<RANKING_TYPE, RankingInfo> _infoDic = new Dictionary<RANKING_TYPE, RankingInfo>();

		// キャッシュデータ.
		readonly List<RankingDataCache> _rankingDataCacheList = new List<RankingDataCache>(); //!< ランキングの各競技内で取得したユーザーランキングデータ.

		// 現在表示中のランキングデータ.
		RANKING_TYPE _dispRankingType; //!< ランキングの種類.
		/// <summary>
		/// Starts at -1 in InitCoroutine; the first ChangeRanking passes 0, so the class always
		/// counts as changed on the first display.
		/// </summary>
		int _dispClassType; //!< クラスランキング用.(全体ランキングでは-(マイナス)を.)
		RankingPeriod _dispPeriod = null; //!< シーズン期間.
		RankingInfo _dispRankingInfo = null; //!< ランキングの表示情報.
		/// <summary>
		/// Whichever of the three components is currently shown; ChangeRanking only replaces it
		/// when the category changes, and every title, term, notice and row update targets it.
		/// </summary>
		BaseRanking _useRankingCompo = null; //!< 切り替え元の部品.

		// フラグ.
		bool _isReady = false; //!< ランキングの準備ができたかどうか.
		/// <summary>
		/// Set once in onClose and checked before applying fetched data, so a network reply that
		/// arrives after closing does not touch the UI.
		/// </summary>
		bool _isDestoyedSelf = false; //!< 自身のUIが破棄されたかどうか.

		// 開始時のランキング設定.
		const int CLASS_TYPE_ONSTART = 0;
		RANKING_TYPE _startRankingType = RANKING_TYPE.MASTER_ROTATION; //!< 開始時のランキングの種類.
		/// <summary>
		/// 次のランキングシーン開始時に表示するランキングタイプを保存する.
		/// </summary>
		/// <param name="rankingType"></param>
		public static void SaveStartRankingType(RANKING_TYPE rankingType)
		{
			// The stored int is read back in onFirstStart, which falls back to MIN when it is MAX
			// or above.
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.RANKING_START_TYPE, (int)rankingType);
		}

		/// <summary>
		/// アンロード可否の判断に使用.
		/// </summary>
		private int _rankingChangeTimes = 0;

		/// <summary>
		/// ランキング切り替え完了時のコールバック.
		/// </summary>
		System.Action _onFinishRankingChange = null;

		// チャレンジランキング情報
		RankingChallengeInfo _challengeRankingInfo = null;

		// 定数パラメータ.
		const int RANKING_ITEM_MAX_NUM = 120; // ランキング表示個数(サーバ側の最大取得順位に合わせる).
		/// <summary>
		/// Number of rows whose textures make up the first load batch; the screen is revealed as
		/// soon as that batch finishes.
		/// </summary>
		const int LOAD_ITEM_MIN_NUM = 6; // 非同期ロード個数(初回の表示までに必要な数.).
		/// <summary>
		/// After the first batch, rows are queued in groups of this size so the rest of the list
		/// keeps loading without blocking.
		/// </summary>
		const int LOAD_ITEM_NUM = 5; // 非同期ロード個数(非ブロック.).
		const float UPDATE_INTERVAL_MINUTES = 5f; // ランキングデータの更新間隔(分).
		const float CONNECT_WAIT_SECONDS = 1; // 通信の間隔(秒).
		/// <summary>
		/// When a new key arrives with the cache full, the entry at index 0 (the one least recently
		/// written) is evicted.
		/// </summary>
		const int CACHE_MAX_NUM = 20; // ランキングデータキャッシュが保持するデータ最大数.
		/// <summary>
		/// Passed as the period id to mean "use the first season in the category's list";
		/// ChangeRanking swaps it for that season's real id.
		/// </summary>
		const int RESET_PERIOD_ID = -1; // 最初にセットされるPeriodID
		/// <summary>
		/// Indexed by rank: a rank smaller than the table length uses its own entry, any other rank
		/// uses the last entry (rank 2 gives index 2, rank 57 gives index 4).
		/// </summary>
		static readonly string[] PLATE_SPRITE_NAME_TABLE = new string[] {
			"",
			"ranking_plate_01",
			"ranking_plate_02",
			"ranking_plate_03",
			"ranking_plate_common"
		};

		/// <summary>
		/// Same indexing as PLATE_SPRITE_NAME_TABLE; the top and bottom tables must keep the same
		/// length as that table because one index is used for all three.
		/// </summary>
		static readonly Color[] RANK_LABEL_GRADIENT_TOP_TABLE = new Color[] {
			new Color(0.0f, 0.0f, 0.0f),
			new Color(1.0f, 0.9568627f, 0.59607846f),
			new Color(0.65882355f, 0.80784315f, 0.92156863f),
			new Color(0.8784314f, 0.7882353f, 0.70980394f),
			new Color(1.0f, 1.0f, 1.0f)
		};

		static readonly Color[] RANK_LABEL_GRADIENT_BOTTOM_TABLE = new Color[] {
			new Color(0.0f, 0.0f, 0.0f),
			new Color(0.77254903f, 0.54509807f, 0.0f),
			new Color(0.19215687f, 0.49411765f, 0.6039216f),
			new Color(0.52156866f, 0.33333334f, 0.25490198f),
			new Color(0.23529412f, 0.41568628f, 0.54509807f)
		};

		// 下の黒白のオーバーレイ背景が必要
		public override bool IsUseCommonBackground()
		{
			return true;
		}

		/// <summary>
		/// Immutable snapshot of one fetched ranking; UpdateDateTime is what IsUpdatableRankingData
		/// compares against the five-minute refresh interval.
		/// </summary>
		private class RankingDataCache
		{
			// プロパティ.
			public string Key { get; private set; } //!< ランキングタイプとPeriodIDを組み合わせた値.
			public DateTime UpdateDateTime { get; private set; } //!< 更新日時.
			public Ranking Data { get; private set; } //!< ランキングデータ.

			// コンストラクタ.
			public RankingDataCache(string key, DateTime updateDateTime, Ranking data)
			{
				this.Key = key;
				this.UpdateDateTime = updateDateTime;
				this.Data = data;
			}
		}

		/// <summary>
		/// 初めて起動した時に行う処理.
		/// </summary>
		public override void onFirstStart()
		{
			// フッターメニューの表示フラグを立てておく
			this.IsShowFooterMenu = true;

			// ランキング開始時のタイプ設定.
			int startRankingType = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.RANKING_START_TYPE);
			// Guards against a stored value from an enum that had more members; such values
			// restart on the first category.
			if (startRankingType >= ((int)RANKING_TYPE.MAX))
			{
				startRankingType = (int)(RANKING_TYPE.MIN);
			}
			this._startRankingType = (RANKING_TYPE)startRankingType;

			// ヘッダーの作成.
			var param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = ((int)UIMyPage.State.LATEST_BATTLE);
			var header = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("OtherTop_0002"), UIManager.ViewScene.MyPage, true, param, false);
			header.gameObject.layer = LayerMask.NameToLayer("MyPage");

			// 基底クラスのメソッドも呼んでおく.
			base.onFirstStart();
		}

		/// <summary>
		/// 開いた時の処理.
		/// </summary>
		protected override void onOpen()
		{
			// 基底クラスのメソッドも呼んでおく.
			base.onOpen();

			// 初期化.
			this.StartCoroutine(this.InitCoroutine());
		}

		/// <summary>
		/// 閉じた時の処理.
		/// </summary>
		protected override void onClose()
		{
			// 破棄済みにする.
			this._isDestoyedSelf = true;

			// 次回開始時のランキングタイプを保存.
			SaveStartRankingType(this._dispRankingType);

			// 読み込み中の処理を無効化して、リソースを解放.
			this._rankingChangeTimes++;
			// Incrementing the counter first makes any in-flight load or network callback see a
			// mismatch and skip its UI work; the queue is then emptied and loaded assets released.
			this._loadQueue.Clear();
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._unloadList);

			// シーン中央のローディング停止.
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			// 基底クラスのメソッドも呼んでおく.
			base.onClose();
		}

		/// <summary>
		/// 初期化コルーチン.
		/// </summary>
		IEnumerator InitCoroutine()
		{
			// The period list must arrive before anything else, because CreateInfo and every info
			// object's PeriodList depend on it; the loop polls each frame until the task reports
			// success.
			var task = new RankingPeriodListTask();
			this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task));
			while (!task.IsResultSuccess)
			{
				yield return null;
			}

			// Crossover categories are only offered when the period list carries crossover master
			// point entries.
			var isCrossoverEnable = Data.RankingPeriodList.CrossoverMasterPoint.Count > 0;
			this.CreateInfo(isCrossoverEnable);

			// シーズン情報を受け取ったら、各種表示準備.
			if (!this._infoDic.ContainsKey(this._startRankingType))
			{
				this._startRankingType = RANKING_TYPE.MIN;
			}
			this.CreateMenu();

			this.CreateNormalRanking();
			this.CreateClassRanking();
			this.CreateChallengeRanking();


			// Resetting all three display fields makes the first ChangeRanking see a changed
			// category, class and period, so it picks a component, resets it and loads fresh
			// resources.
			this._dispRankingType = RANKING_TYPE.MAX;
			this._dispClassType = -1;
			this._dispPeriod = null;
			this.ChangeRanking(this._startRankingType, 0, -1, () =>
			{
				// 画面表示準備完了.
				UIManager.GetInstance().OnReadyViewScene(true);
			});
		}

		/// <summary>
		/// ランキングデータの表示情報を作成する.
		/// </summary>
		void CreateInfo(bool isCrossoverEnable)
		{
			// Each category gets one entry, except the two crossover categories when crossover is
			// disabled, so later code must check ContainsKey before indexing.
			for (int i = (int)RANKING_TYPE.MIN; i < (int)RANKING_TYPE.MAX; i++)
			{
				var type = ((RANKING_TYPE)i);
				RankingInfo info = null;
				switch (type)
				{
					case RANKING_TYPE.MASTER_ROTATION:
						info = new RankingMasterInfo(Format.Rotation);
						break;
					case RANKING_TYPE.MASTER_UNLIMITED:
						info = new RankingMasterInfo(Format.Unlimited);
						break;
					case RANKING_TYPE.MASTER_CROSSOVER:
						// Skipping the Add here is what leaves the crossover key absent;
						// InitCoroutine then falls back to MIN if that was the saved start type.
						if (!isCrossoverEnable)
						{
							// クロスオーバーランキングには期間無しのためそのままスルー.
							continue;
						}
						info = new RankingMasterInfo(Format.Crossover);
						break;
					case RANKING_TYPE.RANK_MATCH_CLASS_ROTATION:
						info = new RankingRankMatchClassInfo(Format.Rotation);
						break;
					case RANKING_TYPE.RANK_MATCH_CLASS_UNLIMITED:
						info = new RankingRankMatchClassInfo(Format.Unlimited);
						break;
					case RANKING_TYPE.RANK_MATCH_CLASS_CROSSOVER:
						if (!isCrossoverEnable)
						{
							// クロスオーバーランキングには期間無しのためそのままスルー.
							continue;
						}
						info = new RankingRankMatchClassInfo(Format.Crossover);
						break;
					case RANKING_TYPE.CHALLENGE:
						_challengeRankingInfo = new RankingChallengeInfo();
						info = _challengeRankingInfo;
						break;
					default:
						break;
				}
				// Keys are unique because each enum value is visited once; calling CreateInfo
				// twice on the same instance would throw on the duplicate key.
				this._infoDic.Add(type, info);
			}
		}

		/// <summary>
		/// メニューを作成.
		/// </summary>
		void CreateMenu()
		{
			var menuParamList = new List<RankingMenuItemInitParam>();
			for (int i = (int)RANKING_TYPE.MIN; i < (int)RANKING_TYPE.MAX; i++)
			{
				var rankingType = ((RANKING_TYPE)i);
				if (this._infoDic.ContainsKey(rankingType))
				{
					var info = this._infoDic[rankingType];
					var param = new RankingMenuItemInitParam
					{
						RankingType = rankingType,
						Format = info.Format,
						TextId = info.MenuTextId
					};
					menuParamList.Add(param);
				}
			}

			// 切り替えイベント.
			Action<RANKING_TYPE> onChangeRanking = (RANKING_TYPE rankingType) =>
			{
				// Forcing MAX means reselecting the same tab still counts as a category change, so
				// the component is reset and the first season of the chosen category is shown
				// (period -1).
				this._dispRankingType = RANKING_TYPE.MAX;
				this.ChangeRanking(rankingType, 0, -1, null);
			};
			// The menu receives only categories present in _infoDic, in enum order, and highlights
			// the start category.
			this._menu.Create(menuParamList, onChangeRanking, this._startRankingType);
		}

		/// <summary>
		/// 通常表示ランキング作成.
		/// </summary>
		void CreateNormalRanking()
		{
			this._normalRankingCompo.Create(RANKING_ITEM_MAX_NUM);
			this._normalRankingCompo.SetActive(true);
		}

		/// <summary>
		/// チャレンジランキング作成.
		/// </summary>
		void CreateChallengeRanking()
		{
			this._challengeRanking.Create(RANKING_ITEM_MAX_NUM, this._challengeRankingInfo, this.OnSelectChallengeTab);
			this._challengeRanking.SetActive(true);
		}
		void OnSelectChallengeTab(bool isTwoPick)
		{
			// Stays -1 (first season) when nothing is displayed yet or no season in the newly
			// selected format matches the current one, for example when switching from Sealed to
			// 2Pick for a season only Sealed had.
			int periodId = -1;
			if (this._dispPeriod != null)
			{
				// 前回と同じ期間に存在していたら
				var periodList = (isTwoPick) ? Data.RankingPeriodList.TwoPick : Data.RankingPeriodList.Sealed;
				foreach (var p in periodList)
				{
					if (p.IsSamePeriod(this._dispPeriod))
					{
						periodId = p.id;
						break;
					}
				}
			}
			this.ChangeRanking(this._dispRankingType, 0, periodId);
		}

		/// <summary>
		/// クラス別表示ランキング作成.
		/// </summary>
		void CreateClassRanking()
		{
			// Choosing a class keeps the current category but resets to its first season because
			// -1 is passed as the period.
			this._classRankingCompo.Create(RANKING_ITEM_MAX_NUM, (GameObject g, int classType) =>
			{
				this.ChangeRanking(this._dispRankingType, classType, -1);
			});
			this._classRankingCompo.SetActive(true);
		}

		/// <summary>
		/// アクティブなランキング変更.
		/// </summary>
		void ChangeRanking(RANKING_TYPE rankingType, int classType, int periodId, Action onFinish = null)
		{
			// Every call starts a new generation; coroutines and callbacks started by earlier
			// calls carry the old value and abort when they see the mismatch.
			this._rankingChangeTimes++;

			// Stops any pending fetch coroutine from a previous change so only one fetch for the
			// current view runs at a time.
			this.StopAllCoroutines();
			UIManager.GetInstance().createInSceneCenterLoading(false, true, true);

			// ランキングタイプを反映.
			this._dispRankingInfo = this._infoDic[rankingType];
			var periodList = this._dispRankingInfo.PeriodList;
			// For example, a class switch passes -1 and, with seasons 15, 14, 13 in the list, ends
			// up requesting season 15.
			if (periodId == RESET_PERIOD_ID && periodList.Count > 0)
			{
				// 最初のシーズンの場合はリストの最初のシーズン扱い.
				periodId = periodList[0].id;
			}
			// These flags are taken before the display fields are overwritten; they decide both
			// whether the component is swapped and whether loaded textures are kept.
			var changeRanking = (this._dispRankingType != rankingType);
			var changeClass = (this._dispClassType != classType);
			var changePeriod = ((this._dispPeriod == null) || (this._dispPeriod.id != periodId));
			this._dispRankingType = rankingType;
			this._dispClassType = classType;
			// May be null when periodId matches no season in the list; later title and term code
			// handles null by showing empty text.
			this._dispPeriod = periodList.Find(p => p.id == periodId);
			this._onFinishRankingChange = onFinish;

			// 表示切り替え.
			if (changeRanking)
			{
				var prevItem = this._useRankingCompo;
				// 表示形式で切り替え先のランキングを決定します.
				switch (this._dispRankingInfo.DisplayFormat)
				{
					case RankingInfo.eDisplayFormat.Normal:
						this._useRankingCompo = this._normalRankingCompo;
						break;
					case RankingInfo.eDisplayFormat.Class:
						this._useRankingCompo = this._classRankingCompo;
						break;
					case RankingInfo.eDisplayFormat.Challenge:
						this._useRankingCompo = this._challengeRanking;
						break;
				}
				// Only the chosen component stays active; the other two are hidden, and Reset runs
				// on every category change even when the component stays the same.
				if (this._useRankingCompo != prevItem)
				{
					this._useRankingCompo.SetActive(true);
					if (this._useRankingCompo != this._normalRankingCompo) this._normalRankingCompo.SetActive(false);
					if (this._useRankingCompo != this._classRankingCompo) this._classRankingCompo.SetActive(false);
					if (this._useRankingCompo != this._challengeRanking) this._challengeRanking.SetActive(false);
				}
				this._useRankingCompo.Reset();
			}
			// StartPreparing is paired with EndPreparing in DisplayRanking, which runs either
			// directly (no seasons or no rows) or after the first load batch.
			this._useRankingCompo.StartPreparing();

			// タイトルを更新.
			string rankingTitle = string.Empty;
			if (this._dispPeriod != null)
			{
				var textId = this._dispRankingInfo.GetHeaderTextId(this._dispPeriod._detailType, this._dispPeriod.IsAfter460);
				rankingTitle = Data.SystemText.Get(textId);
			}
			this._useRankingCompo.SetTitle(rankingTitle);

			// 全体期間を更新.
			var aggregateTerm = (this._dispPeriod != null) ? ConvertTime.GetLocalPeriod(this._dispPeriod.beginTime, this._dispPeriod.endTime, ConvertTime.FORMAT.TIME_DATE_LONG) : string.Empty;
			this._useRankingCompo.SetAggregateTerm(aggregateTerm);

			// 注意書きを更新.
			this._useRankingCompo.SetNoticeText(Data.SystemText.Get(this._dispRankingInfo.NoticeTextId));

			// シーズン選択ボタン表示.
			this._useRankingCompo.SetSeasonSelectBtn(periodList.Count >= 1, () => this.OnClickSeasonSelectBtn());

			// ここまでにかかる差分データ更新.
			this._useRankingCompo.OnChangeRanking(this._dispPeriod);

			// ロードキューをクリア.
			this._loadQueue.Clear();

			// 更新の内容で解放するリソースを決定.
			if (changeRanking || changeClass || changePeriod)
			{
				// 表示が変わる時は解放、新規取得.
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._unloadList);
				// On a real view change all assets are released and the texture dictionary
				// emptied; on a plain refresh of the same view the following else branch keeps
				// only finished textures, dropping null placeholders so unfinished loads are
				// queued again.
				this._unloadList.Clear();
				this._loadTexDic.Clear();
			}
			else
			{
				// 更新する時は前のを再利用.
				this._loadTexDic = this._loadTexDic.Where(data => data.Value != null).ToDictionary(data => data.Key, data => data.Value);
			}

			// ランキング取得日.
			if (periodList.Count <= 0)
			{
				// ランキングが無い時.
				for (int i = 0; i < _useRankingCompo._items.Length; ++i)
				{
					// With no seasons there is nothing to fetch, so every row is hidden and the
					// screen is revealed at once.
					GameObject itemBase = _useRankingCompo._items[i].gameObject;
					if (itemBase.activeSelf)
					{
						itemBase.SetActive(false);
					}
				}
				this.DisplayRanking();
			}
			else
			{
				// ランキングが有る時.
				this.StartCoroutine(ChangeRanking_GetRankingDataCoroutine(this._rankingChangeTimes));
			}
		}

		/// <summary>
		/// ランキング情報を取得するコルーチン.
		/// </summary>
		IEnumerator ChangeRanking_GetRankingDataCoroutine(int checkTimes)
		{
			// After the first display, each fetch waits one second; rapid switches during that
			// wait bump the counter, so only the last request actually reaches the network.
			if (this._isReady)
			{
				yield return new WaitForSeconds(CONNECT_WAIT_SECONDS);
			}
			// Waits for the load queue to finish clearing so new loads are not queued into a queue
			// that is still being torn down.
			while (this._loadQueue.IsClearing)
			{
				// 破棄してからのロードをキャンセル.
				yield return null;
			}
			if (checkTimes != this._rankingChangeTimes)
			{
				yield break;
			}

			// The cache key joins category, class and season id: class ranking rotation, class 2,
			// season 15 gives "RANK_MATCH_CLASS_ROTATION215"; the overall ranking uses class -1,
			// giving for example "MASTER_ROTATION-115".
			var cacheKey = this._dispRankingType.ToString();
			if (this._dispRankingType == RANKING_TYPE.CHALLENGE)
			{
				// Challenge data differs per selected format, so the format name replaces the
				// category name in the key, for example "2Pick" followed by class and season.
				cacheKey = (this._challengeRankingInfo.IsTwoPickSelected) ? "2Pick" : "Sealed";
			}
			cacheKey += this._dispClassType.ToString() + this._dispPeriod.id.ToString();
			if (this.IsUpdatableRankingData(cacheKey))
			{
				// ネットワーク向け.
				BaseTask task = this._dispRankingInfo.GetRankingDataTask(this._dispPeriod.id, this._dispClassType + 1); // クラス種別は結果が-1が返ってくるので.
				// The task fills the info object's RankingData; the callback caches it and applies
				// it, and ChangeRanking_SetRankingData discards it if another change has started
				// meanwhile.
				this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
				{
					var data = this._dispRankingInfo.RankingData;
					this.AddRankingDataCache(cacheKey, data);
					this.ChangeRanking_SetRankingData(data, checkTimes);
				}));
			}
			else
			{
				// キャッシュのデータ更新をしない時.
				this.ChangeRanking_SetRankingData(this.GetRankingDataCache(cacheKey), checkTimes);
			}
		}

		/// <summary>
		/// ランキング情報を表示する.
		/// </summary>
		void ChangeRanking_SetRankingData(Ranking data, int checkTimes)
		{
			// Checked first because a network callback can fire after onClose.
			if (this._isDestoyedSelf)
			{
				// 自身のランキングUIが既に破棄済み.
				return;
			}
			if (checkTimes != this._rankingChangeTimes)
			{
				// コルーチンから呼び出しをした場合のチェック.
				return;
			}

			// Remains 0 when data is null or the season is neither the first one nor has history,
			// which hides every row and reveals the screen immediately.
			int statusNum = 0;
			if (data != null)
			{
				// Rows are filled only for the first season in the list or for a season whose
				// hasHistory is set; other seasons show an empty list.
				var rankingUserList = data.rankingUserList;

				// 表示処理.
				// 最初のシーズンか、集計結果のあるシーズンのみ表示する.
				if (this._dispPeriod == this._dispRankingInfo.PeriodList[0] || this._dispPeriod.hasHistory)
				{
					// 単位テキスト.
					string unit = Data.SystemText.Get(this._dispRankingInfo.GetUnitTextId(this._dispPeriod._detailType));

					// 表示項目数.
					statusNum = Mathf.Min(_useRankingCompo._items.Length, rankingUserList.Count);

					// 非同期ロード.
					var preloadNum = Mathf.Min(LOAD_ITEM_MIN_NUM, statusNum);
					// Counts rows processed so far; subtracting preloadNum tells where a row falls
					// relative to the first batch.
					var loadNum = 0;
					var loadList = new List<string>();
					string loadPath = null;
					LoadQueue.Callback onEndLoad = null;
					// Batching with 120 rows: rows 0–5 form the first batch (leftNum reaches 0 at
					// row 5, which also attaches DisplayRanking), then rows 6–10, 11–15 and so on
					// are queued in fives, and the last row always closes a batch; with only 3
					// rows, preloadNum is 3 and all three go in one batch that also reveals the
					// screen.
					for (int i = 0; i < statusNum; ++i)
					{
						// ステータス表示.
						var info = rankingUserList[i];
						RankingItem item = _useRankingCompo._items[i];

						// アクティブを設定.
						if (!item.gameObject.activeSelf)
						{
							item.gameObject.SetActive(true);
						}

						// YOU表示.
						bool isMe = (PlayerStaticData.UserViewerID == info.viewerId);
						var youMarkObject = item._youMarkLabel.gameObject;
						if (youMarkObject.activeSelf != isMe)
						{
							youMarkObject.SetActive(isMe);
						}

						// ランキングの表示色.
						int rank = info.rankingRank;
						int tableNum = PLATE_SPRITE_NAME_TABLE.Length;
						// One index picks the plate sprite and both gradient colors, so all three
						// tables stay in step.
						int tableIndex = (rank < tableNum) ? rank : tableNum - 1;
						var spriteName = PLATE_SPRITE_NAME_TABLE[tableIndex];
						var sprite = item._sprite_base;
						if (sprite.spriteName != spriteName)
						{
							sprite.spriteName = spriteName;
						}

						// ランキング表示.
						var orderLabel = item._label_order;
						orderLabel.text = rank.ToString();
						orderLabel.gradientTop = RANK_LABEL_GRADIENT_TOP_TABLE[tableIndex];
						orderLabel.gradientBottom = RANK_LABEL_GRADIENT_BOTTOM_TABLE[tableIndex];

						// ユーザー名表示.
						item._label_playerName.text = info.name;

						// 勝利数表示.
						item._label_winNum.text = info.score.ToString();
						item._label_winNumUnit.text = unit;

						// 画像のロード.
						// エンブレム
						onEndLoad += this.AttachEmblemTexture(info.emblemId, item._tex_emblem, out loadPath);
						// loadPath is null when the texture is already known or nothing needs
						// loading; those nulls are filtered out before queuing.
						loadList.Add(loadPath);

						// 勲章
						onEndLoad += this.AttachDegreeTexture(info.degreeId, item._tex_degree, loadList);

						// 国旗
						onEndLoad += this.AttachCountryTexture(info.countryCode, item._tex_country, out loadPath);
						// Each Attach call clears the row's texture first and returns a callback
						// that sets it once the batch finishes loading.
						loadList.Add(loadPath);

						// ランクアイコン
						onEndLoad += this.AttachRankIconTexture(info.rank, item._tex_rankIcon, out loadPath);
						loadList.Add(loadPath);

						// キューに入れていく.
						int leftNum = ++loadNum - preloadNum;
						// Negative leftNum means the row is still part of the first batch, so its
						// paths and callbacks keep accumulating.
						if (leftNum >= 0)
						{
							// Reveal is attached to the batch that contains the row at index
							// preloadNum - 1, so the screen opens as soon as that first batch is
							// loaded.
							if (leftNum == 0)
							{
								onEndLoad += (string id) =>
								{
									// 一番最初の項目の分を読み込んだら表示をされるようにする.
									this.DisplayRanking();
								};
							}

							// Every fifth row after the first batch, or the final row, closes the
							// current batch.
							if (leftNum % LOAD_ITEM_NUM == 0 || i == statusNum - 1)
							{
								// キューに追加.
								var tempLoadPathList = loadList.Where(path => !string.IsNullOrEmpty(path)).ToList();
								// The batch's list and callback chain are captured in locals
								// because the shared variables are replaced right after queuing.
								var tempOnEndLoad = onEndLoad;
								_loadQueue.AddToLast(null, tempLoadPathList, null, (string id) =>
								{
									// Callbacks from an older generation skip the UI update but
									// still record their paths for release, so textures loaded for
									// an abandoned view are freed later.
									if (checkTimes == this._rankingChangeTimes)
									{
										// 自分もしくは他のランキングを見ていて、クリアしていなかったら.
										tempOnEndLoad(id);
									}

									// 解放リスト追加.
									_unloadList.AddRange(tempLoadPathList);
								});

								// リストをクリア.
								loadList = new List<string>();
								// A fresh list and a null chain start the next batch; reusing the
								// old list would change what the queued callback later adds to
								// _unloadList.
								onEndLoad = null;
							}
						}
					}
				}
			}

			// 余分な項目を非アクティブにする.
			for (int i = statusNum; i < _useRankingCompo._items.Length; ++i)
			{
				// Hides rows left over from a previous, longer list.
				var itemBase = _useRankingCompo._items[i].gameObject;
				if (itemBase.activeSelf)
				{
					itemBase.SetActive(false);
				}
			}

			// With rows present, the reveal happens from the first batch's callback rather than
			// here.
			if (statusNum > 0)
			{
				// 項目が有る時のみロード.
				_loadQueue.StartLoad();
			}
			else
			{
				// 項目が無い時はロード等は不要なので、すぐに表示できる状態にする.
				DisplayRanking();
			}
		}

		/// <summary>
		/// ランキング画面表示処理.
		/// </summary>
		void DisplayRanking()
		{
			// シーン中央のローディング停止.
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			// 準備完了通知.
			_useRankingCompo.EndPreparing();
			// Runs the callback passed to the latest ChangeRanking; for the first display this
			// tells the UI manager the scene is ready.
			this._onFinishRankingChange?.Invoke();

			// 準備完了フラグ.
			this._isReady = true;
		}

		/// <summary>
		/// 決定されたランキングのデータ更新が可能かどうかを調べる.
		/// </summary>
		/// <param name="key">ランキングタイプとPeriodIDを組み合わせた値</param>
		/// <returns></returns>
		private bool IsUpdatableRankingData(string key)
		{
			// No cache entry means data must be fetched.
			var rankingDataCache = this._rankingDataCacheList.Find(x => x.Key == key);
			if (rankingDataCache == null)
			{
				return true;
			}
			// Entries are refreshed once they are at least five minutes old; a newer entry is
			// served from the cache.
			var timeGap = (DateTime.Now - rankingDataCache.UpdateDateTime);
			return (timeGap.TotalMinutes >= UPDATE_INTERVAL_MINUTES);
		}

		/// <summary>
		/// ランキングデータのキャッシュを登録する.
		/// </summary>
		/// <param name="key">ランキングタイプとPeriodIDを組み合わせた値</param>
		/// <param name="data">ランキングデータ</param>
		private void AddRankingDataCache(string key, Ranking data)
		{
			// 既に存在していたら削除しておく.
			var index = this._rankingDataCacheList.FindIndex(x => x.Key == key);
			// Rewriting an existing key removes it and appends it again, so list order runs from
			// least to most recently written and eviction at index 0 targets the stalest entry.
			if (index >= 0)
			{
				this._rankingDataCacheList.RemoveAt(index);
			}
			else if (this._rankingDataCacheList.Count >= CACHE_MAX_NUM)
			{
				// キャッシュの数が限界だったら、最古のデータを削除しておく.
				this._rankingDataCacheList.RemoveAt(0);
			}
			// 追加.
			var rankingDataCache = new RankingDataCache(key, DateTime.Now, data);
			this._rankingDataCacheList.Add(rankingDataCache);
		}

		/// <summary>
		/// ランキングデータのキャッシュを取得する.
		/// </summary>
		/// <param name="key">ランキングタイプとPeriodIDを組み合わせた値</param>
		/// <returns>データ</returns>
		private Ranking GetRankingDataCache(string key)
		{
			// Only reached when IsUpdatableRankingData returned false, which means an entry with
			// this key was found.
			return this._rankingDataCacheList.Find(x => x.Key == key).Data;
		}

		/// <summary>
		/// エンブレムをロードして、表示対象をセットする.
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="uiTex">表示用UITexture</param>
		/// <param name="loadPath">ロードパス</param>
		/// <returns>エンブレムロード時のコールバックイベント(未登録時はnull)</returns>
		LoadQueue.Callback AttachEmblemTexture(long id, UITexture uiTex, out string loadPath)
		{
			uiTex.mainTexture = null;
			// The "e" prefix keeps emblem keys apart from rank icon ("r") and country ("c") keys
			// that may share the same id, for example "e12" versus "r12".
			return this.AttachTexture("e" + id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, id.ToString(), uiTex, out loadPath);
		}

		/// <summary>
		/// 勲章をロードして、表示対象をセットする.
		/// </summary>
		/// <param name="id">勲章ID</param>
		/// <param name="uiTex">表示用UITexture</param>
		/// <param name="loadList">ロードパスの追加先リスト</param>
		/// <returns>画像表示までのアニメーション変化(未登録時はnull)</returns>
		LoadQueue.Callback AttachDegreeTexture(int id, UITexture uiTex, List<string> loadList)
		{
			LoadQueue.Callback callback = null;

			// 勲章テクスチャ読み込み
			uiTex.mainTexture = null;
			// A degree can consist of several resources; all of them are requested together if any
			// one is missing from the dictionary.
			var resourceList = DegreeHelper.GetDegreeResourceList(id, DegreeHelper.DegreeType.SMALL, false);
			var load = false;
			foreach (var resourceName in resourceList)
			{
				if (!this._loadTexDic.ContainsKey(resourceName))
				{
					load = true;
					break;
				}
			}
			if (load)
			{
				foreach (var resourceName in resourceList)
				{
					// Marks each resource as requested so later rows with the same degree do not
					// queue it again.
					this._loadTexDic[resourceName] = null;
				}
				loadList.AddRange(resourceList);
			}

			// 表示.
			callback += (stringId) =>
			{
				// Unlike the other Attach methods, the display callback is always returned, even
				// when nothing new is loaded.
				DegreeHelper.InitializeDegree(uiTex, id, DegreeHelper.DegreeType.SMALL);
			};

			return callback;
		}

		/// <summary>
		/// ランクアイコンをロードして、表示対象をセットする.
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="uiTex">表示用UITexture</param>
		/// <param name="loadPath">ロードパス</param>
		/// <returns>ランクアイコンロード時のコールバックイベント(未登録時はnull)</returns>
		LoadQueue.Callback AttachRankIconTexture(int id, UITexture uiTex, out string loadPath)
		{
			uiTex.mainTexture = null;
			// A rank id of zero or less means no icon: nothing is loaded and no callback is
			// returned, so the row's texture stays cleared.
			if (id <= 0)
			{
				loadPath = null;
				return null;
			}
			// The id is zero-padded to two digits for the asset name, so rank 5 becomes "05".
			return this.AttachTexture("r" + id, Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, id.ToString("00"), uiTex, out loadPath);
		}

		/// <summary>
		/// 国旗をロードして、表示対象をセットする.
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="uiTex">表示用UITexture</param>
		/// <param name="loadPath">ロードパス</param>
		/// <returns>国旗ロード時のコールバックイベント(未登録時はnull)</returns>
		LoadQueue.Callback AttachCountryTexture(string id, UITexture uiTex, out string loadPath)
		{
			uiTex.mainTexture = null;
			// An empty or null country code leaves the flag cleared, with no load and no callback.
			if (string.IsNullOrEmpty(id))
			{
				loadPath = null;
				return null;
			}
			return this.AttachTexture("c" + id, Cute.ResourcesManager.AssetLoadPathType.Country_S, id, uiTex, out loadPath);
		}

		/// <summary>
		/// テクスチャをロードして、表示対象をセットする.
		/// </summary>
		/// <param name="dicKey">ロード中登録用の辞書で使用するキー</param>
		/// <param name="loadType">ロードパスの取得で使用するリソース種別</param>
		/// <param name="loadName">ロードパスの取得で使用するリソース名</param>
		/// <param name="uiTex">表示用UITexture</param>
		/// <param name="loadPath">ロードパス</param>
		/// <returns>ロード時のコールバックイベント(未登録時はnull)</returns>
		LoadQueue.Callback AttachTexture(string dicKey, Cute.ResourcesManager.AssetLoadPathType loadType, string loadName, UITexture uiTex, out string loadPath)
		{
			LoadQueue.Callback callback = null;
			loadPath = null;

			// The first request for a key registers a null placeholder and returns a load path;
			// later requests in the same view return a callback that reads the dictionary.
			if (!this._loadTexDic.ContainsKey(dicKey))
			{
				// 初回表示時はロード.
				this._loadTexDic.Add(dicKey, null);
				var resMgr = Cute.Toolbox.ResourcesManager;
				loadPath = resMgr.GetAssetTypePath(loadName, loadType);
				callback += (id) =>
				{
					// Runs after the queue has loaded the asset; the loaded texture is stored in
					// the dictionary and shown on this row in one step.
					uiTex.mainTexture = (this._loadTexDic[dicKey] = resMgr.LoadObject(resMgr.GetAssetTypePath(loadName, loadType, true)) as Texture);
				};
			}
			else
			{
				// 2回目移行はキャッシュから.
				callback += (id) =>
				{
					// Reads the dictionary when the batch completes, by which time an earlier
					// batch has usually filled the entry; if not, the entry is still null and the
					// row stays empty.
					uiTex.mainTexture = this._loadTexDic[dicKey];
				};
			}
			return callback;
		}

		/// <summary>
		/// シーズン選択ボタンを押した時の挙動.
		/// </summary>
		void OnClickSeasonSelectBtn()
		{
			// SE再生.
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// 表示コンテンツ生成.
			var periodNameList = new List<string>();
			var periodIdList = new List<int>();
			// For challenge rankings the dialog lists seasons from both formats, while other
			// categories list only their own seasons.
			var originalPeriodList = _dispRankingInfo.PeriodList;
			if (_dispRankingType == RANKING_TYPE.CHALLENGE)
			{
				originalPeriodList = _challengeRankingInfo.AllPeriodList;
			}
			for (int i = 0; i < originalPeriodList.Count; i++)
			{
				var period = originalPeriodList[i];
				periodIdList.Add(period.id);
				var periodText = ConvertTime.GetLocalPeriod(period.beginTime, period.endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
				periodNameList.Add(periodText);
			}

			// Both values track the dialog's current choice through onChangedPosition and start at
			// the season shown now.
			RankingPeriod selectPeriod = this._dispPeriod;
			var selectPeriodId = this._dispPeriod.id;
			// selectIdx indexes originalPeriodList and periodIdList, which are built in the same
			// order and always have equal length.
			System.Action<int> onChangedPosition = (int selectIdx) =>
			{
				selectPeriod = originalPeriodList[selectIdx];
				selectPeriodId = periodIdList[selectIdx];
			};
			DialogBase dialog = null;
			if (this._dispRankingType != RANKING_TYPE.CHALLENGE)
			{
				// The drum roll opens at the index of the current season in the id list.
				dialog = DrumrollDialog.Create(periodNameList, periodIdList.IndexOf(selectPeriodId), onChangedPosition, null, null, "");
			}
			else
			{
				dialog = ChallengeRankingPeriodSelectDialog.Create(originalPeriodList, _dispPeriod, onChangedPosition);
			}
			dialog.SetTitleLabel(Data.SystemText.Get("Ranking_0303"));

			// ボタンの用意.
			dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

			// 決定ボタン.
			dialog.onPushButton1 = () =>
			{

				// シーズンを変更する.
				if (this._dispRankingType == RANKING_TYPE.CHALLENGE)
				{
					// The chosen season may belong to the other challenge format; if it is not
					// found in the current list, the tab and format are flipped and the search
					// runs again in the other list.
					var periodIdx = this._challengeRankingInfo.PeriodList.FindIndex(p => p.IsSamePeriod(selectPeriod));
					if (periodIdx < 0)
					{
						// 反対の形式で探し、形式を変更
						//現在のランキングタブと期間が違うので、タブを反対にする。
						_challengeRanking.UpdateTab(!_challengeRankingInfo.IsTwoPickSelected);
						_challengeRankingInfo.SetIsTwoPick(!_challengeRankingInfo.IsTwoPickSelected);
						periodIdx = this._challengeRankingInfo.PeriodList.FindIndex(p => p.IsSamePeriod(selectPeriod));
					}
					selectPeriodId = this._challengeRankingInfo.PeriodList[periodIdx].id;
				}


				// Keeps category and class and switches only the season, so changePeriod alone is
				// true and resources are released and reloaded.
				this.ChangeRanking(this._dispRankingType, this._dispClassType, selectPeriodId);
			};
		}
	}
}
