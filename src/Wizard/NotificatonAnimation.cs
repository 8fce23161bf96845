using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The strip that slides in to tell the user of achieved missions, results, maintenance and
	/// gathering matches. Exec shows the messages one after another, each for a while, and then
	/// removes the strip.
	/// </summary>
	public class NotificatonAnimation : MonoBehaviour
	{
		/// <summary>
		/// One message to show and the kind of notice it is.
		/// </summary>
		public class Param
		{
			public enum Type
			{
				Result,
				MissionCleared,
				MaintenanceOnHome,
				MaintenanceOnResult,
				GatheringMatching,
			}

			public Type NotificationType { get; private set; }
			public string Message { get; private set; }

			public Param(Type type, string message)
			{
				NotificationType = type;
				Message = message;
			}
		}

		// 1件の表示時間 (秒)
		private const float DISPLAY_TIME = 2.5f;
		// メンテナンスのお知らせは長めに出す
		private const float MAINTENANCE_DISPLAY_TIME = 4f;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private GameObject _root;

		public IEnumerator Exec(List<Param> paramList)
		{
			if (paramList != null)
			{
				foreach (Param param in paramList)
				{
					if (string.IsNullOrEmpty(param.Message))
					{
						continue;
					}
					_messageLabel.text = param.Message;
					_root.SetActive(true);
					yield return new WaitForSeconds(GetDisplayTime(param.NotificationType));
					_root.SetActive(false);
				}
			}
			Destroy(gameObject);
		}

		private static float GetDisplayTime(Param.Type type)
		{
			if (type == Param.Type.MaintenanceOnHome || type == Param.Type.MaintenanceOnResult)
			{
				return MAINTENANCE_DISPLAY_TIME;
			}
			return DISPLAY_TIME;
		}
	}
}
