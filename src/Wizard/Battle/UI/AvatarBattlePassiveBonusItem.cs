/*
 * Scroll-list entry for a passive skill description. The description can be prefixed by a message
 * explaining why the player's lowest-cost choice brave card can't be picked, and the entry starts
 * inactive after Setup.
 */
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class AvatarBattlePassiveBonusItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _desc;

		[SerializeField]
		private UIDragScrollView _dragScrollView;

		public BattlePlayerBase.AvatarBattleDescInfo SkillDescInfo;

		public UILabel DescLabel => _desc;

		public void Setup(BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, BattleCardBase targetCard, UIScrollView scrollView)
		{
			SkillDescInfo = skillDescInfo;
			SetText(targetCard);
			_dragScrollView.scrollView = scrollView;
			NGUITools.UpdateWidgetCollider(DescLabel.gameObject);
			base.gameObject.SetActive(value: false);
		}

		public void SetText(BattleCardBase targetCard)
		{
			string descText = Global.GetConvertWrapText(_desc, BattleCardBase.ConvertSkillDescriptionText(SkillDescInfo.DescText, delegate(SkillOptionValue optionValue)
			{
				SkillCollectionBase.SetupOptionValue(optionValue, new BattlePlayerReadOnlyInfoPair(targetCard.SelfBattlePlayer, targetCard.OpponentBattlePlayer), targetCard);
			}, false, "", null, SkillDescInfo.ReplaySkillDescriptionValueList));
			string cantChoiceBraveText = GetCantChoiceBraveText();
			// When both parts exist, the text is the reason, then the Battle_0526 text, then the
			// description. These checks use the raw DescText, so an empty description drops only
			// that part.
			if (SkillDescInfo.DescText != string.Empty && cantChoiceBraveText != string.Empty)
			{
				_desc.text = cantChoiceBraveText + "\n" + Data.SystemText.Get("Battle_0526") + "\n" + descText;
			}
			else if (SkillDescInfo.DescText == string.Empty && cantChoiceBraveText != string.Empty)
			{
				_desc.text = cantChoiceBraveText;
			}
			else if (SkillDescInfo.DescText != string.Empty && cantChoiceBraveText == string.Empty)
			{
				_desc.text = descText;
			}
			else
			{
				_desc.text = string.Empty;
			}
		}

		private string GetCantChoiceBraveText()
		{
			// Reasons are checked in order. First, cost above Bp gives Battle_0524; for example,
			// cost 3 with Bp 2. Next, a user-select skill whose target condition fails gives
			// Battle_0525. An empty result means there is no reason or the view hides it.
			BattlePlayer battlePlayer = BattleManagerBase.GetIns().BattlePlayer;
			if (!battlePlayer.BattleView.IsShowCantChoiceBraveText)
			{
				return string.Empty;
			}
			if (battlePlayer.LowestCostChoiceBraveCard.Cost > battlePlayer.Bp)
			{
				return Data.SystemText.Get("Battle_0524");
			}
			if (battlePlayer.LowestCostChoiceBraveCard.Skills.Any((SkillBase s) => s.IsUserSelectType) && !battlePlayer.LowestCostChoiceBraveCard.Skills.CheckWhenPlaySelectTargetSkillCondition)
			{
				return Data.SystemText.Get("Battle_0525");
			}
			return string.Empty;
		}
	}
}
