/*
 * Switches a MecanimSceneBase to a preset state when this object is clicked or pressed. Start
 * registers the handlers on the object's UIEventListener, and both handlers send the same table
 * entry.
 */
using UnityEngine;

/*------------------------------------------------*/
//_/_/_/_/_/   ステートを変更するやつ   _/_/_/_/_/
/*------------------------------------------------*/

public class MecanimChangeState : MonoBehaviour {

	[SerializeField]
	private MecanimSceneBase m_scene;

	//変更先のState
	[SerializeField]
	private MecanimStateBase[] m_stateTable;

	/// <summary>
	/// Index into m_stateTable; it is a float and the int cast truncates it, so 1.9 selects entry
	/// 1.
	/// </summary>
	[SerializeField]
	private float m_openIdx;

	[SerializeField]
	private bool m_onClick = true;

	[SerializeField]
	private bool m_onPress;



	void Start(){

		// Without a scene no handler is registered, so clicks and presses do nothing.
		if (!m_scene) {
			print ("MecanimSceneBaseをセットしてください");
			return;
		}

		if (m_onClick) {
			UIEventListener.Get (gameObject).onClick += OnClickFunc;
		}

		if (m_onPress) {
			UIEventListener.Get (gameObject).onPress += OnPressFunc;
		}


	}

	void OnClickFunc(GameObject g){

		m_scene.ChangeState (m_stateTable [(int)m_openIdx], false, false);

	}

	/// <summary>
	/// The state flag is not checked, so every press event triggers the change.
	/// </summary>
	void OnPressFunc(GameObject g,bool state){

		m_scene.ChangeState (m_stateTable [(int)m_openIdx], false, false);

	}




}
