/*
 * Adds a toggle to a dialog that stores whether IPv6 is selected in player prefs.
 * AddMatchingIPv6Toggle loads the prefab, attaches it to the dialog and wires it up. After that,
 * each toggle change saves the new value and plays an open or close sound.
 */
using UnityEngine;
using static Cute.Toolbox;

public class MatchingIPv6Toggle : MonoBehaviour
{
	[SerializeField]
	UIToggle _networkLineChangeToggle = null;

	const string TOGGLE_PATH = "UI/layoutParts/MatchingIPv6Toggle";

	public static void AddMatchingIPv6Toggle( DialogBase dialog )
	{
		// The loaded prefab is copied with Instantiate, so the resource asset itself is not
		// changed.
		MatchingIPv6Toggle toggle_layout = Instantiate( ResourcesManager.LoadObject<MatchingIPv6Toggle>( TOGGLE_PATH ) );
		dialog.SetObj( toggle_layout.gameObject );
		toggle_layout.SettingToggle();
	}

	public void SettingToggle()
	{
		// The change handler is added before value is set, so setting the stored value may also
		// run OnClickToggle once and write the same value back.
		_networkLineChangeToggle.onChange.Add( new EventDelegate( OnClickToggle ) );
		_networkLineChangeToggle.value = Wizard.PlayerPrefsWrapper.GetBool( Wizard.PlayerPrefsWrapper.IS_SELECT_IPV6 );
	}

	private void OnClickToggle()
	{
		Wizard.PlayerPrefsWrapper.SetBool( Wizard.PlayerPrefsWrapper.IS_SELECT_IPV6, _networkLineChangeToggle.value );
		GameMgr.GetIns().GetSoundMgr().PlaySe((_networkLineChangeToggle.value) ? Se.TYPE.SYS_ARENA_MENU_OPEN : Se.TYPE.SYS_ARENA_MENU_CLOSE, false );
	}
}
