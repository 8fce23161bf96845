using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The notice bar that slides in with one message after another (maintenance times, cleared
	/// missions and achievements, a gathering's match), each shown for a while, then hides.
	/// </summary>
	public class NotificatonAnimation : MonoBehaviour
	{
		/// <summary>
		/// One message and its kind; the kind picks the bar's colour.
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
				Message = message ?? string.Empty;
			}
		}

		private const float DISPLAY_TIME = 2.5f;
		private const float INTERVAL_TIME = 0.3f;

		// The bar's colours: blue for results and missions, orange for maintenance, green for matches.
		private static readonly Color ResultColor = new Color(0.2f, 0.45f, 0.9f);
		private static readonly Color MaintenanceColor = new Color(0.95f, 0.55f, 0.1f);
		private static readonly Color MatchingColor = new Color(0.2f, 0.75f, 0.35f);

		[SerializeField]
		private GameObject _root;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private UISprite _background;

		public bool IsPlaying { get; private set; }

		private void Awake()
		{
			if (_root != null)
			{
				_root.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the messages in order, each for DISPLAY_TIME, then hides the bar.
		/// </summary>
		public IEnumerator Exec(List<Param> paramList)
		{
			if (paramList == null || paramList.Count == 0)
			{
				yield break;
			}
			IsPlaying = true;
			foreach (Param param in paramList)
			{
				if (string.IsNullOrEmpty(param.Message))
				{
					continue;
				}
				if (_messageLabel != null)
				{
					_messageLabel.text = param.Message;
				}
				if (_background != null)
				{
					_background.color = GetColor(param.NotificationType);
				}
				if (_root != null)
				{
					_root.SetActive(true);
				}
				yield return new WaitForSeconds(DISPLAY_TIME);
				if (_root != null)
				{
					_root.SetActive(false);
				}
				yield return new WaitForSeconds(INTERVAL_TIME);
			}
			IsPlaying = false;
		}

		private static Color GetColor(Param.Type type)
		{
			switch (type)
			{
			case Param.Type.MaintenanceOnHome:
			case Param.Type.MaintenanceOnResult:
				return MaintenanceColor;
			case Param.Type.GatheringMatching:
				return MatchingColor;
			default:
				return ResultColor;
			}
		}
	}
}
