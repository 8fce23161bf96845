/*
 * Runs the colosseum entry panel. It gives the base class its colosseum callbacks, decides whether
 * the entry button is enabled and what it says, and fills the period and status labels from the
 * rule (TwoPick, TwoPickChaos, HOF, WindFall or a plain format) and the stage. After an entry
 * succeeds, either through free entry or through ColosseumEntryDialog calling EntryTaskSuccess, it
 * sets the battle type and current format. It then either goes straight to the Colosseum view
 * scene or fetches decks and opens a deck selection dialog. A confirmed deck goes through
 * CreateDeckSelectConfirmDialog to DeckSetAndMoveColosseum, which sends the rule-specific deck
 * entry task and changes scene in its callback, with state read from and written to
 * Data.ArenaData.ColosseumData throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using Wizard;
using Wizard.Dialog;

public class ColosseumEntry : ArenaEntryBase
{
	/// <summary>
	/// Shorthand for the toolbox network manager that runs every task coroutine in this class.
	/// </summary>
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	[SerializeField]
	private GameObject _detailPrefab = null;

	[SerializeField]
	private MyPageItemArena _myPageItemArena = null;

	[SerializeField]
	private GameObject _costRoot = null;

	[SerializeField]
	private GameObject _entryStatusRoot = null;

	[SerializeField]
	private UILabel _entryStatusLabel = null;

	[SerializeField]
	private UIButton _entryButton = null;

	[SerializeField]
	private GameObject _infoBase = null;

	[SerializeField]
	private UILabel _formatLabel = null;

	[SerializeField]
	private UILabel _periodLabel = null;

	[SerializeField]
	private UILabel _ownStatusLabel = null;

	[SerializeField]
	private GameObject _twoPickRound1InfoBase = null;

	[SerializeField]
	private UILabel _twoPickFormatLabel = null;

	[SerializeField]
	private UILabel _twoPickPoolLabel = null;

	[SerializeField]
	private UILabel _twoPickPeriodLabel = null;

	[SerializeField]
	private UILabel _twoPickStatusLabel = null;

	[SerializeField]
	private GameObject _twoPickRound2InfoBase = null;

	[SerializeField]
	private UILabel _twoPickRound2FormatLabel = null;

	[SerializeField]
	private UILabel _twoPickRound2PoolLabel = null;

	[SerializeField]
	private UILabel _twoPickRound2PeriodLabel = null;

	[SerializeField]
	private UILabel _twoPickRound2StatusLabel = null;

	[SerializeField]
	private UILabel _retryNumberLabel = null;

	[SerializeField]
	public GameObject _freeEntryIcon = null;

	/// <summary>
	/// NGUI colour tag placed before status text; the text is closed again with "[-]".
	/// </summary>
	private const string ORANGE_COLOR_CODE = "[fcd24a]";
	/// <summary>
	/// Y positions for the format label: the UP values are used when the status label has text and
	/// the CENTER values when it is empty, with the FIVE_LINES pair reserved for TwoPick layouts
	/// (stage 2 up, final stage centred).
	/// </summary>
	private const int FORMAT_LABEL_UP_Y = 49;
	private const int FORMAT_LABEL_CENTER_Y = 14;
	private const int FORMAT_LABEL_UP_Y_FIVE_LINES = 56;
	private const int FORMAT_LABEL_CENTER_FIVE_LINES = 30;
	/// <summary>
	/// Resources path of the colosseum-specific deck decision UI, loaded only when the battle type
	/// is ColosseumNormal.
	/// </summary>
	private const string DECK_DECISION_COLOSSEUM_PATH = "UI/DeckList/DeckDecisionColosseum";
	private const string DECK_DECISION_COLOSSEUM_FINAL_PATH = "UI/DeckList/DeckDecisionColosseumFinal";

	private void Awake()
	{
		// Awake goes through the overridden EntryBaseInit, so the cost root reaches the base and
		// the colosseum callbacks are installed in one call.
		EntryBaseInit(_costRoot);
	}

	/// <summary>
	///	初期化
	///	継承先 + 基底でAwakeは呼ばれているので、基底クラスの初期化処理は呼ぶ必要あり
	/// </summary>
	protected override void EntryBaseInit( GameObject costRootObject )
	{
		// Base setup runs first, then the base-class delegate and text fields are overwritten with
		// colosseum versions.
		base.EntryBaseInit( costRootObject );
		var systemText = Data.SystemText;

		//	参加ダイアログ名前取得
		_entryDialogTitleText = systemText.Get( "Colosseum_0003" );

		//	再開メッセージ
		_resumeFunc = Resume;

		//	参加確認
		_isJoinFunc = IsJoin;

		//	初期化
		_initFunc = Init;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		// _freeEntryFunc is assigned only on the free path; on the other path it keeps whatever it
		// already held, and only _isFreeEntry is cleared.
		if ( Data.ArenaData.ColosseumData.IsFreeEntry == true )
		{
			//	フリー参加を有効化
			_isFreeEntry = true;

			_freeEntryFunc = FreeEntry;
		}
		else
		{
			//	フリー参加を無効化
			_isFreeEntry = false;
		}

		// Labels are filled before the button state, and the button is greyed whenever
		// isEntryPossible returns false.
		EntryStatusLabelInit();
		//	ボタンの有効データの色管理
		UIManager.SetObjectToGrey( _entryButton.gameObject , !isEntryPossible() );

		// Takes the first UILabel under the button, so the button prefab must contain one.
		UILabel btnText = _entryButton.GetComponentInChildren<UILabel>();

		//	フリー参加可能の時はボタンの文言を"無料で参加"にする
		if( isEntryPossible() && _isFreeEntry == true )
		{
			// The free-entry wording needs both conditions; a free entry that is not currently
			// possible still shows the standard text.
			btnText.text = Data.SystemText.Get( "Colosseum_0103" );
		}
		else
		{
			btnText.text = Data.SystemText.Get( "Arena_0034" );
		}
	}

	/// <summary>
	/// ダイアログ、パネル生成時のGameObjectを渡す
	/// </summary>
	protected override void EntryDialogCreate( GameObject inDialogObject )
	{
		// The new dialog keeps a reference back to this panel so its own entry success can call
		// EntryTaskSuccess here.
		ColosseumEntryDialog dialog = inDialogObject.AddComponent<ColosseumEntryDialog>();

		dialog.ColosseumEntryClass = this;
	}

	/// <summary>
	/// 再開処理
	/// </summary>
	private void Resume()
	{
		// With a deck already entered the player goes straight to the colosseum scene; otherwise
		// EntryTaskSuccess is rerun with Success, which repeats the join flag, battle type and
		// deck selection steps.
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE_TRANS , false );
		if ( Data.ArenaData.ColosseumData.IsDeckEntry == true )
		{
			//	デッキ選択済み
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Colosseum );
		}
		else
		{
			//	デッキ未選択
			EntryTaskSuccess( Cute.NetworkTask.ResultCode.Success );
		}
	}

	/// <summary>
	/// 参加しているか
	/// </summary>
	private bool IsJoin()
	{
		return Data.ArenaData.ColosseumData.isJoin;
	}

	/// <summary>
	/// 詳細ボタン押下
	/// </summary>
	public void OnClickDetailButton()
	{
		// Plays the decide sound, then fetches detail data through OpenDetail.
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE , false );
		OpenDetail();
	}

	/// <summary>
	/// フリー参加
	/// </summary>
	private void FreeEntry()
	{
		// Free entry sends the same entry task as the dialog, but with the Free pay type and
		// FreeEntryTaskSuccess as its callback.
		ColosseumEntryTask task = new ColosseumEntryTask();
		task.SetParameter( ArenaData.eARENA_PAY.Free );

		StartCoroutine( NetworkManager.Connect( task , FreeEntryTaskSuccess ) );
	}

	/// <summary>
	/// 無料参加成功処理
	/// </summary>
	private void FreeEntryTaskSuccess( NetworkTask.ResultCode inResult	 )
	{
		//無料参加成功時
		EntryTaskSuccess(inResult);
		// The free flag is cleared only after the shared success handling has run, and then the
		// card panel is refreshed.
		Data.ArenaData.ColosseumData.IsFreeEntry = false;
		_myPageItemArena._colosseumCardPanel.GetComponent< ColosseumCardPanel >().NowUpdate();
	}

	/// <summary>
	/// エントリー成功時の処理
	/// </summary>
	public void EntryTaskSuccess( NetworkTask.ResultCode inResult	)
	{
		//  闘技場参加フラグを立てる
		Data.ArenaData.ColosseumData.isJoin = true;

		// Two paths: TwoPick rules and the Avatar format need no prebuilt deck and go straight to
		// the colosseum scene. Every other case fetches decks for selection. Example: an
		// Avatar-format colosseum with a non-TwoPick rule still gets the ColosseumTwoPick battle
		// type here.
		if ( Data.ArenaData.ColosseumData.IsTwoPickRule == true ||
		     Data.ArenaData.ColosseumData.DeckFormat == Format.Avatar )
		{
			//	2Pickの場合 or アバターレース進化までの場合
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumTwoPick;

			// Format.Max is used as the current format on this path instead of the colosseum's
			// deck format.
			Data.CurrentFormat = Format.Max;

			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Colosseum );
		}
		else
		{
			//	デッキを再開に更新
			UpdateEntryResumeButton();

			// Normal battle type is set first; RunSpecialDeckSelectEntry may overwrite it with HOF
			// or WindFall, and CreateDeckSelectConfirmDialog later checks for ColosseumNormal.
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumNormal;

			Data.CurrentFormat = Data.ArenaData.ColosseumData.DeckFormat;

			//	参加時のデッキ取得
			DeckInfoTask task = new DeckInfoTask( false );
			// The deck list for the colosseum's format is fetched. Inside the callback,
			// RunSpecialDeckSelectEntry decides whether a rule-specific fetch and dialog take the
			// place of the normal dialog built from task.DeckGroupListData.
			task.SetParameter( Data.ArenaData.ColosseumData.DeckFormat );

			UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , ( result ) => 
			{
				//	特殊なデッキ選択か?
				if ( RunSpecialDeckSelectEntry() == false )
				{
					//	通常デッキ
					DeckSelectUI.InitOptions CreateOptions = new DeckSelectUI.InitOptions
					{
						//	サーバー対戦では未所持カードは使用不可！
						CanUseNonPossessionCard = Data.ArenaData.ColosseumData.CanUseNonPossessionCard,
					};

					//　デッキ選択画面の表示
					DeckSelectUIDialog.Create( Data.SystemText.Get( "Battle_0488" ) , task.DeckGroupListData , Data.ArenaData.ColosseumData.DeckFormat , DeckSelectUIDialog.eFormatChangeUIType.SingleFormat , true , CreateDeckSelectConfirmDialog , CreateOptions );
				}

			} ) );
		}

		//	ヘッドライン更新
		HeadLineObject.GetComponent< ColosseumHeadLine >().UpdateHeadLine();
	}

	/// <summary>
	/// 特殊なデッキ選択
	/// </summary>
	private bool RunSpecialDeckSelectEntry()
	{
		//	特殊なデッキ選択か?
		if ( Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.HOF )
		{
			//　HOF
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumHof;

			// HOF decks come from their own task and are wrapped into one CustomDeck group with
			// Format.Max. The dialog gets false as the fifth argument where the normal dialog
			// passes true.
			ColosseumHOFDeckInfoTask task = new ColosseumHOFDeckInfoTask();

			UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , ( result ) => 
			{
				List< DeckGroup > groupList = new List< DeckGroup >();
				groupList.Add( new DeckGroup( task.DeckList , Format.Max , DeckAttributeType.CustomDeck ) );

				DeckSelectUIDialog.Create( Data.SystemText.Get( "Colosseum_0109" ) , new DeckGroupListData( groupList ) , Format.Max , DeckSelectUIDialog.eFormatChangeUIType.SingleFormat , false , CreateDeckSelectConfirmDialog );
			} ) );

			// True means the deck dialog is already handled; the dialog itself only appears once
			// the task callback runs.
			return true;
		}
		else if ( Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall )
		{
			//　風の恵み
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumWindFall;

			// WindFall follows the same pattern as HOF, with its own task and title text.
			ColosseumWindFallDeckInfoTask task = new ColosseumWindFallDeckInfoTask();

			UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , ( result ) => 
			{
				List< DeckGroup > groupList = new List< DeckGroup >();
				groupList.Add( new DeckGroup( task.DeckList , Format.Max , DeckAttributeType.CustomDeck ) );

				DeckSelectUIDialog.Create( Data.SystemText.Get( "Colosseum_0117" ) , new DeckGroupListData( groupList ) , Format.Max , DeckSelectUIDialog.eFormatChangeUIType.SingleFormat , false , CreateDeckSelectConfirmDialog );
			} ) );

			return true;
		}

		// Any other rule returns false, so the caller shows the normal deck dialog.
		return false;
	}

	/// <summary>
	///	デッキ選択後のダイアログ作成
	/// </summary>
	private void CreateDeckSelectConfirmDialog( DialogBase dialogDeckList , DeckData deck )
	{
		//	サーバー対戦では未所持カードは使用不可！
		if ( deck.IsUsable( Data.ArenaData.ColosseumData.CanUseNonPossessionCard ) == false )
		{
			//　デッキ構築不能ダイアログ
			InCompleteDeckDecideDialog.Create( dialogDeckList , deck , null , false , null );
		}
		else
		{
			// Decks that fail IsUsable under the colosseum's non-possession-card setting get the
			// incomplete dialog. Usable decks get a decision dialog whose confirm plays a sound
			// and calls DeckSetAndMoveColosseum.
			CompleteDeckDecideDialog dialog = CompleteDeckDecideDialog.CreateForSingleDeck( dialogDeckList , deck , true , delegate 
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE , false );
				DeckSetAndMoveColosseum( deck );
			} );

			//　カード詳細画面カスタマイズ
			dialog.DecisionUI.CardDetailCustomize = ( detailUI ) =>
			{
				//　再生と図鑑は不可
				detailUI.IsShowFlavorTextButton = false;
				detailUI.IsShowVoiceButton = false;
				detailUI.IsShowEvolutionButton = false;
			};
			
			//　カードリストカスタマイズ
			dialog.DecisionUI.CardListCustomize = ( cardList ) =>
			{
				//　スペシャルなデッキ選択ルールの時はシェアボタンは表示不可能
				if ( Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule == true )
				{
					// Sharing is switched off for special deck rules, and the card limit is
					// replaced only when the colosseum flags a changed maximum.
					cardList.SetShareButtonUse( false );
				}

				//　デッキ枚数の上限が違う場合
				if ( Data.ArenaData.ColosseumData.IsDeckMaxNumberChange == true )
				{
					//　デッキの上限枚数を変更する
					cardList.SetMaxCardNum( Data.ArenaData.ColosseumData.DeckMaxNumber );
				}
			};

			//	HOFではQRコード表示不可
			if ( Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.HOF )
			{
				// The HOF rule also turns off the QR code display.
				dialog.DecisionUI.IsCanShowQRCode = false;
			}
			// 通常デッキの場合は闘技場専用のデッキ決定UIを表示
			if( GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.ColosseumNormal )
			{
				// For normal entries the standard decision UI is made fully transparent. A
				// colosseum-specific UI is then instantiated from Resources, placed into the
				// dialog and initialised with the deck.
				dialog.DecisionUI.gameObject.GetComponent<UIWidget>().alpha = 0;
				var fileName = DECK_DECISION_COLOSSEUM_PATH;
				
				var colosseumDeckDecisionUI = UnityEngine.Object.Instantiate< DeckDecisionColosseum >( Cute.Toolbox.ResourcesManager.LoadObject< DeckDecisionColosseum >( fileName ) );
				dialog.Dialog.SetObj( colosseumDeckDecisionUI.gameObject );
				colosseumDeckDecisionUI.Init( deck );
				// The hidden standard UI is moved under the same parent as the colosseum UI so
				// both stay in the dialog.
				dialog.DecisionUI.transform.SetParent(colosseumDeckDecisionUI.transform.parent.transform);
			}
		}
	}





	/// <summary>
	/// デッキセットして戻る処理（闘技場）
	/// </summary>
	private void DeckSetAndMoveColosseum( DeckData inDeckData	)
	{
		// The stored deck list is emptied and then holds exactly the chosen deck; that list is
		// what every entry task below sends.
		Data.ArenaData.ColosseumData.DeckList.Clear();

		Data.ArenaData.ColosseumData.DeckList.Add( inDeckData );

		// The last selected deck is saved only for non-special rules, keyed by the colosseum's
		// deck format.
		if ( Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule == false )
		{
			//	ラストデッキ保存
			DeckListUtility.SaveLastSelectDeck( inDeckData.GetDeckID() , false , false , Data.ArenaData.ColosseumData.DeckFormat );
		}

		BaseTask task = null;

		// The task is chosen by rule first, then by format. Example: a HOF colosseum with the
		// Avatar format sends the HOF task, because the rule check comes first.
		if ( Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.HOF )
		{
			//　HOF
			ColosseumDeckEntryHOFTask hofTask = new ColosseumDeckEntryHOFTask();
			task = hofTask;
			hofTask.SetParameter( Data.ArenaData.ColosseumData.DeckList );
		}
		else if ( Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall )
		{
			//　風の恵み
			ColosseumWindFallDeckEntry windTask = new ColosseumWindFallDeckEntry();
			task = windTask;
			windTask.SetParameter( Data.ArenaData.ColosseumData.DeckList );
		}
		else if ( Data.ArenaData.ColosseumData.DeckFormat == Format.Avatar )
		{
			//　アバターレース専用処理
			ColosseumDeckEntryAvatarTask avatarTask = new ColosseumDeckEntryAvatarTask();
			task = avatarTask;
			avatarTask.SetParameter( Data.ArenaData.ColosseumData.DeckList );
		}
		else
		{
			//	デッキエントリ取得
			ColosseumDeckEntryTask entryTask = new ColosseumDeckEntryTask();
			task = entryTask;
			entryTask.SetParameter( Data.ArenaData.ColosseumData.DeckList , false );
		}

		// The callback does not inspect resultCode; it only changes to the colosseum scene.
		UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , ( resultCode ) => 
		{
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Colosseum );
		} ) );
	}

	/// <summary>
	///	詳細ダイアログを開く
	/// </summary>
	public void OpenDetail()
	{
		// Detail data is fetched first; DetailTaskSuccess then builds the dialog from
		// _detailPrefab.
		ColosseumDetailTask task = new ColosseumDetailTask();

		UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , DetailTaskSuccess ) );
	}

	/// <summary>
	///	詳細ダイアログ　タスク通信成功時
	/// </summary>
	private void DetailTaskSuccess( NetworkTask.ResultCode inResultCode  )
	{
		Data.ArenaData.ColosseumData.CreateDetailDialog( _detailPrefab );
	}

	/// <summary>
	/// 参加条件を満たしているかどうか
	/// </summary>
	private bool isEntryPossible(  )
	{
		ArenaColosseum data = Data.ArenaData.ColosseumData;

		// Joined players can always enter. Others can enter only when retries remain, the
		// colosseum is not cleared and the final round has not been tried. Example: IsRetry true,
		// IsClear false, IsFinalRoundTry false gives true without isJoin; IsClear true with isJoin
		// false gives false.
		if( data.IsRetry != true || data.IsClear == true || data.IsFinalRoundTry == true )
		{
			if( data.isJoin == false )
			{
				return( false );
			}
		}

		return( true );
	}

	/// <summary>
	/// 開催期間と参加状況のラベルの初期化
	/// </summary>
	protected void EntryStatusLabelInit(  )
	{
		//	開催期間ラベルの文字列設定
		InfoTextUpdate();

		//	参加状況ラベルの文字列設定
		EntryTextUpdate();
	}

	/// <summary>
	/// 現メンバーで決定したデッキが変更されている場合
	/// </summary>
	private void ColosseumDeckDeletedDialogMessageReceiver()
	{
		// Builds a small closable dialog with an OK button, chooses its text by whether the
		// TwoPick rule applies, then clears IsDeckDeleted.
		DialogBase _dialog;
		_dialog = UIManager.GetInstance().CreateDialogClose( false, false );
		_dialog.SetSize( DialogBase.Size.S );
		if( Data.ArenaData.ColosseumData.IsTwoPickRule == true )
		{
			//２Pickデッキが変更されました。//このデッキでは参加することができません。
			_dialog.SetText( Data.SystemText.Get( "Colosseum_0102" ) );
		}
		else
		{
			//<color=#feac2c>以下のカードが禁止/制限/非公開となりました。</color>\n\nカードナンバー
			_dialog.SetText( Data.SystemText.Get( "Error_4403" ) );
		}
		_dialog.SetTitleLabel( Data.SystemText.Get( "Common_0021" ) );
		_dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );

		Data.ArenaData.ColosseumData.IsDeckDeleted = false;
	}

	/// <summary>
	/// 開催期間に表示するテキストの更新
	/// </summary>
	private void InfoTextUpdate()
	{
		// Picks one of three label sets: the general info base, TwoPick round 1 or TwoPick round
		// 2. It activates only that set, fills its format, period, pool and status labels, and
		// finally positions the format label by whether the status text ended up empty.
		ArenaColosseum data = Data.ArenaData.ColosseumData;

		SystemText msgTable;
		msgTable = Data.SystemText;

		UILabel formatLabelGroup;
		UILabel periodLabelGroup;
		UILabel poolLabelGroup = null;
		UILabel ownStatusLabelGroup = null;

		// フォーマット
		string formatLabelString;

		// TwoPick joins a name and the suffix with a space, while the default case appends the
		// suffix to the format name with no space.
		switch (data.Rule)
		{
		case ArenaColosseum.eRule.TwoPick:
			formatLabelString = (data.IsNormalTwoPick ? msgTable.Get("Arena_0002") : msgTable.Get("Colosseum_0105")) + " " + msgTable.Get("Colosseum_0093");
			break;
		case ArenaColosseum.eRule.TwoPickChaos:
			formatLabelString = msgTable.Get("Chaos_FormatName") + " " + msgTable.Get("Colosseum_0093");
			break;
		case ArenaColosseum.eRule.HOF:
			formatLabelString = msgTable.Get("Colosseum_0108");
			break;
		case ArenaColosseum.eRule.WindFall:
			formatLabelString = msgTable.Get("Colosseum_0116");
			break;
		default:
			formatLabelString = UIUtil.GetFormatName(data.DeckFormat) + msgTable.Get("Colosseum_0093");
			break;
		}

		// Both TwoPick rules use the TwoPick sets: the round-2 set at stage 2 and the round-1 set
		// otherwise. Only these sets assign poolLabelGroup, which stays null for other rules and
		// is written only under the same rule check below.
		if ( data.Rule == ArenaColosseum.eRule.TwoPick || data.Rule == ArenaColosseum.eRule.TwoPickChaos )
		{
			if (data.StageNo == ArenaColosseum.eStageNo.Stage2)
			{
				// ２Pick ２ラウンド目は専用レイアウト
				_infoBase.SetActive(false);
				_twoPickRound1InfoBase.SetActive(false);
				_twoPickRound2InfoBase.SetActive(true);
				formatLabelGroup = _twoPickRound2FormatLabel;
				poolLabelGroup = _twoPickRound2PoolLabel;
				periodLabelGroup = _twoPickRound2PeriodLabel;
				ownStatusLabelGroup = _twoPickRound2StatusLabel;
			}
			else
			{
				_infoBase.SetActive(false);
				_twoPickRound1InfoBase.SetActive(true);
				_twoPickRound2InfoBase.SetActive(false);
				formatLabelGroup = _twoPickFormatLabel;
				poolLabelGroup = _twoPickPoolLabel;
				periodLabelGroup = _twoPickPeriodLabel;
				ownStatusLabelGroup = _twoPickStatusLabel;
			}
		}
		else
		{
			_infoBase.SetActive(true);
			_twoPickRound1InfoBase.SetActive(false);
			_twoPickRound2InfoBase.SetActive(false);
			formatLabelGroup = _formatLabel;
			periodLabelGroup = _periodLabel;
			ownStatusLabelGroup = _ownStatusLabel;
		}

		formatLabelGroup.text = msgTable.Get("Colosseum_0054", formatLabelString);

		// 開催期間以外
		if (data.IsRoundPeriod)
		{
			// During a round period only the time text is shown; outside it the time is prefixed
			// with a stage title and a separator.
			periodLabelGroup.text = data.NowRoundTimeText;
		}
		else
		{
			string	stageTitle;
			// The final stage has its own title; any other stage passes the enum's integer value
			// into the round template.
			if (data.StageNo == ArenaColosseum.eStageNo.FinalStage)
			{
				// 決勝
				stageTitle = msgTable.Get("Colosseum_0008");
			}
			else
			{
				//〇ラウンド表記
				stageTitle = msgTable.Get("Colosseum_0007", ((int) data.StageNo).ToString());
			}

			// 開催期間 : 〇ラウンド予選　04月01日00時00分００秒 ～ XX時XX分ＸＸ秒の表示
			periodLabelGroup.text = stageTitle + msgTable.Get("Colosseum_0101") + data.NowRoundTimeText;
		}

		// プール表記 ２Pickのみ
		if ( data.Rule == ArenaColosseum.eRule.TwoPick || data.Rule == ArenaColosseum.eRule.TwoPickChaos )
		{
			poolLabelGroup.text = msgTable.Get("Arena_0142", data.CardPool);
		}

		// 開催期間下の現在の状態
		_ownStatusLabel.text = string.Empty;

		// ２Pick 1stラウンド専用レイアウトは２ラウンドまで開催期間中の表示は無し
		_twoPickStatusLabel.text = string.Empty;
		// Together with the two lines above, every status label is blanked first, so the chosen
		// label stays empty unless a branch below writes it.
		_twoPickRound2StatusLabel.text = string.Empty;

		// Stage 1 shows only a pending round-2 group. Stage 2 shows the current group and the next
		// step during the period, or a pending round-2 group outside it. The final stage, unless
		// lost, shows clear or final-group text.
		if (data.StageNo == ArenaColosseum.eStageNo.Stage1)
		{
				// ２Ｗinで２ラウンドのエントリー状態
			if (data.NextRound == ArenaColosseum.eRound.Round2A || data.NextRound == ArenaColosseum.eRound.Round2B)
				{
				ownStatusLabelGroup.text = msgTable.Get("Colosseum_0048", data.GetGroupText(data.NextRound));
				}
		}
		else if (data.StageNo == ArenaColosseum.eStageNo.Stage2)
		{
			string statusText = string.Empty;
			string nextText = string.Empty;
			if (data.IsRoundPeriod == true)
			{
				// 現ステージの状況
				if (data.Round == ArenaColosseum.eRound.Round2A || data.Round == ArenaColosseum.eRound.Round2B)
				{
					statusText = msgTable.Get("Colosseum_0100", data.GetGroupText(data.Round));
				}

				// 次の状態 ２Ｗinの終了画面で２ラウンド目のエントリーの表示はしない
				if ( data.NextRound == ArenaColosseum.eRound.Undecided )
				{
					nextText = msgTable.Get("Colosseum_0052");
				}
				else if ( data.NextRound == ArenaColosseum.eRound.FinalA ||
					data.NextRound == ArenaColosseum.eRound.FinalB )
				{
					nextText = msgTable.Get("Colosseum_0037_Group", data.GetGroupText(data.NextRound));
				}
				// Both parts are joined with a newline even when one of them is empty.
				ownStatusLabelGroup.text = statusText + "\n" + nextText;
			}
			else
			{
				// ２ラウンド予選でのエントリー状態
				if (data.NextRound == ArenaColosseum.eRound.Round2A || data.NextRound == ArenaColosseum.eRound.Round2B)
				{
					ownStatusLabelGroup.text = msgTable.Get("Colosseum_0048", data.GetGroupText(data.NextRound));
				}
			}
		}
		else if (data.StageNo == ArenaColosseum.eStageNo.FinalStage && data.Round != ArenaColosseum.eRound.Lose)
		{
			// A cleared colosseum shows the name text; once the final round has been tried and not
			// cleared, nothing is written.
			if (data.IsClear)
			{
				ownStatusLabelGroup.text = msgTable.Get("Colosseum_0038", data.Name);
			}
			else if (!data.IsFinalRoundTry)
			{
				// 決勝参加時
				string statusText = string.Empty;
				if (data.IsRoundPeriod == true)
				{
					// 現ステージの状況
					if (data.Round == ArenaColosseum.eRound.FinalA || data.Round == ArenaColosseum.eRound.FinalB)
					{
						statusText = msgTable.Get("Colosseum_0100", data.GetGroupText(data.Round));
					}
					ownStatusLabelGroup.text = statusText;
				}
				else if ( data.NextRound == ArenaColosseum.eRound.Lose)
				{
					// 決勝失格後 なにも表示しない
					ownStatusLabelGroup.text = string.Empty;
				}
				else
				{
					if ( data.NextRound == ArenaColosseum.eRound.FinalA ||
						data.NextRound == ArenaColosseum.eRound.FinalB )
					{
						statusText = msgTable.Get("Colosseum_0100", data.GetGroupText(data.NextRound));
					}
					// Outside the period this combines the pending final group, if any, with a
					// fixed line.
					ownStatusLabelGroup.text = statusText + "\n" + msgTable.Get("Colosseum_0037");
				}
			}
		}

		// 空文字ならラベルの位置固定
		if (ownStatusLabelGroup.text == string.Empty)
		{
			// ２Ｗinなら専用のレイアウト
			if(data.Rule == ArenaColosseum.eRule.TwoPick || data.Rule == ArenaColosseum.eRule.TwoPickChaos)
			{
				// With empty status, the TwoPick final stage uses the five-line centre and returns
				// early. Every other empty case falls through to the plain centre Y, and the empty
				// text is never coloured.
				if ( data.StageNo == ArenaColosseum.eStageNo.FinalStage )
				{
					formatLabelGroup.transform.localPosition = new Vector3(formatLabelGroup.transform.localPosition.x, FORMAT_LABEL_CENTER_FIVE_LINES);
					return;
				}
			}
			formatLabelGroup.transform.localPosition = new Vector3(formatLabelGroup.transform.localPosition.x, FORMAT_LABEL_CENTER_Y);
		}
		else
		{
			// ２Ｗinなら専用のレイアウト
			if( ( data.Rule == ArenaColosseum.eRule.TwoPick || data.Rule == ArenaColosseum.eRule.TwoPickChaos ) &&
				data.StageNo == ArenaColosseum.eStageNo.Stage2 )
			{
				// Non-empty status moves the label up, using the five-line value only for TwoPick
				// at stage 2, then wraps the status in the colour tag.
				formatLabelGroup.transform.localPosition = new Vector3(formatLabelGroup.transform.localPosition.x, FORMAT_LABEL_UP_Y_FIVE_LINES);
			}
			else
			{
				formatLabelGroup.transform.localPosition = new Vector3(formatLabelGroup.transform.localPosition.x, FORMAT_LABEL_UP_Y);
			}
			// 現在の状態はオレンジ色で表示
			ownStatusLabelGroup.text = ORANGE_COLOR_CODE + ownStatusLabelGroup.text + "[-]";
		}
	}

	/// <summary>
	/// 参加状況
	/// </summary>
	private void EntryTextUpdate()
	{
		// When entry is not possible, the cost is hidden and a reason is chosen in order: cleared
		// or final tried, lost, outside the period, no retries. Otherwise free entry or the final
		// round show a message instead of the cost, and the remaining-count label is always set at
		// the end.
		ArenaColosseum data = Data.ArenaData.ColosseumData;
		SystemText msgTable	= Data.SystemText;

		// 開催期間以外
		if ( isEntryPossible() != true )
		{
			//	コストを非表示
			_costRoot.SetActive( false );

			//	参加状態ラベルの非表示を解除
			_entryStatusRoot.SetActive( true );
			// Blanked first, so the label stays empty when no reason below matches.
			_entryStatusLabel.text = string.Empty;

			//	デッキ参加条件を満たしていない場合はメッセージを切り替える
			if ( data.IsClear == true || data.IsFinalRoundTry == true )
			{
				//	決勝戦完走
				_entryStatusLabel.text = msgTable.Get( "Colosseum_0086" );
			}
			else if( data.Round == ArenaColosseum.eRound.Lose )
			{
				//決勝失格
				_entryStatusLabel.text = msgTable.Get( "Colosseum_0022" );
			}
			else if ( data.IsRoundPeriod != true )
			{
				//	NG:期間外
				if ( data.StageNo == ArenaColosseum.eStageNo.Stage1 )
				{
					//2Win終了
					_entryStatusLabel.text = msgTable.Get( "Colosseum_0064" );
				}
				else
				{
					// Outside the period after stage 1, a pending Lose shows the disqualified text
					// instead of the qualifier-ended text.
					if( data.NextRound == ArenaColosseum.eRound.Lose )
					{
						//決勝失格(現決勝参加者)
						_entryStatusLabel.text = msgTable.Get( "Colosseum_0022" );
					}
					else
					{
						//予選終了
						_entryStatusLabel.text = msgTable.Get( "Colosseum_0056" );
					}
				}
			}
			else if ( data.IsRetry != true )
			{
				//	NG:回数なし
				if ( data.IsLastDay == true )
				{
					//	本日参加時
					_entryStatusLabel.text = msgTable.Get( "Colosseum_0068" );
				}
				else
				{
					//	それ以外
					_entryStatusLabel.text = msgTable.Get( "Colosseum_0067" );
				}
			}
		}
		else
		{
			//	フリー参加中か今が決勝期間かでボタンの ラベル/コスト表示 を切り替える
			if( data.IsFreeEntry == true || data.IsFinalRound() == true )
			{
				//	コストを非表示
				_costRoot.SetActive( false );

				//	参加状態ラベルの非表示を解除
				_entryStatusRoot.SetActive( true );

				// 決勝でない場合				フリー参加
				if( data.IsFinalRound() != true )
				{
					// The last-day key replaces the default key; both templates receive
					// RetryRemainingNum.
					string getString = "Colosseum_0047";
					if ( data.IsLastDay == true )
					{
						// 本日のみ参加可能時
						getString = "Colosseum_0050";
					}

					// The remaining count is coloured and followed by a blank line and a fixed
					// note.
					_entryStatusLabel.text = ORANGE_COLOR_CODE + msgTable.Get( getString , data.RetryRemainingNum.ToString() ) + "[-]\n\n" + msgTable.Get("Colosseum_0026");
				}
				else
				{
					// 決勝参加可能		決勝戦エントリー可能
					_entryStatusLabel.text = msgTable.Get("Colosseum_0092");
				}
			}
			else
			{
				//	コストを表示
				_costRoot.SetActive( true );

				//	参加状態ラベルの非表示
				_entryStatusRoot.SetActive( false );
			}
		}

		// 参加状態下の残回数
		if ( data.IsLastDay == true )
		{
			// 本日のみ参加可能時
			_retryNumberLabel.text		= msgTable.Get( "Colosseum_0050" , data.RetryRemainingNum.ToString() );
		}
		else
		{
			// 回数表示
			_retryNumberLabel.text		= msgTable.Get( "Colosseum_0047" , data.RetryRemainingNum.ToString() );
		}
	}
}
