/*
 * Unity component whose OnGUI callback is empty, so it draws nothing.
 */
using UnityEngine;

public class NicoNicoOnGUI : MonoBehaviour {

	void OnGUI() {
	}
}
