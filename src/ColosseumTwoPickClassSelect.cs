/*
 * Fills the two-pick class selection base for the colosseum: the parent object, the asset list and
 * the candidate classes from ColosseumData. The back button leads to MyPage. A chosen id is sent
 * in a class-set task, as a chaos parameter when _isChaos is set and a normal one otherwise. On
 * completion, the caller's message goes to the caller's object.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
// using Wizard.Data.ArenaData;  (Data.ArenaData is a field, not a namespace: reached through it below)
using Wizard.UI;

public class ColosseumTwoPickClassSelect : TwoPickClassSelectBase
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	protected override GameObject GetUIBaseGameObject()
	{
		return ParentObject;
	}

	protected override List<string> GetLoadAssetList()
	{
		return LoadAssetList;
	}

	protected override global::Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateClass GetClassInfo()
	{
		return global::Wizard.Data.ArenaData.ColosseumData.TwoPickData.CandidateClass;
	}

	protected override void SetBackButton()
	{
		// With no top bar, no back-button event is set.
		if (_topBar != null)
		{
			_topBar.SetBackButtonEvent(GetUIBaseGameObject(), global::UIManager.ViewScene.MyPage, null);
		}
	}

	protected override void ConnectTask(GameObject sendObj, string msg, int id)
	{
		ColosseumTwoPickClassSetTask colosseumTwoPickClassSetTask = new ColosseumTwoPickClassSetTask();
		if (_isChaos)
		{
			colosseumTwoPickClassSetTask.SetParameterForChaos(id);
		}
		else
		{
			colosseumTwoPickClassSetTask.SetParameter(id);
		}
		// sendObj gets msg whatever the result code.
		StartCoroutine(NetworkManager.Connect((NetworkTask)colosseumTwoPickClassSetTask, delegate(NetworkTask.ResultCode result)
		{
			sendObj.SendMessage(msg);
		}, null, null, true, false, true, true));
	}

	protected override string GetChaosDeckDesc(int chaosId)
	{
		// The description depends on both chaosId and the colosseum's ChaosNum.
		return ChaosUtil.GetDeckDesc(chaosId, global::Wizard.Data.ArenaData.ColosseumData.ChaosNum);
	}
}
