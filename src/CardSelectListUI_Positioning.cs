using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a card list's page out in rows and columns and moves the cards to their places: each
/// frame a card covers Speed of the way left; Offset shifts the whole page (to slide it in and
/// out).
/// </summary>
public class CardSelectListUI_Positioning : MonoBehaviour
{
	[SerializeField] private int _columnNum = 8;
	[SerializeField] private Vector2 _cellSize = new Vector2(150f, 210f);

	public float Speed = 0.25f;
	public Vector3 Offset = Vector3.zero;

	private readonly List<GameObject> _objects = new List<GameObject>();

	//! The cards of the page, in the order they are laid out.
	public void Change(GameObject[] objects)
	{
		_objects.Clear();
		_objects.AddRange(objects);
	}

	//! Every card at its place at once.
	public void Immediate()
	{
		for (int i = 0; i < _objects.Count; i++)
		{
			if (_objects[i] != null)
			{
				_objects[i].transform.localPosition = GetPosition(i);
			}
		}
	}

	private Vector3 GetPosition(int index)
	{
		int rowNum = Mathf.Max(1, (_objects.Count + _columnNum - 1) / _columnNum);
		float x = (index % _columnNum - (Mathf.Min(_objects.Count, _columnNum) - 1) * 0.5f) * _cellSize.x;
		float y = ((rowNum - 1) * 0.5f - index / _columnNum) * _cellSize.y;
		return new Vector3(x, y, 0f) + Offset;
	}

	private void Update()
	{
		for (int i = 0; i < _objects.Count; i++)
		{
			if (_objects[i] != null)
			{
				Transform t = _objects[i].transform;
				t.localPosition = Vector3.Lerp(t.localPosition, GetPosition(i), Speed);
			}
		}
	}
}
