/*
 * Fills one deck introduction entry from an IntroductionData record and animates its button on
 * press. Initialize sets the labels, format icon, optional subclass parts, card type counts, cost
 * curve and header texture. It also rebinds the click so OnClickButton plays a sound and passes
 * the stored data to OnClick. Start hooks the press event once to run ButtonAnimation. The static
 * path helpers choose unit or other asset paths from the card's CharType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
using FormatType = Wizard.Format;


public class DeckIntroductionItem : MonoBehaviour
{
	private const int WIDTH_DECK_NAME_LABEL_NORMAL = 284;
	private const int WIDTH_DECK_NAME_LABEL_USE_SUBCLASS = 242;
	[SerializeField]
	private CostCurveUI _costCurve;
	[SerializeField]
	private UILabel _deckName;
	[SerializeField]
	private UISprite _formatIcon;
	[SerializeField]
	private Wizard.ClassInfoParts _classInfoParts;
	[SerializeField]
	private UILabel _playerName;
	[SerializeField]
	private UILabel _deckDetail;
	[SerializeField]
	private UILabel _followerCount;
	[SerializeField]
	private UILabel _amuletCount;
	[SerializeField]
	private UILabel _spellCount;
	[SerializeField]
	private UITexture _cardTexture;
	[SerializeField]
	private UIButton _button;
	[SerializeField]
	private TweenScale _buttonAnimationTween;

	/// <summary>
	/// Set by Initialize and handed to OnClick on each click, so Initialize must run before the
	/// button is used.
	/// </summary>
	private Wizard.DeckIntroductionTask.IntroductionData _data;

	public Action<DeckIntroductionTask.IntroductionData> OnClick { get; set; }

	public void Initialize( Wizard.DeckIntroductionTask.IntroductionData data )
	{
		IFormatBehavior formatBehaviour = FormatBehaviorManager.GetDefaultBehaviour( data.Deck.Format );
		_data = data;
		_playerName.text = data.PlayerName;
		_deckDetail.text = data.Detail;
		_formatIcon.spriteName = formatBehaviour.SmallIconSpriteName;
		// Rotation decks replace the icon that the format behaviour just chose.
		if( data.Deck.Format == FormatType.Rotation )
		{
			_formatIcon.spriteName = "icon_rotation_s";
		}
		_deckName.text = data.Deck.GetDeckName();
		// When the subclass parts are shown, the name label narrows from 284 to 242.
		_deckName.width = formatBehaviour.UseSubClass ? WIDTH_DECK_NAME_LABEL_USE_SUBCLASS : WIDTH_DECK_NAME_LABEL_NORMAL;
		_classInfoParts.gameObject.SetActive( formatBehaviour.UseSubClass );

		if ( formatBehaviour.UseSubClass )
		{
			_classInfoParts.InitByCharaPrm( GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId( data.Deck.GetDeckClassID() ) );

			_classInfoParts.SetSubClass( (CardBasePrm.ClanType)data.Deck.GetDeckSubClassID() );
		}

		int follower = 0;
		int spell = 0;
		int amulet = 0;
		GetCardCountEachType( data.Deck, out follower, out spell, out amulet );
		_followerCount.text = follower.ToString();
		_spellCount.text = spell.ToString();
		_amuletCount.text = amulet.ToString();
		_costCurve.Initialize( formatBehaviour.CardMasterId );
		_costCurve.Refresh( data.Deck.GetCardIdList().ToArray() );

		// Clearing first means a repeated Initialize leaves one handler, not several.
		_button.onClick.Clear();
		_button.onClick.Add( new EventDelegate ( () => OnClickButton() ));

		// The card texture comes from the data's TopCardId, not from the deck's card list.
		string texturePath = GetBattleLogTexturePath(data.TopCardId);
		_cardTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( texturePath, true );
	}

	void Start()
	{
		// Only the press-down (b true) starts the animation; the release is handled inside the
		// coroutine.
		UIEventListener.Get(_button.gameObject).onPress += (go, b) => 
		{
			if( b ) StartCoroutine(ButtonAnimation());
		};
	}

	private IEnumerator ButtonAnimation()
	{
		BoxCollider btn = _button.GetComponent<BoxCollider>();
	
		// The collider is divided by the tween's target scale, e.g. a width of 100 with a target
		// of 0.9 becomes about 111, and is restored on release.
		Vector3 toScale = _buttonAnimationTween.to;
		Vector3 defaultSize = btn.size;
		Vector3 downSize = new Vector3(btn.size.x / toScale.x, 
									   btn.size.y / toScale.y, 
									   btn.size.z / toScale.z);

		if(!_buttonAnimationTween) yield break;

		_buttonAnimationTween.PlayForward();
		btn.size = downSize;

		// The tween reverses only once mouse button 0 is released, checked each frame.
		while(Input.GetMouseButton(0))
		{
			yield return null;
		}

		_buttonAnimationTween.PlayReverse();
		btn.size = defaultSize;
	}

	/// <summary>
	/// The path uses the resource id of the card's NormalCardId. It is a unit material unless the
	/// card is non-NORMAL and its BaseCardId is not a mutation card.
	/// </summary>
	public static string GetCardMaterialPath( int cardId )
	{
		CardMaster master = CardMaster.GetInstance();
		CardParameter prm = master.GetCardParameterFromId( cardId );
		CardParameter normalCardPrm = master.GetCardParameterFromId( prm.NormalCardId );

		Cute.ResourcesManager.AssetLoadPathType loadPathType = Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial;
		if( master.GetCardParameterFromId( cardId ).CharType != CardBasePrm.CharaType.NORMAL && !CardMaster.IsMutationCardCheck( master.GetCardParameterFromId( cardId ).BaseCardId ) )
		{
			loadPathType = Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial;
		}

		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( normalCardPrm.ResourceCardId.ToString(), loadPathType );
	}

	static private string GetBattleLogTexturePath( int cardId )
	{
		CardMaster master = CardMaster.GetInstance();
		Cute.ResourcesManager.AssetLoadPathType loadPathType = Cute.ResourcesManager.AssetLoadPathType.UnitHeader;
		// A "0" is appended to the resource id, e.g. 100 becomes "1000".
		string resourceId = master.GetCardParameterFromId( cardId ).ResourceCardId.ToString() + "0";
		// NORMAL and mutation cards use UnitHeader; all other cards use OtherHeader.
		if( master.GetCardParameterFromId( cardId ).CharType == CardBasePrm.CharaType.NORMAL || CardMaster.IsMutationCardCheck( master.GetCardParameterFromId( cardId ).BaseCardId ) )
		{
			loadPathType = Cute.ResourcesManager.AssetLoadPathType.UnitHeader;
		}
		else
		{
			loadPathType = Cute.ResourcesManager.AssetLoadPathType.OtherHeader;
		}

		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( resourceId, loadPathType, true );
	}

	/// <summary>
	/// Each id in the list is counted, so duplicate copies count separately. CharTypes not named in
	/// the switch add to no total.
	/// </summary>
	void GetCardCountEachType( DeckData deck, out int followerCount, out int spellCount, out int amuletCount )
	{
		CardMaster cardMaster = CardMaster.GetInstance();
		int follower = 0;
		int spell = 0;
		int field = 0;
		foreach( int cardId in deck.GetCardIdList() )
		{
			switch( cardMaster.GetCardParameterFromId( cardId ).CharType )
			{
			case CardBasePrm.CharaType.NORMAL:		//!< 通常キャラ
				++follower;
				break;
			case CardBasePrm.CharaType.SPELL:		//!< 呪文キャラ
				++spell;
				break;

			// Both field kinds are reported as the amulet count.
			case CardBasePrm.CharaType.FIELD:
			case CardBasePrm.CharaType.CHANT_FIELD:
				++field;
				break;
			}
		}
		followerCount = follower;
		spellCount = spell;
		amuletCount = field;
	}
	void OnClickButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		OnClick.Call( _data );
	}
}
