/*
 * Shows one rotation bonus condition as an icon and a description, dimmed once the condition has
 * nothing left. Setup stores the condition and owner flag, hides the item, fills the icon and
 * wrapped text and sets the separator, then calls setIconActive to choose the bright or dark look.
 * setIconActive reads the stored condition, so calling it again later refreshes the item after the
 * condition changes.
 */
namespace Wizard.Battle.UI
{
    using UnityEngine;

    /// <summary>
    /// モードMy傭兵ローテーションのボーナス表示項目
    /// </summary>
    public class MyRotationBonusItem : MonoBehaviour
    {
        /// <summary>
        /// アイコン
        /// </summary>
		[SerializeField]
		private UISprite _icon;
		
        /// <summary>
        /// 説明文
        /// </summary>
		[SerializeField]
		private UILabel _desc;
		
        /// <summary>
        /// 区切りかどうか
        /// </summary>
		[SerializeField]
		private GameObject _separator;
		
        /// <summary>
        /// 所持しているMy傭兵ローテーションボーナス
        /// </summary>
		public BattlePlayerBase.MyRotationBonusCondition MyRotationBonusCondition { get; private set; }
		
        /// <summary>
        /// プレイヤーが所持しているのかどうか
        /// </summary>
		public bool IsPlayer { get; private set; }
		
        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="myRotationBonusCondition">My傭兵ローテーションボーナス</param>
        /// <param name="isPlayer">所持プレイヤーフラグ</param>
		public void Setup(BattlePlayerBase.MyRotationBonusCondition myRotationBonusCondition, bool isPlayer, bool needSeparator = false)
		{
			MyRotationBonusCondition = myRotationBonusCondition;
			IsPlayer = isPlayer;
			
			// Setup leaves the item inactive; showing it is up to the caller.
			this.gameObject.SetActive(false);
			// This sprite is overwritten by setIconActive at the end of Setup whenever the
			// condition has nothing remaining.
			_icon.spriteName = myRotationBonusCondition.MyRotationBonus.IconName;
            Global.GetConvertWrapText(_desc, myRotationBonusCondition.MyRotationBonus.AbilityDesc);
			_separator.SetActive(needSeparator);
			
			this.setIconActive();
		}
		
        /// <summary>
        /// アイコンの描画切り替え
        /// </summary>
		public void setIconActive()
		{
			// If either flag is true, the normal icon and white text are used; if both are false,
			// the dark icon and gray text are used.
			bool isRemaining = MyRotationBonusCondition.IsRemainSkill || MyRotationBonusCondition.IsRemainIncreaseAddPptotalTurn;
			_icon.spriteName = isRemaining ? MyRotationBonusCondition.MyRotationBonus.IconName : MyRotationBonusCondition.MyRotationBonus.DarkIconName;
			_desc.color = isRemaining ? Color.white : Color.gray;
		}
    }
}
