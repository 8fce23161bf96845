/*
 * Exposes the parts of a focused chapter panel in the flow chart: two colliders switched together,
 * a click hook, the panel texture and size, a number label, and a title label scrolled by a
 * marquee. Showing the title restarts its marquee from the start.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class FocusedChapterObjectParts : MonoBehaviour
	{
		[SerializeField]
		private BoxCollider _collider;

		[SerializeField]
		private BoxCollider _scrollCollider;

		[SerializeField]
		private UITexture _panelTexture;

		[SerializeField]
		private UILabel _chapterNumberLabel;

		[SerializeField]
		private UIMarquee _chapterTitleMarquee;

		[SerializeField]
		private UILabel _chapterTitleLabel;

		public void SetActive(bool isActive)
		{
			base.gameObject.SetActive(isActive);
		}

		public void SetColliderActive(bool isActive)
		{
			// Both colliders always share one state, so clicks and scrolling are enabled or
			// disabled together.
			_collider.gameObject.SetActive(isActive);
			_scrollCollider.gameObject.SetActive(isActive);
		}

		public void SetClickCallback(Action clickCallback)
		{
			// Assigning onClick replaces any earlier handler, so only the latest callback fires.
			UIEventListener.Get(_collider.gameObject).onClick = delegate
			{
				clickCallback.Call();
			};
		}

		public void SetPanelTexture(Texture texture)
		{
			_panelTexture.mainTexture = texture;
		}

		public void SetPanelSize(Vector2Int size)
		{
			_panelTexture.width = size.x;
			_panelTexture.height = size.y;
		}

		public void SetChapterNumberText(string text)
		{
			_chapterNumberLabel.text = text;
		}

		public void SetChapterTitleActive(bool isActive)
		{
			// Returns early when the state is unchanged, so repeated activation does not restart a
			// running marquee.
			if (!(_chapterTitleLabel.gameObject.activeSelf == isActive))
			{
				_chapterTitleLabel.gameObject.SetActive(isActive);
				if (isActive)
				{
					_chapterTitleMarquee.Reset();
					_chapterTitleMarquee.StartMarquee();
				}
			}
		}

		public void SetChapterTitleText(string text)
		{
			_chapterTitleLabel.text = text;
		}

		public void UpdateChapterTitleMarqueeWidth()
		{
			_chapterTitleMarquee.SetDefaultWidthOfNeedsToScroll();
		}
	}
}
