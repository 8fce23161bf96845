/*
 * Fills a two-pick class selection panel with character art and class details, and can mark the
 * panel as unselectable. Start hides the chaos section, and SetChaosCharaPanel shows it in place
 * of the default class labels, setting texture, names and class-colored text and building one icon
 * per source class. SetAsCannotSelect shows the blocked overlay, disables the button and tints the
 * art.
 */
using UnityEngine;
using static Wizard.Battle.Card.CardBasePrm;

namespace Wizard
{
	public class TwoPickClassSelectCharaPanel : MonoBehaviour
	{
		[SerializeField]
		private UITexture _charaTexture = null;
		[SerializeField]
		private UISprite _defaultClassIconSprite = null;
		[SerializeField]
		private UILabel _defaultClassNameLabel = null;
		[SerializeField]
		private UILabel _defaultCharaNameLabel = null;
		[SerializeField]
		private GameObject _chaosRoot = null;
		[SerializeField]
		private UISprite _chaosCharaClassIconSprite = null;
		[SerializeField]
		private UILabel _chaosCharaNameLabel = null;
		[SerializeField]
		private UILabel _chaosDeckNameLabel = null;
		[SerializeField]
		private UIGrid _chaosClassIconGrid = null;
		[SerializeField]
		private UISprite _chaosClassIconSprite = null;
		[SerializeField]
		private GameObject _cannotSelect = null;
		private static readonly Color32 COLOR_CANNOT_SELECT = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;

		private void Start ()
		{
			_chaosRoot.SetActive (false);
		}

		public void SetChaosCharaPanel (Texture tex, int chaosId, int classId, string charaName, int[] sourceClassIds, int chaosNum)
		{
			_chaosRoot.SetActive (true);
			_defaultClassIconSprite.gameObject.SetActive (false);
			_defaultClassNameLabel.gameObject.SetActive (false);
			_defaultCharaNameLabel.gameObject.SetActive (false);

			_charaTexture.mainTexture = tex;
			_charaTexture.material = null;
			var clanType = (ClanType)classId;
			_chaosCharaClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName (clanType);
			_chaosCharaNameLabel.text = charaName;
			ClassCharaPrm.SetClassLabelSetting (_chaosCharaNameLabel, clanType);
			_chaosDeckNameLabel.text = ChaosUtil.GetDeckName (chaosId, chaosNum);
			ClassCharaPrm.SetClassLabelSetting (_chaosDeckNameLabel, clanType);
			// The first source class reuses the existing template sprite, and each later id adds a
			// copy of it under the grid; [1, 4, 7] gives the template plus two copies. The array
			// needs at least one element.
			_chaosClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName ((ClanType)sourceClassIds [0]);
			for (int i = 1; i < sourceClassIds.Length; ++i) {
				var obj = NGUITools.AddChild (_chaosClassIconGrid.gameObject, _chaosClassIconSprite.gameObject);
				obj.GetComponent<UISprite> ().spriteName = ClassCharaPrm.GetIconSpriteName ((ClanType)sourceClassIds [i]);
			}
			// Reposition lays the added icons out in the grid.
			_chaosClassIconGrid.Reposition ();
		}

		public void SetAsCannotSelect ()
		{
			_cannotSelect.SetActive (true);
			GetComponent<UIButton> ().enabled = false;
			// Only the texture and the default class icon are tinted; the chaos icons and labels
			// keep their colors.
			_charaTexture.color = COLOR_CANNOT_SELECT;
			_defaultClassIconSprite.color = COLOR_CANNOT_SELECT;
		}
	}
}
