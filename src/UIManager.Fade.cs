/*
 * Fades the screen by tweening the alpha of a screen-sized black sprite on a high-depth panel
 * under the loading layer; the panel is built once and reused. A new fade stops any running one
 * and starts from the sprite's current alpha, so an open that cuts a close short reverses from
 * where it stopped. IsFadeClosed changes only when a fade ends or the screen is blacked at once.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The screen fade: a black sprite over everything that closes (to black) and opens again.
/// </summary>
public partial class UIManager
{
	private const float FADE_TIME = 0.25f;
	private const int FADE_PANEL_DEPTH = 9000;

	private UIPanel _fadePanel;
	private UISprite _fadeSprite;
	private Coroutine _fadeCoroutine;
	private bool _isFading;

	//! フェードが閉じているか (the screen is black).
	public bool IsFadeClosed { get; private set; }

	//! フェードインが終わったか (the screen shows).
	public bool IsFadeIn { get { return !IsFadeClosed && !_isFading; } }

	public bool isFading()
	{
		return _isFading;
	}

	//! フェード用オブジェクト作成.
	public void CreatFadeObj()
	{
		if (_fadePanel != null)
		{
			return;
		}
		GameObject fadeObject = NGUITools.AddChild(_loadingLayerObject);
		fadeObject.name = "Fade";
		_fadePanel = fadeObject.AddComponent<UIPanel>();
		_fadePanel.depth = FADE_PANEL_DEPTH;
		_fadeSprite = NGUITools.AddChild(fadeObject).AddComponent<UISprite>();
		_fadeSprite.name = "FadeSprite";
		_fadeSprite.color = Color.black;
		_fadeSprite.width = Screen.width;
		_fadeSprite.height = Screen.height;
		// The sprite starts in the current state, so building the object does not flash the
		// screen.
		_fadeSprite.alpha = IsFadeClosed ? 1f : 0f;
		fadeObject.SetActive(IsFadeClosed);
	}

	//! 黒で閉じる.
	public void CreatFadeClose(Action onFinish = null)
	{
		StartFade(1f, onFinish);
	}

	//! 開く.
	public void CreatFadeOpen(Action onFinish = null)
	{
		StartFade(0f, onFinish);
	}

	//! すぐに黒くする.
	public void CreatFadeBlack()
	{
		CreatFadeObj();
		StopFade();
		_fadeSprite.alpha = 1f;
		_fadePanel.gameObject.SetActive(true);
		IsFadeClosed = true;
	}

	private void StopFade()
	{
		if (_fadeCoroutine != null)
		{
			StopCoroutine(_fadeCoroutine);
			_fadeCoroutine = null;
		}
		_isFading = false;
	}

	private void StartFade(float target, Action onFinish)
	{
		CreatFadeObj();
		StopFade();
		_fadeCoroutine = StartCoroutine(FadeCoroutine(target, onFinish));
	}

	private IEnumerator FadeCoroutine(float target, Action onFinish)
	{
		_isFading = true;
		_fadePanel.gameObject.SetActive(true);
		float from = _fadeSprite.alpha;
		float time = 0f;
		while (time < FADE_TIME)
		{
			time += Time.deltaTime;
			// Example: fading from 0 to 1, a first frame of 0.1 s gives an alpha of 0.1 / 0.25 =
			// 0.4.
			_fadeSprite.alpha = Mathf.Lerp(from, target, Mathf.Clamp01(time / FADE_TIME));
			yield return null;
		}
		_fadeSprite.alpha = target;
		// Any target of 1 or more counts as closed; the panel is hidden once the fade has fully
		// opened.
		IsFadeClosed = target >= 1f;
		_fadePanel.gameObject.SetActive(IsFadeClosed);
		_isFading = false;
		_fadeCoroutine = null;
		// onFinish is skipped if another fade stops this coroutine before this line.
		onFinish.Call();
	}
}
