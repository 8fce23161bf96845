/*
 * Drives a loading overlay. FadeIn fades the panel in and can fill a text block with either a
 * randomly drawn battle card (name, description and masked image) or a random numbered tip, while
 * a dot animation updates a label every 0.05 seconds. FadeOut fades back out and schedules HideObj
 * half a second later, which stops the animation, releases the loaded asset group and deactivates
 * the object. FadeIn cancels any such pending hide. Anchor and Progress share one visibility
 * switch with opposite alphas, and Update turns back on the Anchor that FadeInAndLoad switches
 * off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using Cute;
using static Cute.ResourcesManager;
using Wizard.InGameRandom;
using UnityEngine;

public class LoadingInScene : MonoBehaviour
{
    private const string LOAD_TITLE = "Load_Title";
    private const string LOAD_DESC = "Load_Desc";
    private const string CARD_MASK_PATH = "loading_battle_mask";

    [SerializeField] private UILabel LoadingLabel = null;
    [SerializeField] private UIAnchor Anchor;
    [SerializeField] private LoadingBase Progress;
    /// <summary>
    /// Chooses which of two system text keys the dot animation shows when no override text is
    /// given.
    /// </summary>
    [SerializeField] private bool Matching = false;
    /// <summary>
    /// Chooses between drawing a battle card and showing a numbered tip in SetLoadingText.
    /// </summary>
    [SerializeField] private bool Battle = false;
    [SerializeField] private bool ShowProgress = false;
    [SerializeField] private NguiObjs LoadingTextObj = null;

    [SerializeField] private UILabel LoadingCountLabel = null;

    /// <summary>
    /// When set, the animation clears both labels on every tick, so no loading text is visible.
    /// </summary>
    [SerializeField] private bool notText = false;
    [SerializeField] private UITexture BGTexture = null;
    [SerializeField] private UIPanel _fadeBlackPanel = null;

    public const int LOADING_TIPS_INDEX_MIN = 1;
    private static int loadingTipsIndexMax;
    public static int LoadingTipsIndexMax
    {
        get
        {
            // A cached value of 0 means not yet counted; if the text table has no Load_Title
            // entries, the count is taken again on every read.
            if (loadingTipsIndexMax == 0)
            {
                loadingTipsIndexMax = Data.SystemText.Count(LOAD_TITLE);
            }
            return loadingTipsIndexMax;
        }
    }
    //遅延で参照したいのでクラス変数に
    private Texture2D cardMask;
    //オブジェクトに見えないので使った後には消す
    private List<string> resourcePathList;
    /// <summary>
    /// Shared by every run of LoadingTextAnimation and reset only in Start, so a restarted
    /// animation carries on from the previous count.
    /// </summary>
    int DotCnt;
    public bool IsFadeout { get; set; }

    #region Battle用ローディング

    public LoadingBase ProgressObj
    {
        get
        {
            return Progress;
        }
    }
    /// <summary>
    /// Anchor and Progress always get opposite alphas: enable=true gives Anchor 0 and Progress 1,
    /// false the reverse. With immediate the UISprite alphas are set at once; otherwise both fade
    /// over 0.5 seconds.
    /// </summary>
    public void SetShowProgress(bool enable, bool immediate = false)
    {
        ShowProgress = enable;
        float progressAlpha = enable ? 1F : 0F;
        if (immediate)
        {
            if (Anchor)
            {
                UISprite anchorSprite = Anchor.GetComponent<UISprite>();
                if (anchorSprite)
                    anchorSprite.alpha = 1F - progressAlpha;
            }
            if (Progress)
            {
                UISprite progressSprite = Progress.GetComponent<UISprite>();
                if (progressSprite)
                    progressSprite.alpha = progressAlpha;
            }
        }
        else
        {
            if (Anchor)
                TweenAlpha.Begin(Anchor.gameObject, 0.5F, 1F - progressAlpha);
            if (Progress)
                TweenAlpha.Begin(Progress.gameObject, 0.5F, progressAlpha);
        }
    }

    /// <summary>
    /// Zero-duration tweens apply the serialized ShowProgress state on the first frame without a
    /// visible fade.
    /// </summary>
    private void Start()
    {
        IsFadeout = false;
        DotCnt = 0;
        float progressAlpha = ShowProgress ? 1F : 0F;
        if (Anchor)
            TweenAlpha.Begin(Anchor.gameObject, 0F, 1F - progressAlpha);
        if (Progress)
            TweenAlpha.Begin(Progress.gameObject, 0F, progressAlpha);
    }

    /// <summary>
    /// Coroutine awaited by FadeInAndLoad. In battle mode it draws card ids until one passes the
    /// checks, fills the labels, loads the card texture, a shared material and a mask as one asset
    /// group, then wires them into the first texture. Otherwise it shows a random tip pair.
    /// </summary>
    IEnumerator SetLoadingText()
    {
        if (Battle)
        {
            //カード画像をロードする
            List<int> CardIDList = CardMaster.GetInstanceForBattle().GetAllCardIds();
            int ListCnt = CardIDList.Count;
            int LoadCardID;
            AssetLoadPathType PathType;
            CardParameter pCardParameter;

            // Each pass draws an id. A continue draws again for class or evolution cards, and the
            // break after the switch leaves the loop once ReLotteryCheck returns false.
            while (true)
            {
                LoadCardID = 100011010;
                pCardParameter = null;

                //チュートリアルの時だけ、スペルは出ないようにする
                if (Data.Load.data._userTutorial.tutorial_step != 100)
                {
                    // Unless the tutorial step is exactly 100, the id comes from a fixed set of
                    // ten: Range(0, 10) yields 0 to 9, and 0 falls to default. At step 100 any id
                    // from the battle card master can be drawn.
                    switch (UnityEngine.Random.Range(0, 10))
                    {
                        case 1:  LoadCardID = 101111070; break;
                        case 2:  LoadCardID = 101011010; break;
                        case 3:  LoadCardID = 100011030; break;
                        case 4:  LoadCardID = 101121020; break;
                        case 5:  LoadCardID = 101111020; break;
                        case 6:  LoadCardID = 101121040; break;
                        case 7:  LoadCardID = 101021020; break;
                        case 8:  LoadCardID = 101014010; break;
                        case 9:  LoadCardID = 101014030; break;
                        default: LoadCardID = 101114040; break;
                    }
                }
                else
                {
                    LoadCardID = CardIDList[UnityEngine.Random.Range(0, ListCnt)];
                }


                //タグを表示しているカードのIDからタグを参照する
                pCardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(LoadCardID);
                // The drawn id is replaced by its base card, so the labels, image and checks below
                // all use the base id rather than the drawn variant.
                pCardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(pCardParameter.BaseCardId);
                LoadCardID = pCardParameter.BaseCardId;

                // A true result rejects the card and the loop draws again.
                if (!this.ReLotteryCheck(LoadCardID))
                {
                    //ファイルパス
                    PathType = AssetLoadPathType.UnitCardTextures;
                    //カードの画像のパスを検索
                    switch (pCardParameter.CharType)
                    {
                        case CardBasePrm.CharaType.CLASS://4
                            //ありえない
                            continue;

                        case CardBasePrm.CharaType.NORMAL://2
                            PathType = AssetLoadPathType.UnitCardTextures;
                            break;

                        //スペルカードを見たときだけ特殊装飾用のパスを読む
                        case CardBasePrm.CharaType.FIELD://0
                        case CardBasePrm.CharaType.CHANT_FIELD://3
                            PathType = AssetLoadPathType.SpellCardTextures;
                            break;
                        case CardBasePrm.CharaType.SPELL://1
                            PathType = AssetLoadPathType.SpellCardTextures;
                            break;

                        //ありえない
                        case CardBasePrm.CharaType.EVOLUTION:
                            continue;
                    }
                    // Reached for normal and spell types, and also for any type the switch does
                    // not list, which keeps the unit-texture path set above.
                    break;
                }
            }

            ResourcesManager resMgr = Toolbox.ResourcesManager;
            // カード名、カードテキスト
            LoadingTextObj.labels[0].text = pCardParameter.CardName;
            LoadingTextObj.labels[1].SetWrapText(pCardParameter.Description);
            // 画像をロード
            if (resourcePathList != null)
                resMgr.RemoveAssetGroup(resourcePathList);
            // The previous group is released first, so at most one card's assets are held between
            // calls; HideObj releases the current one.
            resourcePathList = new List<string>();
            resourcePathList.Add(resMgr.GetAssetTypePath(LoadCardID.ToString(), PathType));
            resourcePathList.Add(resMgr.GetAssetTypePath("class_base_common", AssetLoadPathType.ClassCharaMaterialMain));
            resourcePathList.Add(resMgr.GetAssetTypePath(CARD_MASK_PATH, AssetLoadPathType.UiOtherTexture));
            // All three assets finish loading before any LoadObject call below reads them.
            yield return StartCoroutine(resMgr.LoadAssetGroupAsync(resourcePathList));
            // The texture path appends "0" to the id, e.g. 100011010 becomes "1000110100".
            Texture cardTex = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(LoadCardID + "0", PathType, true));
            Texture maskTex = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(CARD_MASK_PATH, AssetLoadPathType.UiOtherTexture, true));

            // The image is shown through the material: mainTexture is cleared and the card and
            // mask textures are set as _MainTex and _MaskTex.
            LoadingTextObj.textures[0].mainTexture = null;
            LoadingTextObj.textures[0].material = resMgr.LoadObject<Material>(resMgr.GetAssetTypePath("class_base_common", AssetLoadPathType.ClassCharaMaterialMain, true));
            LoadingTextObj.textures[0].material.SetTexture("_MainTex", cardTex);
            LoadingTextObj.textures[0].material.SetTexture("_MaskTex", maskTex);
            // Turning the object off and on runs its disable and enable handling again after the
            // material change.
            LoadingTextObj.textures[0].gameObject.SetActive(false);
            LoadingTextObj.textures[0].gameObject.SetActive(true);
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so idx runs from 1 to
            // LoadingTipsIndexMax; idx 7 gives the keys Load_Title0007 and Load_Desc0007.
            int idx = UnityEngine.Random.Range(1, LoadingTipsIndexMax + 1);
            LoadingTextObj.labels[0].SetWrapText(Data.SystemText.Get($"{LOAD_TITLE}{idx:0000}"));
            LoadingTextObj.labels[1].SetWrapText(Data.SystemText.Get($"{LOAD_DESC}{idx:0000}"));
        }
    }
    /// <summary>
    /// チェックを行う関数　もし条件が一つでも当てはまったらもう一度抽選を行うtureになる
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool ReLotteryCheck(int id)
    {
        CardParameter pCardParameter;                       // カードパラメータ
        // ■基本的にbreak条件
        pCardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(id);
        // Any one of these conditions rejects the id; the || chain stops evaluating at the first
        // true one.
        var ret = pCardParameter.ResourceCardId != id;      // ・リソースカードID ≠ カードID
        ret = ret || Data.Load.data.LoadingExclusionCardList.Contains(id);  // ・除外カードリストにある
        ret = ret || CardMaster.IsMutationCardCheck(id);                    // ・変身カード
        // For example 800012345 is rejected (remainder 12345), while 900000000 is not (remainder
        // 100000000).
        ret = ret || (id > 800000000 && id % 800000000 < 100000000);        // ・演出カード
        ret = ret || CardMaster.IsChoiceBraveCardCheck(id);                 // ・勇敢選択カード
        return ret;
    }
    void Update()
    {
        // FadeInAndLoad switches the Anchor object off; this turns it back on from the next frame,
        // with the UIAnchor component enabled.
        if (Anchor && !Anchor.gameObject.activeSelf)
        {
            Anchor.enabled = true;
            Anchor.gameObject.SetActive(true);
        }
    }
    #endregion Battle用ローディング

    #region UIローディング


    Coroutine _coroutineTextAnimation;


    /// <summary>
    /// Override text takes priority over the Matching choice between the two system text keys. Any
    /// running animation is stopped first, so only one coroutine writes the labels.
    /// </summary>
    private void StartLoadingTextAnimation(string overrideLoadingText = null)
    {
        string loadingText;
        if (overrideLoadingText != null)
        {
            loadingText = overrideLoadingText;
        }
        else if (this.Matching)
        {
            loadingText = Wizard.Data.SystemText.Get("Battle_0008");
        }
        else
        {
            loadingText = Wizard.Data.SystemText.Get("System_0001");
        }

        this.StopLoadingTextAnimation();

        _coroutineTextAnimation = this.StartCoroutine(this.LoadingTextAnimation(loadingText));
    }
    private void StopLoadingTextAnimation()
    {
        if (_coroutineTextAnimation != null)
        {
            this.StopCoroutine(_coroutineTextAnimation);
            _coroutineTextAnimation = null;
        }
    }


    IEnumerator LoadingTextAnimation(string loadingText)
    {
        while (true)
        {
            if (LoadingLabel)
            {
                LoadingLabel.text = loadingText;

                DotCnt = DotCnt + 1;

                // DotCnt cycles 1, 2, 3, 0, so the label shows one to three dots and then none,
                // one step every 0.05 seconds.
                if (DotCnt >= 4)
                {
                    DotCnt = 0;
                }

                if(LoadingCountLabel != null)
                {
                    LoadingCountLabel.text = "";
                }

                // Dots go to LoadingCountLabel when it exists; otherwise they are appended after
                // the text in LoadingLabel.
                for (int i = 0; i < DotCnt; i++)
                {
                    if(LoadingCountLabel != null)
                    {
                        LoadingCountLabel.text += ".";
                    }
                    else
                    {
                        LoadingLabel.text += ".";
                    }
                }
            }

            // With notText the labels are cleared after being written, so nothing shows while the
            // loop keeps running.
            if (this.notText)
            {
                if (LoadingLabel != null)
                {
                    LoadingLabel.text = "";
                }

                if(LoadingCountLabel != null)
                {
                    LoadingCountLabel.text = "";
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
    }



    /// <summary>
    /// Load imageを動的に読み込みます
    /// </summary>
    public void FadeIn(bool notBlack = false, bool notCollider = false, float alphe = 1f, float panelFadeInDuration = 0.5f, string overrideText = null)
    {
        // The fade coroutine and the text animation start side by side; overrideText only reaches
        // the animation.
        this.StartCoroutine(this.FadeInAndLoad(notBlack, notCollider, alphe, panelFadeInDuration));
        this.StartLoadingTextAnimation(overrideText);
    }

    private IEnumerator FadeInAndLoad(bool notBlack = false, bool notCollider = false, float alphe = 1f, float panelFadeInDuration=0.5f)
    {

        if (notCollider)
        {
            // A BoxCollider on this object is required here; it is enabled unless notCollider is
            // set.
            this.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this.GetComponent<BoxCollider>().enabled = true;
        }

        //アンカーが有効だと、1フレーム見えてしまうため、表示はアクティブではなくレンダラーで切り替える
        if (Anchor)
        {
            Anchor.gameObject.SetActive(false);
        }

        this.StartFadeInUI(panelFadeInDuration);

        // Cancels a HideObj still pending from an earlier FadeOut, which would otherwise switch
        // the overlay off half a second into this fade-in.
        this.CancelInvoke(nameof(this.HideObj));
        this.IsFadeout = false;

        // Requires a child named Bg.
        GameObject bgObj = this.transform.Find("Bg").gameObject;

        // With notBlack the background is hidden and no loading text is prepared.
        if (notBlack)
        {
            bgObj.SetActive(false);
        }
        else
        {

            if (LoadingTextObj != null)
            {
                // The background only appears after the card or tip text and its assets are ready.
                yield return StartCoroutine(SetLoadingText());
            }

            bgObj.SetActive(true);
            // Black tint whose alpha is the caller's alphe value.
            bgObj.GetComponent<UISprite>().color = new UnityEngine.Color(0f, 0f, 0f, alphe);


            // オープニングムービー明けのブラック演出
            if (null != this.BGTexture)
            {
                this.BGTexture.alpha = 0f;
                TweenAlpha.Begin(this.BGTexture.gameObject, 0.5f, 1f);
            }
        }
    }

    /// <summary>
    /// 動的に読み込んだ画像を消す
    /// </summary>
    public void FadeOut(bool disableCollider = false)
    {
        // ktmp records the last step reached, so the trace log written on failure shows where it
        // threw.
        int ktmp = 0;
        try
        {
            ktmp = 1;
            // オープニングムービー明けのブラック演出
            if (null != this.BGTexture)
            {
                TweenAlpha.Begin(this.BGTexture.gameObject, 0.25f, 0.0f);
            }

            ktmp = 2;
            this.StartFadeOutUI(0.5f);

            ktmp = 3;
            // The delay matches the 0.5-second UI fade, so the object is switched off once it is
            // invisible.
            this.Invoke(nameof(this.HideObj), 0.5f);

            ktmp = 4;
            this.IsFadeout = true;
            if (disableCollider)
            {
                this.GetComponent<BoxCollider>().enabled = false;
            }

            ktmp = 5;
        }
        catch (Exception ex)
        {
            string strtmp = "";
            if (this.gameObject == null) { strtmp = strtmp + ("obj null "); }
            if (this.BGTexture == null) { strtmp = strtmp + ("BGTexture null "); }
            else if (this.BGTexture.gameObject == null) { strtmp = strtmp + ("BGTextureObj null "); }

            Wizard.LocalLog.AccumulateTraceLog("#580304 FadeOut " + ktmp.ToString() + " disableCollider " + disableCollider.ToString() + strtmp);
            throw ex;
        }
    }

    /// <summary>
    /// With a black panel, that panel goes from opaque to clear over the content; without one, the
    /// whole object fades from 0.01 to full alpha.
    /// </summary>
    private void StartFadeInUI(float panelFadeInDuration = 0.5f)
    {
        if (this._fadeBlackPanel != null)
        {
            this._fadeBlackPanel.alpha = 1f;
            TweenAlpha.Begin(this._fadeBlackPanel.gameObject, panelFadeInDuration, 0f);
        }
        else
        {
            var panel = this.GetComponent<UIPanel>();
            if (panel)
            {
                panel.alpha = 0.01f; // 0だとゲームオブジェクト自体が無効になるため徐々に表示されたので、需要はない様だが0.01に変更
            }
            TweenAlpha.Begin(this.gameObject, panelFadeInDuration, 1f);
        }
    }
    /// <summary>
    /// Reverses StartFadeInUI: the black panel goes back to opaque, or the object fades to 0.
    /// </summary>
    private void StartFadeOutUI(float panelFadeOutDuration = 0.5f)
    {
        if (this._fadeBlackPanel != null)
        {
            this._fadeBlackPanel.alpha = 0f;
            TweenAlpha.Begin(this._fadeBlackPanel.gameObject, panelFadeOutDuration, 1f);
        }
        else
        {
            TweenAlpha.Begin(this.gameObject, panelFadeOutDuration, 0f);
        }
    }

    /// <summary>
    /// Run by Invoke after FadeOut. Releasing the asset group and nulling the list leaves
    /// SetLoadingText nothing to release on its next run.
    /// </summary>
    void HideObj()
    {
        int ktmp = 0;
        try
        {
            ktmp = 1;
            StopLoadingTextAnimation();

            ktmp = 2;
            if (cardMask != null)
                Destroy(cardMask);

            ktmp = 3;
            if (resourcePathList != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(resourcePathList);
                ktmp = 4;
                resourcePathList.Clear();
                resourcePathList = null;
            }

            ktmp = 5;
            // Switching the object off also halts the coroutines started on this component.
            this.gameObject.SetActive(false);
        }
        catch (Exception ex )
        {
            string strtmp = "";
            if (this.gameObject == null) { strtmp = strtmp + ("obj null "); }

            Wizard.LocalLog.AccumulateTraceLog("#580304 HideObj " + ktmp.ToString() + strtmp);
            throw ex;
        }
    }
    #endregion UIローディング
}
