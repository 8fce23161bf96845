using System.Linq;

namespace Wizard
{
	/// <summary>
	/// What kind of deck this is (own, default, built, trial), its format, whether the deck list
	/// shows it and the class name of a My Rotation deck.
	/// </summary>
	public partial class DeckData
	{
		private bool _isComplete;

		public Format Format
		{
			get { return DeckFormat; }
			set { DeckFormat = value; }
		}

		public DeckAttributeType DeckAttributeType
		{
			get { return AttributeType; }
			set { AttributeType = value; }
		}

		//! A format whose decks may not hold rotation-only cards.
		public bool IsOutOfRotationFormat
		{
			get { return DeckFormat != Format.Rotation && DeckFormat != Format.PreRotation && DeckFormat != Format.MyRotation; }
		}

		public bool IsDeckAttributeMatch(DeckAttributeType attributeType)
		{
			return AttributeType == attributeType;
		}

		public bool IsDefaultDeck()
		{
			return AttributeType == DeckAttributeType.DefaultDeck;
		}

		//! Marks the deck as holding every card it needs (set when the server confirms it).
		public void SetDeckIsComplete(bool isComplete)
		{
			_isComplete = isComplete;
		}

		public bool GetDeckIsComplete()
		{
			return _isComplete || (cardIds != null && cardIds.Length == GetRequiredCardNum());
		}

		//! Deck lists show decks that hold cards, and default decks always.
		public bool IsDisplayable()
		{
			return IsDefaultDeck() || !IsNoCard();
		}

		//! True when a card of the deck is a rotation-only (resurgent) card.
		public bool HasResurgentCard()
		{
			if (cardIds == null)
			{
				return false;
			}
			CardMaster master = CardMaster.GetInstance();
			return cardIds.Any(id =>
			{
				CardParameter param = master.GetCardParameterFromId(id);
				return param != null && param.IsResurgentCard;
			});
		}

		//! "Class (rotation)" for a My Rotation deck; the class name alone without rotation info.
		public static string CreateMyRotationClassName(int classId, MyRotationInfo myRotationInfo)
		{
			string className = DataMgr.GetClanNameByKey(CardBasePrm.GetClanType(classId));
			if (myRotationInfo == null || string.IsNullOrEmpty(myRotationInfo.LastPackText))
			{
				return className;
			}
			return className + " (" + myRotationInfo.LastPackText + ")";
		}
	}
}
