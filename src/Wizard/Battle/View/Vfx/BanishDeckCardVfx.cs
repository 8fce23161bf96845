namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A card of the deck is banished: its view (shown while the skill revealed it) is hidden.
	/// Without a view (a card never shown) there is nothing to hide.
	/// </summary>
	public class BanishDeckCardVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;

		public BanishDeckCardVfx(IBattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			if (_cardView != null && _cardView.GameObject != null)
			{
				_cardView.GameObject.SetActive(false);
			}
			IsEnd = true;
		}
	}
}
