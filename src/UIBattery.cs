/*
 * Shows the device battery state from WizardNative: a charging indicator, one of six level icons
 * and a percentage label. The object registers itself with WizardNative on Awake and unregisters
 * on destroy, and refreshes on Start and each enable.
 */
using UnityEngine;

public class UIBattery : MonoBehaviour
{
	[SerializeField]
	private UISprite BatterySprite;
	[SerializeField]
	private UISprite ChargingSprite;
	[SerializeField]
	private UILabel BatteryLevelLabel;

	void Awake ()
	{
		WizardNative.Instance.AddList (gameObject);
		// Hidden right after registering, so Start and the first refresh wait until something
		// reactivates it.
		gameObject.SetActive (false);
	}

	void Start ()
	{
		// Replaces the serialized BatterySprite with the sprite on this same object.
		BatterySprite = GetComponent<UISprite> ();
		UpdateIcon ();
	}

	public void UpdateIcon ()
	{
		if (WizardNative.Instance.m_IsCharging) {
			ChargingSprite.gameObject.SetActive (true);
		} else {
			ChargingSprite.gameObject.SetActive (false);
		}
		float batteryRate = (float)WizardNative.Instance.m_BatteryLevel / (float)WizardNative.Instance.m_BatteryScale;
		string batteryIconName = null;
		// Thresholds are checked top down, so level 45 of scale 100 gives 0.45, which is
		// icon_battery_04.
		if (batteryRate >= 0.8f) {
			batteryIconName = "icon_battery_06";
		} else if (batteryRate >= 0.5f) {
			batteryIconName = "icon_battery_05";
		} else if (batteryRate >= 0.3f) {
			batteryIconName = "icon_battery_04";
		} else if (batteryRate >= 0.2f) {
			batteryIconName = "icon_battery_03";
		} else if (batteryRate >= 0.1f) {
			batteryIconName = "icon_battery_02";
		} else {
			batteryIconName = "icon_battery_01";
		}
		// Unrounded, so the same example shows "45".
		BatteryLevelLabel.text = (batteryRate * 100.0f).ToString ();
		BatterySprite.spriteName = batteryIconName;
	}
		
	void OnEnable ()
	{
		UpdateIcon ();
	}

	void OnDestroy ()
	{
		WizardNative.Instance.RemoveList (gameObject);
	}
}
