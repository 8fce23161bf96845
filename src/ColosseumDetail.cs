/*
 * Fills the colosseum detail dialog from the shared colosseum data. Init sets the dialog size,
 * title and two button handlers. It then writes the format and period lines and the player's
 * status line, followed by start and end times for three stages and the rules for five groups.
 * Labels of the stage in FocusStageNo, and any non-empty status text, are wrapped by AddColorCode
 * so they stand out. DetailData must hold at least five entries, since both loops index it
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コロシアム詳細
/// </summary>
public class ColosseumDetail : MonoBehaviour
{
	// ラベルの種類
	private enum eGroupLabel
	{
		/// <summary>
		/// Values are indices into each group label array, so every group array needs at least four
		/// labels.
		/// </summary>
		Group = 0,			/// グループ
		BattleNum,			/// 対戦数
		BreakThrough,		/// 突破数
		Retry,				/// リトライ数
	}
	
	// 時間ラベルの種類
	private enum eTitleLabel
	{
		/// <summary>
		/// Indices into each stage title array; three labels are read per stage.
		/// </summary>
		StageName = 0,		/// ステージ名
		TimeStart,			/// 開始時刻
		TimeEnd,			/// 終了時刻
		
		Max,				/// 最大数
	}
	
	[SerializeField] private UILabel	_formatLabel	 = null;
	[SerializeField] private UILabel	_timeLabel	 = null;
	[SerializeField] private UILabel	_ownStatusLabel  = null;
	
	[SerializeField] private UILabel[]	_round1TitleLabels	= null;
	[SerializeField] private UILabel[]	_round2TitleLabels	= null;
	[SerializeField] private UILabel[]	_round3TitleLabels	= null;
	
	/// <summary>
	/// Init adds each later round's B array before its A array, so B pairs with the lower
	/// DetailData index.
	/// </summary>
	[SerializeField] private UILabel[]	_round1GroupLabels	= null;
	[SerializeField] private UILabel[]	_round2GroupALabels = null;
	[SerializeField] private UILabel[]	_round2GroupBLabels = null;
	[SerializeField] private UILabel[]	_round3GroupALabels = null;
	[SerializeField] private UILabel[]	_round3GroupBLabels = null;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(DialogBase inDialog)
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		ArenaColosseum data = Wizard.Data.ArenaData.ColosseumData;
		
		//---------
		// ダイアログ
		//---------
		
		// サイズ設定
		inDialog.SetSize(DialogBase.Size.M);
		
		// ボタン文章
		inDialog.SetTitleLabel(systemText.Get("Common_0022"));
		inDialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn);
		inDialog.SetButtonText(systemText.Get("Colosseum_0023"), systemText.Get("Colosseum_0025"), null);
		// A null or empty AnnounceNo shows the error dialog instead of opening the announcement
		// web view.
		inDialog.onPushButton1 = delegate()
		{
			if (!string.IsNullOrEmpty(Wizard.Data.ArenaData.ColosseumData.AnnounceNo))
			{
				UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(Wizard.Data.ArenaData.ColosseumData.AnnounceNo);
			}
			else
			{
				Wizard.ErrorDialog.Dialog.Create(4416);
			}
			return;
		};
		// Avatar, WindFall and TwoPickChaos each start their own tip set, and only the chaos one
		// passes ChaoseTipsId; every other rule goes through CheckFirstTips.
		inDialog.onPushButton2 = delegate()
		{
			if(Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.Avatar)
			{
				UIManager.GetInstance().StartFirstTips(Wizard.FirstTips.TipsType.HeroesGrandPrix, null, 0, 0);
			}
			else if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall) 
			{
				UIManager.GetInstance().StartFirstTips(Wizard.FirstTips.TipsType.ColosseumWindFall, null, 0, 0);
			}
			else if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos) 
			{
				UIManager.GetInstance().StartFirstTips(Wizard.FirstTips.TipsType.Colosseum2PickChaos, null, 0, Wizard.Data.ArenaData.ColosseumData.ChaoseTipsId);
			}
			else
			{
				UIManager.GetInstance().CheckFirstTips(Wizard.FirstTips.TipsType.ColosseumInfo);
			}
			return;
		};
		inDialog.isNotCloseWindowButton1 = true;
		inDialog.isNotCloseWindowButton2 = true;

		//---------
		// 情報
		//---------
		// フォーマット
		string format;
		// TwoPick joins a prefix chosen by IsNormalTwoPick to Colosseum_0093 with a space. The
		// default branch picks its prefix by whether DeckFormat is 0 and appends the same suffix
		// with no space.
		switch(data.Rule)
		{
		case ArenaColosseum.eRule.TwoPick: format = ((data.IsNormalTwoPick)? systemText.Get("Arena_0002"): systemText.Get("Colosseum_0105")) + " " + systemText.Get("Colosseum_0093"); break;
		case ArenaColosseum.eRule.TwoPickChaos: format = systemText.Get("Chaos_FormatName"); break;
		case ArenaColosseum.eRule.HOF:		format = systemText.Get("Colosseum_0108"); break;
		case ArenaColosseum.eRule.WindFall:	format = systemText.Get("Colosseum_0115"); break;
			case ArenaColosseum.eRule.Crossover:
				format = systemText.Get("Common_0166");
				break;
			case ArenaColosseum.eRule.MyRotation:
				format = systemText.Get("Common_0178");
				break;
			case ArenaColosseum.eRule.Avatar:
				format = systemText.Get("HeroesBattle_0001");
				break;
			default:			format = ((int)data.DeckFormat == 0 ? systemText.Get("Common_0154") : systemText.Get("Common_0155")) + systemText.Get("Colosseum_0093"); break;
		}
		
		_formatLabel.text 	= systemText.Get("Colosseum_0054", new string[]{format});
		
		// 期間
		_timeLabel.text = systemText.Get("Colosseum_0084", new string[]{data.ColosseumTimeText});
		
		OwnStatusLabelUpdate();
		
		//
		//	タイトルラベルの更新
		//
		List<UILabel[]> titles = new List<UILabel[]>();
		titles.Add(_round1TitleLabels);
		titles.Add(_round2TitleLabels);
		titles.Add(_round3TitleLabels);
		
		// i runs from 1 to 3 and is both list position and stage number. The switch maps each
		// stage to a round, with FinalStage and any other value going to FinalA, and that round's
		// DetailData entry at round value minus one supplies the times.
		for(int i = 1; i <= titles.Count; ++i)
		{
			UILabel[] titleLabels = titles[i - 1];

			ArenaColosseum.eRound round;
			switch((ArenaColosseum.eStageNo)i)
			{
				case ArenaColosseum.eStageNo.Stage1:		round = ArenaColosseum.eRound.Round1;	break;
				case ArenaColosseum.eStageNo.Stage2:		round = ArenaColosseum.eRound.Round2A;	break;
				default:									round = ArenaColosseum.eRound.FinalA;	break;
			}

			UILabel	titleLabel	= titleLabels[(int)eTitleLabel.StageName];
			
			if(i == (int)ArenaColosseum.eStageNo.FinalStage)
			{
				titleLabel.text	= systemText.Get("Colosseum_0008");
			}
			else
			{
				titleLabel.text	= systemText.Get("Colosseum_0007", new string[] { i.ToString() });
			}

			UILabel	timeStartLabel	= titleLabels[(int)eTitleLabel.TimeStart];
			timeStartLabel.text	= data.DetailData[(int)round - 1].RoundTimeStartText;
			
			UILabel	timeEndLabel	= titleLabels[(int)eTitleLabel.TimeEnd];
			timeEndLabel.text	= data.DetailData[(int)round - 1].RoundTimeEndText;

			// Only the stage equal to FocusStageNo has its name and both times highlighted.
			if(i == (int)data.FocusStageNo)
			{
				titleLabel.text = AddColorCode(titleLabel.text);
				timeStartLabel.text = AddColorCode(timeStartLabel.text);
				timeEndLabel.text = AddColorCode(timeEndLabel.text);
			}
		}

		
		//
		//	ステージ情報の更新
		//
		List<UILabel[]> groups = new List<UILabel[]>();
		// Order matters: groupNo 2 and 4 take the B arrays and 3 and 5 the A arrays, each reading
		// DetailData[groupNo - 1].
		groups.Add(_round1GroupLabels);
		groups.Add(_round2GroupBLabels);
		groups.Add(_round2GroupALabels);
		groups.Add(_round3GroupBLabels);
		groups.Add(_round3GroupALabels);

		for(int groupNo = 1; groupNo <= 5; ++groupNo)
		{ 
			UILabel[] groupLabels = groups[groupNo - 1];
			
			//グループ名
			groupLabels[(int)eGroupLabel.Group].text = data.DetailData[groupNo - 1].GroupName;
			
			// 対戦数
			groupLabels[(int)eGroupLabel.BattleNum].text = systemText.Get("Colosseum_0075", new string[]{data.DetailData[groupNo - 1].MaxBattleNum.ToString()});
			
			// リタイア
			if (groupNo >= 4)
			{
				// Groups 4 and 5 use a different retry text from groups 1 to 3; both are filled
				// with MaxEntryNum.
				groupLabels[(int)eGroupLabel.Retry].text = systemText.Get("Colosseum_0088", new string[]{data.DetailData[groupNo - 1].MaxEntryNum.ToString()});
			}
			else
			{
				groupLabels[(int)eGroupLabel.Retry].text = systemText.Get("Colosseum_0078", new string[]{data.DetailData[groupNo - 1].MaxEntryNum.ToString()});
			}
			
			//突破数
			UILabel breakThroughLabel = groupLabels[(int)eGroupLabel.BreakThrough];
			// Group 1 shows two lines built from BreakThroughNum and BreakThroughNum - 1, e.g. 8
			// gives 8 and 7, each with its own suffix text.
			if(groupNo == 1)
			{
				// 1ラウンド目は予選突破
				string breakThrough = systemText.Get("Colosseum_0076",new string[]{data.DetailData[groupNo- 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0020")});
				string retryLine = systemText.Get("Colosseum_0080",new string[]{(data.DetailData[groupNo - 1].BreakThroughNum - 1).ToString(), systemText.Get("Colosseum_0021")});
				breakThroughLabel.text = breakThrough + "\n" + retryLine;
			}
			else if(groupNo >= 4) // トーナメントランキング
			{
				// Groups 4 and 5 show FinalRoundEliminateCount instead of their own
				// BreakThroughNum.
				breakThroughLabel.text = systemText.Get("Colosseum_0104", new string[]{data.FinalRoundEliminateCount.ToString()});
			}
			else if(groupNo == 3){ // グループ名付き
				string breakThrough = systemText.Get("Colosseum_0076_Group",new string[]{data.DetailData[groupNo- 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0020")});
				// The second line reads DetailData[1], the same entry that group 2 shows.
				string retryLine = systemText.Get("Colosseum_0076_Group",new string[]{data.DetailData[1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0021")});
				breakThroughLabel.text = breakThrough + "\n" + retryLine;
			}
			else if(groupNo == 2) // グループ名付き
			{
				breakThroughLabel.text = systemText.Get("Colosseum_0076_Group",new string[]{data.DetailData[groupNo- 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0021")});
			}

			// All labels of a group are highlighted when GetStageNoFromRoundId maps groupNo, cast
			// to eRound, to FocusStageNo.
			if(data.GetStageNoFromRoundId((ArenaColosseum.eRound)groupNo) == data.FocusStageNo)
			{
				for (int itemNo = 0; itemNo < groupLabels.Length; ++itemNo) {
					groupLabels[itemNo].text = AddColorCode(groupLabels[itemNo].text);
				}
			}
		}//for
	}
	
	/// <summary>
	/// 自分のステータスラベルの更新
	/// </summary>
	private void OwnStatusLabelUpdate()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		ArenaColosseum data = Wizard.Data.ArenaData.ColosseumData;
		
		// Cleared first, so any branch that sets nothing leaves the label empty.
		_ownStatusLabel.text	 = string.Empty;
		
		// Checks run in priority order: a clear wins over everything, then the final round, then
		// stage 1 outside rounds; of these, only the clear shows a message.
		if(data.IsClear) // コロシアム優勝
		{
			_ownStatusLabel.text = systemText.Get("Colosseum_0038", new string[]{data.Name});
		}
		else if(data.IsFinalRound()) // 最終ラウンド（ステータスメッセージなし）
		{
			_ownStatusLabel.text = string.Empty;
		}
		else if(data.IsRoundPeriod == false && data.StageNo == ArenaColosseum.eStageNo.Stage1) // 予選期間（ステータスメッセージなし）
		{
			_ownStatusLabel.text = string.Empty;
		}
		else if(data.IsRoundPeriod == false) // 次ラウンドまでの期間
		{
			// Between rounds only two stages produce text. Stage 2 does so when the next round is
			// 2A or 2B. The final stage shows one message for Undecided or Lose and a group
			// message for FinalA or FinalB. Any other combination stays empty.
			if(data.StageNo == ArenaColosseum.eStageNo.Stage2)
			{
				if(data.NextRound == ArenaColosseum.eRound.Round2A || data.NextRound == ArenaColosseum.eRound.Round2B)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0048", new string[]{data.GetGroupText(data.NextRound)});
				}
			}
			else if(data.StageNo == ArenaColosseum.eStageNo.FinalStage)
			{
				if(data.NextRound == ArenaColosseum.eRound.Undecided || data.NextRound == ArenaColosseum.eRound.Lose)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0052");
				}
				else if(data.NextRound == ArenaColosseum.eRound.FinalA || data.NextRound == ArenaColosseum.eRound.FinalB)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0037_Group", new string[]{data.GetGroupText(data.NextRound)});
				}
			}
		}
		else // ラウンド期間中
		{
			// During a round, Round1 reports an advance to 2A or 2B. Round2A and Round2B report
			// Undecided or a final group. Other rounds leave the label empty.
			if(data.Round == ArenaColosseum.eRound.Round1)
			{
				if(data.NextRound == ArenaColosseum.eRound.Round2A || data.NextRound == ArenaColosseum.eRound.Round2B)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0048", new string[]{data.GetGroupText(data.NextRound)});
				}
			}
			else if(data.Round == ArenaColosseum.eRound.Round2A || data.Round == ArenaColosseum.eRound.Round2B)
			{
				if(data.NextRound == ArenaColosseum.eRound.Undecided)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0052");
				}
				else if(data.NextRound == ArenaColosseum.eRound.FinalA || data.NextRound == ArenaColosseum.eRound.FinalB)
				{
					_ownStatusLabel.text = systemText.Get("Colosseum_0037_Group", new string[]{data.GetGroupText(data.NextRound)});
				}
				else
				{
					_ownStatusLabel.text = string.Empty;
				}
			}
			else
			{
				_ownStatusLabel.text = string.Empty;
			}
		}
		
		// Only non-empty text is wrapped, so an empty status never gains bare colour tags.
		if(_ownStatusLabel.text != string.Empty)
		{
			_ownStatusLabel.text = AddColorCode(_ownStatusLabel.text);
		}
	}
	
	/// <summary>
	/// 文字列にカラーコードを付属してかえす
	/// </summary>
	private string AddColorCode(string inOriginalText)
	{
		// Wraps the text in an NGUI colour tag; the closing [-] restores the label's previous
		// colour.
		return "[fcd24a]" + inOriginalText + "[-]";
	}
}
