// Stand-in for NGUI's TypewriterEffect: reveals the label's text a few characters at a time (charsPerSecond, with pauses after periods and new lines), then runs onFinished; Finish shows it all at once.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public float delayOnPeriod = 0f;
    public float delayOnNewLine = 0f;
    [System.NonSerialized] public UIScrollView scrollView;
    public bool keepFullDimensions = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // Project addition: when set, the label (hidden with alpha 0 until then) is made opaque as the
    // typing starts; the flag is then cleared.
    [System.NonSerialized] public bool IsSetAlpha = false;

    UILabel mLabel;
    string mFullText = "";
    string mShown;
    int mCurrentOffset = 0;
    float mNextChar = 0f;
    bool mReset = true;
    bool mActive = false;

    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        mNextChar = 0f;
        mCurrentOffset = 0;
        Update();
    }

    // Shows the whole text at once and runs onFinished.
    public void Finish()
    {
        if (mActive)
        {
            mActive = false;
            if (!mReset && mLabel != null)
            {
                mCurrentOffset = mFullText.Length;
                if (mLabel.text == mShown) SetText(mFullText);
            }
            if (keepFullDimensions && scrollView != null) scrollView.UpdatePosition();
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = null; }
        }
    }

    void OnEnable()
    {
        mReset = true;
        mActive = true;
    }

    void OnDisable() { Finish(); }

    void SetText(string s)
    {
        mShown = s;
        mLabel.text = s;
    }

    void Update()
    {
        if (!mActive) return;

        if (mReset)
        {
            mCurrentOffset = 0;
            mReset = false;
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                mActive = false;
                return;
            }
            mFullText = mLabel.text ?? "";
            mShown = null;
            if (IsSetAlpha)
            {
                mLabel.alpha = 1f;
                IsSetAlpha = false;
            }
        }

        if (string.IsNullOrEmpty(mFullText))
        {
            Finish();
            return;
        }

        float time = RealTime.time;
        if (charsPerSecond <= 0) mCurrentOffset = mFullText.Length;
        int before = mCurrentOffset;
        // One character each 1 / charsPerSecond seconds, with pauses after periods and new lines.
        while (mCurrentOffset < mFullText.Length && mNextChar <= time)
        {
            char c = mFullText[mCurrentOffset++];
            float delay = 1f / charsPerSecond;
            if (c == '\n') delay += delayOnNewLine;
            else if (c == '.' || c == '!' || c == '?' || c == '\u3002' || c == '\uFF01' || c == '\uFF1F') delay += delayOnPeriod;
            if (mNextChar == 0f) mNextChar = time + delay;
            else mNextChar += delay;
        }
        if (mCurrentOffset != before || mShown == null)
            SetText(keepFullDimensions ? mFullText : mFullText.Substring(0, mCurrentOffset));

        if (mCurrentOffset >= mFullText.Length)
        {
            SetText(mFullText);
            Finish();
        }
    }
}
