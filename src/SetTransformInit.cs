/*
 * On Awake, resets this object's local position, rotation (Euler angles in degrees) and scale to
 * the inspector values, which default to the identity transform.
 */
using UnityEngine;

public class SetTransformInit : MonoBehaviour
{
	public Vector3 vecPos = new Vector3(0f, 0f, 0f);

	public Vector3 vecRot = new Vector3(0f, 0f, 0f);

	public Vector3 vecScl = new Vector3(1f, 1f, 1f);

	private void Awake()
	{
		base.gameObject.transform.localPosition = vecPos;
		base.gameObject.transform.localRotation = Quaternion.Euler(vecRot);
		base.gameObject.transform.localScale = vecScl;
	}
}
