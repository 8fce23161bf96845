using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// Lists rewards that were received in a dialog's scroll view: a row made from the screen's row
/// object for each reward, one under the other, its label showing the reward's message. The rows
/// take the layer of the screen that opens the dialog.
/// </summary>
public class ReceiveReward : MonoBehaviour
{
	private const float ROW_HEIGHT = 100f;

	private readonly List<GameObject> _rows = new List<GameObject>();

	public void ShowReadDialog(List<ReceivedReward> rewardList, GameObject receiveObject, GameObject parent, ResourceHandler resourceHandler, DialogBase dialog)
	{
		foreach (GameObject row in _rows)
		{
			Destroy(row);
		}
		_rows.Clear();
		GameObject root = dialog.ScrollView != null ? dialog.ScrollView.gameObject : dialog.gameObject;
		for (int i = 0; i < rewardList.Count; i++)
		{
			GameObject row = NGUITools.AddChild(root, receiveObject);
			row.name = "Reward" + i;
			row.SetActive(true);
			if (parent != null)
			{
				row.SetLayer(parent.layer, true);
			}
			row.transform.localPosition = new Vector3(0f, -ROW_HEIGHT * i, 0f);
			UILabel label = row.GetComponentInChildren<UILabel>(true);
			if (label != null)
			{
				label.text = rewardList[i].reward_message;
			}
			_rows.Add(row);
		}
	}
}
