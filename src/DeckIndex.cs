/*
 * Component that stores a deck ID as a settable, gettable property.
 */
using UnityEngine;

public class DeckIndex : MonoBehaviour
{
	public int DeckId { set; get; }
}
