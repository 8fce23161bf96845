using System.Collections;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using static Wizard.ToolboxGame;

public class SplashUI : UIBase
{
    private static Cute.SceneManager SceneManager { get { return Cute.Toolbox.SceneManager; } }
    private static UIManager UIManager { get { return Wizard.ToolboxGame.UIManager; } }
    [SerializeField]
    private UITexture DortedorLogo;

    [SerializeField]
    private UISprite BG;

    private Coroutine _fadeInOutCoroutine;

    /// <summary>
    /// The logo starts transparent on a black background, then fades in over 0.5 s.
    /// </summary>
    public override void onFirstStart()
    {
        base.onFirstStart();
        TweenAlpha.Begin(DortedorLogo.gameObject, 0f, 0f);
        TweenColor.Begin(BG.gameObject, 0f, Color.black);
        _fadeInOutCoroutine = StartCoroutine(RunSplash());
        // Tapping the background skips straight to the 0.5 s fade-out. The handler removes itself
        // so a second tap cannot start another EndSplash.
        UIEventListener.Get(BG.gameObject).onClick += SkipEvent;
    }

    private void SkipEvent(GameObject g)
    {
        UIEventListener.Get(BG.gameObject).onClick -= SkipEvent;
        StopCoroutine(_fadeInOutCoroutine);
        StartCoroutine(EndSplash());
    }

    private void StateGotoTitle()
    {
        UIManager.DestroyView(UIManager.ViewScene.Splash);
        UIManager.OffView(UIManager.ViewScene.Splash);
        SceneManager.ChangeScene(SceneType.Title, string.Empty);
    }

    private IEnumerator RunSplash()
    {
        TweenAlpha.Begin(DortedorLogo.gameObject, 0.5f, 1f);
        // The logo stays for 2.5 s in total, including the fade-in, before fading out.
        yield return new WaitForSeconds(2.5f);
        StartCoroutine(EndSplash());
    }

    private IEnumerator EndSplash()
    {
        TweenAlpha.Begin(DortedorLogo.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);
        StateGotoTitle();
    }
}
