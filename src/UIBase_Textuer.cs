using UnityEngine;

//------------------------------------------------------------------------------
/// <summary  jpn="UIBaseのテクスチャ用">
/// UIBaseのテクスチャ用
/// </summary>
/// <remarks>
/// サイズの自動計算時にサイズで挙動が変わる仕様のためのクラス
/// (Tranform.SetLocalScaleを使用すると結果に影響が起こる)
/// UIとして呼ばれているものだけに有効。
/// 対象テクスチャの親にアタッチする
/// </remarks>
//------------------------------------------------------------------------------
public class UIBase_Textuer : MonoBehaviour {

    /// <summary>
    /// Texture reference held on the parent object, so sizing logic can avoid scaling the texture's
    /// own transform.
    /// </summary>
    public UITexture texObj = null; // テクスチャオブジェクト
    public string TextuerName = ""; // テクスチャの名前

}
