/*
 * On entering its state, returns the MatchPanelMatchUp3DCardComponent on the Animator's parent
 * object, if there is one, to the pool.
 */
using UnityEngine;

namespace match.panel
{
	/// <summary>
	/// アニメーションの状態に入ったときに親のカードを解放する
	/// </summary>
	internal class MatchPanelMatchUp3DCardFinished : StateMachineBehaviour
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			var card = animator.transform.parent.gameObject.GetComponent<MatchPanelMatchUp3DCardComponent>();
			if (card != null)
			{
				card.OnDestroyCard();
			}
		}
	}
}
