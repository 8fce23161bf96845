/*
 * Runs the arena two-pick class (or chaos leader) selection screen: Init wires the decide and
 * background buttons, then setClass or SetChaosChara preloads thumbnails, voices and the button
 * effect asynchronously, fills each panel and fades the panels in. Clicking a panel tweens it to
 * the centre, fades the others and shows its description; clicking the background or the top-bar
 * back button tweens it back. Deciding plays a fade-out coroutine and then Connect, which either
 * sends the pick through ConnectTask or reuses the selection already stored in arena data, and
 * finally fires DecideAction with the class id and chaos id. The _bClassMove flag blocks input
 * while tweens run and is cleared only by the iTween completion callbacks
 * OnCompleteClassCenterMove and EndReverse. Init must run first, because it fetches the view that
 * every other method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Object = UnityEngine.Object;
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TableData;
using Wizard.Scripts.Network.Data;
// using Wizard.Scripts.Network.Data.TableData.Arena.Matching;  (no such namespace; nothing here used it)
// using Wizard.Data.ArenaData;  (Data.ArenaData is a field, not a namespace: reached through it below)
using Wizard.Scripts.Network;
// using Wizard.Scripts.Network.Received;  (no such namespace; nothing here used it)

public abstract class TwoPickClassSelectBase : MonoBehaviour 
	{
		protected UICardList _uiCardList = null;
		/// <summary>
		/// Fetched in Init; every other method dereferences it, so Init has to be called before
		/// setClass, SetChaosChara or any click.
		/// </summary>
		protected TwoPickClassSelectView _viewData;
		/// <summary>
		/// Set by setClass or SetChaosChara; its length decides how many ClassObjs are used, and a
		/// length of 4 switches on the scaled four-panel layout.
		/// </summary>
		protected int[] classIds = null;
		/// <summary>
		/// Chosen class id. Connect may overwrite it with the id stored on the server side before
		/// DecideAction receives it.
		/// </summary>
		protected int _selectClassId = 0;
		/// <summary>
		/// Position of the chosen panel; it indexes ClassObjs and _defPositionArray.
		/// </summary>
		protected int _selectClassIndex = 0;
		/// <summary>
		/// Resting local positions, captured after any four-panel layout; ReverseToClassSelect and
		/// Reset move the panels back to them.
		/// </summary>
		private Vector3[] _defPositionArray = null;
		/// <summary>
		/// Leader-select voice id loaded on a click and unloaded again in EndReverse.
		/// </summary>
		private string _emotionVoiceStr = null;
		/// <summary>
		/// Receives the final class id and chaos id; the chaos id stays 0 outside chaos mode.
		/// </summary>
		public delegate void ClassDecideAction(int selectedClassId, int selectedChaosId);
		/// <summary>
		/// Called in return_ArenaClassChara without a null check, so it must be assigned before the
		/// player can decide.
		/// </summary>
		public ClassDecideAction DecideAction { protected get; set; }
		public GameObject ParentObject { get; set; }
		public List<string> LoadAssetList { get; set; }
		/// <summary>
		/// Gates every click handler here; Init sets it to true.
		/// </summary>
		public bool IsButtonEnable { get; set; }

		public const int LEFT = 0;
		public const int CENTER = 1;
		public const int RIGHT = 2;
		/// <summary>
		/// Index into NguiObjs.labels for the class name; LEADER_NAME_LABEL is the leader-name
		/// label.
		/// </summary>
		const int CLASS_NAME_LABEL = 0;
		const int LEADER_NAME_LABEL = 1;
		/// <summary>
		/// Index into NguiObjs.sprites for the class icon.
		/// </summary>
		const int CLASS_ICON = 0;
		/// <summary>
		/// A classIds length of CLASS_MAX + 1, that is 4, selects the four-panel layout.
		/// </summary>
		public const int CLASS_MAX = 3;
		/// <summary>
		/// Added to the class-name label x position to leave room for the icon.
		/// </summary>
		const int CLASS_ICON_WIDTH = 21;
		/// <summary>
		/// The selected panel's depth is raised to this so it draws above the others, which are
		/// reset to CLASS_DEFAULT_DEPTH.
		/// </summary>
		const int SELECTED_CLASS_DEPTH = 20;
		protected const int CLASS_DEFAULT_DEPTH = 10;		// クラス選択の初期デプス
		const string TWEEN_NAME = "class_move";
		/// <summary>
		/// Local position the chosen panel tweens to.
		/// </summary>
		static readonly Vector3 CLASS_CENTER_POS = new Vector3(-213, -65, 0);
		/// <summary>
		/// Class-name labels wider than this are clamped and set to shrink their text.
		/// </summary>
		const int CLASS_NAME_WIDTH_LIMIT = 290;

		// ヘッダーを操作するため
		protected TopBar _topBar = null;

		// 4クラスの場合に制御するための処理およびデータ
		// --->
		bool _bClassMove = false;
		/// <summary>
		/// Set in OnDestroy so that asset-load callbacks finishing afterwards stop before touching
		/// the view.
		/// </summary>
		bool _bOnDestory = false;
		/// <summary>
		/// True from a click until ReverseToClassSelect; OnClickScreen only reverses while it is
		/// set.
		/// </summary>
		bool _isClassChoice = false;
		/// <summary>
		/// Created in the load callback. OnCompleteClassCenterMove, ReverseToClassSelect and
		/// ClassDecideStart call SetActive on it without a null check, so loading must have
		/// finished first.
		/// </summary>
		GameObject _decideButtonEffect = null;
		/// <summary>
		/// Read when the effect is created, so a colour set before loading finishes still applies.
		/// </summary>
		private eColorCodeId _decideButtonEffectColorCodeId = eColorCodeId.DECISION_BTN_2_COLOR;
		/// <summary>
		/// Remains 0 unless a chaos leader is clicked or Connect takes the stored chaos selection.
		/// </summary>
		private int _selectedChaosId = 0;
		/// <summary>
		/// Set by SetChaosChara; it makes Connect take the chaos branch.
		/// </summary>
		protected bool _isChaos = false;

		/// <summary>
		/// 4クラスの場合とそうでない場合で処理を分ける
		/// </summary>
		bool _needScaleWhenMoving { get { return classIds.Length == 4; } }
		// <---


		// クラス情報表示エリア X座標
		readonly Vector3 FOUR_CLASS_SCALE = new Vector3 (0.75f, 0.75f, 0.75f);
		/// <summary>
		/// With FOUR_CLASS_POS_X_NEAR the four panels sit at x = -420, -140, 140 and 420, evenly
		/// spaced 280 apart around 0.
		/// </summary>
		const float FOUR_CLASS_POS_X_FAR = 420f;
		const float FOUR_CLASS_POS_X_NEAR = 140f;

		/// <summary>
		/// 一度遊んだプレイヤーのクラス名及びプレイヤー名の文字列色を計算します。
		/// </summary>
		private const float ALREADY_SELECTED_TEXT_COLOR_RATIO = 1 / 3f;
		/// <summary>
		/// Multiplies RGB by one third and keeps alpha, e.g. (0.9, 0.6, 0.3, 1) becomes (0.3, 0.2,
		/// 0.1, 1).
		/// </summary>
		private static Color MakeGreyColor(Color color)
		{
			return new Color(color.r* ALREADY_SELECTED_TEXT_COLOR_RATIO, color.g * ALREADY_SELECTED_TEXT_COLOR_RATIO, color.b * ALREADY_SELECTED_TEXT_COLOR_RATIO, color.a);
		}


		/// <summary>
		/// The onClick lists are cleared before the lambdas are added, so calling Init again does
		/// not stack handlers.
		/// </summary>
		public void Init(TopBar topBar)
		{
			_topBar = topBar;

			IsButtonEnable = true;
		
			_viewData = this.transform.GetComponent<TwoPickClassSelectView>();
			_viewData.TitleObj.labels[0].text = Wizard.Data.SystemText.Get("Arena_0007");
			// The description area stays hidden until a panel is clicked.
			_viewData.ChoiceBaseObject.SetActive(false);

			// 初期設定のままだと、オブジェクトが破棄された状態でボタンを触ると
			// 落ちるみたいなので削除
			_viewData.DecideButton.onClick.Clear();
			_viewData.DecideButton.onClick.Add(new EventDelegate(delegate
			{
				OnClickDecide();
			}));
			_viewData.ImageButton.onClick.Clear();
			_viewData.ImageButton.onClick.Add(new EventDelegate(delegate
			{
				OnClickScreen();
			}));
		}
		
		/// <summary>
		/// The four-panel layout is applied before positions are recorded, so the recorded
		/// positions are the ones the reverse tween returns to. Panels are activated at alpha 0 so
		/// RunClassIn can fade them in. ClassObjs needs at least classIds.Length entries.
		/// </summary>
		void InitClassObjects()
		{
			int loopMax = classIds.Length;
			if (loopMax == CLASS_MAX + 1)
			{
				Init4ClassSelection();
			}

			// 初期化
			_defPositionArray = new Vector3[loopMax];
			
			UIPanel[] panels = new UIPanel[loopMax];
			for (int i = 0; i < loopMax; i++)
			{
				_defPositionArray[i] = _viewData.ClassObjs[i].transform.localPosition;
				_viewData.ClassObjs[i].gameObject.SetActive(true);
				panels[i] = _viewData.ClassObjs[i].GetComponent<UIPanel>();
				panels[i].alpha = 0;
			}

		}


		/// <summary>
		/// Scales all four panels to 0.75 and spreads them horizontally, keeping their y and z,
		/// then switches the title text.
		/// </summary>
		void Init4ClassSelection()
		{
			for (int i = 0; i < 4; ++i)
			{
				_viewData.ClassObjs[i].transform.localScale = FOUR_CLASS_SCALE;
			}

			_bClassMove = false;

			// localPosition is a struct property, so each position is copied, changed and assigned
			// back.
			Vector3 localPositionOfNguiObject = _viewData.ClassObjs[0].transform.localPosition;
			localPositionOfNguiObject.x = -FOUR_CLASS_POS_X_FAR;
			_viewData.ClassObjs[0].transform.localPosition = localPositionOfNguiObject;

			localPositionOfNguiObject = _viewData.ClassObjs[1].transform.localPosition;
			localPositionOfNguiObject.x = -FOUR_CLASS_POS_X_NEAR;
			_viewData.ClassObjs[1].transform.localPosition = localPositionOfNguiObject;

			localPositionOfNguiObject = _viewData.ClassObjs[2].transform.localPosition;
			localPositionOfNguiObject.x =  FOUR_CLASS_POS_X_NEAR;
			_viewData.ClassObjs[2].transform.localPosition = localPositionOfNguiObject;

			localPositionOfNguiObject = _viewData.ClassObjs[3].transform.localPosition;
			localPositionOfNguiObject.x = FOUR_CLASS_POS_X_FAR;
			_viewData.ClassObjs[3].transform.localPosition = localPositionOfNguiObject;

			// タイトル文設定
			_viewData.TitleObj.labels[0].text = Wizard.Data.SystemText.Get("Competition_0084");
		}

		void Update()
		{
		}

		/// <summary>
		/// Restores the back button through the subclass and raises the flag that makes pending
		/// load callbacks return.
		/// </summary>
		virtual protected void OnDestroy()
		{
			SetBackButton();
			_bOnDestory = true;
		}

		/**
		設定するクラス取得
		*/
		public void setClass( int[] ids ,DeckData alreadySelectedDeck = null )
		{
			// Assigns the ids and lays out the panels, builds a preload list, shows a loading
			// indicator and fills the panels only once every asset is loaded.
			classIds = ids;
			InitClassObjects();
			// Leader data comes through the virtual GetCharacterParameter, so a subclass can
			// change which leader a class shows.
			Wizard.ClassCharacterMasterData[] classMasters = new Wizard.ClassCharacterMasterData[ids.Length];
			List<string> loadAssetList = new List<string>();
			for (int i = 0; i < ids.Length; i++)
			{
				// クラス別リーダーさんマスターの取得
				classMasters[i] = GetCharacterParameter(ids[i]);

				loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(classMasters[i].skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail));
				// The chara id is formatted as two digits, e.g. 5 gives "v/vo_btl_05.acb".
				loadAssetList.Add(string.Format("v/vo_btl_{0}.acb", classMasters[i].chara_id.ToString("00")));
			}
            //一度実施した場合は事前ロードのアセットリストに追加
            if (alreadySelectedDeck != null)
            {
                // A previously played deck's leader skin may differ from the default, so its
                // thumbnail is preloaded too; Contains keeps the path from being listed twice.
                string thumbnailPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(alreadySelectedDeck.GetSkinId(false).ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail);
                if (loadAssetList.Contains(thumbnailPath) == false)
                {
                    loadAssetList.Add(thumbnailPath);
                }
            }
            loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D));
			// The loading indicator is closed as the first step of the callback.
			UIManager.GetInstance().createInSceneCenterLoading( false , false , true );
			// The coroutine runs on UIManager rather than on this object, so it can finish after
			// this object is destroyed; that is why the callback checks _bOnDestory.
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
				{
					// The loaded paths are recorded for unloading before the destroyed check, so
					// they are recorded even when the view is already gone.
					UIManager.GetInstance().closeInSceneCenterLoading(true);
					// ロードアセットにクラス読み込み分を追規(二重読み込み対策)
					GetLoadAssetList().AddRange(loadAssetList);
			
					if (_bOnDestory == true)
						return;

					// The effect is created only once, even if setClass is called again.
					if (_decideButtonEffect == null)
					{
						_decideButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam
						{
							Parent = _viewData.DecideButton.gameObject,
							EffectName = "cmn_ui_btn_1",
							ColorCode = _decideButtonEffectColorCodeId,
							InitActive = false,
							UnloadAssetList = GetLoadAssetList()
						});
					}

					for (int i = 0; i < classIds.Length; i++)
					{
						int skinId = classMasters[i].skin_id;
						string charaName = classMasters[i].chara_name;
						
						// For the class of the previous deck, the panel shows that deck's leader
						// skin and name instead of the class default.
						bool isSelectedClass = alreadySelectedDeck != null &&
						                       alreadySelectedDeck.GetDeckClassID() == ids[i];
						if (isSelectedClass)
						{
							skinId = alreadySelectedDeck.GetSkinId(false);
							charaName = GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(skinId).chara_name;
						}
						Texture classTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true), true) as Texture;
						UITexture uiTexture = _viewData.ClassObjs[i].textures[0];
						uiTexture.mainTexture = classTexture;
						uiTexture.material = null;

						// 表示テキスト反映(クラス名)
						_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].text = classMasters[i]._className;
						
						// 表示テキスト反映(リーダー名)
						_viewData.ClassObjs[i].labels[LEADER_NAME_LABEL].text = charaName;

						// クラスによって色を変える設定を呼んでくる
						ClassCharaPrm.SetClassLabelSetting(_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL], (CardBasePrm.ClanType)classMasters[i].class_id);
						ClassCharaPrm.SetClassLabelSetting(_viewData.ClassObjs[i].labels[LEADER_NAME_LABEL], (CardBasePrm.ClanType)classMasters[i].class_id);


						// Labels of an already played class are dimmed to a third of their colour
						// and outline colour.
						if (isSelectedClass)
						{
							var panelObjectUIWidget = _viewData.ClassObjs[i];
						
							var labelSelectClass = panelObjectUIWidget.labels[CLASS_NAME_LABEL];
							panelObjectUIWidget.labels[CLASS_NAME_LABEL].color = MakeGreyColor(labelSelectClass.color);
							panelObjectUIWidget.labels[CLASS_NAME_LABEL].effectColor = MakeGreyColor(labelSelectClass.effectColor);
							var labelLeaderName = panelObjectUIWidget.labels[LEADER_NAME_LABEL];
							panelObjectUIWidget.labels[LEADER_NAME_LABEL].color = MakeGreyColor(labelLeaderName.color);
							panelObjectUIWidget.labels[LEADER_NAME_LABEL].effectColor = MakeGreyColor(labelLeaderName.effectColor);
						}


						// 文字サイズチェック
						if (_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width > CLASS_NAME_WIDTH_LIMIT)
						{
							// An overly wide name is clamped to 290 and shrinks its text to fit.
							_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].overflowMethod = UILabel.Overflow.ShrinkContent;
							_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width = CLASS_NAME_WIDTH_LIMIT;
						}

						// Centres the label and shifts it right by the icon width; e.g. a width of
						// 290 gives x = -145 + 21 = -124. Width is an int, so the halving
						// truncates.
						Vector3 localPositionOfNguiObject = new Vector3(-_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width / 2 + CLASS_ICON_WIDTH, _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].gameObject.transform.localPosition.y, 0f);
						_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].gameObject.transform.localPosition = localPositionOfNguiObject;

						
						// 表示テキスト反映(クラスアイコン)
						_viewData.ClassObjs[i].sprites[CLASS_ICON].spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)classMasters[i].class_id);

						// NGUI resolves the handler by method name, so renaming onClickClassImage
						// breaks the binding. Parameter 0 receives the class id and parameter 1
						// the panel index.
						EventDelegate ev = new EventDelegate(this, "onClickClassImage");
						ev.parameters[0].value = classMasters[i].class_id;
						ev.parameters[1].value = i;

						// Clearing first keeps a repeated setClass from stacking handlers.
						_viewData.ClassObjs[i].GetComponent<UIButton>().onClick.Clear();
						_viewData.ClassObjs[i].GetComponent<UIButton>().onClick.Add(ev);

						// One coroutine starts per panel, and each one fades in the title and
						// every panel.
						StartCoroutine(RunClassIn());
					}

				}, true));
		}

		/// <summary>
		/// Chaos variant of setClass: classIds come from the candidates, leaders are looked up by
		/// chara id, and each panel is filled through TwoPickClassSelectCharaPanel. There is no
		/// previous-deck dimming.
		/// </summary>
		public void SetChaosChara(CandidateChaos.ChaosCharaData[] charaData,int chaosNum)
		{
			_isChaos = true;
			classIds = charaData.Select(data => data.ClassId).ToArray();
			InitClassObjects();
			
			var charaMasters = new Wizard.ClassCharacterMasterData[charaData.Length];
			var loadAssetList = new List<string>();
			for (int i = 0; i < charaData.Length; i++)
			{
				// キャラクターマスターの取得
				charaMasters[i] = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaData[i].CharaId);

				loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(charaMasters[i].skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail));
				// Same two-digit voice file name as in setClass, written with a format specifier.
				loadAssetList.Add(string.Format("v/vo_btl_{0:00}.acb", charaMasters[i].chara_id));
			}
			loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D));
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
			{
				UIManager.GetInstance().closeInSceneCenterLoading( true );
				GetLoadAssetList().AddRange(loadAssetList);
				
				if (_bOnDestory) return;

				// Unlike setClass, the effect is created here without checking for an existing
				// one.
				_decideButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam
				{
					Parent = _viewData.DecideButton.gameObject,
					EffectName = "cmn_ui_btn_1",
					ColorCode = _decideButtonEffectColorCodeId,
					InitActive = false,
					UnloadAssetList = GetLoadAssetList()
				});

				for (int i = 0; i < charaData.Length; i++)
				{
					var panel = _viewData.ClassObjs[i].GetComponent<TwoPickClassSelectCharaPanel>();
					Texture charaTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(charaMasters[i].skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true), true) as Texture;
					panel.SetChaosCharaPanel(charaTexture, charaData[i].ChaosId, charaData[i].ClassId, charaMasters[i].chara_name,charaData[i].SourceClassIds,chaosNum);

					// Copies of the loop values, so each lambda captures its own index and data
					// instead of the shared loop variable.
					var index = i;
					var data = charaData[i];
					
					
					_viewData.ClassObjs[i].GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate
					{
						OnClickChaosChara(index, data);
					}));

					StartCoroutine(RunClassIn());
				}
			}, true));
			// Runs immediately, before the asynchronous load completes.
			_viewData.TitleObj.labels[0].text = Wizard.Data.SystemText.Get("Chaos_DeckSelect");
		}

		/**
		プレイヤークラス画像(背景部分)インアニメーション
		*/
		IEnumerator RunClassIn()
		{

			int loadEffectMax = 0;
			int loadedEffectNum = 0;

			while (true)
			{
				if ( loadedEffectNum == loadEffectMax )
				{
					break;
				}

				yield return null;
			}

			// Fades the title's parent and every panel to full opacity over 0.5 s.
			TweenAlpha.Begin(_viewData.TitleObj.transform.parent.gameObject, 0.5f , 1.0f);
			
			for (int i = 0; i < classIds.Length; i++)
			{
				TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f , 1.0f);
			}
		}

		/**
		クラス選択Onclick
		*/
		public void onClickClassImage(int inClassId, int inClassIndex)
		{
			if (!IsButtonEnable)
			{
				return;	
			}

			//クラスオブジェクトをクリックしてすぐに画面オブジェクトを破棄しているとき&既にクラスを選択しているときNG
			if (!_bClassMove)
			{
				// Only reached while no tween is running. After storing the pick, _bClassMove is
				// set below and blocks further clicks until OnCompleteClassCenterMove.
				_selectClassId = inClassId;
				_selectClassIndex = inClassIndex;
				_isClassChoice = true;

				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				
				// During NGUI click dispatch UIButton.current is the clicked panel's button.
				GameObject selectedClassObj = UIButton.current.gameObject;

				// クラスを移動エフェクト
				iTween.MoveTo(selectedClassObj.gameObject, iTween.Hash(
						"name", TWEEN_NAME,
						"position", CLASS_CENTER_POS,
						"time", 0.5f,
						"islocal", true,
						"easetype", iTween.EaseType.easeOutExpo,
						"oncomplete", "OnCompleteClassCenterMove",
						"oncompletetarget", gameObject));

				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);
				
				// 4クラスの場合は、サイズを変更する
				if (_needScaleWhenMoving)
				{
					// In the four-panel layout the panels sit at 0.75 scale, so the chosen one
					// grows back to 1 while it moves.
					iTween.ScaleTo(selectedClassObj.gameObject, iTween.Hash(
							"name", "onClickClassImage_scale",
							"scale", Vector3.one,
							"time", 0.5f,
							"islocal", true,
							"easetype", iTween.EaseType.easeOutExpo));
				}
				
				// クラスの移動中は動かせないように制御
				_bClassMove = true;
				// 選択画像以外を下げる
				selectedClassObj.GetComponent<UIPanel>().depth = SELECTED_CLASS_DEPTH;
				
				// 選択中は、ボタン自体を非アクティブ化する
				selectedClassObj.GetComponent<UIButton>().isEnabled = false;

				
				// プレイヤーとのインタラクション
				Wizard.ClassCharacterMasterData masterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(inClassId, true);
				// The voice is taken from the class's default leader skin, found by class id. It
				// is loaded, then played in the callback.
				int skinId = masterData.skin_id;
				_emotionVoiceStr = GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(skinId.ToString())[ClassCharaPrm.EmotionType.LEADER_SELECT].GetVoiceId(false);
				GameMgr.GetIns().GetSoundMgr().LoadVoice(_emotionVoiceStr, () =>
					{
						var loadAssetList = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
						GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId, loadAssetList, "",false);
					});
				
				// クラスの出現演出
				for (int i = 0; i < classIds.Length; i++)
				{
					// もしクラス選択をしている場合は閉じる
					if (classIds[i] != inClassId)
					{
						// The other panels fade out over ThumbnailAlphaDuration and drop back to
						// the default depth.
						TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, _viewData.ThumbnailAlphaDuration, 0);
					    _viewData.ClassObjs[i].gameObject.GetComponent<UIPanel>().depth = CLASS_DEFAULT_DEPTH;
					}
				}
				
				// 表示切り替え
				_viewData.ChoiceBaseObject.SetActive(true);
				// Resetting alpha to 0 makes the description area fade in from transparent on
				// every pick.
				_viewData.ChoiceBaseObject.GetComponent<UIPanel>().alpha = 0;
				TweenAlpha.Begin(_viewData.ChoiceBaseObject, _viewData.TwopickClassInfoTextAlphaDuration, 1.0f);
				
				// クラス説明テキストを更新する
				_viewData.ChoiceClassInfoLabel.text = Wizard.Data.SystemText.Get("Class_Selection_" + inClassId.ToString("0000"));
				
				// 戻るボタンを戻る以外機能しないように設定する
				_topBar.SetBackButtonEvent(gameObject,
				                           UIManager.ViewScene.MyPage,
				                           new EventDelegate(delegate
				                                             {
					                                             // The top-bar back button now undoes the pick.
					                                             // SetBackButton restores it in EndReverse,
					                                             // ClassDecideStart and OnDestroy.
					                                             ReverseToClassSelect();
				                                             }));
			}
		}

		/// <summary>
		/// カオスクラス選択のコールバック
		/// </summary>
		private void OnClickChaosChara(int index, CandidateChaos.ChaosCharaData charaData)
		{
			// The same gates as onClickClassImage: disabled buttons or a running tween end the
			// click.
			if (!IsButtonEnable) return;
			// 遷移中だったら何もしない
			if (_bClassMove) return;

			_selectClassId = charaData.ClassId;
			_selectClassIndex = index;
			// The chaos id is kept so DecideAction and Connect can report it.
			_selectedChaosId = charaData.ChaosId;
			_isClassChoice = true;


			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			// The clicked panel is the button currently dispatching the event.
			GameObject selectedClassObj = UIButton.current.gameObject;

			// クラスを移動エフェクト
			iTween.MoveTo(selectedClassObj.gameObject, iTween.Hash(
				"name", TWEEN_NAME,
				"position", CLASS_CENTER_POS,
				"time", 0.5f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo,
				"oncomplete", "OnCompleteClassCenterMove",
				"oncompletetarget", gameObject));

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);
				
			// クラスの移動中は動かせないように制御
			_bClassMove = true;
			// 選択画像以外を下げる
			selectedClassObj.GetComponent<UIPanel>().depth = SELECTED_CLASS_DEPTH;
				
			// 選択中は、ボタン自体を非アクティブ化する
			selectedClassObj.GetComponent<UIButton>().isEnabled = false;

				
			// プレイヤーとのインタラクション
			var masterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaData.CharaId);
			var skinId = masterData.skin_id;
			_emotionVoiceStr = GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(skinId.ToString())[ClassCharaPrm.EmotionType.LEADER_SELECT].GetVoiceId(false);
			GameMgr.GetIns().GetSoundMgr().LoadVoice(_emotionVoiceStr, () =>
				GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId, Cute.Toolbox.ResourcesManager.CardListAssetPathList, "", false));
				
			// クラスの出現演出
			for (int i = 0; i < classIds.Length; ++i)
			{
				// もしクラス選択をしている場合は閉じる
				if (i != index)
				{
					TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, _viewData.ThumbnailAlphaDuration, 0);
					_viewData.ClassObjs[i].gameObject.GetComponent<UIPanel>().depth = CLASS_DEFAULT_DEPTH;
				}
			}
				
			// 表示切り替え
			_viewData.ChoiceBaseObject.SetActive(true);
			_viewData.ChoiceBaseObject.GetComponent<UIPanel>().alpha = 0;
			TweenAlpha.Begin(_viewData.ChoiceBaseObject, _viewData.TwopickClassInfoTextAlphaDuration, 1.0f);
				
			// クラス説明テキストを更新する
			_viewData.ChoiceClassInfoLabel.text = GetChaosDeckDesc(charaData.ChaosId);

			// Only the chaos path disables the hardware back key; EndReverse and ClassDecideStart
			// enable it again.
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

			// 戻るボタンを戻る以外機能しないように設定する
			_topBar.SetBackButtonEvent(gameObject,
				UIManager.ViewScene.MyPage,
				new EventDelegate(delegate
				{
					ReverseToClassSelect();
				}));
		}
		
		/**
		クラス選択完了
		*/
		protected void OnCompleteClassCenterMove()
		{
			// クラス操作可能にする
			_bClassMove = false;
			// iTween calls this by name on gameObject when the centre move ends. It clears
			// _bClassMove so a reverse or decide is possible, starts the highlight effect on the
			// chosen panel and shows the decide-button effect.
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1, _viewData.ClassObjs[_selectClassIndex].gameObject);
			_decideButtonEffect.SetActive(true);
		}

 		/**
		クラス選択の画面閉じるイベント
		*/
		public void OnClickScreen()
		{
			if (!IsButtonEnable)
			{
				return;
			}

			// さらに操作可能かつ選択中であれば反応する
			if (!_bClassMove && _isClassChoice)
			{
				// Only acts when no tween is running and a panel is chosen.
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL, false);
				// クラス選択に戻す
				ReverseToClassSelect();
			}
		}

		/**
		クラス選択に戻る
		*/
		void ReverseToClassSelect()
		{
			// クラスの移動中は動かせないように制御
			if (!_bClassMove)
			{
				// Ignored while a tween runs. It sets _bClassMove, which only EndReverse clears
				// once the chosen panel is home again.
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);
				
				_isClassChoice = false;
				// クラスの移動中は動かせないように制御
				_bClassMove = true;
				
				// クラス移動演出
				for (int i = 0; i < classIds.Length; ++i)
				{
					// Only the chosen panel tweens back, and its completion triggers EndReverse;
					// the other panels fade back to full opacity.
					if (i == _selectClassIndex)
					{
						iTween.MoveTo(_viewData.ClassObjs[i].gameObject, iTween.Hash(
								"position", _defPositionArray[i],
								"time", 0.5f,
								"islocal", true,
								"easetype", iTween.EaseType.easeOutExpo,
								"oncomplete", "EndReverse",
								"oncompletetarget", gameObject));

						// 4クラスの場合は、縮小処理を含める
						if (_needScaleWhenMoving)
						{
							// The chosen panel returns to the 0.75 four-panel scale.
							iTween.ScaleTo(_viewData.ClassObjs[i].gameObject, iTween.Hash(
									"name", "reverseToClassSelect_Scale",
									"scale", FOUR_CLASS_SCALE,
									"time", 0.5f,
									"islocal", true,
									"easetype", iTween.EaseType.easeOutExpo));
						}
					}
					else
					{
						TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f, 1.0f);
					}

					// Runs once per loop pass, always on the chosen panel.
					GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1, _viewData.ClassObjs[_selectClassIndex].gameObject);
				}

				_decideButtonEffect.SetActive(false);
			
				// 表示切り替え
				_viewData.ChoiceBaseObject.SetActive(true);
				_viewData.ChoiceBaseObject.GetComponent<UIPanel>().alpha = 0;
				TweenAlpha.Begin(_viewData.ChoiceBaseObject, 0.5f, 0);
			}
		}

		/**
		リセット処理
		*/
		public void Reset()
		{
			// クラスタイトル文フェードイン
			TweenAlpha.Begin(_viewData.TitleObj.transform.parent.gameObject, 0.0f, 0);
			TweenAlpha.Begin(_viewData.TitleObj.gameObject, 0 , 1.0f);

			// Uses _defPositionArray, so it needs a prior setClass or SetChaosChara. It re-enables
			// the panels, restores their positions and makes them opaque.
			for (int i = 0; i < classIds.Length; i++)
			{
				// クラス画像ボタンの非選択化解除
				_viewData.ClassObjs[i].GetComponent<UIButton>().isEnabled = true;
				_viewData.ClassObjs[i].transform.localPosition = _defPositionArray[i];
				// Scale returns to 1 even in the four-panel layout.
				_viewData.ClassObjs[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				UIPanel panelClass = _viewData.ClassObjs[i].GetComponent<UIPanel>();
				panelClass.alpha = 1;
			}
		}

		/**
		クラス選択に戻った後に実行する処理
		*/
		protected void EndReverse()
		{
			// クラスの移動制御を解除する
			_bClassMove = false;
			// Restores the top-bar back button and the hardware back key, re-enables every panel
			// button in the view, then unloads the selection voice.
			SetBackButton();
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
			
			// ボタンを選択可能にする(Reset時にクラスを再度setしているためここでisEnabledを実行）
			for (var i = 0; i < _viewData.ClassObjs.Length; i++)
			{
				_viewData.ClassObjs[i].gameObject.GetComponent<UIButton>().isEnabled = true;
			}
			GameMgr.GetIns().GetSoundMgr().UnloadVoice(_emotionVoiceStr);
		}

		/**
		クラス決定ボタン押下イベント
		*/
		public void OnClickDecide()
		{
			// Ignored while buttons are disabled; otherwise it starts the decide sequence and
			// plays its sound.
			if (!IsButtonEnable)
			{
				return;
			}
			//ここでセッションを取る。
			ClassDecideStart();

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);
		}



		/**
		クラス決定開始(セッション取っておけば、ミスマッチでもセッションクローズしない)
		*/
		protected void ClassDecideStart()
		{
			// The loading screen opened here is closed in return_ArenaClassChara.
			UIManager.GetInstance().createInSceneLoading( true , false , true , -1 );

			_decideButtonEffect.SetActive(false);
			
			// The temporary back handler from the pick is replaced before leaving.
			SetBackButton();
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

			StartCoroutine(RunClassOut());

		}
		
		/**
		クラスフェードアウト
		*/
		IEnumerator RunClassOut()
		{
			// タイトルフェードアウト
			TweenAlpha.Begin(_viewData.TitleObj.gameObject, 0.5f , 0);

			// The panel chosen in the last click, picked by index.
			NguiObjs classObj = _viewData.ClassObjs[_selectClassIndex];
			// 決定ボタンの下部に表示されているテキスト群を非表示にする
			TweenAlpha.Begin(_viewData.ChoiceBaseObject, 0.5f, 0);
			
			// The panel slides to x = 0 over 1 s; after a 1 s wait it fades and shrinks over 0.5 s
			// while the highlight is swapped for a burst effect, and after another 0.5 s Connect
			// runs, about 1.5 s after deciding.
			iTween.MoveTo(classObj.gameObject, iTween.Hash("x", 0f
					, "time", 1.0f
					, "islocal", true
					, "easetype", iTween.EaseType.easeOutExpo));

			yield return new WaitForSeconds(1.0f);

			TweenAlpha.Begin(classObj.gameObject, 0.5f, 0);
			iTween.ScaleTo(classObj.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);

			GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1, classObj.gameObject);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_CLASS_2, classObj.transform.position);

			yield return new WaitForSeconds(0.5f);
			
			Connect();
		}
		
		/// <summary>
		/// A stored id of 0 means no selection is on record, so the local pick is sent through
		/// ConnectTask. The message string matches return_ArenaClassChara's name. Otherwise the
		/// stored ids replace the local pick and the callback runs at once.
		/// </summary>
		public void Connect()
		{
			if(_isChaos)
			{
				CandidateChaos candidateChaos = Wizard.Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos;

				if ( candidateChaos.SelectedChaosId == 0 )
				{
					ConnectTask(gameObject, "return_ArenaClassChara", _selectedChaosId);
				}
				else
				{
					// The stored chaos and class ids replace the local pick.
					_selectedChaosId = candidateChaos.SelectedChaosId;
					_selectClassId = candidateChaos.SelectedClassId;
					return_ArenaClassChara();
				}
			}
			else
			{
				// GetClassInfo may return null; null and a stored id of 0 both lead to sending the
				// local pick.
				CandidateClass candidateClass = GetClassInfo();

				if ( candidateClass == null || candidateClass.selectedClassId == 0 )
				{
					ConnectTask(gameObject, "return_ArenaClassChara", _selectClassId);
				}
				else
				{
					_selectClassId = candidateClass.selectedClassId;
					return_ArenaClassChara();
				}
			}


		}

		/// <summary>
		/// Closes the loading screen opened in ClassDecideStart, then hands both ids to
		/// DecideAction.
		/// </summary>
		void return_ArenaClassChara()
		{
			// コールバック発火
			UIManager.GetInstance().closeInSceneLoading(true);
			DecideAction( _selectClassId, _selectedChaosId );
		}


		/**
		決定ボタンエフェクトの色設定です。
		*/
		public void SetDecideButtonEffectColor(eColorCodeId colorCodeId)
		{
			// Storing the colour first means an effect created later also uses it; an existing
			// effect is recoloured at once.
			_decideButtonEffectColorCodeId = colorCodeId;
			if (_decideButtonEffect != null)
			{
				MotionUtils.ChangeParticleSystemColor(_decideButtonEffect, ColorCode.Get(colorCodeId), null);
			}
		}

		/**
		選択できないクラスを設定する処理
		*/
		public void SetCannotSelectClass(int classId)
		{
			// Only the first panel whose class id matches is marked. The title changes even when
			// no panel matches.
			for (int i = 0; i < classIds.Length; i++)
			{
				if (classIds[i] == classId)
				{
					_viewData.ClassObjs[i].GetComponent<TwoPickClassSelectCharaPanel>().SetAsCannotSelect();
					break;
				}
			}

			_viewData.TitleObj.labels[0].text = Wizard.Data.SystemText.Get("Competition_0085");
		}

		/**
		キャラの設定取得
		
		@param inClassId クラスＩＤ
		@return キャラクター設定データ
		*/
		virtual protected Wizard.ClassCharacterMasterData GetCharacterParameter(int inClassId)
		{
			// Default lookup by class id; subclasses can override which leader data a class uses.
			Wizard.ClassCharacterMasterData classMaster = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(inClassId , true);
			
			return classMaster;
		}

		protected abstract GameObject GetUIBaseGameObject();  // ベースのゲームオブジェクトを取得する
		/// <summary>
		/// Loaded asset paths are appended here, and the same list is passed as the unload list of
		/// the decide-button effect.
		/// </summary>
		protected abstract List<string> GetLoadAssetList();   // 破棄時のアンロードリソース
		/// <summary>
		/// May return null; Connect treats null like an empty selection.
		/// </summary>
		protected abstract CandidateClass GetClassInfo();

		/// <summary>
		/// Called on destroy, after a reverse and when deciding, to restore the top-bar back
		/// behaviour.
		/// </summary>
		protected abstract void SetBackButton();
		/// <summary>
		/// Sends the chosen id; msg carries the name of the method to call afterwards.
		/// </summary>
		protected abstract void ConnectTask(GameObject sendObj, string msg,int classId);
		protected abstract string GetChaosDeckDesc(int chaosId);
	}
