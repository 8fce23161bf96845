namespace Wizard
{
    /// <summary>The fixed values of a card filter's conditions (UIBase_CardManager.FilterParameter).</summary>
    public static class CardFilters
    {
        public static class Own
        {
            public const int Possess = 1;
        }

        public static class Craftable
        {
            public const int IsCraftable = 1;
        }
    }
}
