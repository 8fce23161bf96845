using System.Collections;
using UnityEngine;

/// <summary>
/// The field's "SetMaterialColorBGManager": darkens the battle background (a global shader
/// colour the field's materials multiply by) while a card evolves, and brings it back after.
/// </summary>
public class SetShaderGlobalColorBG : MonoBehaviour
{
	[SerializeField]
	private string _globalColorName = "_GlobalColorBG";

	[SerializeField]
	private Color _normalColor = Color.white;

	[SerializeField]
	private Color _darkColor = new Color(0.35f, 0.35f, 0.35f, 1f);

	[SerializeField]
	private float _fadeTime = 0.3f;

	private Coroutine _fade;

	/// <summary>
	/// Darkens the background over the fade time.
	/// </summary>
	public void ChangeGlobalShaderColorFadeIn()
	{
		FadeTo(_darkColor);
	}

	/// <summary>
	/// Brings the background back to its normal colour over the fade time.
	/// </summary>
	public void ChangeGlobalShaderColorFadeOut()
	{
		FadeTo(_normalColor);
	}

	private void FadeTo(Color target)
	{
		if (_fade != null)
		{
			StopCoroutine(_fade);
			_fade = null;
		}
		if (!gameObject.activeInHierarchy || _fadeTime <= 0f)
		{
			Shader.SetGlobalColor(_globalColorName, target);
			return;
		}
		Color current = Shader.GetGlobalColor(_globalColorName);
		// Before the first change the global colour is unset (clear): the field is at its normal colour.
		_fade = StartCoroutine(Fade(current == Color.clear ? _normalColor : current, target));
	}

	private IEnumerator Fade(Color from, Color to)
	{
		float elapsed = 0f;
		while (elapsed < _fadeTime)
		{
			elapsed += Time.deltaTime;
			Shader.SetGlobalColor(_globalColorName, Color.Lerp(from, to, elapsed / _fadeTime));
			yield return null;
		}
		Shader.SetGlobalColor(_globalColorName, to);
		_fade = null;
	}
}
