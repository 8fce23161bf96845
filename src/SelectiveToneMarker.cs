/*
 * At start, gives this widget a new copy of its material when that material is named
 * SelectiveToneEffectMarker, so changes made through this widget do not touch the shared asset.
 */
using UnityEngine;

public class SelectiveToneMarker : MonoBehaviour
{
	[SerializeField]
	private int MarkingRef = 1;

	private UIWidget m_MarkingObject;

	private void Start()
	{
		m_MarkingObject = base.gameObject.GetComponent<UIWidget>();
		if (!(null == m_MarkingObject) && !(null == m_MarkingObject.material))
		{
			Material material = m_MarkingObject.material;
			if (material.name == "SelectiveToneEffectMarker")
			{
				Material material2 = new Material(material);
				m_MarkingObject.material = material2;
			}
		}
	}
}
