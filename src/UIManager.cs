using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen manager: one UI root with its camera and layers (views, front, dialogs, loading),
/// the screens by ViewScene, the change between them, the fades, the dialogs and the loadings.
/// A screen is the UIBase component whose type ViewSceneTypeNames names; it is made on first use
/// by reflection, so a screen whose part is not built yet simply does not open.
/// </summary>
public partial class UIManager : MonoBehaviour
{
	public enum ViewScene
	{
		None = 0,
		Splash, Title, MyPage, Battle, Room, Gathering, GatheringMygate, AreaSelect, QuestSelectionPage, Scenario, Scenario2,
		ScenarioClassTutorial, Colosseum, TwoPick, RankMatch, CompetitionLobby, CompetitionJoinStandard, CompetitionJoin2Pick,
		Competition2Pick, LoginBonus, Gacha, DeckCardEdit, DeckList, ClassSelectionPage, Sealed, SealedDeckEdit,
		SealedCardPackOpen, CardAllList, CardDestruct, StorySelectionWorld, StorySelectPage, StoryChapterSelectionFlowChart,
		Ranking, FreePackCampaign, Bingo, Profile, LotteryPage, BuildDeckPurchasePage, BossRushLobby, RedEtherCampaignLobby,
		Prologue, Ending, PracticePuzzle, Mail, Guild, Friend, ClassSkinPurchasePage, CardSleevePurchasePage, NeutralPopularityVote,
		LeaderPopularityVote, Mission, BeginnerMission, Lobby, CrossoverPortal, BattlePass, CommonBackGround,
	}

	/// <summary>
	/// How a screen change runs and what it calls on the way.
	/// </summary>
	public class ChangeViewSceneParam
	{
		//! フェード無しで切り替える.
		public bool IsSimpleChange = false;
		//! 今の画面をフェードアウトしてから切り替える (false: the next screen comes without the fade out).
		public bool IsFadeout = true;
		//! 今の画面を破棄する (else it is only hidden).
		public bool IsDestroy_CurrentView = false;
		//! 開いているダイアログを全て閉じる (false: a change that keeps them, as a battle's loading does).
		public bool IsDestroy_AllDialog = true;
		public bool IsInactive_AllView = false;
		public bool IsUpdateFooterMenuTexture = false;
		public bool IsCutCardMotion = false;
		public bool IsShow_CardIntroduction = false;
		//! 切り替え前の待ち時間 (seconds).
		public float WaitTime = 0f;
		//! マイページを開く時のメニュー (0: home).
		public int MyPageMenuIndex = 0;
		public Action OnBeforeChange;
		public Action OnChange;
		public Action OnFinishChangeView;
		//! 次の画面が開く直前 (its root object).
		public Action<GameObject> BeforeOpening;

		//! 待たずに切り替える.
		public void NotWait()
		{
			WaitTime = 0f;
		}
	}

	/// <summary>
	/// The screen type of each ViewScene, by name.
	/// </summary>
	public static readonly Dictionary<ViewScene, string> ViewSceneTypeNames = new Dictionary<ViewScene, string>
	{
		{ ViewScene.Splash, "SplashUI" },
		{ ViewScene.Title, "TitleUI" },
		{ ViewScene.MyPage, "MyPageMenu" },
		{ ViewScene.Battle, "BattleUI" },
		{ ViewScene.Room, "Wizard.RoomMatch.RoomRoot" },
		{ ViewScene.Gathering, "Wizard.Gathering" },
		{ ViewScene.GatheringMygate, "Wizard.Gathering" },
		{ ViewScene.AreaSelect, "AreaSelectUI" },
		{ ViewScene.QuestSelectionPage, "Wizard.QuestSelectionPage" },
		{ ViewScene.Scenario, "Wizard.ScenarioUI" },
		{ ViewScene.Scenario2, "Wizard.Scenario2.Scenario" },
		{ ViewScene.ScenarioClassTutorial, "Wizard.Scenario2.Scenario" },
		{ ViewScene.Colosseum, "ColosseumUI" },
		{ ViewScene.TwoPick, "TwoPickUI" },
		{ ViewScene.RankMatch, "RankMatchUI" },
		{ ViewScene.CompetitionLobby, "Wizard.CompetitionLobby" },
		{ ViewScene.CompetitionJoinStandard, "Wizard.CompetitionLobby" },
		{ ViewScene.CompetitionJoin2Pick, "Wizard.Competition2Pick" },
		{ ViewScene.Competition2Pick, "Wizard.Competition2Pick" },
		{ ViewScene.LoginBonus, "Wizard.UI.LoginBonus.LoginBonusUI" },
		{ ViewScene.Gacha, "GachaUI" },
		{ ViewScene.DeckCardEdit, "Wizard.DeckCardEdit.DeckCardEditUI" },
		{ ViewScene.DeckList, "Wizard.DeckListUI" },
		{ ViewScene.ClassSelectionPage, "Wizard.ClassSelectionPage" },
		{ ViewScene.Sealed, "Wizard.SealedUI" },
		{ ViewScene.SealedDeckEdit, "Wizard.SealedDeckEdit" },
		{ ViewScene.SealedCardPackOpen, "Wizard.SealedCardPackOpen" },
		{ ViewScene.CardAllList, "CardAllListUI" },
		{ ViewScene.CardDestruct, "Wizard.CardDestruct.CardDestructUI" },
		{ ViewScene.StorySelectionWorld, "Wizary.StorySelectionWorld.StorySelectionWorldScene" },
		{ ViewScene.StorySelectPage, "Wizard.StorySelectPage" },
		{ ViewScene.StoryChapterSelectionFlowChart, "Wizard.Story.ChapterSelection.FlowChart.ChapterSelectionView" },
		{ ViewScene.Ranking, "Wizard.UI.Ranking.RankingUI" },
		{ ViewScene.FreePackCampaign, "Wizard.FreePackCampaign" },
		{ ViewScene.Bingo, "Wizard.Bingo.BingoPage" },
		{ ViewScene.Profile, "Wizard.UI.Profile.ProfileUI" },
		{ ViewScene.LotteryPage, "Wizard.Lottery.LotteryPage" },
		{ ViewScene.BuildDeckPurchasePage, "Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchasePage" },
		{ ViewScene.BossRushLobby, "Wizard.BossRushLobby" },
		{ ViewScene.RedEtherCampaignLobby, "Wizard.RedEtherCampaignLobby" },
		{ ViewScene.Prologue, "Wizard.Prologue" },
		{ ViewScene.Ending, "Wizard.Ending" },
		{ ViewScene.PracticePuzzle, "Wizard.PracticePuzzleUI" },
		{ ViewScene.Mail, "Wizard.MailUI" },
		{ ViewScene.Guild, "Wizard.GuildManager" },
		{ ViewScene.Friend, "Wizard.UIFriend.Friend" },
		{ ViewScene.ClassSkinPurchasePage, "Wizard.ClassSkinPurchasePage" },
		{ ViewScene.CardSleevePurchasePage, "CardSleevePurchasePage" },
		{ ViewScene.NeutralPopularityVote, "Wizard.PopularityVote.Neutral.RootView" },
		{ ViewScene.LeaderPopularityVote, "Wizard.PopularityVote.Leader.RootView" },
		{ ViewScene.Mission, "Wizard.MissionUI" },
		{ ViewScene.BeginnerMission, "Wizard.BeginnerMission" },
		{ ViewScene.Lobby, "Wizard.LobbyUI" },
		{ ViewScene.CrossoverPortal, "Wizard.CrossoverPortal" },
		{ ViewScene.BattlePass, "Wizard.BattlePass" },
		{ ViewScene.CommonBackGround, "Wizard.CommonBackGround" },
	};

	/// <summary>
	/// The components that a screen's prefab carries on a child beside its screen class, by name.
	/// </summary>
	public static readonly Dictionary<ViewScene, string[]> ViewScenePrefabParts = new Dictionary<ViewScene, string[]>
	{
		{ ViewScene.Title, new[] { "NtDataTranslate" } },
	};

	/// <summary>
	/// Screens made anew on each visit, as their state starts from its first one (the destruct mode, whose picks only its destroy clears: a leave drops them; the story's
	/// world selection and chapter selection, which builds its chapters when it opens; the battle, a scene the engine loads anew for each battle; the puzzle list,
	/// the quest selection, the boss rush lobby, the competition lobby and its two-pick draft, the gathering and the red ether campaign lobby, which open their fade and
	/// load their data in onFirstStart only; the room, whose root destroys its room screen when
	/// closed and makes it in Awake; the lottery, whose boxes are cloned from templates it hides once built; the card list, which makes its filter
	/// in onFirstStart and destroys it in onClose; the ranking, which builds its kinds on each open and marks itself destroyed in onClose; the beginner missions, the bingo,
	/// the crossover portal and the story selection, which make their top bar on each open; the login bonus, which shows its normal page and hides only
	/// the special page it doesn't use, its all-at-once page hidden as its prefab holds it, and adds its effects under its effect root on each open; the colosseum, which adds its
	/// battle orbs' and its battle button's effects on each open): they are destroyed when left.
	/// </summary>
	private static readonly HashSet<ViewScene> ViewScenesMadeEachVisit = new HashSet<ViewScene> { ViewScene.StorySelectionWorld, ViewScene.CardDestruct, ViewScene.StoryChapterSelectionFlowChart, ViewScene.Battle,
		ViewScene.PracticePuzzle, ViewScene.QuestSelectionPage, ViewScene.BossRushLobby, ViewScene.CompetitionLobby, ViewScene.Competition2Pick, ViewScene.Room, ViewScene.Gathering, ViewScene.LotteryPage, ViewScene.RedEtherCampaignLobby,
		ViewScene.CardAllList, ViewScene.Ranking, ViewScene.BeginnerMission, ViewScene.Bingo, ViewScene.CrossoverPortal, ViewScene.StorySelectPage, ViewScene.LoginBonus, ViewScene.Colosseum };

	private static UIManager _instance;
	private const string SCREEN_PREFAB_PATH = "UI/Scene/";

	public static UIManager GetInstance()
	{
		return _instance;
	}

	[SerializeField]
	private UIRoot _uiManagerRoot = null;
	[SerializeField]
	private Camera _frontCamera = null;
	[SerializeField]
	private GameObject _viewLayerObject = null;
	[SerializeField]
	private GameObject _frontLayerObject = null;
	[SerializeField]
	private GameObject _systemLayerObject = null;
	[SerializeField]
	private GameObject _loadingLayerObject = null;

	private readonly Dictionary<ViewScene, UIBase> _views = new Dictionary<ViewScene, UIBase>();
	private readonly Dictionary<ViewScene, object> _sceneParams = new Dictionary<ViewScene, object>();
	private readonly List<KeyValuePair<GameObject, ViewScene>> _backScenes = new List<KeyValuePair<GameObject, ViewScene>>();
	private ViewScene _currentScene = ViewScene.None;
	private ViewScene _beforeScene = ViewScene.None;
	private ChangeViewSceneParam _currentParam;
	private int _lockCountChangeView;
	private bool _isChangingView;
	private ViewScene _changingScene;

	// 状態フラグ
	public bool isBattleRecovery = false;
	public bool IsRoomRecovery = false;
	public bool IsAutoCacheClearAfter = false;
	public bool IsCrystalDialogExe = false;
	public bool isErrorProc = false;
	public bool isRetryProc = false;
	public bool isNoAvailMemory = false;
	public bool ApplicationHasFocus { get; private set; } = true;

	public UIRoot UIManagerRoot { get { return _uiManagerRoot; } }
	public UIRoot UIRootSystem { get { return _uiManagerRoot; } }
	public Camera FrontCamera { get { return _frontCamera; } }
	public Camera UIRootLoadingCamera { get { return _frontCamera; } }
	public GameObject MyPageUICameraObj { get { return _frontCamera.gameObject; } }
	public GameObject FrontLayerObject { get { return _frontLayerObject; } }
	public GameObject SystemLayerObject { get { return _systemLayerObject; } }
	public GameObject LoadingLayerObject { get { return _loadingLayerObject; } }
	public int FrontCameraPixelWidth { get { return _frontCamera.pixelWidth; } }
	public int FrontCameraPixelHeight { get { return _frontCamera.pixelHeight; } }

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		_frontCamera.orthographic = true;
		_viewLayerObject.transform.parent = _uiManagerRoot.transform;
		_frontLayerObject.transform.parent = _uiManagerRoot.transform;
		_systemLayerObject.transform.parent = _uiManagerRoot.transform;
		_loadingLayerObject.transform.parent = _uiManagerRoot.transform;
		// What is left under this object are the prefabs that screens clone; they stay hidden.
		foreach (Transform child in new List<Transform>(GetChildren(transform)))
		{
			if (child != _uiManagerRoot.transform && child != _frontCamera.transform)
			{
				child.gameObject.SetActive(false);
			}
		}
		RegisterToolboxGame();
		AwakeParts();
	}

	//! 他の部品の準備 (the partial files of parts that are built).
	partial void AwakeParts();

	//! Wizard.ToolboxGame への登録.
	partial void RegisterToolboxGame();

	partial void UnregisterToolboxGame();

	//! フッターの表示切替 (the footer part does it).
	partial void ApplyFooterMenu(bool isVisible);

	//! 画面を破棄した時 (the atlas part frees the screen's atlases).
	partial void OnViewDestroyed(ViewScene scene);

	//! 全ダイアログを閉じる (the dialog part).
	partial void ClearDialogsPart();

	//! 画面のアトラスを付ける (the atlas part).
	partial void AttachAtlasPart(GameObject target);

	public void AttachSceneAtlas(GameObject target)
	{
		AttachAtlasPart(target);
	}

	public bool IsFooterMenuVisible { get; private set; }

	public void ShowFooterMenu(bool isVisible)
	{
		IsFooterMenuVisible = isVisible;
		ApplyFooterMenu(isVisible);
	}

	private static IEnumerable<Transform> GetChildren(Transform parent)
	{
		foreach (Transform child in parent)
		{
			yield return child;
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
		ApplicationHasFocus = hasFocus;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			UnregisterToolboxGame();
		}
	}

	public Camera getCamera()
	{
		return _frontCamera;
	}

	//! レイヤーを子まで設定.
	public void SetLayerRecursive(Transform target, int layer)
	{
		if (target == null)
		{
			return;
		}
		target.gameObject.layer = layer;
		foreach (Transform child in target)
		{
			SetLayerRecursive(child, layer);
		}
	}

	/// <summary>
	/// Greys a button out (or back): its colliders and buttons are disabled and its widgets are
	/// tinted. The last argument is an Action to run afterwards, or a label colour table.
	/// </summary>
	public static void SetObjectToGrey(GameObject target, bool isGrey = true, Color? greyColor = null, object option = null)
	{
		if (target == null)
		{
			return;
		}
		Color color = isGrey ? (greyColor ?? new Color(0.5f, 0.5f, 0.5f, 1f)) : Color.white;
		foreach (UIButton button in target.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = !isGrey;
		}
		foreach (Collider collider in target.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = !isGrey;
		}
		foreach (UISprite sprite in target.GetComponentsInChildren<UISprite>(true))
		{
			sprite.color = color;
		}
		Action onFinish = option as Action;
		if (onFinish != null)
		{
			onFinish();
		}
	}

	//! The same, as the callers that name the flag grey write it.
	public static void SetObjectToGrey(GameObject target, bool grey)
	{
		SetObjectToGrey(target, grey, null, null);
	}

	//! 指定時間後に実行.
	public void DelayExecute(float seconds, Action action)
	{
		StartCoroutine(DelayExecuteCoroutine(seconds, action));
	}

	private IEnumerator DelayExecuteCoroutine(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action.Call();
	}

	// ----------------------------------------------------------------
	// Screens
	// ----------------------------------------------------------------

	public ViewScene GetCurrentScene()
	{
		return _currentScene;
	}

	public bool IsCurrentScene(ViewScene scene)
	{
		return _currentScene == scene;
	}

	public UIBase GetUiBaseOfCurrentScene()
	{
		UIBase view;
		return _views.TryGetValue(_currentScene, out view) ? view : null;
	}

	// The current screen moves within itself every frame (UIBase.onMove).
	private void Update()
	{
		PlayBgmOnUnLock();
		UIBase view = GetUiBaseOfCurrentScene();
		if (view != null && view.gameObject.activeInHierarchy) view.onMove();
	}

	public UIBase GetView(ViewScene scene)
	{
		UIBase view;
		return _views.TryGetValue(scene, out view) ? view : null;
	}

	//! 画面に渡された引数.
	public T GetCurrentSceneParam<T>() where T : class
	{
		object param;
		return _sceneParams.TryGetValue(_currentScene, out param) ? param as T : null;
	}

	public static Type GetViewType(ViewScene scene)
	{
		string typeName;
		if (!ViewSceneTypeNames.TryGetValue(scene, out typeName))
		{
			return null;
		}
		Type type = Type.GetType(typeName) ?? typeof(UIManager).Assembly.GetType(typeName);
		return type != null && typeof(UIBase).IsAssignableFrom(type) ? type : null;
	}

	public bool IsLocked()
	{
		return _lockCountChangeView > 0;
	}

	public void Increment_LockCountChangeView()
	{
		_lockCountChangeView++;
	}

	public void Decrement_LockCountChangeView()
	{
		if (_lockCountChangeView > 0)
		{
			_lockCountChangeView--;
		}
	}

	public void Force_Increment_LockCountChangeView()
	{
		_lockCountChangeView++;
	}

	public void Force_Decrement_LockCountChangeView()
	{
		_lockCountChangeView = Mathf.Max(0, _lockCountChangeView - 1);
	}

	/// <summary>
	/// Moves to a screen: hides (or destroys) the current one and opens the next, making it on
	/// first use. Without IsSimpleChange the screen fades out first; the next screen fades in when
	/// it calls OnReadyViewScene.
	/// </summary>
	public void ChangeViewScene(ViewScene scene, ChangeViewSceneParam param = null, object sceneParam = null)
	{
		if (param == null)
		{
			param = new ChangeViewSceneParam();
		}
		// A change to the screen that the running change goes to (a button tapped twice) is that change.
		if (_isChangingView && scene == _changingScene)
		{
			return;
		}
		StartCoroutine(ChangeViewSceneCoroutine(scene, param, sceneParam));
	}

	private IEnumerator ChangeViewSceneCoroutine(ViewScene scene, ChangeViewSceneParam param, object sceneParam)
	{
		// A change waits while another runs or while a screen holds the lock (as the home screen
		// does until its cards are made).
		while (_isChangingView || IsLocked())
		{
			yield return null;
		}
		if (GetView(scene) == null && GetViewType(scene) == null)
		{
			// The screen's part is not in this build: the current screen stays.
			Debug.LogWarning("UIManager: no screen for " + scene + " in this build");
			yield break;
		}
		_isChangingView = true;
		_changingScene = scene;
		param.OnBeforeChange.Call();
		if (param.WaitTime > 0f)
		{
			yield return new WaitForSeconds(param.WaitTime);
		}
		if (!param.IsSimpleChange && param.IsFadeout && !IsFadeClosed)
		{
			bool closed = false;
			CreatFadeClose(() => closed = true);
			while (!closed)
			{
				yield return null;
			}
		}
		SwitchView(scene, param, sceneParam);
		_isChangingView = false;
	}

	private void SwitchView(ViewScene scene, ChangeViewSceneParam param, object sceneParam)
	{
		if (param.IsDestroy_AllDialog)
		{
			ClearDialogsPart();
		}
		ViewScene before = _currentScene;
		UIBase current = GetView(before);
		if (current != null && before != scene)
		{
			current.CloseView();
			if (param.IsDestroy_CurrentView || ViewScenesMadeEachVisit.Contains(before))
			{
				DestroyView(before);
			}
			else
			{
				current.gameObject.SetActive(false);
			}
		}
		if ((current != null && before == scene && (scene == ViewScene.Battle || scene == ViewScene.Gathering)) || (scene == ViewScene.Title && GetView(scene) != null))
		{
			// A battle started from the battle screen itself (a story battle from its result) gets
			// the screen anew, as the engine loads the battle scene again; so does the gathering
			// joined from its own entry view, and the title a software reset goes back to, as a reset
			// loads the title scene again (its set-up runs when it is made: a title kept from before,
			// its set-up cut off when it was left, took no start).
			DestroyView(scene);
		}
		if (param.IsInactive_AllView)
		{
			OffViewAll();
		}

		_beforeScene = before;
		_currentScene = scene;
		_currentParam = param;
		_sceneParams[scene] = sceneParam;
		RegistBgm(before, scene, param);
		// The screen's atlases load with it; getAssetBundleEnd turns true when they are in.
		UIAtlasManager.LoadCurrentScene();

		UIBase next = GetView(scene);
		bool isFirst = next == null;
		if (isFirst)
		{
			Type type = GetViewType(scene);
			// The screen's prefab (a blank placeholder where the project ships none), copied under the view layer.
			GameObject screenObject = Instantiate(Resources.Load<GameObject>(SCREEN_PREFAB_PATH + scene));
			screenObject.name = scene.ToString();
			screenObject.transform.parent = _viewLayerObject.transform;
			screenObject.layer = _viewLayerObject.layer;
			next = (UIBase)screenObject.AddComponent(type);
			next.ViewScene = scene;
			_views[scene] = next;
			string[] parts;
			if (ViewScenePrefabParts.TryGetValue(scene, out parts))
			{
				foreach (string part in parts)
				{
					GameObject partObj = new GameObject(part);
					partObj.transform.parent = screenObject.transform;
					partObj.AddComponent(typeof(UIManager).Assembly.GetType(part));
				}
			}
		}
		// The new screen is made and current: a change's callback may read it (the deck editor's battle retry).
		param.OnChange.Call();
		next.gameObject.SetActive(true);
		PrepareCommonBackGround(next);
		if (param.BeforeOpening != null)
		{
			param.BeforeOpening(next.gameObject);
		}
		if (isFirst)
		{
			next.FirstStartView();
		}
		next.OpenView();
		OnViewOpened(before, next, param);
	}

	/// <summary>
	/// A screen calls this once it is built: the fade opens (isFadein) and the callbacks run.
	/// </summary>
	public void OnReadyViewScene(bool isFadein = true, Action onReady = null, Action onFadeInEnd = null, bool backKeyDelFlg = false)
	{
		// The loading shown while the screen was made (the title's, behind its fade) goes.
		if (isOpenLoading())
		{
			closeInSceneLoading(true);
		}
		// The screen the title handed over to is built: the title's change lock goes (the home also destroys the title).
		ReleaseTitleHandOver(_currentScene == ViewScene.Title ? ViewScene.None : ViewScene.Title);
		onReady.Call();
		if (isFadein)
		{
			CreatFadeOpen(onFadeInEnd);
		}
		else
		{
			onFadeInEnd.Call();
		}
	}

	public void DestroyView(ViewScene scene)
	{
		UIBase view = GetView(scene);
		_views.Remove(scene);
		_sceneParams.Remove(scene);
		if (view != null)
		{
			Destroy(view.gameObject);
			OnViewDestroyed(scene);
			ReleaseTitleHandOver(scene);
		}
		if (_currentScene == scene)
		{
			_currentScene = ViewScene.None;
		}
	}

	public void DestroyViewAll()
	{
		foreach (ViewScene scene in new List<ViewScene>(_views.Keys))
		{
			DestroyView(scene);
		}
	}

	public void OffView(ViewScene scene)
	{
		UIBase view = GetView(scene);
		if (view != null)
		{
			view.gameObject.SetActive(false);
		}
	}

	public void OffViewAll()
	{
		foreach (UIBase view in _views.Values)
		{
			if (view != null)
			{
				view.gameObject.SetActive(false);
			}
		}
	}

	//! 指定画面以外を全て隠す.
	public void OffViewAllOutside(ViewScene keep)
	{
		foreach (KeyValuePair<ViewScene, UIBase> pair in _views)
		{
			if (pair.Key != keep && pair.Value != null)
			{
				pair.Value.gameObject.SetActive(false);
			}
		}
	}

	//! 戻るボタンで戻る先.
	public void setBackScene(GameObject owner, ViewScene scene)
	{
		_backScenes.RemoveAll(x => x.Key == owner);
		_backScenes.Add(new KeyValuePair<GameObject, ViewScene>(owner, scene));
	}

	public void RemoveNowSceneBackButtonParameter()
	{
		UIBase view = GetUiBaseOfCurrentScene();
		if (view != null)
		{
			_backScenes.RemoveAll(x => x.Key == view.gameObject);
		}
	}

}
