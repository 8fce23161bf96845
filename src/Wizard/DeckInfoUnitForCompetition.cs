/*
 * Renders one deck entry for a competition list: Initialize stores the deck, its select action and
 * ID, fills the class name, class icon and deck label from the skin's character parameters, and
 * loads the class character texture. Both buttons play the decide sound and then run the caller's
 * view or select action. The stored select action and the texture position stay exposed, so owners
 * can replay a selection or place markers on the unit.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class DeckInfoUnitForCompetition : MonoBehaviour
	{
		[SerializeField] private UILabel _deckName;
		[SerializeField] private UIButton _deckViewButton;
		[SerializeField] private UITexture _charaTexture;
		[SerializeField] private UIButton _charaSelectButton;
		[SerializeField] private UILabel _labelClassName;
		[SerializeField] private UISprite _spriteClassIcon;
		
		/// <summary>
		/// World-space position of the character texture, read straight from its Transform.
		/// </summary>
		public Vector3 CharaIconTexturePosition { get { return _charaTexture.transform.position; } }
		
		public DeckData DeckData { get; private set; }
		/// <summary>
		/// Kept so the selection action can be rerun later without a button click.
		/// </summary>
		public Action DeckSelect { get; private set; }
		public int SelectedId { get; private set; }

		public void Initialize(DeckData deckData, Action deckView, Action deckSelect, int selectedId)
		{
			this.DeckData = deckData;
			this.DeckSelect = deckSelect;
			this.SelectedId = selectedId;
			
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			var charaPrm = dataMgr.GetCharaPrmBySkinId(this.DeckData.GetSkinId(false));
			_labelClassName.text = charaPrm._className;
			ClassCharaPrm.SetClassLabelSetting(_labelClassName, charaPrm.ClassColorId);
			_spriteClassIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrm.clan);
			// The deck label is system text "MyPage_0039" with selectedId as its single argument,
			// not the deck's own name.
			_deckName.text = Data.SystemText.Get("MyPage_0039", new string[]{ selectedId.ToString() });

			var resourcesManager = Toolbox.ResourcesManager;
			_charaTexture.mainTexture = resourcesManager.LoadObject<Texture>(
				resourcesManager.GetAssetTypePath(
					deckData.GetSkinId(false).ToString(),
					ResourcesManager.AssetLoadPathType.ClassCharaButton,
					true),
				true, false
			);
			
			// onClick.Add appends, so each call to Initialize on the same unit adds another
			// handler to both buttons.
			_deckViewButton.onClick.Add(new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				deckView();
			}));
			_charaSelectButton.onClick.Add(new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				deckSelect();
			}));
		}

		public void SetGrayClassIcon()
		{
			// Only the character texture is greyed; the labels and class icon sprite keep their
			// look.
			UIManager.SetObjectToGrey(_charaTexture.gameObject, true, null, null);
		}
	}
}
