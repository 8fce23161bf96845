/*
 * Controls one square of the bingo sheet: its number sprites, its scale, the block and
 * treasure-box sprites, and the stamp and light shown when a line is completed. The stamp fade,
 * the light and the line sound are delayed through coroutines started on the UIManager instance.
 * Their handles are kept so CancelAnimations can stop them. ResetStampTexture sets the stamp to
 * scale 1.5 and alpha 0, which is the starting state that StampDown animates to scale 1 and full
 * alpha.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

/// <summary>
/// ビンゴ抽選会演出で使用するビンゴシートに敷き詰められているブロックに付与されるクラス
/// </summary>
public class BingoSheetBlock : MonoBehaviour
{
    #region Serialize Field

    [SerializeField]
    private UISprite _numSpriteLeft;

    [SerializeField]
    private UISprite _numSpriteRight;

    [SerializeField]
    private UISprite _blockSprite;

    [SerializeField]
    private UISprite _treasureBoxSprite;

    [SerializeField]
    private UITexture _stampTexutre;

    [SerializeField]
    private UISprite _lightSprite;

    [SerializeField]
    private TweenAlpha _lightTextureAlpha;

    #endregion

    #region private

    /// <summary>
    /// Handles of the delayed coroutines started on UIManager, which CancelAnimations stops
    /// together.
    /// </summary>
    private List<Coroutine> _inProcessCoroutines = new List<Coroutine>();

    #endregion

    #region static

    private const string NUM_SPRITE_NAME_HEAD = "bingo_square_";

    private const float LINES_NUM_SPRITE_SPACE = 16.65f;

    #endregion


    /// <summary>
    /// ブロックに記載されている数字を設定する
    /// </summary>
    public void SetNumLabel(int num, int maxPerLine)
    {
        // Same layout as the ball digits but with wider spacing: 24 shows bingo_square_2 at x
        // -16.65 and bingo_square_4 at x 16.65. Negative numbers leave the sprites unchanged.
        if (num >= 0 && num <= 9)
        {
            this._numSpriteRight.gameObject.SetActive(false);
            this._numSpriteLeft.gameObject.SetActive(true);
            this._numSpriteLeft.transform.localPosition = Vector3.zero;
            this._numSpriteLeft.spriteName = NUM_SPRITE_NAME_HEAD + num.ToString();
        }
        else if (num >= 10)
        {
            this._numSpriteRight.gameObject.SetActive(true);
            this._numSpriteLeft.gameObject.SetActive(true);
            this._numSpriteLeft.spriteName = NUM_SPRITE_NAME_HEAD + (num / 10).ToString();
            this._numSpriteRight.spriteName = NUM_SPRITE_NAME_HEAD + (num % 10).ToString();
            Vector3 spriteTempPosition = Vector3.zero;
            spriteTempPosition.x = LINES_NUM_SPRITE_SPACE * -1;
            this._numSpriteLeft.transform.localPosition = spriteTempPosition;
            spriteTempPosition.x = LINES_NUM_SPRITE_SPACE;
            this._numSpriteRight.transform.localPosition = spriteTempPosition;
        }
    }

    /// <summary>
	/// ブロック割れの演出用にUIスケールを拡大・縮小させる
	/// </summary>
    /// <param name="blockScale">既存のスケールに参照を掛け合わせて使用すること</param>
	public void SetBlockScale(float blockScale)
    {
        // Multiplies rather than sets, so calls compound: two calls with 0.5 leave the block at a
        // quarter of its starting scale.
        this.transform.localScale *= blockScale;
    }

    /// <summary>
    /// ブロックの製作物のオンオフ
    /// </summary>
    public void SetPartsVisible(bool blockVisible, int treasureBoxGrade, bool isOpen)
    {
        this._blockSprite.gameObject.SetActive(blockVisible);
        SetTreasureBoxSprite(treasureBoxGrade, isOpen);
        // The stamp is shown exactly when the block is open, and in that case SetTreasureBoxSprite
        // hides the box.
        SetStampVisible(isOpen);
    }

    /// <summary>
    /// 当選画像を設定する
    /// </summary>
    public void SetStampTexture(Texture texture)
    {
        this._stampTexutre.mainTexture = texture;
    }

    public void SetTreasureBoxSprite(int treasureBoxGrade, bool isOpen)
    {
        if (!isOpen)
        {
            // A closed box uses the grade minus one in its sprite name, so grade 2 gives
            // box_2pick_01_close. The box is shown only for grades above 0.
            this._treasureBoxSprite.spriteName = string.Format("box_2pick_0{0}{1}", (treasureBoxGrade - 1).ToString(), "_close");
            this._treasureBoxSprite.gameObject.SetActive(treasureBoxGrade > 0);
        }
        else
        {
            this._treasureBoxSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 当選画像のオンオフを切り替える
    /// </summary>
    public void SetStampVisible(bool visible)
    {
        this._stampTexutre.gameObject.SetActive(visible);
    }

    /// <summary>
    /// ビンゴ確定時の演出
    /// </summary>
    public void StampDown(float delay)
    {
        // The scale and alpha animations both last 0.15 s and start after the same delay, so the
        // stamp shrinks into place while it fades in.
        iTween.ScaleTo(this._stampTexutre.gameObject, iTween.Hash("scale", Vector3.one * 1.0f, "delay", delay, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
        _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(ChangeAlpha(this._stampTexutre.gameObject, delay)));
    }

    /// <summary>
    /// ビンゴ確定時の発光演出
    /// </summary>
    public void LightOn(float delay)
    {
        // When the light tween finishes, the light is hidden and the tween is rewound with its
        // start alpha at 0, ready for the next call.
        this._lightTextureAlpha.SetOnFinished(()=>{
            this._lightSprite.alpha = 0f;
            this._lightTextureAlpha.ResetToBeginning();
            this._lightTextureAlpha.from = 0f;
        });
        _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(LightOn(this._lightTextureAlpha, delay)));
    }

    /// <summary>
    /// ビンゴシートの列をビンゴした時のSEを再生する
    /// </summary>
    public void PlaySe(int lineNum, float delay)
    {
        _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlaySeCoroutine(lineNum, delay)));
    }
    private IEnumerator PlaySeCoroutine(int lineNum, float delay)
    {
        yield return new WaitForSeconds(delay);
        string seName = string.Format("se_sys_bng_line_{0}", Mathf.Clamp(lineNum + 1, 1, 12).ToString("00"));
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(seName, seName);
    }
    private IEnumerator ChangeAlpha(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        TweenAlpha.Begin(obj, 0.15f, 1);
    }
    private IEnumerator LightOn(TweenAlpha tweenAlpha, float delay)
    {
        this._lightTextureAlpha.ResetToBeginning();
        yield return new WaitForSeconds(delay);
        tweenAlpha.PlayForward();
    }

    /// <summary>
    /// ビンゴ抽選会UIのダイアログに表示されたボタンが押されたときに発光を消し、すべてのコルーチンをキャンセルするメソッド
    /// </summary>
    public void CancelAnimations()
    {
        // Only the coroutines are stopped; a tween they have already started is not touched, apart
        // from the light, whose alpha is cleared here.
        this._lightSprite.alpha = 0f;
        if(this._inProcessCoroutines.Count > 0)
        {
            foreach (var item in this._inProcessCoroutines)
            {
                UIManager.GetInstance().StopCoroutine(item);
            }
        }
    }

    /// <summary>
    /// スタンプのスケール・透過率をリセットする
    /// </summary>
    public void ResetStampTexture()
    {
        this._stampTexutre.gameObject.transform.localScale = Vector3.one * 1.5f;
        this._stampTexutre.alpha = 0f;
    }
}
