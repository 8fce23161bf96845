/*
 * Shows one world as a clickable panel, filling its title, completion mark and ribbon from the
 * world data given to Init. While the button is held down the panel shows its on-state texture,
 * and when released it goes back to the off-state texture; a click passes this panel to the
 * callback. It also exposes its three animation components and setters for panel depth and effect
 * visibility so other code can drive them.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.Story;

namespace Wizary.StorySelectionWorld {
  public sealed class WorldPanel : MonoBehaviour {
    [SerializeField] private UIPanel _uiPanel;
    [SerializeField] private UIButton _button;
    [SerializeField] private UITexture _panelUiTexture;
    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private GameObject _completeObject;
    [SerializeField] private GameObject _ribbonObject;
    [SerializeField] private UILabel _ribbonLabel;
    [SerializeField] private GameObject _effect;
    [SerializeField] private WorldPanelEntranceAnimation _entranceAnimation;
    [SerializeField] private WorldPanelSelectionAnimation _selectionAnimation;
    [SerializeField] private WorldPanelNonSelectionAnimation _nonSelectionAnimation;

    private Texture _offStatePanelTexture;
    private Texture _onStatePanelTexture;

    public StoryWorldData WorldData { get; private set; }

    public WorldPanelEntranceAnimation EntranceAnimation => _entranceAnimation;
    public WorldPanelSelectionAnimation SelectionAnimation => _selectionAnimation;
    public WorldPanelNonSelectionAnimation NonSelectionAnimation => _nonSelectionAnimation;

    public void Init(
        StoryWorldData worldData,
        Action<WorldPanel> panelClickCallback,
        Texture offStatePanelTexture,
        Texture onStatePanelTexture) {
      // Names the object after the world id so each panel can be told apart in the hierarchy.
      name = $"world_{worldData.Id}";

      WorldData = worldData;

      // Set replaces any earlier click handlers, so calling Init again does not stack callbacks.
      EventDelegate.Set(_button.onClick, () => panelClickCallback?.Call(this));
      // onPress fires with true on press and false on release, which swaps the panel between its
      // on and off textures.
      UIEventListener.Get(_button.gameObject).onPress = (_, state) => {
        SetPanelTexture(state);
      };

      _offStatePanelTexture = offStatePanelTexture;
      _onStatePanelTexture = onStatePanelTexture;
      SetPanelTexture(false);

      _titleLabel.text = worldData.TitleText;
      _completeObject.SetActive(worldData.IsCompleted);
      SetRibbon(worldData.RibbonText);
    }

    private void SetPanelTexture(bool isOnState) {
      _panelUiTexture.mainTexture = isOnState ? _onStatePanelTexture : _offStatePanelTexture;
    }

    private void SetRibbon(string text) {
      // The ribbon is hidden when the text is null or empty; the label is still assigned in that
      // case.
      _ribbonObject.SetActive(!string.IsNullOrEmpty(text));
      _ribbonLabel.text = text;
    }

    public void SetUiPanelDepth(int depth) {
      _uiPanel.depth = depth;
    }

    public void SetEffectActive(bool isActive) {
      _effect.SetActive(isActive);
    }
  }
}
