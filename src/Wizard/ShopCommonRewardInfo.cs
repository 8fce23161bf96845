namespace Wizard
{
    /// <summary>
    /// One goods of a shop product's or a reward's contents: its goods type (UserGoods.Type as a
    /// number), which goods and how many.
    /// </summary>
    public class ShopCommonRewardInfo
    {
        public int Type;
        public long UserGoodsId;
        public int Num;

        /// <summary>Set where the player already owns or received it.</summary>
        public bool IsAlreadyGet;

        public UserGoods.Type GoodsType
        {
            get { return (UserGoods.Type)Type; }
        }

        public string Name
        {
            get { return UserGoods.getUserGoodsName(GoodsType, UserGoodsId); }
        }
    }
}
