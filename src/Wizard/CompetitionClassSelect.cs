/*
 * Competition version of the two-pick class selection, answering the base class's hooks from the
 * shared fields, ClassInfo and a ClassChooseTask.
 */
using UnityEngine;
using UnityEngine.UI;
using Task = Wizard.Scripts.Network.Task;
using TaskData = Wizard.Scripts.Network.Data.TaskData;
using TableData = Wizard.Scripts.Network.Data.TableData;

namespace Wizard
{
	public class CompetitionClassSelect : TwoPickClassSelectBase
	{
		/// <summary>鯖との通信用タスク</summary>
		Task.Arena.Competition.ClassChooseTask _task = null;

		/// <summary>
		/// Both properties read from the task, so they are valid only after ConnectTask has run;
		/// before that _task is null and reading them throws.
		/// </summary>
		public TableData.Arena.TwoPick.Deck DeckInfo { get { return _task._data.DeckInfo; } }
		public TaskData.Arena.TwoPick.CandidateCardInfo CardInfo { get { return _task._data.CandidateCardInfo; } }
		public TableData.Arena.TwoPick.CandidateClass ClassInfo { get; set; }

		protected override GameObject GetUIBaseGameObject()
		{
			return ParentObject;
		}

		protected override System.Collections.Generic.List<string> GetLoadAssetList()
		{
			return LoadAssetList;
		}

		protected override TableData.Arena.TwoPick.CandidateClass GetClassInfo()
		{
			return ClassInfo;
		}

		protected override void SetBackButton()
		{
			if (_topBar != null)
			{
				// The back button returns to My Page, and is set only when a top bar exists.
				_topBar.SetBackButtonEvent(GetUIBaseGameObject(), UIManager.ViewScene.MyPage);
			}
		}

		protected override void ConnectTask(GameObject sendObj, string msg, int classId)
		{
			_task = new Task.Arena.Competition.ClassChooseTask();
			_task.SetParameter(classId);
			TaskManager.GetInstance().StartTask(_task, sendObj, msg);
		}

		protected override string GetChaosDeckDesc(int chaosId)
		{
			// Describes the chaos deck using the chaos count stored in the two-pick challenge
			// data.
			return ChaosUtil.GetDeckDesc(chaosId, Wizard.Data.ArenaData.TwoPickData.ChallengeData.ChaosNum);
		}
	}
}
