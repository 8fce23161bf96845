/*
 * Runs the main page of the profile screen. It shows the player's emblem, degree, country, name,
 * win count and viewer ID, and lets the player change each of these through dialogs that send
 * update tasks to the server. Create must run before Init: Create fills the fixed labels, wires
 * the buttons, registers the page callbacks and clones the three selection widgets and the master
 * menu, and Init fills those widgets from master data while the ProfileUI load lock is held. Each
 * change dialog sets an _isChanging flag when it sends a request, so that the success or error
 * callback, not the dialog's close handler, puts the selection back in sync. Final resets the
 * three widgets and waits until none of them is still resetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Cute;
using Wizard.UI.Dialog.ImageSelection;
// using Cute.Crypt;  (no such namespace; nothing here used it)
// using Cute.Threading;  (no such namespace; nothing here used it)
using DG.Tweening;



namespace Wizard.UI.Profile
{
	public class MainPage : Page
	{
		/// <summary>
		/// Its depth is switched between the ProfileUI's active and inactive panel depths by the
		/// callbacks registered in Create.
		/// </summary>
		[SerializeField] UIPanel _panel = null;
		[SerializeField] TweenAlpha _tweenAlpha = null;

		[SerializeField] UITexture _tex_emblem = null;

		[SerializeField] UITexture _tex_country = null;

		[SerializeField] UISprite _officialUserIconSprite = null;

		[SerializeField] UILabel _label_headline_userName = null;

		[SerializeField] UILabel _label_userName = null;

		[SerializeField] UILabel _label_headline_degree = null;

		[SerializeField] UITexture _tex_degree = null;

		[SerializeField] UILabel _label_headline_winNum = null;

		[SerializeField] UILabel _label_winNum = null;
		
		[SerializeField] GameObject _obj_rankingBtn = null;

		[SerializeField] UILabel _label_rankingBtn = null;

		[SerializeField] UILabel _label_headline_userId = null;

		[SerializeField] UILabel _label_userId = null;

		[SerializeField] GameObject _obj_userIdCopyBtn = null;

		[SerializeField] UILabel _label_userIdCopyBtn = null;

		[SerializeField] GameObject _obj_userNameChangeBtn = null;

		[SerializeField] UILabel _label_userNameChangeBtn = null;

		[SerializeField] GameObject _obj_degreeChangeBtn = null;

		[SerializeField] UILabel _label_degreeChangeBtn = null;

		[SerializeField] GameObject _obj_emblemChangeBtn = null;

		[SerializeField] UILabel _label_emblemChangeBtn = null;
		
		[SerializeField] GameObject _obj_countryChangeBtn = null;

		[SerializeField] UILabel _label_countryChangeBtn = null;

		[SerializeField] GameObject _obj_rankListBtn = null;

		[SerializeField] UILabel _label_rankListBtn = null;

		/// <summary>
		/// After the assets load, Init initialises element i with (Format)i, so the array order
		/// must follow the numeric values of Format.
		/// </summary>
		[SerializeField] FormatMenu[] _formatMenu = new FormatMenu[2];

		[SerializeField] GameObject _obj_masterMenuBtn_notOpened = null;

		[SerializeField] UILabel _label_masterMenuBtn_notOpened = null;

		[SerializeField] GameObject _obj_masterMenuBtn = null;

		[SerializeField] UILabel _label_masterMenuBtn = null;

		/// <summary>
		/// Prefab only; CreateEmblemSelection clones it under this page, and the clone is what gets
		/// filled and shown.
		/// </summary>
		[SerializeField] FilteringImageSelection _partsEmblemSelection = null;

		[SerializeField] FilteringImageSelection _partsDegreeSelection = null;

		/// <summary>
		/// Prefab only, cloned by CreateCountrySelection, like the two FilteringImageSelection
		/// prefabs above.
		/// </summary>
		[SerializeField] Wizard.UI.Dialog.ImageSelection.ImageSelection _partsCountrySelection = null;

		[SerializeField] MasterMenu _masterMenuPrefab = null;

		/// <summary>
		/// Owner screen, set in Create. It supplies the load lock, the load list, the panel depths
		/// and the master-menu state, so Init needs Create to have run first.
		/// </summary>
		ProfileUI _mainScript = null;

		FilteringImageSelection _emblemSelection = null;

		FilteringImageSelection _degreeSelection = null;

		Wizard.UI.Dialog.ImageSelection.ImageSelection _countrySelection = null;

		/// <summary>
		/// Asset paths loaded for the degree texture now on display. SetUserDegree compares new
		/// paths against it, and OnDestroy releases whatever is left.
		/// </summary>
		private List<string> _loadDegreeList = new List<string>();

		/// <summary>
		/// Name typed in the rename dialog. It is kept between the dialog and the network success
		/// callbacks that apply and display it.
		/// </summary>
		string _tmpUserName = null;

		/// <summary>
		/// Name taken at Init. OnOfficialUserDisplaySuccess compares the current name with it to
		/// choose its confirmation text.
		/// </summary>
		string _oldUserName = null;

		/// <summary>
		/// Toggle state read from the rename dialog. It is written only for official users, and
		/// only those users reach the code that reads it.
		/// </summary>
		bool _tmpOfficialFlgDisplay = false;

		/// <summary>
		/// True only while an emblem update request is in flight, so closing the dialog does not
		/// reselect before the server answers.
		/// </summary>
		bool _isChangingEmblem = false;

		bool _isChangingDegree = false;

		bool _isChangingCountry = false;

		/// <summary>
		/// Panel depth given to the degree dialog. The emblem and country dialogs do not receive
		/// one.
		/// </summary>
		private int DEGREE_DIALOG_DEPTH = 50;

		MasterMenu _masterMenu = null;

		/// <summary>
		/// Formats that the master menu is created with.
		/// </summary>
		private static List<Format> MasterMenuFormatList = new List<Format>{ Format.Rotation, Format.Unlimited };


		/// <summary>
		/// Sets up the page once, before Init: fixed labels, click handlers, page callbacks, hidden
		/// selection widgets and the master menu.
		/// </summary>
		public void Create( ProfileUI mainScript ) {
			this._mainScript = mainScript;
			SystemText systemText = Data.SystemText;

			this._label_headline_userName.text = systemText.Get( "Profile_0002" );
			this._label_headline_degree.text = systemText.Get( "Profile_0003" );
			this._label_headline_winNum.text = systemText.Get( "Profile_0027" );
			this._label_rankingBtn.text = systemText.Get( "OtherTop_0002" );
			this._label_headline_userId.text = systemText.Get( "Profile_0008" );
			this._label_userIdCopyBtn.text = systemText.Get( "Profile_0009" );
			this._label_userNameChangeBtn.text = systemText.Get( "Profile_0007" );
			this._label_degreeChangeBtn.text = systemText.Get( "Profile_0006" );
			this._label_emblemChangeBtn.text = systemText.Get( "Profile_0004" );
			this._label_countryChangeBtn.text = systemText.Get( "Profile_0005" );
			this._label_rankListBtn.text = systemText.Get( "Profile_0012" );
			this._label_masterMenuBtn_notOpened.text = systemText.Get( "Profile_0018" );
			this._label_masterMenuBtn.text = systemText.Get( "Profile_0018" );

			UIEventListener.Get( this._obj_rankingBtn ).onClick = this.OnClickRankingBtn;
			UIEventListener.Get( this._obj_userIdCopyBtn ).onClick = this.OnClickCopyUserIdBtn;
			UIEventListener.Get( this._obj_userNameChangeBtn ).onClick = this.OnClickChangeUserNameBtn;
			UIEventListener.Get( this._obj_degreeChangeBtn ).onClick = this.OnClickChangeDegreeBtn;
			UIEventListener.Get( this._obj_emblemChangeBtn ).onClick = this.OnClickChangeEmblemBtn;
			UIEventListener.Get( this._obj_countryChangeBtn ).onClick = this.OnClickChangeCountryBtn;
			UIEventListener.Get( this._obj_rankListBtn ).onClick = this.OnClickRankListBtn;
			UIEventListener.Get( this._obj_masterMenuBtn ).onClick = this.OnClickMasterMenuBtn;

			this.gameObject.SetActive( true );

			// On activation the class win list is activated, the panel moves to the active depth
			// and the alpha tween fades in, animated only if isAnimate is set.
			Page.DelegatePage activeCallback = delegate ( bool isAnimate, int beforeClassId, int afterClassId ) {
				this._mainScript._classWinNumList.ActivateAll();
				this._panel.depth = this._mainScript._activePanelDepth;
				this._mainScript.StartTweenAlpha( this._tweenAlpha, true, isAnimate );
			};
			Page.DelegatePage inactiveCallback = delegate ( bool isAnimate, int beforeClassId, int afterClassId ) {
				this._panel.depth = this._mainScript._inactivePanelDepth;
				this._mainScript.StartTweenAlpha( this._tweenAlpha, false, isAnimate );
			};
			// The third callback slot is left empty, so this page registers only the activate and
			// deactivate behaviour.
			SetCallback( activeCallback, inactiveCallback, null );

			this.CreateEmblemSelection();
			this.CreateDegreeSelection();
			this.CreateCountrySelection();
			// The master menu is cloned under this page's transform, so it shares the page's
			// lifetime.
			this._masterMenu = Instantiate( this._masterMenuPrefab, this.transform );
			this._masterMenu.Create( MasterMenuFormatList );

			// マスターメニュー開催中ならボタンを有効にする
			if( this._mainScript.IsOpenMasterMenu() ) {
				this._obj_masterMenuBtn_notOpened.SetActive( false );
				this._obj_masterMenuBtn.SetActive( true );
			} else {
				this._obj_masterMenuBtn_notOpened.SetActive( true );
				this._obj_masterMenuBtn.SetActive( false );
			}
		}


		/// <summary>
		/// Fills all widgets and labels from current player data. It relies on Create having set
		/// _mainScript and cloned the selection widgets.
		/// </summary>
		public void Init( ProfileTask profileTask ) {
			ResourcesManager resourcesManager = Toolbox.ResourcesManager;

			List<string> resourceList = new List<string>();
			resourceList.AddRange( ProfileRankList.GetResourceList( ProfileRankList.DisplayType.Default ) );
			// The rank is formatted to two digits before the path is built, e.g. rank 7 becomes
			// "07". There is one large rank icon for Rotation and one for Unlimited.
			resourceList.Add( Toolbox.ResourcesManager.GetAssetTypePath( PlayerStaticData.UserRank( Format.Rotation ).ToString( "00" ), ResourcesManager.AssetLoadPathType.RankIcon_L ) );
			resourceList.Add( Toolbox.ResourcesManager.GetAssetTypePath( PlayerStaticData.UserRank( Format.Unlimited ).ToString( "00" ), ResourcesManager.AssetLoadPathType.RankIcon_L ) );

			// The lock is taken before the load and released in the completion callback. The
			// format menus are initialised only after the load finishes.
			this._mainScript.Lock();
			this._mainScript.AddToLoadList( resourceList );
			resourcesManager.StartCoroutine_LoadAssetGroupAsync( resourceList, delegate () {
				this._mainScript.Unlock();
				for( int i = 0; i < this._formatMenu.Length; i++ ) {
					this._formatMenu[i].Init( ( Format )i );
				}
			});

			this.InitEmblemSelection();
			this.InitDegreeSelection();
			this.InitCountrySelection();

			// マスターメニュー開催中なら初期化
			if( this._mainScript.IsOpenMasterMenu() && this._mainScript.IsGotMasterMenuInfo ) {
				// The first callback receives the master menu's paths, registers them and takes
				// the lock. The second releases the lock when loading ends.
				this._masterMenu.LoadAndSet( loadList => {
					this._mainScript.Lock();
					this._mainScript.AddToLoadList( loadList );
				},
				( ) => this._mainScript.Unlock() );
			}

			this.SetUserEmblem();
			this.SetUserDegree();
			this.SetUserCountry();

			this._officialUserIconSprite.gameObject.SetActive( PlayerStaticData.IsOfficialUserDisplay );

			this.SetUserName();
			this._label_winNum.text = profileTask.TotalWinCount.ToString();
			// The viewer ID is grouped by thousands and the separators become spaces before the
			// result goes to GetUserIDHidden. With a comma group separator, 123456789 becomes
			// "123,456,789" and then "123 456 789".
			this._label_userId.text = VideoHostingUtil.GetUserIDHidden( string.Format( "{0:#,0}", PlayerStaticData.UserViewerID ).Replace( ","," " ) );

			this._oldUserName = PlayerStaticData.UserName;
		}


		/// <summary>
		/// Coroutine for leaving the page. It starts the three resets, then yields one frame at a
		/// time until all of them report that they are done.
		/// </summary>
		public IEnumerator Final() {
			this.ResetImageSelection();
			while( this.IsDuringResetImageSelection() ) {
				yield return null;
			}
		}


		void ResetImageSelection() {
			UIManager manager = UIManager.GetInstance();
			// The resets run on UIManager's coroutine host instead of this component, so they are
			// not tied to this page's GameObject.
			manager.StartCoroutine( this._emblemSelection.Reset() );
			manager.StartCoroutine( this._degreeSelection.Reset() );
			manager.StartCoroutine( this._countrySelection.Reset() );
		}


		bool IsDuringResetImageSelection() {
			// True while any of the three widgets is still resetting. Final polls this every
			// frame.
			return this._emblemSelection.IsDuringReset || this._degreeSelection.IsDuringReset || this._countrySelection.IsDuringReset;
		}


		void CreateEmblemSelection() {
			// The prefab is cloned as a child and kept hidden until a dialog shows it.
			this._emblemSelection = NGUITools.AddChild( this.gameObject, this._partsEmblemSelection.gameObject ).GetComponent<FilteringImageSelection>();
			this._emblemSelection.gameObject.SetActive( false );
		}

		/// <summary>
		/// Fills the emblem widget with acquired emblems only. Categories are sorted by Id, and
		/// Initialize receives both counts before any series or item is added.
		/// </summary>
		void InitEmblemSelection() {
			ResourcesManager resourcesManager = Toolbox.ResourcesManager;

			// アイコンが選択可能になるのでソート
			List<Emblem> emblemList = Data.Master.EmblemMgr.GetList()
				.Where( emblem => emblem.IsAcquired ) // 取得済み
				.ToList();
			List<EmblemCategory> emblemGenreIdList = Data.Master.EmblemCategoryIdDic.Values
				.OrderBy( category => category.Id )
				.ToList();

			// アイコン登録
			this._emblemSelection.Initialize( emblemList.Count, emblemGenreIdList.Count );
			// ジャンル
			for( int i = 0, max = emblemGenreIdList.Count ; i < max ; i++ ) {
				// Each category becomes a series keyed by its Id. Items are then placed into
				// series through their _categoryId.
				EmblemCategory emblemGenre = emblemGenreIdList[i];
				this._emblemSelection.AddSeries( emblemGenre.Id, emblemGenre.Name );
			}
			// アイコン
			for( int i = 0, max = emblemList.Count ; i < max ; i++ ) {
				Emblem emblem = emblemList[i];
				// The key is the emblem id as a string. The change dialog parses it back to a
				// long, so keys must stay numeric.
				string file = emblem._id.ToString();
				// The emblem variable is declared inside the loop, so each isNew and unset-new
				// closure captures its own emblem and not the last one.
				this._emblemSelection.AddItem( file, emblem._categoryId, true, resourcesManager.GetAssetTypePath( file, ResourcesManager.AssetLoadPathType.Emblem_M ), resourcesManager.GetAssetTypePath( file, ResourcesManager.AssetLoadPathType.Emblem_M, true ), false, emblem._name, null, () => emblem.IsNew, () => Data.Master.EmblemMgr.UnsetNew( emblem._id ), null, null, emblem.IsFavorite );
			}

			// 現在装着中のICON ID
			this._emblemSelection.SelectItemWithKey( PlayerStaticData.UserEmblemID.ToString() );
		}


		void CreateDegreeSelection() {
			this._degreeSelection = NGUITools.AddChild( this.gameObject, this._partsDegreeSelection.gameObject ).GetComponent<FilteringImageSelection>();
			this._degreeSelection.gameObject.SetActive( false );
		}

		/// <summary>
		/// Fills the degree widget from the full degree list. It skips special degrees the player
		/// lacks and degrees not enabled in the current language, and it adds everything else,
		/// acquired or not.
		/// </summary>
		void InitDegreeSelection() {
			ResourcesManager resourcesManager = Toolbox.ResourcesManager;

			// 称号が選択可能になるのでソート
			List<Degree> degreeList = Data.Master.DegreeMgr.GetList();
			List<DegreeCategory> degreeGenreIdList = Data.Master.DegreeCategoryIdDic.Values
				.OrderBy( category => category.Id )
				.ToList();

			// 称号登録
			this._degreeSelection.Initialize( degreeList.Count, degreeGenreIdList.Count );

			// ジャンル
			for( int i = 0, max = degreeGenreIdList.Count ; i < max ; i++ ) {
				DegreeCategory degreeGenre = degreeGenreIdList[i];
				this._degreeSelection.AddSeries( degreeGenre.Id, degreeGenre.Name );
			}
			// アイテム
			for( int i = 0, max = degreeList.Count ; i < max ; i++ ) {
				Degree degree = degreeList[i];
				bool isAcquired = degree.IsAcquired;

				//画像が未取得且つレア枠の場合は選択不可
				if( degree._isSpecial && !isAcquired ) {
					continue;
				}

				//現在使用できる言語でなかったらスキップ
				if( !degree.IsEnableInCurrentLanguage ) {
					continue;
				}

				// The key is the degree id as a string. The change dialog parses it with
				// Int32.TryParse, so it must fit an int.
				string key = degree._id.ToString();
				Func<bool> isNewFunc = () => degree.IsNew;
				Action unsetNewAction = () => Data.Master.DegreeMgr.UnsetNew( degree._id );

				if( isAcquired ) {//取得済の称号
					// An acquired degree passes its small resource list, a texture initialiser and
					// its id as the custom texture id. That id is what InitializeDegreeTexture
					// later reads back.
					List<string> resourceList = DegreeHelper.GetDegreeResourceList( degree._id, DegreeHelper.DegreeType.SMALL );

					this._degreeSelection.AddItem( key, degree._categoryId, true, resourceList, null, false, degree._name, null,
						isNewFunc, unsetNewAction, InitializeDegreeTexture, degree._id, degree.IsFavorite );
				} else {//未取得の称号
					// An unacquired degree passes false where acquired ones pass true. It has no
					// resources, one text line from the Profile_0030 key, a null custom id, and an
					// initialiser that clears the texture.
					this._degreeSelection.AddItem( key, degree._categoryId, false, (List<string>)null, null, true, degree._name, new string[] { Data.SystemText.Get( "Profile_0030" ) },
						isNewFunc, unsetNewAction, InitializeNonAcquiredDegreeTexture, null, false );
				}
			}
			// 現在装着中の称号ID
			this._degreeSelection.SelectItemWithKey( PlayerStaticData.UserDegreeID.ToString() );
		}

		/// <summary>
		/// Leaves the slot with neither a material nor a texture, so no degree image is drawn for
		/// an unacquired entry.
		/// </summary>
		void InitializeNonAcquiredDegreeTexture( UITexture texture, FilteringImageSelection.ItemData data ) {
			texture.material = null;
			texture.mainTexture = null;
		}

		void InitializeDegreeTexture( UITexture uiTexture, FilteringImageSelection.ItemData data ) {
			// Only acquired entries register this initialiser, and they always pass a degree id,
			// so CustomTextureItemId.Value has a value here.
			DegreeHelper.InitializeDegree( uiTexture, data.CustomTextureItemId.Value, DegreeHelper.DegreeType.SMALL );
		}


		void CreateCountrySelection() {
			this._countrySelection = NGUITools.AddChild( this.gameObject, this._partsCountrySelection.gameObject ).GetComponent<Wizard.UI.Dialog.ImageSelection.ImageSelection>();
			// Create is called on the clone before it is hidden. The FilteringImageSelection
			// clones need no such call.
			this._countrySelection.Create();
			this._countrySelection.gameObject.SetActive( false );
		}

		/// <summary>
		/// Fills the country widget and shows the page that holds the player's current country.
		/// </summary>
		void InitCountrySelection() {
			ResourcesManager resourcesManager = Toolbox.ResourcesManager;

			// アイコンが選択可能になるのでソート
			List<Country> countryList = Data.Master.CountryList;

			// アイコン登録
			this._countrySelection.AddItem( string.Empty, countryList.Count>0 ? countryList[0]._categoryText : null, true, null, null, null, true, string.Empty, new string[] { Data.SystemText.Get( "Profile_0017" ) }, null, null, null );
			for( int i = 0; i < countryList.Count; i++ ) {
				Country country = countryList[i];
				// Countries are keyed by their country code, which is also the name used to build
				// their two asset paths.
				string idAtSelectable = country._countryId;
				ResourcesManager.AssetLoadPathType assetType = ResourcesManager.AssetLoadPathType.Country_M;
				this._countrySelection.AddItem( idAtSelectable, country._categoryText, true, null, resourcesManager.GetAssetTypePath( idAtSelectable, assetType ), resourcesManager.GetAssetTypePath( idAtSelectable, assetType, true ), false, string.Empty, null, null, null, null );
			}

			// 現在の国
			int index = this._countrySelection.SelectItemWithKey( PlayerStaticData.UserCountryCode );
			this._countrySelection.SetDisplayPage( index );
			this._countrySelection.LoadDisplayPage();
		}


		void SetUserEmblem() {
			PlayerStaticData.AttachUserEmblemTexture( this._tex_emblem, PlayerStaticData.EmblemTexSize.M );
		}

		// 表示している称号の取得
		void SetUserDegree() {
			// 称号画像の参照更新

			// 現在のロードリスト
			// 現在のロードリストをDegree_IDが変わる前に、保存しておき、新しく表示される称号が変わったら
			// 以前のを消去するようにしないといけない。
			// 配置に使用している称号画像は親がなくなった場合消えるよう設計してある
			List<string> oldLoadList = this._loadDegreeList;
			// The old path list is captured before the load. In the callback the new list replaces
			// it, and any old path not in the new list is released; with old {a,b} and new {b,c},
			// only a is removed and b stays loaded.
			DegreeHelper.LoadInstant( this._tex_degree, PlayerStaticData.UserDegreeID, DegreeHelper.DegreeType.SMALL
				, loadList =>//パスリストの受け取り
			 {
				 this._loadDegreeList = loadList;//パスリスト
				 List<string> removeList = new List<string>();

				 foreach( string oldPass in oldLoadList ) {
					 if( this._loadDegreeList.Contains( oldPass ) == false ) {
						 removeList.Add( oldPass );
					 }
				 }

				 if( removeList.Count > 0 ) {
					 Cute.Toolbox.ResourcesManager.RemoveAssetGroup( removeList );
				 }
			 } );
		}

		/// <summary>
		/// Releases the degree paths still held when the page is destroyed. Clearing the list
		/// afterwards keeps a second call from releasing them again.
		/// </summary>
		void OnDestroy() {//マスラン、フェスラン終了後に呼び出し用
			//ロードリストにロードしたパスが残っていたら消しておく
			if( this._loadDegreeList.Count > 0 ) {
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup( this._loadDegreeList );
				this._loadDegreeList.Clear();
			}
		}

		void SetUserCountry() {
			PlayerStaticData.AttachUserCountryTexture( this._tex_country, PlayerStaticData.CountryTexSize.M );
		}


		void SetUserName() {
			this._label_userName.text = PlayerStaticData.UserName;
		}

		void OnClickRankingBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Ranking );
		}


		/// <summary>
		/// Opens the emblem dialog. The flag is cleared first so that a close without a request
		/// reselects the current emblem.
		/// </summary>
		void OnClickChangeEmblemBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			this._isChangingEmblem = false;
			var dialog = DialogBase.CreateFilteringImageSelectionDialog( this._emblemSelection, "Profile_0004" );
			dialog.onPushButton1 += () => {
				string key = this._emblemSelection.GetSelectedItemKey();
				long id;
				// A key that is not numeric, such as an empty one, sends no request. The flag
				// stays false, so closing the dialog restores the current emblem.
				if( Int64.TryParse( key, out id ) == false ) {
					return;
				}
				if( PlayerStaticData.UserEmblemID.ToString() != key ) {
					EmblemUpdateTask emblemUpdateTask = new EmblemUpdateTask();
					emblemUpdateTask.SetParameter( id );
					// The request is sent only when the chosen id differs from the equipped one,
					// and the flag is raised right after sending it.
					this.StartCoroutine( Toolbox.NetworkManager.Connect( emblemUpdateTask, this.OnSuccess_ChangeEmblem, null, this.OnError_ChangeEmblem ) );
					this._isChangingEmblem = true;
				}
			};
			dialog.OnClose += ( ) => {
				// If a request is in flight, the success or error callback reselects instead.
				// Reselecting here would drop the choice that is being sent.
				if( this._isChangingEmblem == false ) {
					this.OnCloseEmblemSelection();
				}
			};
		}


		/// <summary>
		/// Moves the widget's selection back to the equipped emblem, discarding any choice the
		/// server has not committed.
		/// </summary>
		void OnCloseEmblemSelection() {
			this._emblemSelection.SelectItemWithKey( PlayerStaticData.UserEmblemID.ToString() );
		}


		/// <summary>
		/// The key is read from the widget again instead of from the request, so this relies on the
		/// selection being unchanged since the request was sent.
		/// </summary>
		void OnSuccess_ChangeEmblem( NetworkTask.ResultCode code ) {
			this._isChangingEmblem = false;

			long key;
			if( Int64.TryParse( this._emblemSelection.GetSelectedItemKey(), out key ) == false ) {
				this.OnCloseEmblemSelection();
				return;
			}
			PlayerStaticData.UserEmblemID = key;
			this.SetUserEmblem();

			this.OnCloseEmblemSelection();
		}


		void OnError_ChangeEmblem( int code ) {
			this._isChangingEmblem = false;
			this.OnCloseEmblemSelection();
		}


		/// <summary>
		/// Opens the country dialog. It follows the same flag pattern as the emblem dialog, but the
		/// keys are country codes, not numbers.
		/// </summary>
		void OnClickChangeCountryBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			this._isChangingCountry = false;
			var dialog = DialogBase.CreateImageSelectionDialog( this._countrySelection, "Profile_0005", DialogBase.Size.M );
			dialog.onPushButton1 += () => {
				string key = this._countrySelection.GetSelectedItemKey();

				if( PlayerStaticData.UserCountryCode != key ) {
					// Skips the request when the old and new codes are both null or empty. For
					// example, a current null and a chosen "" differ by != but send nothing.
					if( String.IsNullOrEmpty( PlayerStaticData.UserCountryCode ) == false
						|| String.IsNullOrEmpty( key ) == false ) {
						CountryCodeSetTask task = new CountryCodeSetTask();
						task.SetParameter( key );
						this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnSuccess_ChangeCountry, null, this.OnError_ChangeCountry ) );
						this._isChangingCountry = true;
					}
				}
			};
			dialog.OnClose += ( ) => {
				if( this._isChangingCountry == false ) {
					this.OnCloseCountrySelection();
				}
			};
		}


		/// <summary>
		/// Reselects the current country, shows its page, unloads every other page and loads the
		/// shown one, so only one page of flags stays loaded.
		/// </summary>
		void OnCloseCountrySelection() {
			int index = this._countrySelection.SelectItemWithKey( PlayerStaticData.UserCountryCode );
			this._countrySelection.SetDisplayPage( index );
			this._countrySelection.UnloadAllPageExceptDisplayPage();
			this._countrySelection.LoadDisplayPage();
		}


		void OnSuccess_ChangeCountry( NetworkTask.ResultCode code ) {
			this._isChangingCountry = false;

			// The stored code is whatever the widget holds now, which may be the empty key for no
			// country.
			PlayerStaticData.UserCountryCode = this._countrySelection.GetSelectedItemKey();
			this.SetUserCountry();

			this.OnCloseCountrySelection();
		}


		void OnError_ChangeCountry( int code ) {
			this._isChangingCountry = false;
			this.OnCloseCountrySelection();
		}


		/// <summary>
		/// Opens the degree dialog. Unlike the emblem dialog, it sets a panel depth and calls Open
		/// on the widget before the buttons are wired.
		/// </summary>
		void OnClickChangeDegreeBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			this._isChangingDegree = false;
			var dialog = DialogBase.CreateFilteringImageSelectionDialog( this._degreeSelection, "Profile_0006", false );
			dialog.SetPanelDepth( this.DEGREE_DIALOG_DEPTH, false );
			this._degreeSelection.Open();
			dialog.onPushButton1 += () => {
				int id;
				string key = this._degreeSelection.GetSelectedItemKey();
				// The key is parsed as an int, matching the int UserDegreeID. A non-numeric key
				// sends nothing.
				if( Int32.TryParse( key, out id ) == false ) {
					return;
				}
				if( PlayerStaticData.UserDegreeID.ToString() != key ) {
					DegreeUpdateTask degreeUpdateTask = new DegreeUpdateTask();
					degreeUpdateTask.SetParameter( id );
					this.StartCoroutine( Toolbox.NetworkManager.Connect( degreeUpdateTask, this.OnSuccess_ChangeDegree, null, this.OnError_ChangeDegree ) );
					this._isChangingDegree = true;
				}
			};
			dialog.OnClose += ( ) => {
				if( this._isChangingDegree == false ) {
					this.OnCloseDegreeSelection();
				}
			};
		}


		void OnCloseDegreeSelection() {
			this._degreeSelection.SelectItemWithKey( PlayerStaticData.UserDegreeID.ToString() );
		}


		/// <summary>
		/// On success, the new id is stored and SetUserDegree reloads the shown texture, which also
		/// releases the previous degree's assets.
		/// </summary>
		void OnSuccess_ChangeDegree( NetworkTask.ResultCode code ) {
			this._isChangingDegree = false;

			int key;
			if( Int32.TryParse( this._degreeSelection.GetSelectedItemKey(), out key ) == false ) {
				this.OnCloseDegreeSelection();
				return;
			}
			PlayerStaticData.UserDegreeID = key;
			this.SetUserDegree();

			this.OnCloseDegreeSelection();
		}


		void OnError_ChangeDegree( int code ) {
			this._isChangingDegree = false;
			this.OnCloseDegreeSelection();
		}


		/// <summary>
		/// Opens the rename dialog. The value 12 given to InputDialog.Create is the same number
		/// inserted into the Title_0024 text.
		/// </summary>
		void OnClickChangeUserNameBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			SystemText systemText = Data.SystemText;
			var dialog = InputDialog.Create( 24, 12, UIInput.KeyboardType.Default );
			dialog.SetTitleLabel( systemText.Get( "Profile_0007" ) );
			InputDialog inputDialog = dialog.InputDialog;

			inputDialog.InputAreaLabel = PlayerStaticData.UserName;
			inputDialog.TopLabelText = systemText.Get( "Title_0002" );
			inputDialog.BottomLabelText = systemText.Get( "Title_0024", new string[] { 12.ToString() } );

			// Official users also get a toggle, set to their current display flag, and a different
			// bottom text.
			if( PlayerStaticData.IsOfficialUser ) {
				inputDialog.EnableToggleDisplay = true;
				inputDialog.ToggleChecked = PlayerStaticData.IsOfficialUserDisplay;
				inputDialog.BottomLabelText = systemText.Get( "Profile_0035" );	// 文言変更
			}

			dialog.onPushButton1 = () => {
				// The typed name is kept in a field because the success callback runs later, after
				// two network round trips.
				this._tmpUserName = inputDialog.InputAreaLabel;
				if( PlayerStaticData.IsOfficialUser ) {
					this._tmpOfficialFlgDisplay = dialog.InputDialog.ToggleChecked;
				}

				// 名前に変更がある場合のみNameUpdateTaskを走らせる
				if( PlayerStaticData.UserName != this._tmpUserName ) {
					CheckTimeSlipRotationPeriodTask checkTimeSlipRotationPeriodTask = new CheckTimeSlipRotationPeriodTask();

					this.StartCoroutine( Toolbox.NetworkManager.Connect( checkTimeSlipRotationPeriodTask, resultCode => {
						NameUpdateTask task = new NameUpdateTask();
						task.SetParameter( this._tmpUserName );
						this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnSuccess_ChangeName ) );
					} ) );
				} else {
					// With an unchanged name, only the official display flag may need sending. For
					// non-official users this does nothing.
					this.CheckOfficialDisplayUpdate();
				}
			};
		}

		// 公式ユーザーの表示情報更新チェック
		bool CheckOfficialDisplayUpdate() {
			// Returns true only when it has sent a display-flag request. OnSuccess_ChangeName uses
			// this so that only one confirmation dialog appears.
			bool result = false;
			// 公式ユーザーなら
			if( PlayerStaticData.IsOfficialUser ) {
				// ユーザー情報の値よりトグルスイッチで指定された値が異なれば更新処理する
				if( PlayerStaticData.IsOfficialUserDisplay != this._tmpOfficialFlgDisplay ) {
					OfficialMarkDisplayTask task = new OfficialMarkDisplayTask();
					task.SetParameter( this._tmpOfficialFlgDisplay );
					this.StartCoroutine( Toolbox.NetworkManager.Connect( task, this.OnOfficialUserDisplaySuccess ));
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Applies the new name locally. If a display-flag request follows, that request's callback
		/// shows the confirmation instead of this method.
		/// </summary>
		void OnSuccess_ChangeName( NetworkTask.ResultCode code ) {
			PlayerStaticData.UserName = this._tmpUserName;
			this.SetUserName();

			// 公式ユーザーの場合の表示フラグ情報更新
			if( this.CheckOfficialDisplayUpdate() == false ) {
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0014", new string[] { this._tmpUserName } ) );
			}
		}

		/// <summary>
		/// Stores the flag the server accepted and shows or hides the official icon to match it.
		/// </summary>
		void OnOfficialUserDisplaySuccess( NetworkTask.ResultCode code ) {
			// OKならユーザー情報の値を更新してアイコンの表示有無アクティブ状態を更新する
			PlayerStaticData.IsOfficialUserDisplay = this._tmpOfficialFlgDisplay;
			this._officialUserIconSprite.gameObject.SetActive( PlayerStaticData.IsOfficialUserDisplay );

			// 更新された名称のステータスも出す
			if( this._oldUserName != PlayerStaticData.UserName ) {
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0014", new string[] { this._tmpUserName } ) );
			} else {
				// ユーザー名の変更を行わずトグルのみ押された場合はこっち
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0036" ) );
			}
		}


		void OnClickCopyUserIdBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			// The raw viewer ID is copied without the spacing and GetUserIDHidden processing that
			// the label uses.
			Cute.NativePluginWrapper.SetStringToClipboard( PlayerStaticData.UserViewerID.ToString() );
			UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0015" ) );
		}


		void OnClickRankListBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			ProfileRankList.Create( ProfileRankList.DisplayType.Default );
		}

		/// <summary>
		/// Without master menu info, a Profile_0024 confirmation is shown instead of opening the
		/// menu.
		/// </summary>
		void OnClickMasterMenuBtn( GameObject g ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			if( this._mainScript.IsGotMasterMenuInfo ) {
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_DIALOG_OPEN );
				this.StartCoroutine( this._masterMenu.Open() );
			} else {
				UIManager.GetInstance().CreateConfirmationDialog( Data.SystemText.Get( "Profile_0024" ) );
			}
		}
	}
}
