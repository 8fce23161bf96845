using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The mission screen the home's mission button opens once MissionInfoTask has answered: the
	/// player's missions (Data.MissionInfo), one plate each in the screen's scroll view.
	/// </summary>
	public class MissionUI : UIBase
	{
		[SerializeField] private MissionBase _missionBase;
		[SerializeField] private AchievementWindowBase _missionItemOriginal;

		private readonly List<AchievementWindowBase> _items = new List<AchievementWindowBase>();

		public IList<AchievementWindowBase> Items
		{
			get { return _items; }
		}

		public override void onFirstStart()
		{
			IsShowFooterMenu = true;
			_missionItemOriginal.gameObject.SetActive(false);
			// The base's own row template stays out of view: the rows are copies of _missionItemOriginal.
			_missionBase.ListItemObjs.gameObject.SetActive(false);
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Mission_0001"), UIManager.ViewScene.MyPage);
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			foreach (AchievementWindowBase item in _items)
			{
				item.transform.parent = null;
				Destroy(item.gameObject);
			}
			_items.Clear();
			List<UserMission> missions = Data.MissionInfo.data.user_mission_list;
			for (int i = 0; i < missions.Count; i++)
			{
				GameObject obj = NGUITools.AddChild(_missionBase.MissionScrollView.gameObject, _missionItemOriginal.gameObject);
				obj.SetActive(true);
				AchievementWindowBase item = obj.GetComponent<AchievementWindowBase>();
				item.SetMission(missions[i], null, false, i < missions.Count - 1);
				_items.Add(item);
			}
			_missionBase.MissionScrollView.GetComponent<UIGrid>().Reposition();
			_missionBase.MissionScrollView.ResetPosition();
			UIManager.GetInstance().OnReadyViewScene();
		}
	}
}
