/*
 * Cycles through the child banners of its object. Init records each child and its TweenAlpha in
 * matching order and fades in the first one. After that, every 7 seconds AutoBannerScroll fades
 * the current banner out, advances the index with wraparound, fades the next one in and centres
 * the scroll view on it through UICenterOnChild. Init must run before the first scheduled call,
 * because both lists and m_CenterOn are filled there.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScrollBanner : MonoBehaviour
{
    private IList<Transform>    BannerList  = new List<Transform>();    // 設定用のボタンリスト
    private IList<TweenAlpha>   AlphaList   = new List<TweenAlpha>();

    private int BannerNum;          // 登録されているボタン数
    /// <summary>
    /// Starts at the int default of 0, so the first child is shown first.
    /// </summary>
    private int CurrentBannerNum;   // 現在選択しているボタン

    private UICenterOnChild m_CenterOn;

    //==================================================================
    // 初期化
    //==================================================================
    public void Init()
    {
        // UICenterOnChild を取得し登録する
        m_CenterOn = GetComponent<UICenterOnChild>();

        // 各バナー（ボタン) を取得し登録する
        BannerNum = this.transform.childCount;
        for (int i=0; i<BannerNum; i+=1 )
        {
            Transform Object = this.transform.GetChild(i);
            AlphaList.Add( Object.GetComponent<TweenAlpha>() );
            BannerList.Add( Object );
        }


        // 最初に表示するバナーを指定し、フェードアニメーションを実行する
        AlphaList[ CurrentBannerNum ].PlayForward();

        // 一定時間毎にフェードアニメーションを繰り返す
        InvokeRepeating( "AutoBannerScroll", 
                            7.0f,               // 最初のアニメーションを差せる時間
                            7.0f );             // 繰り返し間隔
    }

    /// <summary>
    /// With three banners the index runs 0, 1, 2 and then back to 0, because index 2 equals
    /// BannerNum-1.
    /// </summary>
    private void AutoBannerScroll()
    {
        // 次のバナーに行く前に、今のバナーを消す
        AlphaList[ CurrentBannerNum ].PlayReverse();

        // バナー数が最後の配置に行ったら、最初に戻る
        if (CurrentBannerNum >= BannerNum-1) CurrentBannerNum = 0;
        else ++CurrentBannerNum;

        // 次のバナーをだす
        AlphaList[ CurrentBannerNum ].PlayForward();

        // 次のバナーから見える位置までスクロールする
        m_CenterOn.CenterOn( BannerList[ CurrentBannerNum ] );
    }

}
