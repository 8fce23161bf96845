/*
 * Each frame, sets the Animator's isAttack bool to whether the Z key is held. The parameter name
 * is hashed once at start and reused.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimController : MonoBehaviour
{
	private Animator animator;

	private int Attack;

	private void Start()
	{
		animator = GetComponent<Animator>();
		Attack = Animator.StringToHash("isAttack");
	}

	private void Update()
	{
		if (Input.GetKey(KeyCode.Z))
		{
			animator.SetBool(Attack, true);
		}
		else
		{
			animator.SetBool(Attack, false);
		}
	}
}
