/*
 * Drives the colosseum card panel on the my page. While the colosseum period is on, Update counts
 * _updateTimer down. When it runs out, Update rewrites the name, remaining-time and round info
 * labels, toggles both free-entry icons and refreshes the footer badge, then sets the timer to
 * fire at the next whole server minute. NowUpdate, OnEnable, resuming from pause,
 * SetIconDisplayPermission and a successful entry-info request all bring the next refresh forward.
 * Frame and title colours are applied again every frame from ColorCodeId, which also decides the
 * panel's resource path.
 */
using System;
using UnityEngine;

/// <summary>
/// コロシアムカードパネルクラス
/// </summary>
class ColosseumCardPanel : MyPageCardPanel
{	
	/// <summary>デフォルトのGPのid</summary>
	const string DEFAULT_GRAND_PRIX_ID = "0";	
	
	[SerializeField] private GameObject _infoRoot;
	[SerializeField] private UILabel _infoTitleLabel;
	[SerializeField] private UILabel _infoNextRoundLabel;
	[SerializeField] private UILabel _infoTimeLabel;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private GameObject _freeEntryIcon;
	[SerializeField] private UISprite _panelLineSprite;
	const int SECONDS_PER_MINUTE =			60;		//1分 = 60秒
	const float SECONDS_TASK_END_NEXT_INTERVAL =	0.5f;	//タスク終了後から次のタスクを送るまでのインターバル時間
	
	/// <summary>
	/// Seconds until the next label refresh; Update refreshes once this drops below zero, and
	/// NowUpdate forces that by setting it to 0.
	/// </summary>
	private float _updateTimer = 0;
	/// <summary>
	/// Set only through SetIconDisplayPermission; while false, the in-panel free-entry icon stays
	/// hidden even when IsFreeEntry is true.
	/// </summary>
	private bool _isFreeEntryIconDisplayPermission = false;

    /// <summary>
    /// The getter is private and Update calls SetActive on this object during a colosseum period,
    /// so it must be assigned before then.
    /// </summary>
    public GameObject MyPageFreeEntryIcon {private get; set;}

	/// <summary>
	/// カンスト状態(メンテナンス中の表示)を判断
	/// </summary>
	public override void CheckMaintenanceType()
	{		
		base.CheckMaintenanceType();

		// maintenanceType is read after the base call; a code in MaintenanceCodeList hides the
		// whole info block and any other code shows it.
		if (Wizard.Data.MaintenanceCodeList.Contains(maintenanceType))
		{
			_infoRoot.SetActive(false);
		}
		else
		{
			_infoRoot.SetActive(true);
		}
	}

	/// <summary>
	/// フリーエントリー表示をさせるか
	/// </summary>
	public void SetIconDisplayPermission(bool isPermission)
	{
		_isFreeEntryIconDisplayPermission =  isPermission;
		// Forces a refresh so the new permission shows on the next frame instead of at the next
		// minute boundary.
		NowUpdate();
	}

	public override string GetResourcePath(bool isfetch)
	{
		// GP id "0" keeps the base card art; any other id loads a CardMenu asset whose name ends
		// in that id, e.g. id "3" gives menu_arena_colosseum_gp_3.
		if (Wizard.Data.ArenaData.ColosseumData.ColorCodeId == DEFAULT_GRAND_PRIX_ID)
		{
			return base.GetResourcePath(isfetch);
		}
		else
		{
			string colorCodeIdPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath("menu_arena_colosseum_gp_" + Wizard.Data.ArenaData.ColosseumData.ColorCodeId, Cute.ResourcesManager.AssetLoadPathType.CardMenu, isfetch);
			return colorCodeIdPath;
		}
	}
	
	public void NowUpdate()
	{
		//強制アップデート
		_updateTimer = 0;
	}
	
	void OnEnable()
	{
		NowUpdate();
	}
	
	void OnApplicationPause( bool pause )
	{
		if (!pause)
		{
			NowUpdate();
		}
	}
	
	void Update()
	{
		ArenaColosseum colosseum = Wizard.Data.ArenaData.ColosseumData;
		
		//開催中のみ
		if (colosseum.IsColosseumPeriod)
		{		
			//アップデート時間go?
			_updateTimer -= Time.deltaTime;
			// The server time is estimated by adding the realtime elapsed since RemainingSinceTime
			// to RemainingServerUnixTime. The timer then gets the time left in the current server
			// minute: at 1000.3 s, 1000.3 % 60 = 40.3, so the next refresh comes 19.7 s later.
			if (_updateTimer < 0.0f)
			{
				//リロード
				Wizard.SystemText systemText = Wizard.Data.SystemText;
				
				//更新時の時間を計算
				double serverUnixTime =  Wizard.Data.ArenaData.ColosseumData.RemainingServerUnixTime + Time.realtimeSinceStartup - Wizard.Data.ArenaData.ColosseumData.RemainingSinceTime;
				
				//次のアップデートリミットは秒単位で
				_updateTimer = (float)(SECONDS_PER_MINUTE - (serverUnixTime % SECONDS_PER_MINUTE));
								
				//名前書き換える
				_nameLabel.text = colosseum.Name;
				
				//残り日数更新
				string day;
				// Round period picks the first id of each pair, otherwise the second; the three
				// ids serve the day, hour and minute forms below.
				bool isRoundPeriod = Wizard.Data.ArenaData.ColosseumData.IsRoundPeriod;
				string remainTextId1 = isRoundPeriod ? "Colosseum_0044" : "Colosseum_0059";
				string remainTextId2 = isRoundPeriod ? "Colosseum_0057" : "Colosseum_0060";
				string remainTextId3 = isRoundPeriod ? "Colosseum_0058" : "Colosseum_0061";
				
				// Past RemainingUnixTime the minute form is shown with 0. An entry-info request is
				// sent unless this is the final stage during its round period. On success the
				// timer is set to 0.5 s, so the reload and this check run again soon after.
				if (serverUnixTime > colosseum.RemainingUnixTime)
				{
					//指定時間過ぎた判定だが00:00:00で一応置くようにしておく
					day = systemText.Get(remainTextId3, new string[]{"0"});
					
					//通常S-Oへの予選と最終ラウンドは予選中は取得判定行わないのでチェックを外した。
					if(colosseum.StageNo != ArenaColosseum.eStageNo.FinalStage || (!colosseum.IsRoundPeriod && colosseum.IsColosseumPeriod))
					{
						Wizard.ColosseumEntryInfoTask task = new Wizard.ColosseumEntryInfoTask();
						UIManager.GetInstance().StartCoroutine(
							Cute.Toolbox.NetworkManager.Connect(task, ColosseumEntryInfoTaskSuccess, null, null, true));
					}
				}
				else
				{
					double	remaining =	colosseum.RemainingUnixTime - serverUnixTime;
					
					// Minutes round up while hours and days truncate: 125 s left gives 125/60 + 1
					// = 3, 3599 s gives 60, 7200 s gives 2 hours, 100000 s gives 1 day.
					if (remaining < (60 * 60))// 余りが60分未満なら「○分」までを表示
					{
						day = systemText.Get(remainTextId3, new string[]{(((int)remaining / 60) + 1).ToString()});
					}
					else if (remaining < (24 * 60 * 60))// 余りが24時間未満なら「○時間」までを表示
					{
						day = systemText.Get(remainTextId2, new string[]{((int)remaining / (60 * 60)).ToString()});
					}
					else// それ以外は「○日」までを表示
					{
						day = systemText.Get(remainTextId1, new string[]{((int)remaining / (24 * 60 * 60)).ToString()});
					}
				}

							
				//Infoの項目の作る***********************
				//タイトル
				if (Wizard.Data.ArenaData.ColosseumData.IsRoundPeriod){
					//ラウンド中
					string title;
					// The round title embeds a stage label: the fixed final label for FinalStage,
					// otherwise the numbered label filled with StageNo's int value.
					if (Wizard.Data.ArenaData.ColosseumData.StageNo == ArenaColosseum.eStageNo.FinalStage)
					{
						title = systemText.Get("Colosseum_0062", new string[] { systemText.Get("Colosseum_0008") });
					}
					else
					{
						title = systemText.Get("Colosseum_0062", new string[] { systemText.Get("Colosseum_0007", new string[]{((int)Wizard.Data.ArenaData.ColosseumData.StageNo).ToString()}) });
					}
					_infoTitleLabel.text = title;
					
					//チャレンジ終了まで
					_infoNextRoundLabel.text = systemText.Get("Colosseum_0043");
					
					//時間指定
					_infoTimeLabel.text = day;
					
					//フリーエントリーを表示させるか
					if(_isFreeEntryIconDisplayPermission)
					{
						// The in-panel icon needs both the permission flag and IsFreeEntry, while
						// the my-page icon follows IsFreeEntry alone.
						_freeEntryIcon.SetActive(colosseum.IsFreeEntry);
					}
					else
					{
						_freeEntryIcon.SetActive(false);
					}

					//コロシアムバッジ表示更新させとく
					UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
					
					//マイページに表紙させるフリーエントリーアイコンのアクティベート
					MyPageFreeEntryIcon.SetActive(colosseum.IsFreeEntry);
				}
				else
				{
					//予選期間
					string title;
					// Outside rounds the title only depends on whether this is Stage1; the second
					// line names the stage the same way the round title does.
					if (Wizard.Data.ArenaData.ColosseumData.StageNo == ArenaColosseum.eStageNo.Stage1)
					{
						title = systemText.Get("Colosseum_0041");
					}
					else
					{
						title = systemText.Get("Colosseum_0045");
					}
					
					string linkTitle;
					if (Wizard.Data.ArenaData.ColosseumData.StageNo == ArenaColosseum.eStageNo.FinalStage)
					{
						linkTitle = systemText.Get("Colosseum_0042", new string[] { systemText.Get("Colosseum_0008") });
					}
					else
					{
						linkTitle = systemText.Get("Colosseum_0042", new string[] { systemText.Get("Colosseum_0007", new string[]{((int)Wizard.Data.ArenaData.ColosseumData.StageNo).ToString()}) });
					}
					
					//変えたりの処理
					_infoTitleLabel.text = title;
					_infoNextRoundLabel.text = linkTitle;
					_infoTimeLabel.text = day;
					// Outside round periods both free-entry icons are always hidden.
					_freeEntryIcon.SetActive(false);
					
					//コロシアムバッジ表示更新させとく
					UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
					
					//マイページに表紙させるフリーエントリーアイコンのアクティベート
					MyPageFreeEntryIcon.SetActive(false);
				}
			}			
		}
		
		//コロシアムの項目表示を色分けする
		SetUILabelParam();
	}

	/// <summary>
	/// The result code is not read; the 0.5 s timer makes Update reload shortly after the request
	/// completes.
	/// </summary>
	private void ColosseumEntryInfoTaskSuccess(Cute.NetworkTask.ResultCode inResult)
	{
		//次の処理にパスとく
		_updateTimer = SECONDS_TASK_END_NEXT_INTERVAL;
	}
	
	/// <summary>
	/// 色を格納しとく
	/// </summary>
	private void SetUILabelParam()
	{
		// Runs every frame, even outside the colosseum period, so the colours follow ColorCodeId
		// as soon as it changes.
		string colorCodeId = Wizard.Data.ArenaData.ColosseumData.ColorCodeId;
		
		// The default GP uses fixed colour entries and no outline on the info title. Other ids
		// look up keys built from the id, e.g. id "2" reads GP2_CARD_PANEL_LINE_SPRITE_COLOR.
		if (colorCodeId == DEFAULT_GRAND_PRIX_ID)
		{
			// 枠線
			_panelLineSprite.color = Wizard.ColorCode.Get(Wizard.eColorCodeId.CARD_PANEL_GP_LINE_SPRITE_COLOR);
			// タイトル
			TitleLabel.applyGradient = true;
			TitleLabel.gradientTop = Wizard.ColorCode.Get(Wizard.eColorCodeId.CARD_PANEL_GP_TITLE_GRAD_TOP);
			TitleLabel.gradientBottom = Wizard.ColorCode.Get(Wizard.eColorCodeId.CARD_PANEL_GP_TITLE_GRAD_BOTTOM);
			TitleLabel.effectStyle = UILabel.Effect.Outline8;
			TitleLabel.effectColor = Wizard.ColorCode.Get(Wizard.eColorCodeId.CARD_PANEL_GP_TITLE_OUTLINE);
			// 情報
			_infoTitleLabel.effectStyle = UILabel.Effect.None;
		}
		else
		{
			// 枠線
			_panelLineSprite.color = Wizard.ColorCode.GetWithString("GP" + colorCodeId + "_CARD_PANEL_LINE_SPRITE_COLOR");
			// タイトル
			TitleLabel.gradientTop = Wizard.ColorCode.GetWithString("GP" + colorCodeId + "_CARD_PANEL_TITLE_GRAD_TOP");
			TitleLabel.gradientBottom = Wizard.ColorCode.GetWithString("GP" + colorCodeId + "_CARD_PANEL_TITLE_GRAD_BOTTOM");
			TitleLabel.effectStyle = UILabel.Effect.Outline8;
			TitleLabel.effectColor = Wizard.ColorCode.GetWithString("GP" + colorCodeId + "_CARD_PANEL_TITLE_OUTLINE");
			// 情報
			_infoTitleLabel.effectStyle = UILabel.Effect.Outline8;
			_infoTitleLabel.effectColor = Wizard.ColorCode.GetWithString("GP" + colorCodeId + "_CARD_PANEL_ROUND_INFO_OUTLINE");
		}
	}
}
