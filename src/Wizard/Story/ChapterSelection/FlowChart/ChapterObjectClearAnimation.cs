/*
 * Plays the clear, clear focus-off, clear focus-on and unlock sequences of one ChapterObject. Each
 * sequence is a coroutine that calls SetUi between fixed 0.02-second waits, so its timing is
 * counted in waits. Prepare must run before PlayClearCoroutine. Starting an unlock sets a flag
 * that lengthens later focus-on sequences of this component.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;
namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class ChapterObjectClearAnimation : MonoBehaviour
	{
		private ChapterObject _chapterObject;
		/// <summary>
		/// Set by PlayUnlockAnimationCoroutine and never cleared in this class. Once an unlock has
		/// started, every later PlayFocusOnCoroutine here adds twelve waits.
		/// </summary>
		private bool _isPlayUnlockAnimation;
		/// <summary>
		/// A single cached instance is reused by every yield, and each wait lasts 0.02 seconds of
		/// scaled time.
		/// </summary>
		private static readonly WaitForSeconds WAIT_FOR_FRAME = new WaitForSeconds(0.02f);
		public void Init(ChapterObject chapterObject)
		{
			_chapterObject = chapterObject;
		}
		public void Prepare()
		{
			_chapterObject.SetUi(ChapterObject.ClearAnimationUiType.Type_0);
		}
		public IEnumerator PlayClearCoroutine(GameObject clearEffect)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_CHAPTER_SELECT_CLEAR, false);
			_chapterObject.AttachAndPlayClearEffect(clearEffect);
			// The label is revealed 0.45 seconds after the sound and the effect start.
			yield return new WaitForSeconds(0.45f);
			_chapterObject.SetUi(ChapterObject.ClearAnimationUiType.Type_1);
		}
		public IEnumerator PlayFocusOffCoroutine()
		{
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_0);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_1);
			// Seven waits, about 0.14 s, pass between swapping to the unfocused parts and starting
			// to grow the line. The whole sequence takes 13 waits.
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_2);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_3);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_4);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_5);
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOffAnimationUiType.Type_6);
		}
		public IEnumerator PlayFocusOnCoroutine(GameObject focusEffect, Action<int> centerOnFunc, Action focusChangeFunc)
		{
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			// centerOnFunc is called three times with rising arguments, after 6, 8 and 11 waits.
			centerOnFunc.Call(1);
			_chapterObject.AttachAndPlayFocusEffect(focusEffect);
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			centerOnFunc.Call(5);
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			centerOnFunc.Call(20);
			// While the unlock flag is set, twelve extra waits (0.24 s) delay the focus change and
			// its sound.
			if (_isPlayUnlockAnimation)
			{
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
				yield return WAIT_FOR_FRAME;
			}
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOnAnimationUiType.Type_0);
			// The sound depends on whether the newly focused chapter is still locked.
			Se.TYPE type = ((!_chapterObject.ChapterData.IsLocked) ? Se.TYPE.SE_MAP_CHAPTER_SELECT_CLEAR_FOCUS_CHANGE_OPEN : Se.TYPE.SE_MAP_CHAPTER_SELECT_CLEAR_FOCUS_CHANGE_LOCK);
			GameMgr.GetIns().GetSoundMgr().PlaySe(type, false);
			focusChangeFunc.Call();
			yield return WAIT_FOR_FRAME;
			_chapterObject.SetUi(ChapterObject.ClearFocusOnAnimationUiType.Type_1);
		}
		public IEnumerator PlayUnlockAnimationCoroutine(GameObject unlockEffect, Action<bool> afterEffectCallBack)
		{
			_isPlayUnlockAnimation = true;
			// 22 waits, about 0.44 s, pass before the unlock effect and its sound start.
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			_chapterObject.AttachAndPlayUnlockEffect(unlockEffect);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_CHAPTER_SELECT_UNLOCK, false);
			yield return WAIT_FOR_FRAME;
			// With the callback ChapterObject passes, false disables the lock sprite one wait
			// after the effect starts. The six final waits let the effect play on before the
			// caller's finish callback.
			afterEffectCallBack.Call(false);
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
			yield return WAIT_FOR_FRAME;
		}
	}
}
