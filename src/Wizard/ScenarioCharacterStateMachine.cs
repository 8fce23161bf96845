/*
 * Restarts a looping animator state at a random normalized time when it is entered from a
 * different state; OnStateExit records each exited state for that comparison.
 */
using UnityEngine;

namespace Wizard {
	public class ScenarioCharacterStateMachine : StateMachineBehaviour {

		AnimatorStateInfo stateInfoBefore;
		override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (stateInfo.loop) {
				if ( stateInfo.fullPathHash != stateInfoBefore.fullPathHash ) {
					animator.CrossFade( stateInfo.fullPathHash, 0f, layerIndex, Random.value );
				}
			}

		}

		override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			//stateInfoBeforeはOnStateExitの最後に行う。
			//作業中ステートのハッシュコードをステートに遷移する前のステートに（stateInfoBefore）に代入
			stateInfoBefore = stateInfo;
		}
	}
}
