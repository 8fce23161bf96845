/*
 * Hides a panel that was not selected, either by fading its alpha to 0 over 0.3 seconds or at once
 * in the short version; both switch its effect off.
 */
using UnityEngine;

namespace Wizary.StorySelectionWorld {
  public sealed class WorldPanelNonSelectionAnimation : MonoBehaviour {
    private static readonly float FADEOUT_TIME = 0.3f;

    [SerializeField] private UIPanel _uiPanel;
    [SerializeField] private GameObject _effect;

    public void Play() {
      TweenAlpha.Begin(_uiPanel.gameObject, FADEOUT_TIME, 0);
      _effect.SetActive(false);
    }

    public void PlayShortVersion() {
      _uiPanel.alpha = 0;
      _effect.SetActive(false);
    }
  }
}
