/*
 * Creates a reward-box status line: Create instantiates a prefab, finds this component among its
 * children and fills its label with a heading followed by the box's status text.
 */
using UnityEngine;

namespace Wizard
{
	public class MyPageRewardDialogBoxCount : MonoBehaviour
	{
		[SerializeField] private UILabel _label;

		public static GameObject Create(GameObject prefab, CampaignBattleWin info)
		{
			var go = GameObject.Instantiate(prefab);
			go.GetComponentInChildren<MyPageRewardDialogBoxCount>().Initialize(info);
			return go;
		}

		private void Initialize(CampaignBattleWin info)
		{
			string status = "";

			// Any status other than these three leaves status empty, so only the heading and
			// spaces are shown.
			switch (info.BoxStatus)
			{
				case CampaignBattleWin.eBoxStatus.NO_GET:
					status = Data.SystemText.Get("MyPage_0078");
					break;
				case CampaignBattleWin.eBoxStatus.ACTIVE:
					status = Data.SystemText.Get("MyPage_0079");
					break;
				case CampaignBattleWin.eBoxStatus.ALREADY_GET:
					status = Data.SystemText.Get("MyPage_0080");
					break;
			}

			_label.text = Data.SystemText.Get("MyPage_0077") + "    " + status;
		}
	}
}
