/*
 * On start, looks up the sprite name configured for the current text language and assigns it to
 * the attached UISprite. It does this only if the sprite's atlas holds a sprite of that name, so
 * an unknown name leaves the sprite unchanged.
 */
using UnityEngine;

namespace Wizard
{
	public class SpriteChangeByLanguage : MonoBehaviour {
		[SerializeField]
		SpriteLanguage[] _spriteLanguageArray;

		void Start ()
		{
			UISprite sprite = GetComponent<UISprite>();
			string spriteName = "";
			string CurLanguage = Cute.CustomPreference.GetTextLanguage();
			for( int i = 0; i < _spriteLanguageArray.Length; i++ )
			{
				// Matches the enum member's name against the preference string; the loop never
				// breaks, so the last matching entry wins.
				if( _spriteLanguageArray[i].languageType.ToString() == CurLanguage )
				{
					spriteName = _spriteLanguageArray[i].name;
				}
			}
			for( int i = 0; i < sprite.atlas.spriteList.Count; i++ )
			{
				if( sprite.atlas.spriteList[i].name == spriteName )
				{
					sprite.spriteName = spriteName;
					break;
				}
			}
		}

		[System.Serializable]
		class SpriteLanguage
		{
			public Global.LANG_TYPE languageType;
			public string name = "";
		}
	}
}
