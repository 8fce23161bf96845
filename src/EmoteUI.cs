/*
 * Turns the emote buttons back on after a delay. While isEmoteBtnEnabled is false, Update lowers
 * EmoteDelayTime by the frame time each frame. On the first frame where it is zero or less, each
 * button's first button component is enabled and its sprite is tinted opaque white.
 */
using UnityEngine;

public class EmoteUI : MonoBehaviour 
{
    [SerializeField]
    public NguiObjs[] EmoteBtnList;					//エモートボタンリスト
    [SerializeField]
    public NguiObjs EmoteTextP;	                    //エモートウィンドウ(味方)
    [SerializeField]
    public NguiObjs EmoteTextE;	                    //エモートウィンドウ(敵)
    [SerializeField]
    public NguiObjs ThinkTextE;	                    //エモートウィンドウ(熟考)

    public bool isEmoteBtnEnabled = true;     //ボタンの有効設定

    public float EmoteDelayTime;     //エモート無効時間

    void Update() 
    {
        if (isEmoteBtnEnabled)
         {
            return;
        }

        emoteCheck();
    }

    /// <summary>
    /// エモートを有効にするかの判定
    /// </summary>
    private void emoteCheck()
    {
        bool isEnable = true;

        //時間経過で有効化
        if (EmoteDelayTime > 0.0f)
        {
            // Example: with 0.5 left and frames of 0.2, the value goes 0.3, 0.1, -0.1, and the
            // buttons come back on the fourth frame.
            EmoteDelayTime -= Time.deltaTime;
            isEnable = false;
        }

        // すべてエモートを有効化
        if (isEnable)
        {
            onEmotes();
        }
    }

    /// <summary>
    /// すべてのエモートを有効化
    /// </summary>
    private void onEmotes()
    {
        isEmoteBtnEnabled = true;
        for (int i = 0; i < EmoteBtnList.Length; i++)
        {
            EmoteBtnList[i].buttons[0].enabled = true;
            EmoteBtnList[i].buttons[0].GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
         }
    }

}
