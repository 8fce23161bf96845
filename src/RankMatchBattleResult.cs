/*
 * Drives the rank section of a ranked-match result screen. It reads the server's finish data and
 * builds a table of points needed per rank. It then animates the points label, gauge and bonus
 * counters, and plays the tier-up, promotion-match, rank-up, rank-down and failed sequences. The
 * expected order is: Init stores default positions and hooks the background button; ResultSetupEnd
 * moves panels offscreen and hides labels; GetServerData computes the starting points and writes
 * the new values into the loaded user data. After that, SettingAddRankExpTextAnimation and
 * AddRankExpBonus start iTween value tweens whose update callbacks call SetRankExp and
 * SetRankExpBonus, which turn a running total into a rank id and points within that rank through
 * GetRankLv and GetRankExpNow. Each Run coroutine except RunMatchUI and RunFailed ends by setting
 * resultState, and a tap on BgBtn then starts the matching End coroutine, which resets the state
 * and clears IsRunUIStop.
 */
using System.Collections.Generic;
using Wizard;
using UnityEngine;

public class RankMatchBattleResult : MonoBehaviour
{

	/// <summary>
	/// Set in GetServerData from the stored promotion flag after the match result has been read.
	/// </summary>
	public bool IsPromoNow { get; private set; }
	/// <summary>
	/// Set in GetServerData to whether the stored promotion match count was above zero.
	/// </summary>
	public bool IsPromoPrev { get; private set; }

	/// <summary>
	/// ランク昇格戦前のランク
	/// 昇格戦勝利時にはひとつ上のランクになっている
	/// ex) S1昇格戦勝リの場合は 31が入る
	/// </summary>
	public int BeforeRankLv { get; private set; }

	/// <summary>
	/// Taken from SuccessiveWinNumber in GetServerData and shown in the first wins label.
	/// </summary>
	public int WinCount { get; private set; }

	/// <summary>
	/// Read from the finish data on every access, not cached. It is the end value of the first
	/// value tween and may be negative, which SetRankExp handles when building the "+" prefix.
	/// </summary>
	public int BasicExp_and_SuperiorBonus
	{
		get
		{
			return Data.RankMatchFinish.data.BasicExp_and_SuperiorBonus;
		}
	}

	/// <summary>
	/// Taken from SuccessiveWinBonus in GetServerData; it is the end value of the tween started by
	/// AddRankExpBonus.
	/// </summary>
	public int RankExpBonus { get; private set; }

	/// <summary>
	/// NONE makes a background tap do nothing. Each *_END value is set at the end of a Run
	/// coroutine so that the next tap starts the matching End coroutine.
	/// </summary>
	protected enum RankMatchResultState
	{
		NONE,
		RANK_UP_END,
		RANK_DOWN_END,
		TIER_UP_END
	}

	/// <summary>
	/// Shared result controller that supplies DefaultPosDict, IsWin and the plus/minus label
	/// colours used here.
	/// </summary>
	[SerializeField]
	private BattleResultUIController _battleResultNewControl;

	[SerializeField]
	public UIButton BgBtn;

	[SerializeField]
	public UISprite TitleFailed;

	[SerializeField]
	public NguiObjs WinsObj;

	[Header("ランク情報")]
	[SerializeField]
	public GameObject RankInfo;

	[SerializeField]
	protected UITexture RankIcon;

	[SerializeField]
	protected GameObject RankGaugeParent;

	[SerializeField]
	protected UIGauge RankGaugeBar;

	[SerializeField]
	public ParticleSystem RankGaugeEfc;

	[SerializeField]
	protected UILabel RankExpTitle;

	[SerializeField]
	protected UILabel RankExpLabel;

	[SerializeField]
	public UILabel RankExpAddLabel;

	[SerializeField]
	protected UILabel RankExpNextTitle;

	[SerializeField]
	protected UILabel RankExpNextLabel;

	[SerializeField]
	public UILabel RankExpBonusTitle;

	[SerializeField]
	public UILabel RankExpBonusLabel;

	[SerializeField]
	public UILabel RankExpBonusInfo;

	[SerializeField]
	protected UILabel _formatLabel;


	[Header("ランク昇格降格")]
	[SerializeField]
	protected UITexture DivRankIcon;

	[SerializeField]
	protected UITexture TierRankIcon;

	[SerializeField]
	protected UISprite TierUpFrontImg;

	[SerializeField]
	public UISprite BlackBg;

	[SerializeField]
	public GameObject DivPanel;

	[SerializeField]
	protected UISprite DivPanelBg;

	[SerializeField]
	protected UISprite RankUpImg;

	[SerializeField]
	protected UISprite RankDownImg;

	[SerializeField]
	public UISprite PromoTitle;

	[SerializeField]
	public UITexture PromoRankIcon;

	[SerializeField]
	public GameObject PromoPanel;

	[SerializeField]
	protected UIGrid PromoOrbGrid;

	[SerializeField]
	protected NguiObjs[] PromoOrbList;

	[SerializeField]
	protected UISprite PromoOrbLine;

	/// <summary>
	/// Read only by OnClickBgBtn; the End coroutines set it back to NONE.
	/// </summary>
	protected RankMatchResultState resultState = RankMatchResultState.NONE;

	/// <summary>
	/// Rank id computed from the current animated total.
	/// </summary>
	private int _rankLv;

	/// <summary>
	/// Rank id last shown. It starts at BeforeRankLv and moves up each time the gauge level-up
	/// effect plays, so each new rank fires the effect once.
	/// </summary>
	private int _rankLvPrev;

	/// <summary>
	/// RankId of the last entry in _rankInfoList; GetRankLv never returns more than this.
	/// </summary>
	private int _rankLvMax;

	/// <summary>
	/// Running total of points, including the master offset when that applies.
	/// </summary>
	private int _rankExp;

	/// <summary>
	/// Points inside the current rank; the numerator of the gauge.
	/// </summary>
	private int _nowRankExp;

	/// <summary>
	/// Points still needed for the next rank, never below zero.
	/// </summary>
	private int _nextRankExp;

	/// <summary>
	/// Starting total before this match's gain, computed in GetServerData.
	/// </summary>
	private int _beforeRankExp;

	private int _cumulativeBattlePointToMaster;							// Masterまで到達して得たバトルポイント

	/// <summary>
	/// When true, GetRankLv keeps _rankLvPrev and GetRankExpNow caps points at that rank's
	/// requirement, so the animated total cannot move the rank.
	/// </summary>
	private bool _isRankFix;

	/// <summary>
	/// One requirement per entry, at the same index as _rankInfoList; it stays empty when the
	/// battle type has no rank points.
	/// </summary>
	private IList<int> _rankExpList = new List<int>();

	private List<RankInfo> _rankInfoList = new List<RankInfo>();

	private SystemText _wizardText;

	/// <summary>
	/// Cleared by every End coroutine once its panel has closed.
	/// </summary>
	[System.NonSerialized]
	public bool IsRunUIStop = false;

	private const float WIN_LABEL_POSITION_Y = -11f;

	/// <summary>
	/// Must run before ResultSetupEnd and the Run coroutines, because they read the DefaultPosDict
	/// keys stored here, and a missing key throws KeyNotFoundException.
	/// </summary>
	public void Init()
	{
		TitleFailed.alpha = 0f;
		_wizardText = Data.SystemText;
		_battleResultNewControl.DefaultPosDict["RankInfo"] = RankInfo.transform.localPosition;
		_battleResultNewControl.DefaultPosDict["TierUpFrontImg"] = TierUpFrontImg.transform.localPosition;

		_battleResultNewControl.DefaultPosDict["PromoTitle"] = PromoTitle.transform.localPosition;
		_battleResultNewControl.DefaultPosDict["PromoRankIcon"] = PromoRankIcon.transform.localPosition;
		_battleResultNewControl.DefaultPosDict["PromoPanel"] = PromoPanel.transform.localPosition;
		_formatLabel.text = UIUtil.GetFormatName(Data.CurrentFormat);
		// Rotation replaces the generic format name with a fixed system text.
		if (Data.CurrentFormat == Format.Rotation)
		{
			_formatLabel.text = Data.SystemText.Get("Common_0187");
		}
		DivRankIcon.alpha = 0f;
		TierRankIcon.alpha = 0f;
		TierUpFrontImg.alpha = 0f;
		BlackBg.alpha = 0f;
		// Clearing first keeps a repeated Init from stacking several click handlers.
		BgBtn.onClick.Clear();
		BgBtn.onClick.Add(new EventDelegate(delegate
		{
			OnClickBgBtn();
		}));
		// Stays hidden until ResultSetupEnd, so taps cannot reach OnClickBgBtn early.
		BgBtn.gameObject.SetActive(false);
	}

	public void ResultSetupEnd(Format format)
	{
		// The promo title goes 500 up and the panel 600 down from their defaults; RunMatchUI
		// tweens them back to DefaultPosDict and later returns them to these same offsets.
		PromoTitle.transform.localPosition = _battleResultNewControl.DefaultPosDict["PromoTitle"] + Vector3.up * 500f;
		PromoPanel.transform.localPosition = _battleResultNewControl.DefaultPosDict["PromoPanel"] + Vector3.down * 600f;
		RankInfo.transform.localPosition = _battleResultNewControl.DefaultPosDict["RankInfo"] + Vector3.left * 2000f;
		RankInfo.gameObject.SetActive(true);
		BgBtn.gameObject.SetActive(true);
		DivPanel.SetActive(false);
		RankExpAddLabel.alpha = 0f;
		RankExpBonusTitle.alpha = 0f;
		RankExpBonusLabel.alpha = 0f;
		RankExpBonusInfo.alpha = 0f;
		WinsObj.labels[0].alpha = 0f;
		WinsObj.labels[1].alpha = 0f;
		BlackBg.alpha = 0f;
		PromoRankIcon.alpha = 0f;
		// The next-rank labels are hidden at max rank. When grand master is unavailable, they are
		// also hidden from master rank upward. The gauge is further hidden at grand master.
		bool showNextRank = !PlayerStaticData.IsMaxRank(format);
		if (!UserRank.IsGrandMasterAvailability)
		{
			showNextRank = !PlayerStaticData.IsMasterRank(format);
		}

		RankExpNextTitle.text = Data.SystemText.Get("Battle_0206");
		RankExpBonusTitle.text = Data.SystemText.Get("Battle_0208");
		WinsObj.labels[1].text = Data.SystemText.Get("Battle_0466");
		RankExpBonusInfo.text = Data.SystemText.Get("Battle_0465");
		RankExpTitle.text = Data.SystemText.Get(PlayerStaticData.IsMasterRank(format) ? "Common_0048" : "Common_0047");
		RankGaugeParent.SetActive(showNextRank && !PlayerStaticData.IsGrandMasterRank(format));
		RankExpNextTitle.gameObject.SetActive(showNextRank);
		RankExpNextLabel.gameObject.SetActive(showNextRank);
	}

	public void GetServerData()
	{
		var gameMgr = GameMgr.GetIns();
		var dataMgr = gameMgr.GetDataMgr();

		RankMatchFinishDetail data = Data.RankMatchFinish.data;

		// Must be read before data.UserRank is written on the next lines, or BeforeRankLv would
		// hold the new rank and the icon swaps would start from the wrong texture.
		_rankLvPrev = (BeforeRankLv = PlayerStaticData.UserRankCurrentFormat());

		IsPromoPrev = Data.Load.data._userRank[(int)Data.CurrentFormat].user_promotion_match.match_count > 0;
		Data.Load.data._userRank[(int)Data.CurrentFormat].rank = data.UserRank;
		PlayerStaticData.UserPromotionFlag = Data.Load.data._userRank[(int)Data.CurrentFormat].user_promotion_match.is_promotion;
		IsPromoNow = PlayerStaticData.UserPromotionFlag;
		// Entering or staying in a promotion series fixes the rank. Leaving a series by winning
		// lets the rank advance, leaving by losing keeps it fixed, and no series at all lets it
		// move.
		if (!IsPromoPrev && IsPromoNow)
		{
			_isRankFix = true;
		}
		else if (IsPromoPrev && IsPromoNow)
		{
			_isRankFix = true;
		}
		else if (IsPromoPrev && !IsPromoNow)
		{
			if (_battleResultNewControl.IsWin)
			{
				_isRankFix = false;
			}
			else
			{
				_isRankFix = true;
			}
		}
		else
		{
			_isRankFix = false;
		}
		// Reloads rank textures only when the server's rank differs from the one captured above.
		if (BeforeRankLv != PlayerStaticData.UserRankCurrentFormat())
		{
			PlayerStaticData.LoadUserRankTexture(Data.CurrentFormat);
		}
		WinCount = (int)data.SuccessiveWinNumber;
		WinsObj.labels[0].text = WinCount.ToString();
		WinsObj.GetComponent<UITable>().Reposition();
		RankExpBonus = (int)data.SuccessiveWinBonus;
		// Forces the second wins label to a fixed height after the table has repositioned the
		// labels.
		Vector3 localPosition = WinsObj.labels[1].transform.localPosition;
		localPosition.y = WIN_LABEL_POSITION_Y;
		WinsObj.labels[1].transform.localPosition = localPosition;

		Format format = Data.CurrentFormat;
		if (dataMgr.IsDipslayHighRankFormat())
		{
			// Masterになってる場合は強制的に上位のフォーマットにする
			format = PlayerStaticData.HighRankFormat();
		}

		// PreRotation uses Rotation's points for these lookups.
		if (format == Format.PreRotation)
		{
			format = Format.Rotation;
		}

		// The start total is master points at master rank and battle points otherwise.
		_beforeRankExp = (PlayerStaticData.IsMasterRank(format) ? PlayerStaticData.UserMasterPoint(format) : PlayerStaticData.UserBattlePoint(format));
		// With grand master available at a non-max master rank, the start is the per-rank battle
		// point minus the master points gained in this match. For example, each-rank 1200 and a
		// gain of 5300 − 5000 = 300 give a start of 900.
		if (dataMgr.IsFormatEnableBattleType() && UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRank(format) && !PlayerStaticData.IsMaxRank(format))
		{
			int battlePointEachRank = PlayerStaticData.UserBattlePointEachRankCurrentFormat();
			int gainedMasterPoint = data.AfterMasterPoint - PlayerStaticData.UserMasterPointCurrentFormat();
			_beforeRankExp = battlePointEachRank - gainedMasterPoint;
		}
		_rankExpList.Clear();
		_rankInfoList = Data.Load.data.RankInfoList;
		bool useMasterPoint = true;
		// Crossover uses its own rank table and never switches to master points.
		if (Data.CurrentFormat == Format.Crossover)
		{
			_rankInfoList = Data.Crossover.GetRankInfoRawList();
			useMasterPoint = false;
		}
		if (dataMgr.IsFormatEnableBattleType())
		{
			for (int i = 0; i < _rankInfoList.Count; i++)
			{
				// When useMasterPoint is set, entries from index 24 on count master points instead of
				// battle points; Crossover lists always use battle points.
				if (useMasterPoint && i >= 24)
				{
					_rankExpList.Add(_rankInfoList[i]._necessaryMasterPoint);
				}
				else
				{
					_rankExpList.Add(_rankInfoList[i].necessary_point);
				}
			}
		}
		// Requires a non-empty rank list, or the index −1 throws.
		_rankLvMax = _rankInfoList[_rankInfoList.Count - 1].RankId;
		// At master rank, the necessary_point of every entry is summed. SetRankExp adds this sum
		// when grand master is available, so the total lands beyond all battle-point ranks.
		if (dataMgr.IsFormatEnableBattleType() && PlayerStaticData.IsMasterRankCurrentFormat())
		{
			_cumulativeBattlePointToMaster = 0;

			// 事前準備
			_cumulativeBattlePointToMaster = 0;

			// MasterまでのPointを全ランク分足しこむ
			for (int i = 0; i < _rankInfoList.Count; i++)
			{
				_cumulativeBattlePointToMaster += _rankInfoList[i].necessary_point;
			}

			_rankExp += _cumulativeBattlePointToMaster;
		}
		// Draws the starting state. isLvUpCheck is false, so no level-up effect plays.
		SetRankExp(0, false);
		// The after-match points are written into the loaded user data only for RankBattle. The
		// icon path uses two digits, so rank 7 loads "07".
		if (dataMgr.m_BattleType == DataMgr.BattleType.RankBattle)
		{
			if (PlayerStaticData.IsMasterRankCurrentFormat())
			{
				Data.Load.data._userRank[(int)Data.CurrentFormat].master_point = Data.RankMatchFinish.data.AfterMasterPoint;
				if (Data.CurrentFormat == Format.Crossover)
				{
					Data.Load.data._userRank[(int)Data.CurrentFormat].grandMasterData.currentMasterPoint = Data.RankMatchFinish.data.AfterMasterPoint;
				}
			}
			else
			{
				Data.Load.data._userRank[(int)Data.CurrentFormat].battle_point = Data.RankMatchFinish.data.AfterBattlePoint;
			}
			RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(BeforeRankLv.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		}
	}

	/// <summary>
	/// RankIcon jumps to the current rank while TierRankIcon starts from BeforeRankLv. It grows
	/// from 0.05 scale while spinning 360° over 1 s, then swaps to BeforeRankLv + 1 as the front
	/// image slides up 60 units.
	/// </summary>
	public System.Collections.IEnumerator RunTierUp()
	{
		RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		TierRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(BeforeRankLv.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		// Nothing in this coroutine turns the gauge back on.
		if (BeforeRankLv == 25)
		{
			RankGaugeParent.SetActive(false);
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCES_2);
		TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 1f);
		TierRankIcon.transform.localScale = Vector3.one * 0.05f;
		iTween.ScaleTo(TierRankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
		iTween.RotateBy(TierRankIcon.gameObject, iTween.Hash("y", 360f, "time", 1f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(1f);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TIERUP_1, Vector3.back);

		TierRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 1f);
		TierUpFrontImg.transform.localPosition = _battleResultNewControl.DefaultPosDict["TierUpFrontImg"] + Vector3.down * 60f;
		iTween.MoveTo(TierUpFrontImg.gameObject, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["TierUpFrontImg"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(1f);
		// Set only after both waits, so a tap during the animation is ignored.
		resultState = RankMatchResultState.TIER_UP_END;
	}

	/// <summary>
	/// Shows one orb per match in the promotion series of BeforeRankLv. Orbs below
	/// UserPromotionMatchCount − 1 show past results, the orb at that index is this match and stays
	/// empty until revealed, and later orbs are empty and narrowed to width 38. With 3 matches and
	/// count 2: orb 0 shows its result, orb 1 is revealed, orb 2 is narrow. The grid cell is 500 /
	/// 3 ≈ 166.7.
	/// </summary>
	public System.Collections.IEnumerator RunMatchUI()
	{
		PromoRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		int matchCount = Data.Load.data.GetRankInfo(Data.CurrentFormat, (int)BeforeRankLv).match_count;
		for (int j = 0; j < PromoOrbList.Length; j++)
		{
			if (j < matchCount)
			{
				PromoOrbList[j].gameObject.SetActive(true);
				if (j < PlayerStaticData.UserPromotionMatchCount - 1)
				{
					if (PlayerStaticData.UserPromotionIsWin(j))
					{
						PromoOrbList[j].sprites[0].spriteName = "orb_win";
						PromoOrbList[j].labels[1].gameObject.SetActive(true);
						PromoOrbList[j].labels[2].gameObject.SetActive(false);
					}
					else
					{
						PromoOrbList[j].sprites[0].spriteName = "orb_lose";
						PromoOrbList[j].labels[1].gameObject.SetActive(false);
						PromoOrbList[j].labels[2].gameObject.SetActive(true);
					}
				}
				else
				{
					if (j != PlayerStaticData.UserPromotionMatchCount - 1)
					{
						PromoOrbList[j].sprites[0].width = 38;
					}
					PromoOrbList[j].sprites[0].spriteName = "orb_empty";
					PromoOrbList[j].labels[1].gameObject.SetActive(false);
					PromoOrbList[j].labels[2].gameObject.SetActive(false);
				}
				PromoOrbList[j].labels[0].text = _wizardText.Get("Battle_0209", (j + 1).ToString());
			}
			else
			{
				PromoOrbList[j].gameObject.SetActive(false);
			}
			PromoOrbGrid.cellWidth = 500f / matchCount;
			PromoOrbGrid.Reposition();
		}
		// Needs matchCount ≥ 1; the connecting line stretches to the last visible orb.
		PromoOrbLine.rightAnchor.target = PromoOrbList[matchCount - 1].transform;
		PromoOrbLine.ResetAnchors();
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		// Dims the background to half alpha and slides the title, icon and panel back from the
		// offsets set in ResultSetupEnd.
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
		iTween.MoveTo(PromoTitle.gameObject, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["PromoTitle"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 1f);
		PromoRankIcon.transform.localPosition = _battleResultNewControl.DefaultPosDict["PromoRankIcon"] + Vector3.down * 40f;
		iTween.MoveTo(PromoRankIcon.gameObject, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["PromoRankIcon"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(PromoPanel, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["PromoPanel"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(1f);
		// The effect is placed on this match's orb, which needs UserPromotionMatchCount ≥ 1.
		if (_battleResultNewControl.IsWin)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WIN);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_ORB_1, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_LOSE);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_ORB_2, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
		}
		yield return new WaitForSeconds(0.5f);
		// The win label rises from 10 below and the lose label drops from 10 above while fading
		// in.
		if (_battleResultNewControl.IsWin)
		{
			PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_win";
			PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject.SetActive(true);
			PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].alpha = 0f;
			iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, iTween.Hash("y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].transform.localPosition.y - 10f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, 0.5f, 1f);
		}
		else
		{
			PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_lose";
			PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject.SetActive(true);
			iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, iTween.Hash("y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].transform.localPosition.y + 10f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, 0.5f, 1f);
		}
		// Sends everything back offscreen. No resultState is set, so taps never interrupt this
		// sequence.
		yield return new WaitForSeconds(1.5f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 0f);
		iTween.MoveTo(PromoTitle.gameObject, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["PromoTitle"] + Vector3.up * 500f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
		iTween.MoveTo(PromoPanel, iTween.Hash("position", _battleResultNewControl.DefaultPosDict["PromoPanel"] + Vector3.down * 600f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Opens the panel by scaling its background height from 0.01 to 1. The BeforeRankLv icon rises
	/// from 60 to 80, then swaps to BeforeRankLv + 1 as RankUpImg rises from −140 to −120. The
	/// sequence ends in RANK_UP_END for the tap.
	/// </summary>
	public System.Collections.IEnumerator RunRankUp()
	{
		DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(BeforeRankLv.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		DivPanel.SetActive(true);
		RankUpImg.alpha = 0f;
		RankDownImg.alpha = 0f;
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
		DivPanelBg.transform.localScale = new Vector3(1f, 0.01f, 1f);
		iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1f);
		DivRankIcon.transform.localPosition = new Vector3(0f, 60f, -200f);
		iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash("y", 80f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.5f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCESS);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_RANKUP_1, DivRankIcon.transform.position);
		yield return new WaitForSeconds(0.5f);
		DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 1f);
		RankUpImg.transform.localPosition = new Vector3(0f, -140f, 0f);
		iTween.MoveTo(RankUpImg.gameObject, iTween.Hash("y", -120f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.5f);
		resultState = RankMatchResultState.RANK_UP_END;
	}

	/// <summary>
	/// StartCoroutine runs this up to the first yield at once, so resultState is NONE before a
	/// second tap can arrive. The main RankIcon then shows BeforeRankLv + 1 and pops in from half
	/// scale.
	/// </summary>
	private System.Collections.IEnumerator EndRankUp()
	{
		resultState = RankMatchResultState.NONE;
		GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKUP_1);
		TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.2f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
		iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0.5f);
		RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		RankIcon.transform.localScale = Vector3.one * 0.5f;
		iTween.ScaleTo(RankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		DivPanel.SetActive(false);
		IsRunUIStop = false;
	}

	/// <summary>
	/// Mirrors RunRankUp, but swaps to BeforeRankLv − 1 and drops RankDownImg from −100 to −120.
	/// </summary>
	public System.Collections.IEnumerator RunRankDown()
	{
		DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(BeforeRankLv.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		DivPanel.SetActive(true);
		RankUpImg.alpha = 0f;
		RankDownImg.alpha = 0f;
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
		DivPanelBg.transform.localScale = new Vector3(1f, 0.01f, 1f);
		iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1f);
		DivRankIcon.transform.localPosition = new Vector3(0f, 60f, -200f);
		iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash("y", 80f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.5f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_RANK_DOWN);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1, DivRankIcon.transform.position);
		yield return new WaitForSeconds(0.5f);
		DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv - 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 1f);
		RankDownImg.transform.localPosition = new Vector3(0f, -100, 0f);
		iTween.MoveTo(RankDownImg.gameObject, iTween.Hash("y", -120f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.5f);
		resultState = RankMatchResultState.RANK_DOWN_END;
	}

	/// <summary>
	/// Same close as EndRankUp, but the main RankIcon ends on BeforeRankLv − 1.
	/// </summary>
	private System.Collections.IEnumerator EndRankDown()
	{
		resultState = RankMatchResultState.NONE;
		GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1);
		TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.2f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
		TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
		iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0.5f);
		RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath((BeforeRankLv - 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L));
		RankIcon.transform.localScale = Vector3.one * 0.5f;
		iTween.ScaleTo(RankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		DivPanel.SetActive(false);
		IsRunUIStop = false;
	}

	/// <summary>
	/// Only fades the tier-up parts, since RunTierUp already set RankIcon to the current rank.
	/// </summary>
	private System.Collections.IEnumerator EndTierUp()
	{
		resultState = RankMatchResultState.NONE;
		GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_TIERUP_1);
		TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.5f);
		IsRunUIStop = false;
	}

	/// <summary>
	/// The title move lasts 3 s, but its fade-out starts at 2.5 s, so the whole sequence takes 3 s.
	/// </summary>
	public System.Collections.IEnumerator RunFailed()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_FAILED);
		TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 1f);
		TitleFailed.transform.localPosition = new Vector3(0f, 50f, 0f);
		iTween.MoveTo(TitleFailed.gameObject, iTween.Hash("y", 0f, "time", 3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_FAILED_1, Vector3.back);
		yield return new WaitForSeconds(2.5f);
		TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Returns at once when the battle type has no rank points. Otherwise it rebuilds the total
	/// from _beforeRankExp and finds the rank and in-rank points. For example, with a list of [100,
	/// 200, 300], a start of 250 and animatedExp 80, the total is 330, the rank index is 2 and the
	/// in-rank points are 30. That gives next = 270 and a gauge of 0.1.
	/// </summary>
	public void SetRankExp(int animatedExp, bool isLvUpCheck)
	{
		if (!GameMgr.GetIns().GetDataMgr().IsFormatEnableBattleType())
		{
			return;
		}
		// animatedExp is the animated amount from 0 up to BasicExp_and_SuperiorBonus, so the label and
		// gauge move step by step.
		_rankExp = _beforeRankExp + animatedExp;

		// 現在ランクがマスターの場合、マスターフラグを除いて再計算
		if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRankCurrentFormat())
		{
			// MasterランクになるまでのPointを全ランク分足し合わせる
			_rankExp += _cumulativeBattlePointToMaster;
		}
		_rankLv = GetRankLv(_rankExp);

		int rankIndex = GetRankIndexFromRankID(_rankLv);
		_nowRankExp = GetRankExpNow(_rankExp);

		// Must run after GetRankExpNow and before the next-rank and gauge values use _nowRankExp.
		CorrectGrandMasterRankLvAndExpNow();

		_nextRankExp = Mathf.Max(0, _rankExpList[rankIndex] - _nowRankExp);
		// At master rank the label shows the total without the master offset added above.
		if (PlayerStaticData.IsMasterRankCurrentFormat())
		{
			RankExpLabel.text = (_beforeRankExp + animatedExp).ToString();
		}
		else
		{
			RankExpLabel.text = _rankExp.ToString();
		}
		// Uses the animated rank, so "-" appears as soon as the total reaches max rank.
		RankExpNextLabel.text = (IsMaxRank(_rankLv) ? "-" : _nextRankExp.ToString());

		// Shows the amount still to add. For a total of 50 at animatedExp 20, it shows "+30". A
		// negative total gets no "+" and keeps its own minus sign.
		if (BasicExp_and_SuperiorBonus >= 0)
		{
			RankExpAddLabel.text = (BasicExp_and_SuperiorBonus - animatedExp >= 0 ? "+" : "") + (BasicExp_and_SuperiorBonus - animatedExp).ToString();
		}
		else
		{
			RankExpAddLabel.text = (BasicExp_and_SuperiorBonus - animatedExp).ToString();
		}

		// The gauge is capped at 1, so a total above the rank's requirement shows a full bar.
		RankGaugeBar.Value = Mathf.Min((float)_nowRankExp / (float)_rankExpList[rankIndex], 1f);
		// Only tween updates pass true. Advancing _rankLvPrev makes each new rank fire once.
		if (isLvUpCheck && _rankLv > _rankLvPrev)
		{
			PlayRankUpGaugeEffect();
			_rankLvPrev = _rankLv;
		}
	}

	/// <summary>
	/// Outside Crossover, a rank id counts as max once it reaches the number of entries in
	/// RankInfoList.
	/// </summary>
	private bool IsMaxRank(int rank)
	{
		if (Data.CurrentFormat == Format.Crossover)
		{
			return Data.Crossover.IsMaxRank(rank);
		}
		return rank >= Data.Load.data.RankInfoList.Count;
	}

	/// <summary>
	/// Builds on the base gain already applied and clamps the total at the server's AfterExp, so
	/// the bonus tween cannot overshoot. The label is set before the master offset is added.
	/// </summary>
	private void SetRankExpBonus(int animatedBonus)
	{
		_rankExp = Mathf.Min(_beforeRankExp + BasicExp_and_SuperiorBonus + animatedBonus, Data.RankMatchFinish.data.AfterExp);
		RankExpLabel.text = _rankExp.ToString();

		// 現在ランクがマスターの場合、マスターフラグを除いて再計算
		if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRankCurrentFormat())
		{
			// MasterランクになるまでのPointを全ランク分足し合わせる
			_rankExp += _cumulativeBattlePointToMaster;
		}
		_rankLv = GetRankLv(_rankExp);
		_nowRankExp = GetRankExpNow(_rankExp);

		int rankIndex = GetRankIndexFromRankID(_rankLv);
		CorrectGrandMasterRankLvAndExpNow();
		_nextRankExp = Mathf.Max(0, _rankExpList[rankIndex] - _nowRankExp);
		// The dash here follows the stored max-rank state for the format, not the animated rank.
		RankExpNextLabel.text = (PlayerStaticData.IsMaxRank(Data.CurrentFormat) ? "-" : _nextRankExp.ToString());
		// Shows the bonus still to be added, counting down toward zero as animatedBonus rises.
		RankExpBonusLabel.text = (RankExpBonus - animatedBonus >= 0 ? "+" : "") + (RankExpBonus - animatedBonus);
		RankGaugeBar.Value = Mathf.Min((float)_nowRankExp / (float)_rankExpList[rankIndex], 1f);
		// Unlike SetRankExp, there is no flag here; every update checks for a rank up.
		if (_rankLv > _rankLvPrev)
		{
			PlayRankUpGaugeEffect();
			_rankLvPrev = _rankLv;
		}
	}

	/// <summary>
	/// プレイヤーのランクがマスターの場合、ナンバー表示がMasterになっているはず
	/// それを強制的にSに戻す
	/// </summary>
	private void CorrectGrandMasterRankLvAndExpNow()
	{
		// Acts only when grand master is available, the player is grand master and the computed
		// rank fell below _rankLvPrev. For _rankLvPrev 5 and _rankLv 3, it subtracts
		// _rankExpList[4] and _rankExpList[3] from the in-rank points and restores the rank to 5.
		if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsGrandMasterRankCurrentFormat() && _rankLv < _rankLvPrev)
		{
			for (int rankId = _rankLvPrev; rankId > _rankLv; rankId--)
			{
				// EXPも同時に修正
				_nowRankExp -= _rankExpList[rankId - 1];
			}
			_rankLv = _rankLvPrev;
		}
	}
	/// <summary>
	/// Grand master players get neither the sound nor the effect at the gauge's start edge.
	/// </summary>
	private void PlayRankUpGaugeEffect()
	{

		if (PlayerStaticData.IsGrandMasterRankCurrentFormat())
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, RankGaugeBar.GetTransformGaugeStartEdge().position);
	}

	/// <summary>
	/// iTween calls the onstart, onupdate and oncomplete handlers by method name on this
	/// GameObject, so renaming StartRankExp, UpdateRankExp or CompleteRankExp silently stops them.
	/// The label starts with the full gain and its sign colour, and the tween then counts it down
	/// through SetRankExp.
	/// </summary>
	public void SettingAddRankExpTextAnimation()
	{
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", BasicExp_and_SuperiorBonus, "time", 0.5f, "delay", 0.5f, "onstart", "StartRankExp", "onupdate", "UpdateRankExp", "oncomplete", "CompleteRankExp", "easetype", iTween.EaseType.easeOutQuad));
		bool isPlus = BasicExp_and_SuperiorBonus >= 0;
		RankExpAddLabel.text = (isPlus ? "+" : string.Empty) + BasicExp_and_SuperiorBonus.ToString();
		RankExpAddLabel.color = (isPlus ? BattleResultUIController.PLUS_START_COLOR : BattleResultUIController.MINUS_START_COLOR);
		TweenAlpha.Begin(RankExpAddLabel.gameObject, 0.3f, 1f);
		iTween.MoveFrom(RankExpAddLabel.gameObject, iTween.Hash("y", RankExpAddLabel.transform.localPosition.y - 10f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	/// <summary>
	/// Uses the same named-callback wiring as above, targeting the bonus handlers. The bonus label
	/// always uses the plus end colour, whatever the sign.
	/// </summary>
	public void AddRankExpBonus()
	{
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", RankExpBonus, "time", 0.5f, "delay", 0.5f, "onstart", "StartRankExpBonus", "onupdate", "UpdateRankExpBonus", "oncomplete", "CompleteRankExpBonus", "easetype", iTween.EaseType.easeOutQuad));
		RankExpBonusTitle.alpha = 1f;
		RankExpBonusLabel.text = (RankExpBonus >= 0 ? "+" : "") + RankExpBonus.ToString();
		RankExpBonusLabel.color = BattleResultUIController.PLUS_END_COLOR;
		iTween.MoveFrom(RankExpBonusTitle.gameObject, iTween.Hash("x", RankExpBonusTitle.transform.localPosition.x - 50f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		TweenAlpha.Begin(RankExpBonusInfo.gameObject, 0.3f, 1f).delay = 0.1f;
		iTween.MoveFrom(RankExpBonusInfo.gameObject, iTween.Hash("x", RankExpBonusInfo.transform.localPosition.x - 50f, "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	/// <summary>
	/// Starts the gauge particles when the gain tween begins.
	/// </summary>
	private void StartRankExp()
	{
		RankGaugeEfc.gameObject.SetActive(true);
		RankGaugeEfc.Play();
	}

	/// <summary>
	/// Starts the gauge particles when the bonus tween begins.
	/// </summary>
	private void StartRankExpBonus()
	{
		RankGaugeEfc.gameObject.SetActive(true);
		RankGaugeEfc.Play();
	}

	/// <summary>
	/// Receives the tweened amount; passing true lets rank-ups during the tween play the effect.
	/// </summary>
	private void UpdateRankExp(int animatedExp)
	{
		SetRankExp(animatedExp, true);
	}

	/// <summary>
	/// Receives the tweened bonus amount and applies it through SetRankExpBonus.
	/// </summary>
	private void UpdateRankExpBonus(int animatedBonus)
	{
		SetRankExpBonus(animatedBonus);
	}

	/// <summary>
	/// The add label fades out half a second after the gain tween ends.
	/// </summary>
	private void CompleteRankExp()
	{
		RankGaugeEfc.Stop();
		TweenAlpha.Begin(RankExpAddLabel.gameObject, 0.5f, 0f).delay = 0.5f;
	}

	/// <summary>
	/// Stops the particles and fades the bonus title and value half a second after the tween ends.
	/// </summary>
	private void CompleteRankExpBonus()
	{
		RankGaugeEfc.Stop();
		TweenAlpha.Begin(RankExpBonusTitle.gameObject, 0.5f, 0f).delay = 0.5f;
		TweenAlpha.Begin(RankExpBonusLabel.gameObject, 0.5f, 0f).delay = 0.5f;
	}

	/// <summary>
	/// Linear search by RankId. An unknown id logs an error and returns 0, so callers fall back to
	/// the first entry's requirement.
	/// </summary>
	private int GetRankIndexFromRankID(int rankID)
	{
		for (int j = 0; j < _rankInfoList.Count; j++)
		{
			if (_rankInfoList[j].RankId == rankID)
			{
				return j;
			}
		}
		Debug.LogError("未知のランクID:" + rankID);
		return 0;
	}

	/// <summary>
	/// A fixed rank returns _rankLvPrev. Otherwise thresholds are summed in order, and each reached
	/// threshold sets the rank to that entry's RankId + 1. With [100, 200, 300], ids from 1 and a
	/// total of 330, 100 and 300 are reached and 600 is not, giving rank 3. The result is capped at
	/// _rankLvMax; an empty list yields the first RankId.
	/// </summary>
	private int GetRankLv(int currentExp)
	{
		int rankLv = 1;
		int expTotal = 0;
		if (_isRankFix)
		{
			rankLv = _rankLvPrev;
		}
		else
		{
			rankLv = _rankInfoList[0].RankId;
			for (int i = 0; i < _rankExpList.Count; i++)
			{
				expTotal += _rankExpList[i];
				if (currentExp < expTotal)
				{
					break;
				}
				rankLv = _rankInfoList[i].RankId + 1;
			}
		}
		return Mathf.Min(rankLv, _rankLvMax);
	}

	/// <summary>
	/// Reads _rankLv, so GetRankLv must run first, which both callers do. The fixed branch
	/// subtracts the requirements below _rankLv and caps the result at that rank's requirement; for
	/// rank 3 and 330, this gives 330 − 100 − 200 = 30. The other branch peels off each requirement
	/// while the remainder still covers it.
	/// </summary>
	private int GetRankExpNow(int currentExp)
	{
		int expNow;
		if (_isRankFix)
		{
			int lowerRankCount = _rankLv - 1;
			if (Data.CurrentFormat == Format.Crossover)
			{
				// クロスオーバーはランクIDが通常と異なる為、変換しておく
				lowerRankCount = _rankLv - Data.Crossover.GetRankInfoRawList()[0].RankId;
			}
			expNow = currentExp;
			for (int i = 0; i < lowerRankCount; i++)
			{
				expNow -= _rankExpList[i];
			}
			expNow = Mathf.Min(expNow, _rankExpList[lowerRankCount]);
		}
		else
		{
			expNow = currentExp;
			for (int i = 0; i < _rankExpList.Count; i++)
			{
				if (expNow < _rankExpList[i])
				{
					break;
				}
				expNow -= _rankExpList[i];
			}
		}
		return expNow;
	}

	/// <summary>
	/// Any state without a matching case, including NONE, leaves a tap with no effect.
	/// </summary>
	private void OnClickBgBtn()
	{
		switch (resultState)
		{
			case RankMatchResultState.RANK_UP_END:
				StartCoroutine(EndRankUp());
				break;
			case RankMatchResultState.RANK_DOWN_END:
				StartCoroutine(EndRankDown());
				break;
			case RankMatchResultState.TIER_UP_END:
				StartCoroutine(EndTierUp());
				break;
		}
	}
}
