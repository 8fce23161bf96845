/*
 * Subclass of the loading screen that gives the player one browsable panel while resources
 * download: a card view, a class-character gallery, or a story view. Start fixes the progress
 * maximum to the download size, freezes the loading texts, picks the panel type, and wires the
 * cursor buttons and drag colliders. Every page request goes through ChangeInfoView, which ignores
 * input while a dialog is open and then dispatches by type. The character gallery builds its
 * per-class textures and names once, cycles through IDs 1 to 8 with wrap-around, and plays short
 * slide and fade tweens. A flag blocks paging while those tweens run.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

public class LoadingDownLoad : LoadingBase {
	/// <summary>
	/// Static shorthand so calls read ResourcesManager instead of the full Toolbox path.
	/// </summary>
	private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }

	[SerializeField]
	private BoxCollider[] _flickColliderArray;

	[SerializeField]
	private LoadingDownLoadCardView _cardView;

	[SerializeField]
	private LoadingDownLoadStoryView _storyView;

	/// <summary>
	/// Character表示する
	/// </summary>
	[SerializeField]
	NguiObjs CharacterDetailObjs;

	[SerializeField]
	TweenPosition TweenPosCloseUpTexture;

	[SerializeField]
	TweenAlpha TweenAlphaName;

	[SerializeField]
	TweenAlpha TweenAlphaDescription;

	[SerializeField]
	UILabel LabelClassName;

	[SerializeField]
	UILabel LabelClassDesc;

	/// <summary>
	/// Description用データ
	/// </summary>
	class ClassDetail
	{
		public Texture TextureBase;
		public string strName;
	}
	/// <summary>
	/// 保持データ
	/// </summary>
	class ClassPack
	{
		public int ID = -1;
		public ClassDetail Detail;
	}

	/// <summary>
	/// クラステクスチャパス
	/// </summary>
	private readonly string[] CharacterTexturePath = {
		"class_01_base",
		"class_02_base",
		"class_03_base",
		"class_04_base",
		"class_05_base",
		"class_06_base",
		"class_07_base",
		"class_08_base",
	};

	/// <summary>
	/// The texture whose name matches this gets "_1" appended when loaded.
	/// </summary>
	private const string PREFIX_FILE_TARGET = "class_03_base";

	/// <summary>
	/// CharacterDetailObjs
	/// </summary>
	enum eCharacterObjsIndex
	{
		Character = 0,
	}

	[SerializeField]
	NguiObjs CharacterSelectCircle;

	public const string loadPrefix = "Images/Loading/";

	Dictionary<int, ClassPack> m_DicPack;

	int m_SelectCharacterIndex;

	float _defaultEvoLineRootY;

	/// <summary>
	/// 行き来するときの時間
	/// </summary>
	const float CHARACTER_TWEEN_TIME = 0.1f;

	/// <summary>
	/// クラス数
	/// </summary>
	const int CHARACTER_MAX = 9;

	/// <summary>
	/// キャラクターのはじまり
	/// </summary>
	const int CHARACTER_ID_START = 1;

	/// <summary>
	/// キャラクター終わり
	/// </summary>
	const int CHARACTER_ID_END   = 8;

	/// <summary>
	/// Tween offsets: a new character slides 50 units in from the side it was paged from and ends
	/// at the default position.
	/// </summary>
	Vector3 m_CharacterDefaultPos    = new Vector3(0f, 0f, 0f);
	Vector3 m_CharacterLeftFromPos   = new Vector3(-50f, 0f, 0f);
	Vector3 m_CharacterRightFromPos  = new Vector3(50f, 0f, 0f);

	[SerializeField]
	private UIButton[] CursorButton;

	public enum eType
	{
		CardDetail = 0,
		CharacterDetail,
		StoryDetail
	}

	eType Type;

	/// <summary>
	/// 外から決める
	/// </summary>
	public eType LoadingDownLoadImageType;

	//Tween中にめくれないように
	bool _isAnimatingNowCharacterView;
	/// <summary>
	/// Set false after one page turn from a drag and reset on drag end, so one long drag turns only
	/// one page.
	/// </summary>
	bool _canFlick = true;

	protected override void Start()
	{
		// The numerator also adds loading progress, so the ratio can pass 1 and relies on the base
		// loop's clamp.
		setMaxAssetsNum(true, ResourcesManager.GetDownloadMaxSize());
		base.Start();

		// Players whose tutorial does not need all resources always get the character gallery;
		// others get the externally set type.
		if ( !Data.Load.data._userTutorial.NeedAllResource )
		{
			Type = eType.CharacterDetail;
		}
		else
		{
			Type = LoadingDownLoadImageType;
		}

		// The card view falls back to characters when it reports it cannot be shown.
		if (Type == eType.CardDetail)
		{
			if (!_cardView.CanView())
			{
				Type = eType.CharacterDetail;
			}
		}

		//ロード中テキストを更新しない
		isLabelUpdate = false;

		// isLabelUpdate was just cleared, so the base loop will not overwrite these two texts with
		// the dotted comment.
		LoadTitleLabel.text = Data.SystemText.Get("Load_0001");
		LoadTextLabel.text = Data.SystemText.Get("Load_0002");

		// Cursor左ボタン
		CursorButton[0].onClick.Add(new EventDelegate(new EventDelegate.Callback(() =>
		{
			// CursorButton[0] pages left and [1] pages right.
			ChangeInfoView(eSide.Left);
		})));

		// Cursor右ボタン
		CursorButton[1].onClick.Add(new EventDelegate(new EventDelegate.Callback(() =>
		{
			ChangeInfoView(eSide.Right);
		})));

		//ドラッグでめくれるように
		foreach (var item in _flickColliderArray)
		{
			// Each flick collider feeds the same drag handlers, so any of them can page.
			UIEventListener.Get(item.gameObject).onDrag += OnDrag;
			UIEventListener.Get(item.gameObject).onDragEnd += OnDragEnd;
		}

		// All three panels are hidden first, so exactly one is reactivated by the switch below.
		CharacterDetailObjs.gameObject.SetActive(false);
		_storyView.gameObject.SetActive(false);
		_cardView.gameObject.SetActive(false);
		
		//日本語以外ではカード表示の代わりにストーリー表示
		if (Global.LANG_TYPE.Jpn.ToString() != CustomPreference.GetTextLanguage())
		{
			if (Type == eType.CardDetail)
				Type = eType.StoryDetail;
		}

		switch (Type)
		{
		case eType.CardDetail:
			_cardView.gameObject.SetActive(true);
			_cardView.Initialize(() =>
			{
				// The card view calls back to reactivate this loading object.
				gameObject.SetActive(true);
			});
			break;
		case eType.CharacterDetail:
			CharacterDetailObjs.gameObject.SetActive(true);
			InitializeCharacterView();
			break;
		case eType.StoryDetail:
			_storyView.gameObject.SetActive(true);
			_storyView.Initialize();
			break;
		}
	}

	void OnDrag(GameObject go, Vector2 dir)
	{
		if (!_canFlick) return;
		if (_isAnimatingNowCharacterView || _cardView.IsAnimatingNow)
			return;
		// The drag delta must reach 70 in x. A rightward drag shows the previous item and a
		// leftward drag shows the next, like turning a page.
		if (dir.x >= 70f)
		{
			ChangeInfoView(eSide.Left);
			_canFlick = false;
		}
		else if(dir.x <= -70f)
		{
			ChangeInfoView(eSide.Right);
			_canFlick = false;
		}
	}

	/// <summary>
	/// ドラッグ終了
	/// </summary>
	void OnDragEnd(GameObject go)
	{
		_canFlick = true;
	}

	/// <summary>
	/// 画像初期化
	/// </summary>
	private void InitializeCharacterView()
	{
		m_SelectCharacterIndex = CHARACTER_ID_START;
		IList<int> l = new List<int>();

		// CHARACTER_MAX is exclusive, so this yields IDs 1 through 8.
		for (int i = CHARACTER_ID_START; i < CHARACTER_MAX; i++)
		{
			l.Add(i);
		}

		// The dictionary is built only once, so re-initializing reuses the loaded textures.
		if (m_DicPack == null)
		{
			m_DicPack = new Dictionary<int, ClassPack>();
			foreach (var id in l)
			{
				ClassPack d = new ClassPack();
				d.ID = id;
				d.Detail = null;
				m_DicPack.Add(id, d);
			}

			foreach (var i in m_DicPack)
			{
				ClassPack e = i.Value;
				ClassDetail detail = new ClassDetail();
				detail.TextureBase = null;
				detail.strName = null;

				int d = i.Key;
				// IDs are 1-based: ID 3 maps to "class_03_base", which matches PREFIX_FILE_TARGET
				// and loads "Images/Loading/class_03_base_1".
				string filename = CharacterTexturePath[d - 1];
				if (filename == PREFIX_FILE_TARGET)
				{
					filename = filename + "_1";
				}

				detail.TextureBase = Resources.Load<Texture>(loadPrefix + filename);
				detail.strName = getTextCharacterName(d);

				e.Detail = detail;
			}
		}

		SetCharacterDisp(m_DicPack[CHARACTER_ID_START]);
	}

	protected override float CalculateProgress()
	{
		// Download bytes and loading count are summed against the download maximum set in Start.
		return ResourcesManager.GetDownloadCompletedSize() + ResourcesManager.GetLoadingCompleted();
	}

	public override void fadeOutLoading()
	{
		base.fadeOutLoading();

		_cardView.FadeOutLoading();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	enum eSide
	{
		Left = 0,
		Right,
	}

	private void ChangeInfoView(eSide side)
	{
		// Paging is ignored while any dialog is open, for both buttons and drags.
		if (UIManager.GetInstance().isOpenDialog())
		{
			return;
		}

		switch (Type)
		{
		case eType.CardDetail:
			ChangeCardView(side);
			break;
		case eType.CharacterDetail:
			ChangeCharacterView(side);
			break;
		case eType.StoryDetail:
			ChangeStoryView(side);
			break;
		}
	}

	void ChangeCardView(eSide side)
	{
		switch (side)
		{
		case eSide.Left:
			_cardView.Prev();
			break;
		case eSide.Right:
			_cardView.Next();
			break;
		}
	}

	void ChangeStoryView(eSide side)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN, false );
		_storyView.ChangeStoryImage(side == eSide.Right);
	}

	void ChangeCharacterView(eSide side)
	{
		//右か左か判定
		bool isRight = (side == eSide.Right);
		StartCoroutine(ChangeCharacterAnm(isRight));
	}

	IEnumerator ChangeCharacterAnm(bool isRight = true)
	{
		_isAnimatingNowCharacterView = true;
		float time = 0f;

		// コンテンツの取得
		if (isRight == false)
		{
			// Wrap-around: left from ID 1 goes to 8, and right from 8 goes to 1.
			if (m_SelectCharacterIndex > CHARACTER_ID_START)
			{
				m_SelectCharacterIndex--;
			}
			else
			{
				m_SelectCharacterIndex = CHARACTER_ID_END;
			}
		}
		else
		{
			if (m_SelectCharacterIndex < CHARACTER_ID_END)
			{
				m_SelectCharacterIndex++;
			}
			else
			{
				m_SelectCharacterIndex = CHARACTER_ID_START;
			}
		}

		var detailPack = m_DicPack[m_SelectCharacterIndex];

		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN, false );

		// データ反映
		SetCharacterDisp(detailPack);

		{
			//TweenPosition Task
			var tP = TweenPosCloseUpTexture;

			// 左からこっち来る演出用
			// 右からこっち来る演出用
			if (isRight)
			{
				// Paging right brings the new character in from +50, and paging left brings it in
				// from -50.
				tP.from = m_CharacterRightFromPos;
			}
			else
			{
				tP.from = m_CharacterLeftFromPos;
			}

			tP.to = m_CharacterDefaultPos;
			tP.duration = CHARACTER_TWEEN_TIME;
			tP.ResetToBeginning();
			tP.PlayForward();

			//TweenAlpha Task
			var tAName = TweenAlphaName;
			tAName.from = 0f;
			tAName.to = 1f;
			tAName.duration = CHARACTER_TWEEN_TIME;
			tAName.ResetToBeginning();
			tAName.PlayForward();

			var tADescription = TweenAlphaDescription;
			tADescription.from = 0f;
			tADescription.to = 1f;
			tADescription.duration = CHARACTER_TWEEN_TIME;
			tADescription.ResetToBeginning();
			tADescription.PlayForward();
		}


		StartCoroutine(assetSetting());
		yield return null;

		//時間が来るまで待つ
		do
		{
			// The flag is held for the full tween time so OnDrag ignores new flicks until the
			// slide finishes.
			time += Time.deltaTime;
			yield return null;
		} while (time < CHARACTER_TWEEN_TIME);

		_isAnimatingNowCharacterView = false;
	}

	/// <summary>
	/// キャラ描画
	/// </summary>
	private void SetCharacterDisp(ClassPack in_Pack)
	{
		for (int i = 0; i < CharacterSelectCircle.objs.Count; i++)
		{
			CharacterSelectCircle.objs[i].SetActive(false);
		}
		// Selection dots are 0-based, so ID 1 lights dot 0.
		CharacterSelectCircle.objs[m_SelectCharacterIndex -1].SetActive(true);

		CharacterDetailObjs.textures[0].mainTexture = in_Pack.Detail.TextureBase;
		LabelClassName.text = in_Pack.Detail.strName;
		// Name and texture come from the pack, but the description is looked up by the current
		// selection index.
		LabelClassDesc.SetWrapText(getTextClassDescription(m_SelectCharacterIndex));
	}


	private string getTextClassDescription(int classID)
	{
		var textCache = Data.SystemText;

		switch (classID)
		{
		case 1:
			return textCache.Get("Load_0010");
		case 2:
			return textCache.Get("Load_0011");
		case 3:
			return textCache.Get("Load_0012");
		case 4:
			return textCache.Get("Load_0013");
		case 5:
			return textCache.Get("Load_0014");
		case 6:
			return textCache.Get("Load_0015");
		case 7:
			return textCache.Get("Load_0016");
		case 8:
			return textCache.Get("Load_0018");
		// IDs outside 1 to 8 give null.
		default:
			return null;
		}
	}

	private string getTextCharacterName(int classID)
	{
		var textCache = Data.SystemText;

		switch (classID)
		{
		case 1:
			return textCache.Get("Load_0003");
		case 2:
			return textCache.Get("Load_0004");
		case 3:
			return textCache.Get("Load_0005");
		case 4:
			return textCache.Get("Load_0006");
		case 5:
			return textCache.Get("Load_0007");
		case 6:
			return textCache.Get("Load_0008");
		case 7:
			return textCache.Get("Load_0009");
		case 8:
			return textCache.Get("Load_0017");
		default:
			return null;
		}
	}
}
