/*
 * Exposes one parameterless method that deactivates this component's own GameObject.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクトのONOFF
/// </summary>
public class DisableGameObject : MonoBehaviour
{
	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
