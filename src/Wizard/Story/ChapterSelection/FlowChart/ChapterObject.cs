/*
 * Drives one chapter node of the story flow chart. Init fills the icon, lock sprite, clear label,
 * selection text, subtitle and the focused and unfocused panels from a StoryChapterData, then
 * hands this node to its three animation components. Those components step the node through its
 * looks by calling the SetUi overloads one enum value at a time, with waits in between. The public
 * Play methods start those components, and for maintenance chapters most of them finish at once
 * without animating. Init must run before any animation call, because the animation paths read
 * ChapterData.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;
namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class ChapterObject : MonoBehaviour
	{
		/// <summary>
		/// Each of these enums names the steps of one animation in the order its component plays
		/// them. Each value picks a UI state in the matching SetUi overload, and any other value
		/// throws NotImplementedException.
		/// </summary>
		public enum ClearAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1
		}
		public enum ClearFocusOffAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1,
			Type_2 = 2,
			Type_3 = 3,
			Type_4 = 4,
			Type_5 = 5,
			Type_6 = 6
		}
		public enum ClearFocusOnAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1
		}
		public enum EntranceAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1,
			Type_2 = 2
		}
		public enum FocusOffAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1,
			Type_2 = 2,
			Type_3 = 3,
			Type_4 = 4
		}
		public enum FocusOnAnimationUiType
		{
			Type_0 = 0,
			Type_1 = 1,
			Type_2 = 2
		}
		/// <summary>
		/// Passed on to NextChapterLine.SetAnimationStep: the clear animations reset it to Start,
		/// then raise it to Step1, Step2 and StepMax on successive steps.
		/// </summary>
		public enum LineLengthStep
		{
			Start = 0,
			Step1 = 1,
			Step2 = 2,
			StepMax = 3
		}
		public StoryChapterData ChapterData { get; private set; }
		public NextChapterLine.NextChapterLineInfo LineInfo { get; private set; }
		/// <summary>
		/// Unfocused nodes use the min sizes and focused ones the max sizes. Intermediate steps
		/// give the icon their average with integer division, which with these defaults is
		/// (90+100)/2 = 95 on each axis.
		/// </summary>
		[Header("演出用")]
		[SerializeField]
		private Vector2Int _chapterIconMinSize = new Vector2Int(90, 90);
		[SerializeField]
		private Vector2Int _chapterIconMaxSize = new Vector2Int(100, 100);
		[SerializeField]
		private Vector2Int _focusedPanelMinSize = new Vector2Int(340, 50);
		[SerializeField]
		private Vector2Int _focusedPanelMaxSize = new Vector2Int(477, 60);
		[SerializeField]
		private UISprite _chapterIconSprite;
		[SerializeField]
		private UILabel _clearLabel;
		[SerializeField]
		private NextChapterLine _nextChapterLine;
		[SerializeField]
		private GameObject _maintenanceParts;
		[SerializeField]
		private NotFocusedChapterObjectParts _notFocusedParts;
		[SerializeField]
		private FocusedChapterObjectParts _focusedParts;
		[SerializeField]
		private ChapterObjectFocusAnimation _focusAnimation;
		[SerializeField]
		private ChapterObjectEntranceAnimation _entranceAnimation;
		[SerializeField]
		private ChapterObjectClearAnimation _clearAnimation;
		[SerializeField]
		private GameObject _selectionGameObject;
		[SerializeField]
		private UILabel _selectionLabel;
		[SerializeField]
		private UISprite _lockSprite;
		[SerializeField]
		private SubTitleChapterObjectParts _subTitleParts;
		public const int OBJECT_WIDTH = 320;
		/// <summary>
		/// ChapterData is assigned first because the lock sprite, the subtitle and later SetUi
		/// calls read it. The animation components are initialised last, after every part is
		/// filled. The click callback is wrapped so that the focused panel reports this node.
		/// </summary>
		public void Init(StoryChapterData chapterData, Texture headerTexture, string chapterTitle, string selectionText, Action<ChapterObject> clickCallback)
		{
			ChapterData = chapterData;
			_selectionGameObject.SetActive(false);
			SetLockSprite(ChapterData);
			_subTitleParts.SetSubTitleText(ChapterData.SectionId, ChapterData.CharaId, ChapterData.ChapterId);
			SetChapterIcon(chapterData.IsLocked, chapterData.IsNotReleasedDisplayChapter);
			SetClearLabel(chapterData.ClearStatus);
			SetSelection(selectionText);
			_maintenanceParts.SetActive(chapterData.IsMaintenanceChapter);
			SetNotFocusedParts(ChapterData.ChapterId);
			SetFocusedParts(headerTexture, chapterTitle, ChapterData, delegate
			{
				clickCallback.Call(this);
			});
			_focusAnimation.Init(this);
			_entranceAnimation.Init(this);
			_clearAnimation.Init(this);
		}
		public void SetLineInfo(NextChapterLine.NextChapterLineInfo info)
		{
			LineInfo = info;
		}
		private void SetChapterIcon(bool isLocked, bool isNotReleasedDisplayChapter)
		{
			// Locked chapters and chapters displayed as not yet released share the locked icon.
			string spriteName = ((isLocked || isNotReleasedDisplayChapter) ? ChapterSelectionAtlasSpriteNameDefine.LOCKED_CHAPTER_ICON : ChapterSelectionAtlasSpriteNameDefine.CHAPTER_ICON);
			_chapterIconSprite.spriteName = spriteName;
		}
		private void SetLockSprite(StoryChapterData data)
		{
			// The lock shows only on a locked chapter whose ChapterId equals its row number as
			// text: row 3 with id "3" shows it, and id "3a" does not.
			bool active = data.IsLocked && data.ChapterRowNum.ToString() == data.ChapterId;
			_lockSprite.gameObject.SetActive(active);
		}
		private void SetLockSpriteActive(bool active)
		{
			_lockSprite.gameObject.SetActive(active);
		}
		private void SetLockSpriteEnable(bool enabled)
		{
			_lockSprite.enabled = enabled;
		}
		/// <summary>
		/// Forces the lock visible both ways, GameObject active and sprite enabled, whatever
		/// SetLockSprite decided. The unlock animation later disables the sprite through
		/// SetLockSpriteEnable.
		/// </summary>
		public void SetLockSpriteAnimationStart()
		{
			SetLockSpriteActive(true);
			SetLockSpriteEnable(true);
		}
		private void SetClearLabel(StoryChapterData.ChapterClearStatus clearStatus)
		{
			// The label is hidden for NotCleared and shown for every other status.
			_clearLabel.gameObject.SetActive(clearStatus != StoryChapterData.ChapterClearStatus.NotCleared);
			AreaSelectUtility.SetClearLabelColor(_clearLabel, clearStatus);
		}
		private void SetSelection(string text)
		{
			// A null or empty text hides the selection box rather than showing a blank label.
			if (string.IsNullOrEmpty(text))
			{
				_selectionGameObject.SetActive(false);
				return;
			}
			_selectionGameObject.SetActive(true);
			_selectionLabel.text = text;
		}
		private void SetNotFocusedParts(string chapterId)
		{
			// Keeps only the leading digits of the id, so "12b" gives "12". An id with no leading
			// digits gives an empty string, because a failed Match has an empty Value.
			string chapterNumber = System.Text.RegularExpressions.Regex.Match(chapterId, "^\\d+").Value;
			_notFocusedParts.SetChapterNumberText(Data.SystemText.Get("Story_Short_Chapter_Number", chapterNumber));
		}
		private void SetFocusedParts(Texture headerTexture, string chapterTitle, StoryChapterData chapterData, Action clickCallback)
		{
			// Splits the title at its first space: "3 Departure" gives the number "3" and the
			// title "Departure". With no space, or a space at index 0, the number becomes a fixed
			// placeholder and the whole string stays the title.
			int spaceIndex = chapterTitle.IndexOf(" ");
			string chapterNumberText = ((spaceIndex > 0) ? chapterTitle.Substring(0, spaceIndex) : "[FF0000]???[-]");
			string chapterTitleText = ((spaceIndex > 0) ? chapterTitle.Substring(spaceIndex + 1) : chapterTitle);
			// The title is replaced by the unreleased-route text in two cases: for chapters
			// displayed as not released, and for released but locked chapters that are not branch
			// chapters.
			if (chapterData.IsNotReleasedDisplayChapter || (chapterData.IsReleased && chapterData.IsLocked && !chapterData.IsBranchChapter))
			{
				chapterTitleText = Data.SystemText.Get("Route_unreleased_name");
			}
			_focusedParts.SetPanelTexture(headerTexture);
			_focusedParts.SetChapterNumberText(chapterNumberText);
			_focusedParts.SetChapterTitleText(chapterTitleText);
			_focusedParts.SetClickCallback(clickCallback);
		}
		public void UpdateChapterTitleMarqueeWidth()
		{
			_focusedParts.UpdateChapterTitleMarqueeWidth();
		}
		public void SetNextConnectionLine(StoryChapterData chapterData, bool isNextChapterDataExist, NextChapterLine.NextChapterLineInfo info)
		{
			// The connector is hidden unless the info forces it to show, or unless a next chapter
			// exists and this chapter is both unlocked and played. Otherwise only the line info is
			// passed on.
			if (!info.IsSpecialShowLine && (!isNextChapterDataExist || chapterData.IsLocked || !chapterData.IsPlayedChapter))
			{
				_nextChapterLine.SetDisplayStatus(false);
			}
			else
			{
				_nextChapterLine.SetLineInfo(info);
			}
		}
		/// <summary>
		/// This is the full unfocused look, and it is also the last step of both focus-off
		/// sequences.
		/// </summary>
		public void SetFocusOffUi()
		{
			SetChapterIconSize(_chapterIconMinSize);
			_notFocusedParts.SetActive(true);
			_notFocusedParts.SetColliderActive(true);
			_focusedParts.SetActive(false);
			_focusedParts.SetPanelSize(_focusedPanelMinSize);
			_focusedParts.SetChapterTitleActive(false);
		}
		/// <summary>
		/// Maintenance chapters never take the focused look, so the call leaves them unchanged.
		/// </summary>
		private void SetFocusOnUi()
		{
			if (!ChapterData.IsMaintenanceChapter)
			{
				SetChapterIconSize(_chapterIconMaxSize);
				_notFocusedParts.SetActive(false);
				_focusedParts.SetActive(true);
				_focusedParts.SetColliderActive(true);
				_focusedParts.SetPanelSize(_focusedPanelMaxSize);
				_focusedParts.SetChapterTitleActive(true);
			}
		}
		public void PlayFocusOffAnimation()
		{
			if (!ChapterData.IsMaintenanceChapter)
			{
				_focusAnimation.PlayFocusOff();
			}
		}
		public void PlayFocusOnAnimation(GameObject focusEffect)
		{
			PlayFocusOnAnimation(focusEffect, 0f, null);
		}
		/// <summary>
		/// For a maintenance chapter the effect is hidden and finishCallback runs at once.
		/// Otherwise it runs when the focus-on sequence ends, and never if a later focus call stops
		/// that sequence first.
		/// </summary>
		public void PlayFocusOnAnimation(GameObject focusEffect, float seDelaySeconds, Action finishCallback)
		{
			if (ChapterData.IsMaintenanceChapter)
			{
				focusEffect.SetActive(false);
				finishCallback.Call();
			}
			else
			{
				_focusAnimation.PlayFocusOn(focusEffect, seDelaySeconds, finishCallback);
			}
		}
		public void PrepareEntranceAnimation()
		{
			_entranceAnimation.Prepare();
		}
		/// <summary>
		/// Both entrance halves call finishCallback only after the component's coroutine ends.
		/// PrepareEntranceAnimation must come first so the node starts transparent.
		/// </summary>
		public IEnumerator PlayEntranceFirstHalfAnimationCoroutine(Action finishCallback)
		{
			yield return _entranceAnimation.PlayFirstHalfCoroutine();
			finishCallback.Call();
		}
		public IEnumerator PlayEntranceSecondHalfAnimationCoroutine(Action finishCallback)
		{
			yield return _entranceAnimation.PlaySecondHalfCoroutine();
			finishCallback.Call();
		}
		/// <summary>
		/// Sets the focused look, disables the clear label and resets the line to Start.
		/// PlayClearAnimationCoroutine then reveals the label, and the clear focus-off grows the
		/// line.
		/// </summary>
		public void PrepareClearAnimation()
		{
			_clearAnimation.Prepare();
		}
		public IEnumerator PlayClearAnimationCoroutine(GameObject clearEffect)
		{
			yield return _clearAnimation.PlayClearCoroutine(clearEffect);
		}
		public IEnumerator PlayClearFocusOffAnimationCoroutine(Action finishCallback)
		{
			yield return _clearAnimation.PlayFocusOffCoroutine();
			finishCallback.Call();
		}
		public IEnumerator PlayClearFocusOnAnimationCoroutine(GameObject focusEffect, Action<int> centerOnFunc, Action focusChangeFunc, Action finishCallback)
		{
			// Maintenance chapters skip the stepped sequence but still call centerOnFunc,
			// focusChangeFunc and finishCallback in the same order, so the caller's flow
			// continues.
			if (ChapterData.IsMaintenanceChapter)
			{
				focusEffect.SetActive(false);
				centerOnFunc.Call(10);
				focusChangeFunc.Call();
				finishCallback.Call();
			}
			else
			{
				yield return _clearAnimation.PlayFocusOnCoroutine(focusEffect, centerOnFunc, focusChangeFunc);
				finishCallback.Call();
			}
		}
		public IEnumerator PlayUnlockAnimationCoroutine(GameObject unlockEffect, Action finishCallback)
		{
			// SetLockSpriteEnable is handed over so that the clear component can disable the lock
			// sprite after the unlock effect starts.
			yield return _clearAnimation.PlayUnlockAnimationCoroutine(unlockEffect, SetLockSpriteEnable);
			finishCallback.Call();
		}
		public void SetNextChapterLineAnimationStep(LineLengthStep step)
		{
			_nextChapterLine.SetAnimationStep(step);
		}
		private void SetChapterIconSize(Vector2Int size)
		{
			_chapterIconSprite.width = size.x;
			_chapterIconSprite.height = size.y;
		}
		public void AttachAndPlayFocusEffect(GameObject effect)
		{
			AttachAndPlayEffect(_chapterIconSprite.gameObject, effect);
		}
		public void AttachAndPlayClearEffect(GameObject effect)
		{
			AttachAndPlayEffect(_clearLabel.gameObject, effect);
		}
		public void AttachAndPlayUnlockEffect(GameObject effect)
		{
			AttachAndPlayEffect(_lockSprite.gameObject, effect);
		}
		/// <summary>
		/// Puts the effect at the parent's origin with no rotation and on the parent's layer,
		/// recursively. Its local scale is the per-axis reciprocal of the UI root's local scale: a
		/// root scale of 0.5 gives 2.
		/// </summary>
		private static void AttachEffect(GameObject parent, GameObject effect)
		{
			Transform transform = effect.transform;
			Vector3 localScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
			transform.parent = parent.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = new Vector3(1f / localScale.x, 1f / localScale.y, 1f / localScale.z);
			UIManager.GetInstance().SetLayerRecursive(transform, parent.layer);
		}
		private static void AttachAndPlayEffect(GameObject parent, GameObject effect)
		{
			AttachEffect(parent, effect);
			// Deactivating and then reactivating forces a fresh enable, so an effect that is
			// already active restarts.
			effect.SetActive(false);
			effect.SetActive(true);
		}
		/// <summary>
		/// Type_0 starts from the full focused look with the focused collider off, so the leaving
		/// node takes no clicks. Then the panel shrinks, the parts swap and the icon reaches the
		/// midpoint size before Type_4 lands on the unfocused look.
		/// </summary>
		public void SetUi(FocusOffAnimationUiType type)
		{
			switch (type)
			{
			case FocusOffAnimationUiType.Type_0:
				SetFocusOnUi();
				_focusedParts.SetColliderActive(false);
				break;
			case FocusOffAnimationUiType.Type_1:
				_focusedParts.SetPanelSize(_focusedPanelMinSize);
				_focusedParts.SetChapterTitleActive(false);
				break;
			case FocusOffAnimationUiType.Type_2:
				_notFocusedParts.SetActive(true);
				_focusedParts.SetActive(false);
				break;
			case FocusOffAnimationUiType.Type_3:
				SetChapterIconSize((_chapterIconMinSize + _chapterIconMaxSize) / 2);
				break;
			case FocusOffAnimationUiType.Type_4:
				SetFocusOffUi();
				break;
			default:
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Mirrors the focus-off steps: first the unfocused look with its collider off, then the
		/// midpoint icon with the focused panel shown, then the full focused look.
		/// </summary>
		public void SetUi(FocusOnAnimationUiType type)
		{
			switch (type)
			{
			case FocusOnAnimationUiType.Type_0:
				SetFocusOffUi();
				_notFocusedParts.SetColliderActive(false);
				break;
			case FocusOnAnimationUiType.Type_1:
				SetChapterIconSize((_chapterIconMinSize + _chapterIconMaxSize) / 2);
				_notFocusedParts.SetActive(false);
				_focusedParts.SetActive(true);
				break;
			case FocusOnAnimationUiType.Type_2:
				SetFocusOnUi();
				break;
			default:
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Type_0 hides the line and maintenance parts during the fade. Type_1 restores the line,
		/// and Type_2 shows maintenance parts only for maintenance chapters.
		/// </summary>
		public void SetUi(EntranceAnimationUiType type)
		{
			switch (type)
			{
			case EntranceAnimationUiType.Type_0:
				_nextChapterLine.gameObject.SetActive(false);
				_maintenanceParts.SetActive(false);
				break;
			case EntranceAnimationUiType.Type_1:
				_nextChapterLine.gameObject.SetActive(true);
				break;
			case EntranceAnimationUiType.Type_2:
				_maintenanceParts.SetActive(ChapterData.IsMaintenanceChapter);
				break;
			default:
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Type_1 re-enables the label that Type_0 disabled. It uses enabled rather than SetActive,
		/// so a label hidden by SetClearLabel for NotCleared stays hidden.
		/// </summary>
		public void SetUi(ClearAnimationUiType type)
		{
			switch (type)
			{
			case ClearAnimationUiType.Type_0:
				SetFocusOnUi();
				_clearLabel.enabled = false;
				_nextChapterLine.SetAnimationStep(LineLengthStep.Start);
				break;
			case ClearAnimationUiType.Type_1:
				_clearLabel.enabled = true;
				break;
			default:
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Shrinks the panel and swaps the parts. It then grows the line through Step1, Step2 and
		/// StepMax, passes the midpoint icon size and ends on the unfocused look.
		/// </summary>
		public void SetUi(ClearFocusOffAnimationUiType type)
		{
			switch (type)
			{
			case ClearFocusOffAnimationUiType.Type_0:
				_focusedParts.SetPanelSize(_focusedPanelMinSize);
				_focusedParts.SetChapterTitleActive(false);
				break;
			case ClearFocusOffAnimationUiType.Type_1:
				_notFocusedParts.SetActive(true);
				_focusedParts.SetActive(false);
				break;
			case ClearFocusOffAnimationUiType.Type_2:
				_nextChapterLine.SetAnimationStep(LineLengthStep.Step1);
				break;
			case ClearFocusOffAnimationUiType.Type_3:
				_nextChapterLine.SetAnimationStep(LineLengthStep.Step2);
				break;
			case ClearFocusOffAnimationUiType.Type_4:
				_nextChapterLine.SetAnimationStep(LineLengthStep.StepMax);
				break;
			case ClearFocusOffAnimationUiType.Type_5:
				SetChapterIconSize((_chapterIconMinSize + _chapterIconMaxSize) / 2);
				break;
			case ClearFocusOffAnimationUiType.Type_6:
				SetFocusOffUi();
				break;
			default:
				throw new NotImplementedException();
			}
		}
		public void SetUi(ClearFocusOnAnimationUiType type)
		{
			switch (type)
			{
			case ClearFocusOnAnimationUiType.Type_0:
				SetChapterIconSize((_chapterIconMinSize + _chapterIconMaxSize) / 2);
				_notFocusedParts.SetActive(false);
				_focusedParts.SetActive(true);
				break;
			case ClearFocusOnAnimationUiType.Type_1:
				SetFocusOnUi();
				break;
			default:
				throw new NotImplementedException();
			}
		}
	}
}
