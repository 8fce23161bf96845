using UnityEngine;

/// <summary>
/// One state of a MecanimSceneBase: an object shown while the state is current, with the
/// animator state it plays.
/// </summary>
public class MecanimStateBase : MonoBehaviour
{
	[SerializeField]
	private string _animationStateName = "";

	public string AnimationStateName { get { return string.IsNullOrEmpty(_animationStateName) ? name : _animationStateName; } }

	public virtual void OnEnter()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnExit()
	{
		gameObject.SetActive(false);
	}
}
