/*
 * Slides and fades one ChapterObject into view in two halves. Prepare makes it transparent and
 * hides its line and maintenance parts. The first half runs a position tween and an alpha tween on
 * the root together. The second half restores the line, fades in the unfocused parts and then
 * restores the maintenance parts.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;
namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class ChapterObjectEntranceAnimation : MonoBehaviour
	{
		[SerializeField]
		private UIWidget _rootWidget;
		[SerializeField]
		private TweenPosition _rootTweenPosition;
		[SerializeField]
		private TweenAlpha _rootTweenAlpha;
		[SerializeField]
		private UIWidget _notFocusedPartsWidget;
		[SerializeField]
		private TweenAlpha _notFocusedPartsTweenAlpha;
		private ChapterObject _chapterObject;
		private static readonly WaitForSeconds WAIT_FOR_FRAME = new WaitForSeconds(0.02f);
		/// <summary>
		/// Until Prepare runs, a node is fully visible and its tweens are idle.
		/// </summary>
		private void Awake()
		{
			_rootWidget.alpha = 1f;
			_rootTweenPosition.enabled = false;
			_rootTweenAlpha.enabled = false;
			_notFocusedPartsWidget.alpha = 1f;
			_notFocusedPartsTweenAlpha.enabled = false;
		}
		public void Init(ChapterObject chapterObject)
		{
			_chapterObject = chapterObject;
		}
		public void Prepare()
		{
			_rootWidget.alpha = 0f;
			_notFocusedPartsWidget.alpha = 0f;
			_chapterObject.SetUi(ChapterObject.EntranceAnimationUiType.Type_0);
		}
		public IEnumerator PlayFirstHalfCoroutine()
		{
			// waitCount counts the tweens still running. Each tween is counted before it starts
			// and decremented by its callback, and the loop polls once per frame until both are
			// done.
			int waitCount = 0;
			int newWaitCount = waitCount + 1;
			waitCount = newWaitCount;
			StartCoroutine(PlayRootTweenPositionCoroutine(delegate
			{
				waitCount--;
			}));
			newWaitCount = waitCount + 1;
			waitCount = newWaitCount;
			StartCoroutine(PlayTweenAlphaCoroutine(_rootTweenAlpha, delegate
			{
				waitCount--;
			}));
			while (waitCount > 0)
			{
				yield return null;
			}
		}
		public IEnumerator PlaySecondHalfCoroutine()
		{
			_chapterObject.SetUi(ChapterObject.EntranceAnimationUiType.Type_1);
			yield return WAIT_FOR_FRAME;
			bool isFinished = false;
			StartCoroutine(PlayTweenAlphaCoroutine(_notFocusedPartsTweenAlpha, delegate
			{
				isFinished = true;
			}));
			while (!isFinished)
			{
				yield return null;
			}
			_chapterObject.SetUi(ChapterObject.EntranceAnimationUiType.Type_2);
		}
		private IEnumerator PlayRootTweenPositionCoroutine(Action finishCallback)
		{
			Vector3 position = base.transform.localPosition;
			// Keeps the tween's configured vertical offset but rebases it on the current position:
			// from.y -50, to.y 0 and current y 200 give a slide from 150 to 200. Later runs keep
			// the same offset because from and to are rewritten with that same difference.
			position.y += _rootTweenPosition.from.y - _rootTweenPosition.to.y;
			Vector3 toPos = base.transform.localPosition;
			_rootTweenPosition.from = position;
			_rootTweenPosition.to = toPos;
			_rootTweenPosition.ResetToBeginning();
			_rootTweenPosition.PlayForward();
			yield return new WaitForSeconds(_rootTweenPosition.duration);
			// Sets the end value after the duration, so the final position does not depend on
			// where the tween's last frame landed.
			_rootTweenPosition.value = toPos;
			finishCallback.Call();
		}
		private static IEnumerator PlayTweenAlphaCoroutine(TweenAlpha tweenAlpha, Action finishCallback)
		{
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			yield return new WaitForSeconds(tweenAlpha.duration);
			tweenAlpha.value = tweenAlpha.to;
			finishCallback.Call();
		}
	}
}
