/*
 * Adapts the shared class-selection screen to two-pick. It returns the parent object, the asset
 * list and the candidate classes, points the top bar's back button to My Page when the bar exists,
 * and sends the class choice through TaskManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

public class TwoPickUIClassSelect : TwoPickClassSelectBase
{
	protected override GameObject GetUIBaseGameObject()
	{
		return this.ParentObject;
	}

	protected override List<string> GetLoadAssetList()
	{
		return this.LoadAssetList;
	}

	protected override CandidateClass GetClassInfo()
	{
		return Wizard.Data.TwoPickInfo.classInfo;
	}

	protected override void SetBackButton()
	{
		if (_topBar != null)
		{
			_topBar.SetBackButtonEvent(this.GetUIBaseGameObject(), UIManager.ViewScene.MyPage);
		}
	}

	protected override void ConnectTask(GameObject sendObj, string msg, int classId)
	{
		TaskManager.GetInstance().StartArenaClassCharaChooseData(sendObj, msg, classId);
	}

	protected override string GetChaosDeckDesc(int chaosId)
	{
		int chaos = 0;
		// The chaos count is read from the colosseum data, the room rule or the two-pick challenge
		// data, depending on the current scene. It is passed with chaosId to ChaosUtil.
		if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Colosseum))
		{
			chaos = Wizard.Data.ArenaData.ColosseumData.ChaosNum;
		}
		else if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Room))
		{
			chaos = Wizard.Data.MyPageNotifications.data.RoomRule.RoomChaosNum;
		}
		else
		{
			chaos = Wizard.Data.ArenaData.TwoPickData.ChallengeData.ChaosNum;
		}
		return ChaosUtil.GetDeckDesc(chaosId, chaos);
	}
}
