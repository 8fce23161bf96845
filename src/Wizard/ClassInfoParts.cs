/*
 * Fills the class and leader labels and icons from a leader's master row. InitByCharaId and
 * InitBySkinId look up the row and pass it to InitByCharaPrm, which hides the sub-class icon.
 * SetSubClass therefore has to be called after them to show that icon. A null row leaves the parts
 * as they were.
 */
using UnityEngine;
using Wizard.Battle.Card;

namespace Wizard
{
	/// <summary>
	/// リーダーの情報の表示部品: クラスのアイコンと名前、リーダー名、サブクラスのアイコン、ローテーション名
	/// </summary>
	public class ClassInfoParts : MonoBehaviour
	{
		/// <summary>クラス名</summary>
		public UILabel ClassNameLabel;

		[SerializeField]
		private UILabel _charaNameLabel;

		[SerializeField]
		private UISprite _classIcon;

		[SerializeField]
		private UISprite _subClassIcon;

		[SerializeField]
		private UILabel _rotationNameLabel;

		/// <summary>
		/// リーダーのマスターの情報で表示する。chaosId はクラスを持たないリーダー (カオス) のクラスで、0 以上なら名前とアイコンにそれを使う。
		/// rotationName があればローテーション名も出す。
		/// </summary>
		public void InitByCharaPrm(ClassCharacterMasterData chara, int chaosId = -1, string rotationName = null)
		{
			if (chara == null)
			{
				return;
			}
			// A chaosId of 0 or above replaces the row's class for both the name and the icon.
			int classId = chaosId >= 0 ? chaosId : chara.class_id;
			ClassNameLabel.text = chara.hide_class_name ? string.Empty : GameMgr.GetIns().GetDataMgr().GetClanNameByKey(classId);
			_charaNameLabel.text = chara.chara_name;
			_classIcon.spriteName = ClassCharaPrm.GetIconSpriteName(classId);
			// The sub-class icon is hidden on every init, so a sub-class set earlier does not
			// carry over to another leader.
			_subClassIcon.gameObject.SetActive(false);
			_rotationNameLabel.text = rotationName ?? string.Empty;
			// The rotation label is hidden for null and for an empty string alike.
			_rotationNameLabel.gameObject.SetActive(!string.IsNullOrEmpty(rotationName));
		}

		/// <summary>リーダーIDで表示する</summary>
		public void InitByCharaId(int charaId)
		{
			// No chaosId is passed here, so the row's own class is used.
			InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId));
		}

		/// <summary>スキンIDで表示する</summary>
		public void InitBySkinId(int skinId)
		{
			InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(skinId));
		}

		/// <summary>
		/// サブクラスのアイコンを出す (クラスでない値なら隠す)
		/// </summary>
		public void SetSubClass(CardBasePrm.ClanType subClass)
		{
			// MIN counts as a class and MAX does not.
			bool hasSubClass = subClass >= CardBasePrm.ClanType.MIN && subClass < CardBasePrm.ClanType.MAX;
			_subClassIcon.gameObject.SetActive(hasSubClass);
			if (hasSubClass)
			{
				_subClassIcon.spriteName = ClassCharaPrm.GetIconSpriteName(subClass);
			}
		}
	}
}
