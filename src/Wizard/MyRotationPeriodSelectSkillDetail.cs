/*
 * Shows one bonus's icon and description on a detail row, copying both from the given bonus.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// マイロテ選択画面で各カードごとに継続特技の説明
	/// </summary>
	public class MyRotationPeriodSelectSkillDetail : MonoBehaviour
	{
		[SerializeField] UISprite _icon;
		[SerializeField] UILabel _detailLabel;

		public void UpdateInfo(MyRotationInfo.MyRotationBonus ability)
		{
			_icon.spriteName = ability.IconName;
			_detailLabel.text = ability.AbilityDesc;
		}
	}
}
