using UnityEngine;

/// <summary>
/// The push-notification plugin's scene object. Here there is no notification service: the
/// device counts as not authorized, nothing is registered and no alarm is scheduled.
/// </summary>
public class OmotePlugin : MonoBehaviour
{
	/// <summary>
	/// The local notifications scheduled on the device.
	/// </summary>
	public static class LocalNotification
	{
		private static int _scheduledCount;

		public static void CancelAll()
		{
			_scheduledCount = 0;
		}
	}

	private bool _isRegistered;
	private string _conversionId = "";

	//! 通知許可 (never granted without a notification service).
	public bool isNotificationAuthorized()
	{
		return false;
	}

	public bool CanScheduleExactAlarms()
	{
		return false;
	}

	//! 端末の正確なアラーム設定画面 (a mobile setting; none on this platform).
	public static void OpenExactAlarmSettings()
	{
		Debug.Log("OmotePlugin: no exact alarm settings on this platform");
	}

	//! 通知の登録解除.
	public void Unregister(bool isNotifyServer)
	{
		_isRegistered = false;
	}

	//! 計測用のコンバージョン送信 (kept locally).
	public void SendConversion(string udid)
	{
		_conversionId = udid;
	}
}
