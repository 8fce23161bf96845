/*
 * Scroll-list entry that sets a title label, links drag scrolling and starts inactive; its Height
 * comes from a frame widget rather than from the label.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class AvatarBattleTitleItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _titleLabel;

		[SerializeField]
		private UIWidget _dummyFrame;

		[SerializeField]
		private UIDragScrollView _dragScrollView;

		public string TitleText => _titleLabel.text;

		public float Height => _dummyFrame.height;

		public void Setup(string titleText, UIScrollView scrollView)
		{
			_titleLabel.text = titleText;
			_dragScrollView.scrollView = scrollView;
			NGUITools.UpdateWidgetCollider(_titleLabel.gameObject);
			base.gameObject.SetActive(value: false);
		}
	}
}
