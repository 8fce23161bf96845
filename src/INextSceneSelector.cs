/*
 * Takes a win flag and a GameObject in Setup, and displays through Show.
 */
using UnityEngine;

public interface INextSceneSelector
{
	void Setup(bool isWin, GameObject gameObject);

	void Show();
}
