namespace Wizard
{
    /// <summary>The sleeve picker; sleeve favourites are kept by the server only.</summary>
    public class FilteringSleeveSelection : FilteringImageSelection
    {
        protected override FavoriteTask.Kind TaskKind
        {
            get { return FavoriteTask.Kind.SLEEVE; }
        }

        protected override string SelectionButtonTextId
        {
            get { return "Card_0146"; }
        }
    }
}
