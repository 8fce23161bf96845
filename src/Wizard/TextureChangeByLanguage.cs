/*
 * On start, swaps the attached UITexture's main texture for the one configured for the current
 * text language. It leaves the texture untouched when no entry matches or the matched entry has no
 * texture assigned.
 */
using UnityEngine;

namespace Wizard
{
	public class TextureChangeByLanguage : MonoBehaviour {
		[SerializeField]
		TextureLanguage[] _textureLanguageArray;

		void Start ()
		{
			UITexture texture = GetComponent<UITexture>();
			Texture newTexture = null;
			string CurLanguage = Cute.CustomPreference.GetTextLanguage();
			for( int i = 0; i < _textureLanguageArray.Length; i++ )
			{
				// There is no break here, so if several entries share a language, the last one
				// wins.
				if( _textureLanguageArray[i].languageType.ToString() == CurLanguage )
				{
					newTexture = _textureLanguageArray[i].texture;
				}
			}
			if( newTexture == null )
			{
				return;
			}

			texture.mainTexture = newTexture;
		}

		[System.Serializable]
		class TextureLanguage
		{
			public Global.LANG_TYPE languageType;
			public Texture texture;
		}
	}
}
