using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's native side as the game sees it: one object that keeps the battery state and
/// tells the objects registered with it (the battery icons) when the state changes.
/// </summary>
public class WizardNative : MonoBehaviour
{
	//! 電池残量の確認間隔 (秒).
	private const float BATTERY_CHECK_INTERVAL = 10f;

	private static WizardNative _instance;

	public int m_BatteryLevel;
	public int m_BatteryScale = 100;
	public bool m_IsCharging;

	private readonly List<GameObject> _list = new List<GameObject>();
	private float _checkTime;

	public static WizardNative Instance
	{
		get
		{
			if (_instance == null)
			{
				var nativeObject = new GameObject("WizardNative");
				DontDestroyOnLoad(nativeObject);
				_instance = nativeObject.AddComponent<WizardNative>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		ReadBattery();
	}

	public void AddList(GameObject obj)
	{
		if (!_list.Contains(obj))
		{
			_list.Add(obj);
		}
	}

	public void RemoveList(GameObject obj)
	{
		_list.Remove(obj);
	}

	private void Update()
	{
		_checkTime += Time.unscaledDeltaTime;
		if (_checkTime < BATTERY_CHECK_INTERVAL)
		{
			return;
		}
		_checkTime = 0f;
		if (ReadBattery())
		{
			// Only the icons on screen redraw now; a hidden one redraws when it is shown.
			foreach (var obj in _list.ToArray())
			{
				if (obj != null && obj.activeInHierarchy)
				{
					obj.SendMessage("UpdateIcon", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Reads the battery; a device that reports no battery runs on mains power and counts as full.
	/// Returns whether the state changed.
	/// </summary>
	private bool ReadBattery()
	{
		float level = SystemInfo.batteryLevel;
		BatteryStatus status = SystemInfo.batteryStatus;
		int batteryLevel = level < 0f ? m_BatteryScale : Mathf.RoundToInt(level * m_BatteryScale);
		bool isCharging = status == BatteryStatus.Charging;
		bool changed = batteryLevel != m_BatteryLevel || isCharging != m_IsCharging;
		m_BatteryLevel = batteryLevel;
		m_IsCharging = isCharging;
		return changed;
	}
}
