/*
 * Holds scene references to a clear button, a close button and an active root object, and has no
 * behavior of its own.
 */
using UnityEngine;

namespace Wizard.UserClear
{
	/// <summary>
	/// ユーザー_データ初期化画面
	/// </summary>
	public class UserClearUI : MonoBehaviour
	{
		[SerializeField] private UIButton _clearButton = null;
		[SerializeField] private UIButton _closeButton = null;
		[SerializeField] private GameObject _activeRoot = null;
	}
}
