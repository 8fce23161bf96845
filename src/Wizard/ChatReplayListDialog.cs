/*
 * Shows the player's replays in a scroll view, or a no-replay label when the list is empty. Before
 * the scroll view is built, the opponent emblems and country icons for every replay load as one
 * asynchronous group behind a loading overlay. Paths this dialog loaded earlier are skipped, and
 * all loaded paths are released when the object is destroyed. Each row's send button passes its
 * replay to the callback given to Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Cute.Toolbox;
using static Wizard.Data;
using Cute;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
  public class ChatReplayListDialog : MonoBehaviour
  {
    [SerializeField] private SimpleScrollViewUI _replayListScrollView = null;
    [SerializeField] private UILabel _labelNoReplay = null;
    
    private List<ReplayInfoItem> _listReplayInfoItem = null;
    private Action<ReplayInfoItem> _onClickReplaySendBtn = null;
    private List<string> _loadedResourceList = new List<string>();

    public void Init(List<ReplayInfoItem> listReplayInfoItem, Action<ReplayInfoItem> onClickReplaySendBtn)
    {
      _listReplayInfoItem = listReplayInfoItem;
      _onClickReplaySendBtn = onClickReplaySendBtn;
      
      CreateReplayList();
    }

    private void CreateReplayList()
    {
      // An empty list hides the scroll view, shows the label and loads nothing.
      bool isListEmpty = _listReplayInfoItem.Count <= 0;
      _replayListScrollView.SetVisiable(!isListEmpty);
      _labelNoReplay.gameObject.SetActive(isListEmpty);

      if (isListEmpty)
      {
        return;
      }

      LoadResources(() =>
      {
        // The scroll view is created inside the load callback, so it only exists once the load has
        // finished.
        _replayListScrollView.CreateScrollView(_listReplayInfoItem.Count, OnInitializeContent);
      });
    }

    private void OnInitializeContent(int index, GameObject plate)
    {
      var replayInfo = _listReplayInfoItem[index];
      // The closure captures this row's item, so the button sends the replay the row was last
      // filled with.
      plate.GetComponent<ChatReplayListDialogContent>().SetData(replayInfo, () =>
      {
        _onClickReplaySendBtn.Call(replayInfo);
      });
    }
    
    private void LoadResources(Action callBack = null)
    {
      UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
      List<string> loadPathList = new List<string>();
            
      foreach (var replayInfo in _listReplayInfoItem)
      {
        // Country icons are added only for replays that have a country code.
        loadPathList.Add(ResourcesManager.GetAssetTypePath(replayInfo.OpponentEmblemId, ResourcesManager.AssetLoadPathType.Emblem_S, false));
        if (!String.IsNullOrEmpty(replayInfo.OpponentCountryCode))
        {
          loadPathList.Add(ResourcesManager.GetAssetTypePath(replayInfo.OpponentCountryCode, ResourcesManager.AssetLoadPathType.Country_S, false));
        }
      }
            
      // Duplicates and already loaded paths are dropped; for example, [A, C, A] with A loaded
      // earlier leaves [C].
      var needLoadPathList = loadPathList.Distinct().Except(_loadedResourceList).ToList();
      // When nothing new needs loading, the loading is closed and the callback runs at once.
      if (needLoadPathList.Count > 0)
      {
        StartCoroutine(ResourcesManager.LoadAssetGroupAsync(needLoadPathList, () =>
        {
          // Recorded before the callback runs, so UnloadResources can release the group later.
          _loadedResourceList.AddRange(needLoadPathList);
          UIManager.GetInstance().closeInSceneCenterLoading(true, false);
          callBack.Call();
        }, true));
      }
      else
      {
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        callBack.Call();
      }
    }

    private void UnloadResources()
    {
      if (_loadedResourceList.Count > 0)
      {
        ResourcesManager.RemoveAssetGroup(_loadedResourceList);
        _loadedResourceList.Clear();
      }
    }

    private void OnDestroy()
    {
      UnloadResources();
    }
  }
}
