/*
 * Exposes a serialized string array on a Unity component so it can be edited in the inspector.
 */
using UnityEngine;

public class AudioList : MonoBehaviour
{
	[SerializeField]
	public string[] GimicAudioList;
}
