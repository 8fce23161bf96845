/*
 * Reports whether a battle was won and exposes achievement, mission, reward, class experience,
 * lottery and home-dialog data. It also returns the finish response as JsonData.
 */
using LitJson;
using System.Collections.Generic;
using Wizard.Lottery;
using Wizard;

public interface IBattleResultReporter
{
	bool IsEnd
	{
		get;
	}

	List<UserAchievement> UserAchievement
	{
		get;
	}

	List<UserMission> UserMission
	{
		get;
	}

	List<ReceivedReward> MissionRewards
	{
		get;
	}

	List<ReceivedReward> VictoryRewards
	{
		get;
	}

	int ClassExp
	{
		get;
	}

	bool IsDataExist
	{
		get;
	}

	LotteryApplyData LotteryData
	{
		get;
	}

	Wizard.MyPageHomeDialogData HomeDialogData
	{
		get;
	}

	void Report(bool isWin);

	void Destroy();

	JsonData GetFinishResponseData();
}
