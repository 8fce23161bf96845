/*
 * Scroll-list entry that shows one skill description with a signed cost. Setup fills in the text
 * and cost, links drag scrolling to the list, sizes the frame and leaves the entry inactive for
 * the caller to show.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class AvatarBattleBonusItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _desc;

		[SerializeField]
		private UILabel _costLabel;

		[SerializeField]
		private UILabel _signLabel;

		[SerializeField]
		private UIDragScrollView _dragScrollView;

		[SerializeField]
		private UISprite _separator;

		[SerializeField]
		private UISprite _dummyFrame;

		public BattlePlayerBase.AvatarBattleDescInfo SkillDescInfo;

		public UILabel DescLabel => _desc;

		public UILabel CostLabel => _costLabel;

		/// <summary>
		/// Used for layout; Setup grows it to fit the description.
		/// </summary>
		public float Height => _dummyFrame.height;

		public void Setup(BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, UIScrollView scrollView, bool isNeedSeparator, BattleCardBase targetCard)
		{
			SkillDescInfo = skillDescInfo;
			SetText(targetCard, isNeedSeparator);
			SetCost(skillDescInfo.Cost);
			_dragScrollView.scrollView = scrollView;
			// Runs after SetText so the label height reflects the new text; the frame only grows
			// and never shrinks.
			if ((float)_desc.height > _dummyFrame.height)
			{
				_dummyFrame.height = _desc.height;
			}
			_separator.gameObject.SetActive(isNeedSeparator);
			// Refits the description's collider to the label's new size.
			NGUITools.UpdateWidgetCollider(DescLabel.gameObject);
			base.gameObject.SetActive(value: false);
		}

		public void SetText(BattleCardBase targetCard, bool isNeedSeparator)
		{
			// Option values in the description are filled from the target card's own and opposing
			// players before the text is wrapped to the label.
			_desc.text = Global.GetConvertWrapText(_desc, BattleCardBase.ConvertSkillDescriptionText(SkillDescInfo.DescText, delegate(SkillOptionValue optionValue)
			{
				SkillCollectionBase.SetupOptionValue(optionValue, new BattlePlayerReadOnlyInfoPair(targetCard.SelfBattlePlayer, targetCard.OpponentBattlePlayer), targetCard);
			}, false, "", null, SkillDescInfo.ReplaySkillDescriptionValueList));
			_separator.gameObject.SetActive(isNeedSeparator);
		}

		private void SetCost(string strCost)
		{
			// Examples: "abc" shows - X, "-3" shows - 3, "2" shows + 2, and "0" shows a bare 0
			// moved to (0, 2, 0) because there is no sign.
			if (!int.TryParse(strCost, out var result))
			{
				_signLabel.text = "-";
				_costLabel.text = "X";
			}
			else if (result != 0)
			{
				_signLabel.text = ((result < 0) ? "-" : "+");
				_costLabel.text = Mathf.Abs(result).ToString();
			}
			else
			{
				_signLabel.text = string.Empty;
				_costLabel.text = "0";
				_costLabel.transform.localPosition = new Vector3(0f, 2f, 0f);
			}
		}
	}
}
