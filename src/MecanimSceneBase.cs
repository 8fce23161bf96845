using UnityEngine;

/// <summary>
/// A screen part driven by an Animator whose states are MecanimStateBase objects; ChangeState
/// leaves the current state and enters the next, playing its animator state.
/// </summary>
public class MecanimSceneBase : MonoBehaviour
{
	[SerializeField]
	private Animator _animator = null;

	public MecanimStateBase CurrentState { get; private set; }

	/// <summary>
	/// isForce enters the state even when it is already current; isImmediate jumps to the end
	/// of its animation.
	/// </summary>
	public void ChangeState(MecanimStateBase next, bool isForce, bool isImmediate)
	{
		if (next == null || (next == CurrentState && !isForce))
		{
			return;
		}
		if (CurrentState != null && CurrentState != next)
		{
			CurrentState.OnExit();
		}
		CurrentState = next;
		next.OnEnter();
		if (_animator != null)
		{
			_animator.Play(next.AnimationStateName, 0, isImmediate ? 1f : 0f);
		}
	}
}
