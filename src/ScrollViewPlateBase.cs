using UnityEngine;

/// <summary>
/// A plate of a SimpleScrollViewUI list: its background texture, filled by the plate's own
/// UpdateView from the data it shows.
/// </summary>
public class ScrollViewPlateBase : MonoBehaviour
{
	[SerializeField]
	protected UITexture _texture;
}
