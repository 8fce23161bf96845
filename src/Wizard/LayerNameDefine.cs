/*
 * Unity layer names held as strings for code that refers to layers by name; a string that matches
 * no layer set up in the project refers to nothing. DEFAULT is Unity's built-in layer name.
 */
namespace Wizard
{
    public static class LayerNameDefine
    {
        public const string DEFAULT     = "Default";

        /// <summary>最前面に表示しないといけないUI用レイヤー名.</summary>
        public const string FRONT_UI     = "FrontUI";

        /// <summary>一番奥で表示したいUI用レイヤー名.</summary>
        public const string BACKGROUND_UI     = "BackGroundUI";

        /// <summary>専用システムUI用のレイヤー名.</summary>
        public const string SYSTEM_UI     = "SystemUI";

        public const string LOADING       = "Loading";

        public const string DETAIL       = "Detail";


        /// <summary>マイページ用レイヤー名.</summary>
        public const string MYPAGE     = "MyPage";
    }
}
