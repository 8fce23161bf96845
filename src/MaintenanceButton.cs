/*
 * Greys out this game object on Start and on each re-enable while Data.MaintenanceCodeList
 * contains the configured type.
 */
using Wizard;
using System;
using UnityEngine;

public class MaintenanceButton : MonoBehaviour {
	[SerializeField]
	private NetworkDefine.MAINTENANCE_TYPE _type;

	void Start () {
		UpdateDisplay ();
	}

	void OnEnable() {
		UpdateDisplay ();
	}

	public void UpdateDisplay() {
		if (Data.MaintenanceCodeList.Contains(_type)) {
			UIManager.SetObjectToGrey(gameObject);
		}
	}
}
