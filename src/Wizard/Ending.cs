/*
 * Plays an ending roll that fills nine labels from system text, scrolls them with a position
 * tween, and returns to area select. The return happens either when the tween finishes or when
 * Skip is pressed. Both paths share the isFinished flag, so only the first one starts the
 * transition coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class Ending : UIBase 
	{
		[SerializeField] UILabel[] m_PrologueLabel = null;
		[SerializeField] TweenPosition EndRollTweenPos;
		[SerializeField] NguiObjs m_BtnSkip;

		/// <summary>
		/// Set by whichever of the finish or skip handlers runs first, so ChangeViewScene is
		/// requested once.
		/// </summary>
		bool isFinished;

		public override void onFirstStart()
		{
			isFinished = false;

			SystemText sysText = Data.SystemText;
		
			m_PrologueLabel[0].text = sysText.Get("Story_Ending_0001");
			m_PrologueLabel[1].text = sysText.Get("Story_Ending_0002");
			m_PrologueLabel[2].text = sysText.Get("Story_Ending_0003");
			m_PrologueLabel[3].text = sysText.Get("Story_Ending_0004");
			m_PrologueLabel[4].text = sysText.Get("Story_Ending_0005");
			m_PrologueLabel[5].text = sysText.Get("Story_Ending_0006");
			m_PrologueLabel[6].text = sysText.Get("Story_Ending_0007");
			m_PrologueLabel[7].text = sysText.Get("Story_Ending_0008");
			m_PrologueLabel[8].text = sysText.Get("Story_Ending_0009");
			
			m_BtnSkip.labels[0].text = "Skip";

			EndRollTweenPos.PlayForward();
			// TweenPosition終了時
			EventDelegate.Set(EndRollTweenPos.onFinished, OnFinishEnding);
			// Set replaces any delegates already on these lists instead of adding to them.
			EventDelegate.Set(m_BtnSkip.buttons[0].onClick, OnSkipEnding );

			UIManager.GetInstance().OnReadyViewScene();
		}

		private void OnFinishEnding()
		{
			if (isFinished)
				return;
			isFinished = true;

			StartCoroutine(WaitToEnding());
		}

		private void OnSkipEnding()
		{
			if (isFinished)
				return;
			isFinished = true;

			StartCoroutine(WaitToEnding(0f));
		}

		/// <summary>
		/// A natural finish uses the 5 second default; skip passes 0 so the scene change follows
		/// without a pause.
		/// </summary>
		private IEnumerator WaitToEnding(float waittime = 5f)
		{
			yield return new WaitForSeconds(waittime);

			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.IsDestroy_CurrentView = true;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect, param);
		}
	}
}
