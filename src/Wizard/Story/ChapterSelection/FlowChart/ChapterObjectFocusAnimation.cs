/*
 * Runs the stepped focus-on and focus-off looks of one ChapterObject, with at most one focus
 * sequence running. Each Play call stops the current sequence before starting its own, and the
 * stored handle is cleared when a sequence ends. The steps are SetUi calls separated by
 * 0.02-second waits.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;
namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class ChapterObjectFocusAnimation : MonoBehaviour
	{
		private ChapterObject _chapterObject;
		private Coroutine _focusAnimationCoroutine;
		private static readonly WaitForSeconds WAIT_FOR_FRAME = new WaitForSeconds(0.02f);
		public void Init(ChapterObject chapterObject)
		{
			_chapterObject = chapterObject;
		}
		public void PlayFocusOff()
		{
			Stop();
			_focusAnimationCoroutine = StartCoroutine(PlayFocusOffCoroutine(delegate
			{
				_focusAnimationCoroutine = null;
			}));
		}
		public void PlayFocusOn(GameObject focusEffect, float seDelaySeconds, Action finishCallback)
		{
			Stop();
			// If a later Play call stops this sequence, its finishCallback is never called.
			_focusAnimationCoroutine = StartCoroutine(PlayFocusOnCoroutine(focusEffect, seDelaySeconds, delegate
			{
				_focusAnimationCoroutine = null;
				finishCallback.Call();
			}));
		}
		private IEnumerator PlayFocusOffCoroutine(Action finishCallback)
		{
			_chapterObject.SetUi(ChapterObject.FocusOffAnimationUiType.Type_0);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOffAnimationUiType.Type_1);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOffAnimationUiType.Type_2);
			// The whole focus-off takes five waits, about 0.1 s.
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOffAnimationUiType.Type_3);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOffAnimationUiType.Type_4);
			finishCallback.Call();
		}
		private IEnumerator PlayFocusOnCoroutine(GameObject focusEffect, float seDelaySeconds, Action finishCallback)
		{
			// The sound runs as a separate, untracked coroutine after seDelaySeconds, or at once
			// for 0 or less, so Stop does not cancel it.
			StartCoroutine(PlayFocusChangeSeCoroutine(seDelaySeconds));
			_chapterObject.SetUi(ChapterObject.FocusOnAnimationUiType.Type_0);
			_chapterObject.AttachAndPlayFocusEffect(focusEffect);
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOnAnimationUiType.Type_1);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.FocusOnAnimationUiType.Type_2);
			finishCallback.Call();
		}
		private void Stop()
		{
			if (_focusAnimationCoroutine != null)
			{
				StopCoroutine(_focusAnimationCoroutine);
				_focusAnimationCoroutine = null;
			}
		}
		private IEnumerator PlayFocusChangeSeCoroutine(float delaySeconds)
		{
			if (delaySeconds > 0f)
			{
				yield return new WaitForSeconds(delaySeconds);
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_CHAPTER_SELECT_FOCUS_CHANGE, false);
		}
	}
}
