/*
 * Card pack kinds with explicit values from 0 to 8; None, at 0, is the default.
 */
namespace Wizard
{
    public enum PackCategory
    {
        None = 0,
        LegendCardPack = 1,
        SpecialCardPack = 2,
        LimitedSpecialCardPack = 3,
        FreePackLeaderSkin = 4,  //すべてのリーダースキンが出現しうるパック
        RotationStarterCardPack = 5,
        LeaderSkinPack = 6,  //リーダースキンドロップのみ
        LegendAndLeaderSkinSinglePack = 7,
        Character = 8,  //キャラクターパック (ガチャポイント対象)
    }
}
