/*
 * Shows the story selection world background by assigning a given texture to a serialized NGUI
 * UITexture.
 */
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    public sealed class BackgroundView : MonoBehaviour
    {
        [SerializeField]
        private UITexture _backgroundUiTexture;

        public void Init(Texture backgroundTexture)
        {
            _backgroundUiTexture.mainTexture = backgroundTexture;
        }
    }
}
