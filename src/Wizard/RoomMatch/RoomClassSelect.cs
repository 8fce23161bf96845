using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The class choice of a two-pick room's draft. The chosen class goes to the server through
	/// the room (select_class, then the room is told); a watcher sees the choice without making it.
	/// </summary>
	public class RoomClassSelect : TwoPickClassSelectBase
	{
		public bool isWatch;

		//! The room screen the draft is shown over.
		public UIBase UIBase { get; set; }

		public void TitleObjectEnable(bool enable)
		{
			_viewData.TitleObj.gameObject.SetActive(enable);
		}

		//! The class is chosen: the class choice gives way to the card picks.
		public void GotoCardSelect()
		{
			gameObject.SetActive(false);
		}

		protected override GameObject GetUIBaseGameObject()
		{
			return UIBase != null ? UIBase.gameObject : ParentObject;
		}

		protected override List<string> GetLoadAssetList()
		{
			return LoadAssetList;
		}

		//! A room keeps no class choice of its own here: the choice is always sent (ConnectTask).
		protected override CandidateClass GetClassInfo()
		{
			return null;
		}

		//! The room screen's back button stays as the room set it.
		protected override void SetBackButton()
		{
		}

		protected override void ConnectTask(GameObject sendObj, string msg, int classId)
		{
			var own = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			own.Send2PickSelectClassAPIAfterEmit(classId, () => sendObj.SendMessage(msg));
		}

		protected override string GetChaosDeckDesc(int chaosId)
		{
			return ChaosUtil.GetDeckDesc(chaosId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum);
		}
	}
}
