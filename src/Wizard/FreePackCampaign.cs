/*
 * Runs a free card-pack campaign screen where the player opens one of several treasure boxes. On
 * open it reads the campaign box data and marks the boxes already opened. It also derives the
 * prize texture, effect and sub-prize thumbnail from the prize rank, then loads textures, effects
 * and sound effects. After loading it builds the background, plays the title intro and only then
 * lets the boxes be opened. A box calls LockTreasureBox when selected and ShowTresureGotPopup when
 * opened; PlayAnimationPopup builds the result popup and ExitPopUp waits for a tap. That tap runs
 * DeletePopUp and then ExitCampaignScene, which shows the prize over the chosen box and sends a
 * background tap to MyPage. _isWinningTicket, _prizeName and _subPrizeName are set once in onOpen
 * and read by all later steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using System;

namespace Wizard
{
	/// <summary>
	/// Box id is the list index plus one throughout this class, both in calls to the boxes and in
	/// ids coming back from them or from the campaign data.
	/// </summary>
	public class FreePackCampaign : UIBase
	{
		// ロードする画像、エフェクトのパス
		private const string BG_TEXTURE_PATH = "bg_ametsuchi_gate_1_1";
		/// <summary>
		/// Prize text texture used for every rank except Gold; TEXT_TEXTURE_RARE_PATH replaces it
		/// when the rank is Gold.
		/// </summary>
		private const string TEXT_TEXTURE_PATH = "free_card_pack_10";
		private const string TEXT_TEXTURE_RARE_PATH = "free_card_pack_20";
		/// <summary>
		/// Logo texture that TitleAnimation expands vertically from a near-zero height.
		/// </summary>
		private const string TITLE_TEXTURE_PATH = "free_card_pack_box_campaign_logo_2023"; 
		private const string BG_EFFECT_PATH = "scn_bg_ametsuchi_gate_1"; 
        private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f; // キャンペーンTOPの曲から、キャンペーンシーンの切り替え時のBGM再生間隔

		/// <summary>
		/// Opened-box effect for non-Gold ranks; the _20 variant is used when the rank is Gold.
		/// </summary>
		private const string TREASURE_OPENED_EFFECT_10_PATH = "cmn_campaign_back_1";
		private const string TREASURE_OPENED_EFFECT_20_PATH = "cmn_campaign_back_2";
		private const string TITLE_EFFECT_PATH = "cmn_campaign_logo_1"; 

		// キャンペーンシーンの各アセット名
		private const string SE_SYS_CAMPAIGN_LOGO_01 = "se_sys_campaign_logo_01";
		private const string SE_SYS_CAMPAIGN_BACK_01 = "se_sys_campaign_back_01";
		private const string SE_SYS_CAMPAIGN_BACK_02 = "se_sys_campaign_back_02";
		/// <summary>
		/// Sub-prize thumbnails, picked in onOpen by rank: orb piece for Silver, legend ticket for
		/// Bronze, rupy for SilverBox.
		/// </summary>
		private const string THUMBNAIL_RUPY = "free_card_pack_rupy";
		private const string THUMBNAIL_ORB_PIECE = "free_card_pack_orb_piece";
		private const string THUMBNAIL_LEGEND_TICKET = "free_card_pack_ticket_90001";

		/// <summary>
		/// Sorting orders inside a sorting layer: the title effect (22) draws above the background
		/// effect (10); order 15 is used for the opened-box effect on the "Loading" layer.
		/// </summary>
		public const int TITLE_EFFECT_ORDER = 22;
		public const int TREASURE_IDLE_EFFECT_ORDER = 15;
		public const int BG_EFFECT_ORDER = 10;

		// 宝箱から出現するアイテムのサイズ
		public const float SUB_ITEM_WIDTH = 80f;
		public const float ITEM_TEXT_DIST = 55f;  // 副賞テキストとアイテムの距離
		private const float ITEM_ANIMATION_SPEED = 0.5f; // 副賞の出現スピード

		/// <summary>
		/// Distance the sub-reward row slides left while it fades in.
		/// </summary>
		private const float SLIDE_SUB_REWARD_DISTANCE = 10f;

		[SerializeField]
		private List<GameObject> _treasureBox = new List<GameObject>(); //最初に出てくる三つの宝箱

		[SerializeField]
		private GameObject _itemPanel;

		[SerializeField]
		private GameObject _bgPanel;

		[SerializeField]
		private GameObject _titleEffectPanel;

		[SerializeField] GameObject _objTouchRoot; // 当選時にタッチを促すプレハブ

		[SerializeField] GameObject _objSelectRoot; //「どれでもOK」テキスト

		[SerializeField] UITexture _packGetTexture; //宝箱からもらった画像

		/// <summary>
		/// Filled in the load callback in the same order as _treasureBox, so index i always refers
		/// to the same box in both lists.
		/// </summary>
		private List<FreePackTreasureBox> _freePackTresureBox = new List<FreePackTreasureBox>();
		/// <summary>
		/// One flag per box; the data's 1-based opened ids set the matching index to true.
		/// </summary>
		private List<bool> _isOpenedBoxList = new List<bool>();
		private int _selectedBoxId = 100;
		private Wizard.UI.LoginBonus.FreeCardPackBoxData _cardPackBoxData;
		/// <summary>
		/// Asset paths requested by LoadResource; the same list is handed to LoadAssetGroupAsync.
		/// </summary>
		[NonSerialized] public List<string> _loadFileList = new List<string>();

		[SerializeField] UITexture _bgTexture; //背景アニメーションの画像
		[SerializeField] UITexture _textTexture; //タイトルのテキスト画像

		[SerializeField] GameObject _gotTreasureTextPrefab; //タップしたときに出るポップアッププレハブ
		private GameObject _touchRootPopup;
		private GameObject _treasureEffect;
		private GameObject _gotTreasureText; //出現中に手に入れたものを表示するポップアップ画像
		private TweenAlpha _tweenAlphaTouchLabel;
		private UILabel _labelTouchRootPopup;

		[SerializeField] BoxCollider _colliderBackGround;
		/// <summary>
		/// Taken from the popup's background sprite in PlayAnimationPopup; ExitPopUp attaches the
		/// close handler to it.
		/// </summary>
		private BoxCollider _colliderPopUp;

		private string _prizeName;
		private bool _isWinningTicket;
		private string _subPrizeName;

		protected override void onOpen()
		{
			base.onOpen();

			// The "any is OK" prompt and the prize texture stay hidden until TitleAnimation and
			// ExitCampaignScene show them.
			_objSelectRoot.SetActive(false);
			_packGetTexture.gameObject.SetActive(false);

			_cardPackBoxData = Data.Load.data.FreeCardPackData;
			// Must run before OpenedBoxList and PrizeRank are read below.
			_cardPackBoxData.ConvertJsonData();

			// Flags are created first so the indexed writes below are in range; an opened id of 2
			// sets index 1, and an id above the box count would throw ArgumentOutOfRangeException.
			for(int i = 0;i < _treasureBox.Count;i++)
			{
				_isOpenedBoxList.Add(false);
			}
			for(int i = 0;i < _cardPackBoxData.OpenedBoxList.Count;i++)
			{
				_isOpenedBoxList[_cardPackBoxData.OpenedBoxList[i] - 1] = true;
			}

			// Gold alone selects the rare text, the _20 opened effect and the back_02 sound effect
			// later on.
			_isWinningTicket = _cardPackBoxData.PrizeRank == (int)Wizard.UI.LoginBonus.FreeCardPackItem.PrizeTypeValue.Gold;
			_prizeName = _isWinningTicket ? TEXT_TEXTURE_RARE_PATH : TEXT_TEXTURE_PATH;

			// Only these three ranks set a sub-prize thumbnail; PlayAnimationPopup shows the
			// sub-reward row only for ranks other than Gold and Gold24H.
			switch(_cardPackBoxData.PrizeRank)
			{
				case (int)Wizard.UI.LoginBonus.FreeCardPackItem.PrizeTypeValue.Silver:
					_subPrizeName = THUMBNAIL_ORB_PIECE;
					break;
				case (int)Wizard.UI.LoginBonus.FreeCardPackItem.PrizeTypeValue.Bronze:
					_subPrizeName = THUMBNAIL_LEGEND_TICKET;
					break;
				case (int)Wizard.UI.LoginBonus.FreeCardPackItem.PrizeTypeValue.SilverBox:
					_subPrizeName = THUMBNAIL_RUPY;
					break;
			}
			// The background tap stays off until ExitCampaignScene installs its handler.
			_colliderBackGround.enabled = false;
			// The touch label's tween is cached here so ExitCampaignScene can reset and replay it.
			_tweenAlphaTouchLabel = _objTouchRoot.GetComponent<NguiObjs>().labels[0].gameObject.GetComponent<TweenAlpha>();

			// Box setup, the BGM switch and OpenPage wait until every asset and sound effect has
			// loaded, so the later LoadObject calls find their objects.
			LoadResource(() =>
			{
				for(int i = 0;i < _treasureBox.Count;i++)
				{
					_freePackTresureBox.Add(_treasureBox[i].GetComponent<FreePackTreasureBox>());
					// The box receives its 1-based id, and the last argument tells it whether it
					// starts opened.
					if(!_isOpenedBoxList[i])
					{
						//あける前の宝箱
						StartCoroutine(_freePackTresureBox[i].Initialize(i + 1, _cardPackBoxData.CampaignId, _cardPackBoxData.PrizeRank, false));
					}
					else
					{
						//あけた後の宝箱
						StartCoroutine(_freePackTresureBox[i].Initialize(i + 1, _cardPackBoxData.CampaignId, _cardPackBoxData.PrizeRank, true));
					}
					// The box reports a selection through LockTreasureBox and an opening through
					// ShowTresureGotPopup with its id.
					_freePackTresureBox[i].TreasureSelectedHandler = LockTreasureBox;
					_freePackTresureBox[i].TreasureOpenedHandler = ShowTresureGotPopup;
				}

				// キャンペーンBGM再生の切り替え
				SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
				// Switches only when the title BGM is not already playing, so a running track is
				// not restarted.
				if ( ! soundMgr.IsPlayBGM( Bgm.BGM_TYPE.TITLE ) ) {
		            soundMgr.Stop_Play_BGM( Bgm.BGM_TYPE.TITLE, null, FreePackCampaign.TRANSITIONAL_BGM_DELAY_TIME);
				}

				OpenPage();
			});
			
		}

		protected override void onClose()
		{
			// Removes the result popup, which PlayAnimationPopup parents to this object, before
			// the base close runs.
			Destroy(_gotTreasureText);
			base.onClose();
		}

		/// <summary>
		/// Waits 0.2 seconds, readies the view scene, then calls onFinish, which OpenPage uses to
		/// start TitleAnimation.
		/// </summary>
		private IEnumerator CreateFadeOpen( Action  onFinish )
		{
			yield return new WaitForSeconds(0.2f);
			//表示するタイミングを合わせるため先にメニューを作る
			UIManager.GetInstance().OnReadyViewScene(true, null, null);
			onFinish.Call();
		}

		/// <summary>
		/// Each path helper is called with isFetch false to build the load list and with isFetch
		/// true when fetching the loaded object.
		/// </summary>
		private string GetStoryBackGroundTexturePath(bool isFetch)
		{
			return Toolbox.ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.StoryBackground, isFetch);
		}

		private string GetFreeCardPackTexturePath(string textPath, bool isFetch)
		{
			return Toolbox.ResourcesManager.GetAssetTypePath(textPath, ResourcesManager.AssetLoadPathType.FreeCardPack, isFetch);
		}

		private string GetItemTexturePath(string itemPath, bool isFetch)
		{
			return Toolbox.ResourcesManager.GetAssetTypePath(itemPath, ResourcesManager.AssetLoadPathType.Item, isFetch);
		}

		private string GetEffectPath(string effectPath, bool isFetch)
		{
			return Toolbox.ResourcesManager.GetAssetTypePath(effectPath, ResourcesManager.AssetLoadPathType.Effect2D, isFetch);
		}

		/// <summary>
		/// The counter starts at the list size and each load callback lowers it by one. The
		/// coroutine polls once per frame until it reaches zero, so an empty list finishes at once.
		/// If a callback is never invoked, it keeps waiting.
		/// </summary>
		private IEnumerator LoadFreeCardPackSe(List<string> loadList, Action onFinish)
		{
			var counter = loadList.Count;
			for( int i = 0; i < loadList.Count; i++ )
			{
				//SE読み込み
				GameMgr.GetIns().GetSoundMgr().LoadSe(loadList[i], () => 
				{
					counter -= 1;
				} );
			}
			//読み込み完了まで待機
			while( counter > 0 ) {
				yield return null;
			}
			onFinish();
		}

		/// <summary>
		/// Chains the steps: asset group first, then the sound effects, then onFinish.
		/// _subPrizeName must already be set, which onOpen does before calling this. Both prize
		/// text textures are loaded whatever the rank.
		/// </summary>
		private void LoadResource(Action onFinish)
		{
			_loadFileList.Add(GetStoryBackGroundTexturePath(false));
			_loadFileList.Add(GetFreeCardPackTexturePath(TITLE_TEXTURE_PATH, false));
			_loadFileList.Add(GetFreeCardPackTexturePath(TEXT_TEXTURE_PATH, false));
			_loadFileList.Add(GetFreeCardPackTexturePath(TEXT_TEXTURE_RARE_PATH, false));
			_loadFileList.Add(GetEffectPath(TREASURE_OPENED_EFFECT_10_PATH, false));
			_loadFileList.Add(GetEffectPath(TREASURE_OPENED_EFFECT_20_PATH, false));
			_loadFileList.Add(GetEffectPath(TITLE_EFFECT_PATH, false));
			_loadFileList.Add(GetEffectPath(BG_EFFECT_PATH, false));
			_loadFileList.Add(GetFreeCardPackTexturePath(_subPrizeName, false));

			var loadSeList = new List<string>();
			loadSeList.Add(SE_SYS_CAMPAIGN_BACK_01);
			loadSeList.Add(SE_SYS_CAMPAIGN_BACK_02);
			loadSeList.Add(SE_SYS_CAMPAIGN_LOGO_01);

			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadFileList,
				() =>
				{
					StartCoroutine(LoadFreeCardPackSe(loadSeList,() =>
					{
						onFinish();
					}));
				}, true)
			);
		}

		private void OpenPage()
		{
			_bgTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(GetStoryBackGroundTexturePath(true)) as Texture;
			_textTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(GetFreeCardPackTexturePath(TITLE_TEXTURE_PATH, true)) as Texture;
			// The title text starts flattened to a height of 0.001 so TitleAnimation can expand it
			// vertically.
			_textTexture.gameObject.transform.localScale = new Vector3(1.1f,0.001f,1f);

			//背景アニメーション
			var bgEffect = NGUITools.AddChild(_bgPanel, Toolbox.ResourcesManager.LoadObject(GetEffectPath(BG_EFFECT_PATH, true)) as GameObject);
			// The effect stays inactive until SetUIParticleShader reports back, so it never shows
			// with the wrong shader.
			bgEffect.SetActive(false);
			bgEffect.SetLayer(LayerMask.NameToLayer("FrontUI"));
			var lstCueEffectgame = new List<GameObject>();
			lstCueEffectgame.Add(bgEffect);
			// Every child renderer goes on the FrontUI sorting layer at BG_EFFECT_ORDER, below the
			// title effect.
			var lst = bgEffect.GetComponentsInChildren<Renderer>();
			foreach (var r in lst){
				r.sortingLayerName = "FrontUI";
				r.sortingOrder = BG_EFFECT_ORDER;				
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(lstCueEffectgame, ()=>
			{
				bgEffect.SetActive(true);
			}, false, false);

			StartCoroutine(CreateFadeOpen(()=>
			{
				StartCoroutine(TitleAnimation());
			}));
			
		}

		/// <summary>
		/// Intro timeline after the waits: at 0.5s the title effect, logo sound effect and text
		/// expansion start; at 1.7s the text settles; at 2.0s the item panel fades in; at 2.5s the
		/// prompt fades in; at 3.0s the boxes become openable.
		/// </summary>
		private IEnumerator TitleAnimation()
		{
			_itemPanel.GetComponent<UIPanel>().alpha = 0;

			//タイトルアニメーション
			var titleEffect = NGUITools.AddChild(_titleEffectPanel, Toolbox.ResourcesManager.LoadObject(GetEffectPath(TITLE_EFFECT_PATH, true)) as GameObject);
			titleEffect.SetLayer( LayerMask.NameToLayer("FrontUI") );
			titleEffect.SetActive(false);
			var titleEffectList = new List<GameObject>();
			titleEffectList.Add(titleEffect);
			var lst = titleEffect.GetComponentsInChildren<Renderer>();
			
			foreach (var r in lst){
				r.sortingLayerName = "FrontUI";
				r.sortingOrder = TITLE_EFFECT_ORDER;				
			}

			yield return new WaitForSeconds(0.5f);
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(titleEffectList, ()=>
			{
				titleEffect.SetActive(true);
			}, false, false);

			GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_SYS_CAMPAIGN_LOGO_01, 0f);

			// The y scale grows from 0.001 to 1.1 while x is already 1.1 from OpenPage; the next
			// steps settle both to 1 and move the text up to local y 267.
			iTween.ScaleTo(_textTexture.gameObject,iTween.Hash("y",1.1f,"time",0.5f,"easetype",iTween.EaseType.easeInOutExpo));
			yield return new WaitForSeconds(1.2f);
			iTween.ScaleTo(_textTexture.gameObject,iTween.Hash("x",1,"y",1,"time",0.4f,"easetype",iTween.EaseType.easeOutCubic));
			iTween.MoveTo(_textTexture.gameObject,iTween.Hash("y",267,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.easeOutCubic));	
			
			yield return new WaitForSeconds(0.3f);

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DIALOG_OPEN, false);
			TweenAlpha.Begin(_itemPanel, 0.4f, 1);
			iTween.MoveTo(_itemPanel.gameObject,iTween.Hash("y",-0.2f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.easeOutSine));	

			yield return new WaitForSeconds(0.5f);

			var nguiObj = _objSelectRoot.GetComponent<NguiObjs>();
			// The label and sprite are set to alpha 0 before activation, so they fade in rather
			// than pop in.
			nguiObj.labels[0].alpha = 0f;
			nguiObj.sprites[0].alpha = 0f;
			_objSelectRoot.SetActive(true);
			TweenAlpha.Begin(nguiObj.labels[0].gameObject, 0.2f, 1);
			TweenAlpha.Begin(nguiObj.sprites[0].gameObject, 0.5f, 1);

			yield return new WaitForSeconds(0.5f);

			// Boxes get their idle effect and become openable only here, so no box can be tapped
			// during the intro.
			foreach(var boxItem in _freePackTresureBox)
			{
				boxItem.IdleEffect();
				boxItem.EnableOpen();
			}
		}

		/// <summary>
		/// Clears the click handler and disables the collider of every box, so only the first
		/// selection counts.
		/// </summary>
		public void LockTreasureBox()
		{
			_objSelectRoot.SetActive(false);
			for(int i = 0;i < _treasureBox.Count;i++)
			{
				UIEventListener.Get(_treasureBox[i]).onClick = null;
				_treasureBox[i].GetComponent<BoxCollider>().enabled = false;
			}
		}

		/// <summary>
		/// Runs after DeletePopUp. It shows the prize texture over the selected box and, after 0.65
		/// seconds, shows the tap label and makes a background tap return to MyPage.
		/// </summary>
		public IEnumerator ExitCampaignScene()
		{
			SetBoxText(_prizeName, _selectedBoxId);
			yield return new WaitForSeconds(0.65f);
			
			//タップして終了の表記
			_objTouchRoot.GetComponent<NguiObjs>().labels[0].text = Data.SystemText.Get("Common_0146");

			_objTouchRoot.SetActive(true);

			// "from" is forced to 0.5, then from/to are ordered low to high and assigned by
			// direction. For example, to = 1 played forward stays 0.5→1, and a value of 0.2 would
			// become 0.2→0.5 forward.
			_tweenAlphaTouchLabel.from = 0.5f;
			float tmpFrom = _tweenAlphaTouchLabel.from;
			float tmpTo = _tweenAlphaTouchLabel.to;
			if (tmpFrom > tmpTo)
			{
				var tmp = tmpFrom;
				tmpFrom = tmpTo;
				tmpTo = tmp;
			}
			var isForward = _tweenAlphaTouchLabel.direction == AnimationOrTween.Direction.Forward;
			_tweenAlphaTouchLabel.from = isForward ? tmpFrom : tmpTo;
			_tweenAlphaTouchLabel.to = isForward ? tmpTo : tmpFrom;
			_tweenAlphaTouchLabel.ResetToBeginning();
			_tweenAlphaTouchLabel.PlayForward();

			// The handler is set before the collider is enabled, so no tap lands without a
			// handler.
			UIEventListener.Get(_colliderBackGround.gameObject).onClick = g => {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT, false);
				UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.MyPage );
			};
			_colliderBackGround.enabled = true;
		}

		public void ExitPopUp()
		{
			// _labelTouchRootPopup is assigned only below, so this setup runs once per screen
			// instance and later calls return.
			if(_labelTouchRootPopup != null)
			{
				return;
			}

			// _touchRootPopup comes from PlayAnimationPopup, so this must run after that popup is
			// built.
			_labelTouchRootPopup = _touchRootPopup.GetComponent<NguiObjs>().labels[0];
			TweenAlpha tweenAlpha = _labelTouchRootPopup.gameObject.GetComponent<TweenAlpha>();
			
			//タップして終了の表記
			_labelTouchRootPopup.text = Data.SystemText.Get("Common_0146");

			_touchRootPopup.SetActive(true);

			// Same from/to ordering as ExitCampaignScene, but the existing "from" value is kept.
			float tmpFrom = tweenAlpha.from;
			float tmpTo = tweenAlpha.to;
			if (tmpFrom > tmpTo)
			{
				var tmp = tmpFrom;
				tmpFrom = tmpTo;
				tmpTo = tmp;
			}
			var isForward = tweenAlpha.direction == AnimationOrTween.Direction.Forward;
			tweenAlpha.from = isForward ? tmpFrom : tmpTo;
			tweenAlpha.to = isForward ? tmpTo : tmpFrom;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			_colliderPopUp.enabled = false;

			// The handler disables the collider on the first tap, so DeletePopUp starts only once.
			UIEventListener.Get(_colliderPopUp.gameObject).onClick = g => {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT, false);
				_colliderPopUp.enabled = false;
				StartCoroutine(DeletePopUp());
			};
			_colliderPopUp.enabled = true;
		}

		/// <summary>
		/// Stops the sound effect the rank played, then fades the popup parts over 0.2s. It hides
		/// the opened effect and collapses the window's height over 0.5s. After 0.4s it destroys
		/// the popup and starts ExitCampaignScene.
		/// </summary>
		private IEnumerator DeletePopUp()
		{
			var seName = this._isWinningTicket ? SE_SYS_CAMPAIGN_BACK_02 : SE_SYS_CAMPAIGN_BACK_01;
			GameMgr.GetIns().GetSoundMgr().StopSe( seName , 0.5f);
			var treasureText = _gotTreasureText.GetComponent<NguiObjs>();
			var bg = treasureText.sprites[0];
			var window = treasureText.sprites[1];
			var subReward = treasureText.textures[0];
			// textures[1] is the same object PlayAnimationPopup uses as the main prize label.
			var subRewardBg = treasureText.textures[1];
			var subLabel = treasureText.labels[0];
			var subPanel = treasureText.objs[0];

			subPanel.gameObject.SetActive(false);

			TweenAlpha.Begin(bg.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(subRewardBg.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(subReward.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(subLabel.gameObject, 0.2f, 0f);

			_treasureEffect.SetActive(false);

			iTween.ScaleTo(window.gameObject,iTween.Hash("y",0,"time",0.5f,"easetype",iTween.EaseType.easeInOutExpo));
			yield return new WaitForSeconds(0.4f);

			Destroy(_gotTreasureText);
			StartCoroutine(ExitCampaignScene());
		}

		public void EnableTresureGotText(bool isEnable)
		{
			_gotTreasureText.SetActive(isEnable);
		}

		/// <summary>
		/// Ids are 1-based: with id 2, every box except index 1 stops its idle effect.
		/// </summary>
		public void ShowTresureGotPopup(int selectedBoxId)
		{
			for(int i = 0;i < _freePackTresureBox.Count;i++)
			{
				if(i != selectedBoxId - 1)
				{
					_freePackTresureBox[i].StopIdleEffect();
				}
			}
			
			StartCoroutine(PlayAnimationPopup(selectedBoxId));
		}

		/// <summary>
		/// Builds the popup once and resets its alphas, then loads the prize texture and builds the
		/// opened effect. It waits for the shader callback, runs one of three reveal branches, and
		/// after a final 0.5s calls ExitPopUp.
		/// </summary>
		public IEnumerator PlayAnimationPopup(int selectedBoxId)
		{
			var textSize = 1f;
			var textPositionY = 0f;
			var textAdjustHeight = 0.15f;
			_selectedBoxId = selectedBoxId;

			if(this._gotTreasureText == null)
			{
				// Created once and parented to this screen; it stays inactive until a branch shows
				// it.
				_gotTreasureText = UnityEngine.Object.Instantiate(this._gotTreasureTextPrefab);
				_gotTreasureText.transform.parent = this.transform;
				_gotTreasureText.SetActive(false);
			}

			var treasureText = _gotTreasureText.GetComponent<NguiObjs>();
			// Sets the world position, not the local one, with x from textPositionY and y from
			// textAdjustHeight.
			treasureText.transform.position = new Vector3(textPositionY,textAdjustHeight,0);
			treasureText.transform.localScale = new Vector3(textSize,textSize,1);
			var bg = treasureText.sprites[0];
			var window = treasureText.sprites[1];
			var subReward = treasureText.textures[0];
			var mainLabel = treasureText.textures[1];
			var subLabel = treasureText.labels[0];
			var panel = treasureText.panels[0];

			bg.alpha = 0f;
			mainLabel.alpha = 0f;

			subLabel.alpha = 0f;
			subReward.alpha = 0f;

			_touchRootPopup = treasureText.objs[0];
			_colliderPopUp = bg.GetComponent<BoxCollider>();
			_colliderPopUp.enabled = false;

			mainLabel.mainTexture = Toolbox.ResourcesManager.LoadObject(GetFreeCardPackTexturePath(_prizeName, true)) as Texture;

			// The effect goes on the "Loading" sorting layer at TREASURE_IDLE_EFFECT_ORDER,
			// inactive until the window has opened.
			var effectName = _isWinningTicket ? TREASURE_OPENED_EFFECT_20_PATH : TREASURE_OPENED_EFFECT_10_PATH;
			_treasureEffect = NGUITools.AddChild(panel.gameObject, Toolbox.ResourcesManager.LoadObject(GetEffectPath(effectName, true)) as GameObject);
            _treasureEffect.SetLayer(LayerMask.NameToLayer("Loading"));
			var effectList = new List<GameObject>();
			effectList.Add(_treasureEffect);
			var lst = _treasureEffect.GetComponentsInChildren<Renderer>();
			foreach (var r in lst){
				r.sortingLayerName = "Loading";
				r.sortingOrder = TREASURE_IDLE_EFFECT_ORDER;				
			}
			_treasureEffect.SetActive(false);
			// Waits one frame at a time until the shader callback clears the flag.
			var isLoading = true;
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectList, ()=>
			{
				isLoading = false;
			}, false, false);
			while(isLoading)
			{
				yield return null;	
			}

			// The Gold and Gold24H branches match except for the sound effect (back_02 versus
			// back_01). Both hide the sub-reward row and place the main label at local y -50.
			if(_isWinningTicket)
			{
				subLabel.gameObject.SetActive(false);
				subReward.gameObject.SetActive(false);
				mainLabel.transform.localPosition = new Vector3(0,-50,1);

				TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);

				// The window starts at height 0.01 and alpha 0, then grows to full height and
				// fades in over 0.5s.
				window.transform.localScale = new Vector3(1,0.01f,1);
				window.alpha = 0;

				_gotTreasureText.SetActive(true);

				TweenAlpha.Begin(window.gameObject, 0.5f, 1);
				iTween.ScaleTo(window.gameObject ,iTween.Hash("y",1,"time",0.5f,"easetype",iTween.EaseType.easeInOutExpo));

				yield return new WaitForSeconds(0.5f);

				_treasureEffect.transform.localPosition = new Vector3(0,-0.15f,1);
				_treasureEffect.SetActive(true);

				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_SYS_CAMPAIGN_BACK_02, 0f);

				TweenAlpha.Begin(mainLabel.gameObject, 0.5f, 1);

				iTween.MoveTo(mainLabel.gameObject ,iTween.Hash("x",0,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));
			}
			else if(_cardPackBoxData.PrizeRank == (int)Wizard.UI.LoginBonus.FreeCardPackItem.PrizeTypeValue.Gold24H)
			{
				subLabel.gameObject.SetActive(false);
				subReward.gameObject.SetActive(false);
				mainLabel.transform.localPosition = new Vector3(0,-50,1);

				TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);

				window.transform.localScale = new Vector3(1,0.01f,1);
				window.alpha = 0;

				_gotTreasureText.SetActive(true);

				TweenAlpha.Begin(window.gameObject, 0.5f, 1);
				
				iTween.ScaleTo(window.gameObject ,iTween.Hash("y",1,"time",0.5f,"easetype",iTween.EaseType.easeInOutExpo));

				yield return new WaitForSeconds(0.5f);

				_treasureEffect.transform.localPosition = new Vector3(0,-0.15f,1);
				_treasureEffect.SetActive(true);

				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_SYS_CAMPAIGN_BACK_01, 0f);

				TweenAlpha.Begin(mainLabel.gameObject, 0.5f, 1);

				iTween.MoveTo(mainLabel.gameObject ,iTween.Hash("x",0,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));
			}
			else
			{
				
				// Sub-reward text is built from a system text entry using the reward name and
				// number from the campaign data.
				subLabel.text = Data.SystemText.Get("Mission_0112",_cardPackBoxData.SubRewardName, _cardPackBoxData.SubRewardNumber.ToString());

				var grid = treasureText.objs[1];
				var position = new Vector3(0,-115,0);
				
				// Centres the row from the item width, gap and label width, plus 35. For a label
				// width of 200: -(80 + 55 + 200) / 2 + 35 = -132.5.
				position.x = (-1f) * (SUB_ITEM_WIDTH + ITEM_TEXT_DIST + subLabel.width)/2f + 35f;
				grid.gameObject.transform.localPosition = position;

				subReward.mainTexture = Toolbox.ResourcesManager.LoadObject(GetFreeCardPackTexturePath(_subPrizeName, true)) as Texture;


				subLabel.alpha = 0;
				subReward.alpha = 0;

				TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);

				window.transform.localScale = new Vector3(1,0.01f,1);
				window.alpha = 0;

				_gotTreasureText.SetActive(true);

				TweenAlpha.Begin(window.gameObject, 0.5f, 1);
				iTween.ScaleTo(window.gameObject ,iTween.Hash("y",1,"time",0.5f,"easetype",iTween.EaseType.easeInOutExpo));

				yield return new WaitForSeconds(0.5f);

				_treasureEffect.SetActive(true);

				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_SYS_CAMPAIGN_BACK_01, 0f);

				TweenAlpha.Begin(mainLabel.gameObject, 0.5f, 1);

				// The main label slides 0.2 to the left of its current local x while it fades in.
				iTween.MoveTo(mainLabel.gameObject ,iTween.Hash("x",mainLabel.gameObject.transform.localPosition.x - 0.2f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));

				yield return new WaitForSeconds(0.5f);

				TweenAlpha.Begin(subLabel.gameObject, ITEM_ANIMATION_SPEED, 1);
				TweenAlpha.Begin(subReward.gameObject, ITEM_ANIMATION_SPEED, 1);

				// The row fades in over ITEM_ANIMATION_SPEED and slides left by
				// SLIDE_SUB_REWARD_DISTANCE from the centred x.
				iTween.MoveTo(grid.gameObject ,iTween.Hash("x",grid.gameObject.transform.localPosition.x - SLIDE_SUB_REWARD_DISTANCE,"time",ITEM_ANIMATION_SPEED,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));
			}

			yield return new WaitForSeconds(0.5f);
			// Arms the tap that closes the popup once every branch has finished.
			ExitPopUp();
		}

		/// <summary>
		/// boxId is 1-based. The texture is placed at the box's world position with x shifted by
		/// 0.02, then fades in and rises 0.035 in world space over 0.3s.
		/// </summary>
		public void SetBoxText(string setTextureName, int boxId)
		{
			var x = _freePackTresureBox[boxId - 1].gameObject.transform.position.x + 0.02f;
			var y = _freePackTresureBox[boxId - 1].gameObject.transform.position.y;
			var z = _freePackTresureBox[boxId - 1].gameObject.transform.position.z;
			_packGetTexture.gameObject.transform.position = new Vector3(x,y,z);
			_packGetTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(GetFreeCardPackTexturePath(setTextureName, true)) as Texture;
			
			_packGetTexture.gameObject.SetActive(true);
			_packGetTexture.alpha = 0;
			
			TweenAlpha.Begin(_packGetTexture.gameObject, 0.3f, 1);
			iTween.MoveTo(_packGetTexture.gameObject ,iTween.Hash("y",_packGetTexture.gameObject.transform.position.y + 0.035f,"time",0.3f,"islocal",false,"easetype",iTween.EaseType.easeOutExpo));
		}
	}
}
