/*
 * Lays out one WorldPanel per world in a scrolling grid and controls whether the whole view is
 * shown and its panels can be clicked. Init builds the panels, caches every collider below the
 * view and leaves it hidden in state None. PlayEntranceAnimation shows it, scrolls to a focus
 * panel and enables clicking once the entrance animation calls back. The selection methods disable
 * clicking again and hand the panel list and chosen world id to the selection animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Story;

namespace Wizary.StorySelectionWorld {
  public sealed class WorldPanelView : MonoBehaviour {
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private WorldPanel _worldPanelPrefab;
    [SerializeField] private WorldPanelViewEntranceAnimation _entranceAnimation;
    [SerializeField] private WorldPanelViewSelectionAnimation _selectionAnimation;

    private IReadOnlyList<WorldPanel> _panels;
    private IReadOnlyList<Collider> _colliders;

    public void Init(
      ResourceManager resourceManager,
      IReadOnlyList<StoryWorldData> worldDatas,
      Action<WorldPanel> panelClickCallback) {
      _panels = CreateWorldPanels(_grid.gameObject,
        resourceManager,
        worldDatas,
        panelClickCallback
      );
      // Reposition lays out the new panels; the scroll view is reset afterwards so it measures the
      // repositioned content.
      _grid.Reposition();
      _scrollView.ResetPosition();

      // Includes inactive children, so colliders on objects that are hidden now are still switched
      // by SetCollidersEnabled later.
      _colliders = transform.GetComponentsInChildren<Collider>(true);

      UIManager.GetInstance().AttachAtlas(gameObject, true);

      ChangeState(State.None);
    }

    private WorldPanel[] CreateWorldPanels(
        GameObject parentObject,
        ResourceManager resourceManager,
        IReadOnlyList<StoryWorldData> worldDatas,
        Action<WorldPanel> panelClickCallback) {
      return worldDatas.Select(worldData => CreateWorldPanel(
        parentObject,
        resourceManager,
        worldData,
        panelClickCallback)
      ).ToArray();
    }

    private WorldPanel CreateWorldPanel(
      GameObject parentObject,
      ResourceManager resourceManager,
      StoryWorldData worldData,
      Action<WorldPanel> panelClickCallback) {
      var worldPanel = NGUITools.AddChild(parentObject, _worldPanelPrefab.gameObject)
        .GetComponent<WorldPanel>();
      worldPanel.Init(worldData,
        panelClickCallback,
        resourceManager.GetWorldPanelTexture(worldData.OffStatePanelTextureName),
        resourceManager.GetWorldPanelTexture(worldData.OnStatePanelTextureName)
      );
      return worldPanel;
    }

    private void ChangeState(State newState) {
      // The view object is active in every state except None, and panels accept clicks only in
      // SelectWait.
      gameObject.SetActive(newState != State.None);
      SetCollidersEnabled(newState == State.SelectWait);
    }

    private void SetCollidersEnabled(bool enabled) {
      foreach (var col in _colliders) {
        col.enabled = enabled;
      }
    }

    public void PlayEntranceAnimation(int? focusWorldId = null) {
      ChangeState(State.EntranceAnimation);

      // A world id with no panel gives -1 and is clamped to the first panel; with no id the first
      // panel is focused too.
      int focusPanelIndex = focusWorldId != null
        ? Mathf.Max(FindPanelIndex(focusWorldId.Value), 0)
        : 0;
      FocusOn(focusPanelIndex);

      _entranceAnimation.Play(_panels, focusPanelIndex, () => ChangeState(State.SelectWait));
    }

    private int FindPanelIndex(int worldId) {
      for (var i = 0; i < _panels.Count; i++) {
        if (_panels[i].WorldData.Id == worldId) {
          return i;
        }
      }

      return -1;
    }

    /// <summary>
    /// The first and last panels are handled through the scrollbar; any other panel is moved to the
    /// scroll view's origin.
    /// </summary>
    private void FocusOn(int focusPanelIndex) {
      if (focusPanelIndex == 0) {
        _scrollView.horizontalScrollBar.value = 0;
        return;
      }

      if (focusPanelIndex == _panels.Count - 1) {
        _scrollView.horizontalScrollBar.value = 1;
        return;
      }

      var localPos = _panels[focusPanelIndex].transform.localPosition;

      var beforePos = _scrollView.transform.localPosition;
      // Moving the scroll view by the panel's negative x and setting the clip offset to the same x
      // keeps the clipped area in place; for a panel at x 400, the view moves to -400 and the
      // offset becomes (400, 0).
      _scrollView.transform.localPosition = new Vector3(-localPos.x, beforePos.y, beforePos.z);
      _scrollView.panel.clipOffset = new Vector2(localPos.x, 0);

      _scrollView.UpdateScrollbars();
    }

    public void PlaySelectionAnimation(int selectedWorldId) {
      // Selected keeps the view visible but turns colliders off, so panels cannot be clicked again
      // during the selection animation.
      ChangeState(State.Selected);
      _selectionAnimation.Play(_panels, selectedWorldId);
    }

    public void PlaySelectionAnimationShortVersion(int selectedWorldId) {
      ChangeState(State.Selected);
      _selectionAnimation.PlayShortVersion(_panels, selectedWorldId);
    }

    private enum State {
      None,
      EntranceAnimation,
      SelectWait,
      Selected
    }
  }
}
